// The player here is this example's console stand-in for the player's main form.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using syviLia.remoteInterfaces;

namespace syviLia.example
{
    /// <summary>
    /// Echoes each command and keeps its own track list, which ADD_PLAY extends and CLEAR_PLAY
    /// replaces.
    /// </summary>
    public class ConsolePlayer : IServerRemoting
    {
        private List<String> tracks = new List<String>();

        private void Print(String call, params String[] files)
        {
            // With no files, String.Join gives an empty string, so the line is the command plus a
            // trailing space.
            Console.WriteLine(call + " " + String.Join(" ", files));
        }

        public void DoLoaderCall() { Print("LoaderCall"); }

        public void DoExecuteREW() { Print("REW"); }

        public void DoExecuteFF() { Print("FF"); }

        public void DoExecuteSTOP() { Print("STOP"); }

        public void DoExecuteADD_PLAY(String[] files) { Print("ADD_PLAY", files); tracks.AddRange(files); }

        public void DoExecuteCLEAR_PLAY(String[] files) { Print("CLEAR_PLAY", files); tracks.Clear(); tracks.AddRange(files); }

        public void DoExecutePLAY() { Print("PLAY"); }

        public String[] DoGetPlayerTracks() { return tracks.ToArray(); }
    }

    public class Program
    {
        private const String portName = "syviLiaPlayer";
        private const String objectUri = "RemotingObject";

        public static void Main(String[] args)
        {
            if (args.Length == 0)
            {
                // The client URL below reuses portName and objectUri, so both sides must match.
                ChannelServices.RegisterChannel(new IpcChannel(portName), false);
                var remoting = new RemotingObject { theMainForm = new ConsolePlayer() };
                RemotingServices.Marshal(remoting, objectUri);
                String line;
                // Each input line is handed to setNewTrack until end of input, when ReadLine
                // returns null and the server exits.
                while ((line = Console.ReadLine()) != null)
                {
                    remoting.setNewTrack(line);
                }
                return;
            }
            var client = (IClientRemoting)Activator.GetObject(typeof(IClientRemoting),
                "ipc://" + portName + "/" + objectUri);
            // The first argument must be an exact IClientRemoting method name, and the rest become
            // one string array argument: for example, RemoteExecuteADD_PLAY a b passes {a, b},
            // while parameterless methods get null.
            var method = typeof(IClientRemoting).GetMethod(args[0]);
            var result = method.Invoke(client,
                method.GetParameters().Length == 0 ? null : new object[] { args.Skip(1).ToArray() });
            // String array results print one per line and anything else prints as is, so a void
            // method's null result prints an empty line.
            var tracks = result as String[];
            Console.WriteLine(tracks == null ? result : String.Join(Environment.NewLine, tracks));
        }
    }
}
