/*
 * Exposes a remotable object that forwards calls to a server-side implementation and hands newly
 * set track names to a waiting reader. Each Remote method passes straight through to the
 * IServerRemoting in mainForm, so theMainForm must be assigned before any of them is called.
 * setNewTrack and getTrack share track and an auto-reset event: the setter stores a new name and
 * signals, and the getter blocks until that signal, then returns the stored name.
 */
using System;
using System.Runtime.Remoting;

namespace syviLia.remoteInterfaces
{
    public class RemotingObject : MarshalByRefObject, IClientRemoting
    {
        // there must be a shared interface , 
        // must implement it 
        private IServerRemoting mainForm = null;
        // we need to manage our lifetime 
        public override object InitializeLifetimeService()
        {
            var lease =
                (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            // Lease times can only be set while the lease is still in its Initial state; later
            // calls return the existing lease unchanged.
            if (lease.CurrentState ==
            System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.FromHours(12);
                lease.SponsorshipTimeout = TimeSpan.FromHours(24);
                lease.RenewOnCallTime = TimeSpan.FromHours(24);
            }
            return lease;
        }

        /// <summary>
        /// Starts unsignalled, so the first getTrack blocks until a track is set; each signal
        /// releases one waiter and then resets.
        /// </summary>
        private System.Threading.AutoResetEvent mediaResetEvent =
            new System.Threading.AutoResetEvent(false);
        private String track = null;

        public void setNewTrack(String mediaTrack)
        {
            // An empty name or a repeat of the current one sets no signal, so a waiting getTrack
            // keeps blocking.
            if (!mediaTrack.Equals(String.Empty) &&
                !mediaTrack.Equals(track))
            {
                track = mediaTrack;
                mediaResetEvent.Set();
            }
        }

        public IServerRemoting theMainForm { set { this.mainForm = value; } }

        public void RemoteLoaderCall() { mainForm.DoLoaderCall(); return; }

        public void RemoteExecuteREW() { mainForm.DoExecuteREW(); return; }

        public void RemoteExecuteFF() { mainForm.DoExecuteFF(); return; }

        public void RemoteExecuteSTOP() { mainForm.DoExecuteSTOP(); return; }

        public void RemoteExecuteADD_PLAY(String[] files) { mainForm.DoExecuteADD_PLAY(files); return; }

        public void RemoteExecuteCLEAR_PLAY(String[] files) { mainForm.DoExecuteCLEAR_PLAY(files); return; }

        public void RemoteExecutePLAY() { mainForm.DoExecutePLAY(); return; }

        public String[] RemoteGetPlayerTracks() { return mainForm.DoGetPlayerTracks(); }

        public String getTrack()
        {
            // A single wait with no timeout.
            mediaResetEvent.WaitOne();
            // If several tracks were set before this wait, the event is set only once and only the
            // latest name is returned.
            return track;
        }
    }


    public interface IClientRemoting
    {
        void RemoteLoaderCall();
        void RemoteExecuteREW();
        void RemoteExecuteFF();
        void RemoteExecuteSTOP();
        void RemoteExecuteADD_PLAY(String[] files);
        void RemoteExecuteCLEAR_PLAY(String[] files);
        void RemoteExecutePLAY();
        String[] RemoteGetPlayerTracks();
        String getTrack();
    }

    public interface IServerRemoting
    {
        void DoLoaderCall();
        void DoExecuteREW();
        void DoExecuteFF();
        void DoExecuteSTOP();
        void DoExecuteADD_PLAY(String[] files);
        void DoExecuteCLEAR_PLAY(String[] files);
        void DoExecutePLAY();
        String[] DoGetPlayerTracks();
    }
}
