using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;

namespace Highscores2
{
    /// <summary>
    /// Shares the scores added with submitOnline with other machines running the game. Once
    /// ShareSomeHighscores has been called and the game is not a trial, it joins a high score
    /// session on the network, or hosts one when there is none; each side sends the other its
    /// shared scores and then a "done" packet; what arrives goes into the Storage of this
    /// component's Game. A machine leaves once every other gamer in the session has sent "done",
    /// the host not before it has kept the session open for HostTicks, and anyone after twice
    /// HostTicks; it looks again LookAgainTicks after leaving (times by Timing).
    /// </summary>
    public class Network : GameComponent
    {
        private const byte PacketHighscore = 1;
        private const byte PacketDone = 2;

        /// <summary>
        /// How long a host keeps its session open for others to join: 2 minutes.
        /// </summary>
        private const long HostTicks = 2 * TimeSpan.TicksPerMinute;

        /// <summary>
        /// How long after leaving a session the next look is: 10 minutes.
        /// </summary>
        private const long LookAgainTicks = 10 * TimeSpan.TicksPerMinute;

        private const int MaxGamers = 8;

        private bool trialMode = true;
        private bool sharing;
        private Storage storage;
        private NetworkSession session;
        private long nextLookTicks;
        private long hostUntilTicks;
        // The other gamers of the session that have sent all their scores.
        private HashSet<NetworkGamer> finished = new HashSet<NetworkGamer>();
        // Incoming packets go to the handler of their type, the packet's first byte.
        private PacketFunc[] handlers = new PacketFunc[3];
        private PacketWriter packetWriter = new PacketWriter();
        private PacketReader packetReader = new PacketReader();

        private Network(Game game)
            : base(game)
        {
            handlers[PacketHighscore] = ReceiveHighscore;
            handlers[PacketDone] = ReceiveDone;
        }

        /// <summary>
        /// Adds a network component to the game's components.
        /// </summary>
        public static Network Attach(Game game)
        {
            Network network = new Network(game);
            game.Components.Add(network);
            return network;
        }

        /// <summary>
        /// While true (as it starts), nothing is shared.
        /// </summary>
        public bool TrialMode
        {
            get { return trialMode; }
            set { trialMode = value; }
        }

        /// <summary>
        /// Starts sharing: the next Update looks for a session.
        /// </summary>
        public void ShareSomeHighscores()
        {
            sharing = true;
            nextLookTicks = Timing.NowTicks;
        }

        /// <summary>
        /// Leaves any session and stops sharing.
        /// </summary>
        public void ExitingGame()
        {
            sharing = false;
            Leave();
        }

        public override void Update(GameTime gameTime)
        {
            if (session != null)
            {
                // Raises GamerJoined, whose handler sends our scores to the gamer who came in.
                session.Update();
                Receive();
                long now = Timing.NowTicks;
                if ((AllFinished() && (!session.IsHost || now >= hostUntilTicks)) || now >= hostUntilTicks + HostTicks)
                {
                    Leave();
                }
            }
            else if (sharing && !trialMode && Timing.NowTicks >= nextLookTicks)
            {
                Look();
            }
            base.Update(gameTime);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Leave();
            }
            base.Dispose(disposing);
        }

        // Joins the first high score session found, or hosts one.
        private void Look()
        {
            if (storage == null)
            {
                foreach (IGameComponent component in Game.Components)
                {
                    if (component is Storage)
                    {
                        storage = (Storage)component;
                    }
                }
            }

            NetworkSessionProperties properties = new NetworkSessionProperties();
            properties[0] = (int)SessionType.HighscoresOnly;
            AvailableNetworkSessionCollection found = NetworkSession.Find(NetworkSessionType.PlayerMatch, 1, properties);
            if (found.Count > 0)
            {
                session = NetworkSession.Join(found[0]);
            }
            else
            {
                session = NetworkSession.Create(NetworkSessionType.PlayerMatch, 1, MaxGamers, 0, properties);
            }
            session.GamerJoined += new EventHandler<GamerJoinedEventArgs>(GamerJoined);
            finished.Clear();
            hostUntilTicks = Timing.NowTicks + HostTicks;
        }

        private void Leave()
        {
            if (session != null)
            {
                session.Dispose();
                session = null;
                nextLookTicks = Timing.NowTicks + LookAgainTicks;
            }
        }

        // Sends our shared scores, one a packet, and then "done" to a gamer who came in.
        private void GamerJoined(object sender, GamerJoinedEventArgs e)
        {
            if (e.Gamer.IsLocal)
            {
                return;
            }
            LocalNetworkGamer me = session.LocalGamers[0];
            PacketMarshal m = new PacketMarshal(packetWriter, null);
            foreach (Highscore h in storage.SharedHighscores())
            {
                packetWriter.Write(PacketHighscore);
                h.Marshal(m);
                me.SendData(packetWriter, SendDataOptions.ReliableInOrder, e.Gamer);
            }
            packetWriter.Write(PacketDone);
            me.SendData(packetWriter, SendDataOptions.ReliableInOrder, e.Gamer);
        }

        private void Receive()
        {
            foreach (LocalNetworkGamer gamer in session.LocalGamers)
            {
                while (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;
                    gamer.ReceiveData(packetReader, out sender);
                    byte type = packetReader.ReadByte();
                    if (type < handlers.Length && handlers[type] != null)
                    {
                        handlers[type](gamer, packetReader, sender, type);
                    }
                }
            }
        }

        private void ReceiveHighscore(LocalNetworkGamer player, PacketReader reader, NetworkGamer sender, byte type)
        {
            Highscore h = new Highscore();
            h.Marshal(new PacketMarshal(null, reader));
            storage.AddHighscoreFromNetwork(h);
        }

        private void ReceiveDone(LocalNetworkGamer player, PacketReader reader, NetworkGamer sender, byte type)
        {
            // A sender who has already left is null.
            if (sender != null)
            {
                finished.Add(sender);
            }
        }

        // True when every other gamer in the session has sent "done".
        private bool AllFinished()
        {
            foreach (NetworkGamer gamer in session.RemoteGamers)
            {
                if (!finished.Member(gamer))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Marshal for packets: writes the fields to a PacketWriter or reads them from a
        /// PacketReader, in order; the names are not sent.
        /// </summary>
        private class PacketMarshal : Marshal
        {
            private PacketWriter writer;
            private PacketReader reader;

            public PacketMarshal(PacketWriter writer, PacketReader reader)
            {
                this.writer = writer;
                this.reader = reader;
            }

            public void Marshal(string name, ref DateTime date)
            {
                if (writer != null)
                    writer.Write(date.Ticks);
                else
                    date = new DateTime(reader.ReadInt64());
            }

            public void Marshal(string name, ref string txt)
            {
                if (writer != null)
                    writer.Write(txt == null ? string.Empty : txt);
                else
                    txt = reader.ReadString();
            }

            public void Marshal(string name, ref int val)
            {
                if (writer != null)
                    writer.Write(val);
                else
                    val = reader.ReadInt32();
            }
        }
    }
}
