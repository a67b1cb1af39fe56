/*
 * Hosts a RemotingObject over an IPC channel and drives it through a proxy, with a recording
 * Player fake as theMainForm, so each call travels from proxy to RemotingObject to Player. The
 * channel port is a fresh GUID registered once for the class. Each test instance publishes its own
 * object under a new GUID URI, which keeps tests apart. The facts cover forwarding order, the
 * track list, getTrack waiting, lease times and a missing player.
 */
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Threading.Tasks;
using Xunit;

namespace syviLia.remoteInterfaces
{
    public class RemotingObjectTests
    {
        private class Player : IServerRemoting
        {
            /// <summary>
            /// Each call appends a token and a space, so the whole sequence is checked as one
            /// string.
            /// </summary>
            public String calls = "";
            public void DoLoaderCall() { calls += "Loader "; }
            public void DoExecuteREW() { calls += "REW "; }
            public void DoExecuteFF() { calls += "FF "; }
            public void DoExecuteSTOP() { calls += "STOP "; }
            public void DoExecuteADD_PLAY(String[] files) { calls += "ADD " + String.Join(",", files) + " "; }
            public void DoExecuteCLEAR_PLAY(String[] files) { calls += "CLEAR " + String.Join(",", files) + " "; }
            public void DoExecutePLAY() { calls += "PLAY "; }
            public String[] DoGetPlayerTracks() { return new[] { "a", "b" }; }
        }

        private static readonly String port = Guid.NewGuid().ToString();

        /// <summary>
        /// A static constructor runs once per type, so the channel is registered once however many
        /// test instances are created.
        /// </summary>
        static RemotingObjectTests() { ChannelServices.RegisterChannel(new IpcChannel(port), false); }

        private readonly Player player = new Player();
        private readonly RemotingObject hosted = new RemotingObject();
        private readonly IClientRemoting proxy;

        public RemotingObjectTests()
        {
            hosted.theMainForm = player;
            String uri = Guid.NewGuid().ToString();
            RemotingServices.Marshal(hosted, uri);
            proxy = (IClientRemoting)Activator.GetObject(typeof(IClientRemoting),
                "ipc://" + port + "/" + uri);
        }

        [Fact]
        public void CommandsReachThePlayerInOrder()
        {
            proxy.RemoteLoaderCall();
            proxy.RemoteExecuteREW();
            proxy.RemoteExecuteFF();
            proxy.RemoteExecuteSTOP();
            proxy.RemoteExecuteADD_PLAY(new[] { "a", "b" });
            proxy.RemoteExecuteCLEAR_PLAY(new[] { "c" });
            proxy.RemoteExecutePLAY();
            Assert.Equal("Loader REW FF STOP ADD a,b CLEAR c PLAY ", player.calls);
        }

        [Fact]
        public void TrackListComesFromThePlayer()
        {
            Assert.Equal(new[] { "a", "b" }, proxy.RemoteGetPlayerTracks());
        }

        [Fact]
        public void GetTrackWaitsForANewTrack()
        {
            hosted.setNewTrack("one");
            Assert.Equal("one", proxy.getTrack());
            // The first getTrack returns at once, but this second one is expected to block until a
            // track other than "one" arrives, so an empty string and a repeat of "one" must not
            // release it within 500 ms.
            var waiter = Task.Run(() => proxy.getTrack());
            hosted.setNewTrack(String.Empty);
            hosted.setNewTrack("one");
            Assert.False(waiter.Wait(500));
            hosted.setNewTrack("two");
            Assert.True(waiter.Wait(5000));
            Assert.Equal("two", waiter.Result);
        }

        [Fact]
        public void LeaseKeepsTheObjectForHours()
        {
            var lease = (System.Runtime.Remoting.Lifetime.ILease)RemotingServices.GetLifetimeService(hosted);
            Assert.Equal(TimeSpan.FromHours(12), lease.InitialLeaseTime);
            Assert.Equal(TimeSpan.FromHours(24), lease.RenewOnCallTime);
        }

        [Fact]
        public void CallWithoutPlayerThrows()
        {
            // Called on a local instance, not through the proxy, with theMainForm never set.
            Assert.Throws<NullReferenceException>(() => new RemotingObject().RemoteExecutePLAY());
        }
    }
}
