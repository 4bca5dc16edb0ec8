// Stands in for XNA 3.1's Microsoft.Xna.Framework.Net (System Link and LIVE network sessions), which
// MonoGame does not have. Sessions live in one list for the process; each machine (each game) has
// its own NetworkSession object with its own gamer objects, and a packet one gamer sends is queued
// for the gamer it is sent to in the same session. No sockets.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    /// <summary>
    /// The kind of network session (the value Highscores2 uses).
    /// </summary>
    public enum NetworkSessionType
    {
        PlayerMatch = 2,
    }

    /// <summary>
    /// How a packet is delivered (the value Highscores2 uses); every packet here arrives, in order.
    /// </summary>
    public enum SendDataOptions
    {
        ReliableInOrder = 3,
    }

    /// <summary>
    /// Eight optional numbers that describe a session; a search matches the ones it sets.
    /// </summary>
    public class NetworkSessionProperties
    {
        readonly int?[] values = new int?[8];

        public int? this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }
    }

    /// <summary>
    /// A session that Find saw and that can be joined.
    /// </summary>
    public class AvailableNetworkSession
    {
        internal AvailableNetworkSession(NetworkSession.Shared shared)
        {
            Shared = shared;
        }

        internal NetworkSession.Shared Shared { get; private set; }
    }

    /// <summary>
    /// The sessions that Find saw.
    /// </summary>
    public class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> sessions)
            : base(sessions)
        {
        }
    }

    /// <summary>
    /// Raised by NetworkSession.Update for each gamer that has come into the session, this
    /// machine's own gamer included.
    /// </summary>
    public class GamerJoinedEventArgs : EventArgs
    {
        internal GamerJoinedEventArgs(NetworkGamer gamer)
        {
            Gamer = gamer;
        }

        public NetworkGamer Gamer { get; private set; }
    }

    /// <summary>
    /// A gamer in a network session, as one machine sees it.
    /// </summary>
    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(NetworkSession session, byte id, string gamertag)
        {
            Session = session;
            Id = id;
            Gamertag = gamertag;
        }

        internal NetworkSession Session { get; private set; }

        /// <summary>
        /// The gamer's number in the session, the same on every machine.
        /// </summary>
        public byte Id { get; private set; }

        /// <summary>
        /// True for the gamer playing on this machine.
        /// </summary>
        public bool IsLocal
        {
            get { return this is LocalNetworkGamer; }
        }
    }

    /// <summary>
    /// This machine's gamer in a network session: sends and receives the packets.
    /// </summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        readonly Queue<KeyValuePair<byte, byte[]>> inbox = new Queue<KeyValuePair<byte, byte[]>>();

        internal LocalNetworkGamer(NetworkSession session, byte id, string gamertag)
            : base(session, id, gamertag)
        {
        }

        /// <summary>
        /// True while packets are waiting for ReceiveData.
        /// </summary>
        public bool IsDataAvailable
        {
            get { lock (NetworkSession.Sync) return inbox.Count > 0; }
        }

        /// <summary>
        /// Sends what the writer holds to one gamer of the session and empties the writer. A gamer
        /// who has left gets nothing.
        /// </summary>
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            byte[] bytes = data.TakeData();
            lock (NetworkSession.Sync)
            {
                foreach (NetworkSession member in Session.Common.Members)
                {
                    if (member.LocalGamer.Id == recipient.Id)
                    {
                        member.LocalGamer.inbox.Enqueue(new KeyValuePair<byte, byte[]>(Id, bytes));
                    }
                }
            }
        }

        /// <summary>
        /// Puts the oldest waiting packet into the reader, from its start, and gives its sender
        /// (null if the sender has left since). Returns the packet's length in bytes.
        /// </summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<byte, byte[]> packet;
            lock (NetworkSession.Sync)
            {
                packet = inbox.Dequeue();
                sender = Session.FindGamer(packet.Key);
            }
            data.SetData(packet.Value);
            return packet.Value.Length;
        }
    }

    /// <summary>
    /// Builds a packet in memory.
    /// </summary>
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream())
        {
        }

        internal byte[] TakeData()
        {
            Flush();
            MemoryStream stream = (MemoryStream)BaseStream;
            byte[] bytes = stream.ToArray();
            stream.SetLength(0);
            return bytes;
        }
    }

    /// <summary>
    /// Reads a received packet from memory.
    /// </summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream())
        {
        }

        internal void SetData(byte[] bytes)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(bytes, 0, bytes.Length);
            stream.Position = 0;
        }
    }

    /// <summary>
    /// One machine's place in a network session.
    /// </summary>
    public sealed class NetworkSession : IDisposable
    {
        /// <summary>
        /// The session as all its machines share it.
        /// </summary>
        internal class Shared
        {
            internal NetworkSessionType Type;
            internal NetworkSessionProperties Properties;
            internal int MaxGamers;
            internal byte NextId;
            internal List<NetworkSession> Members = new List<NetworkSession>();
        }

        internal static readonly object Sync = new object();

        // The sessions that can be found and joined, for the whole process.
        static readonly List<Shared> openSessions = new List<Shared>();

        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<GamerJoinedEventArgs> joined = new List<GamerJoinedEventArgs>();
        bool disposed;

        NetworkSession(Shared common, bool isHost)
        {
            Common = common;
            IsHost = isHost;
        }

        internal Shared Common { get; private set; }

        internal LocalNetworkGamer LocalGamer { get; private set; }

        /// <summary>
        /// Raised from Update for each gamer that has come in.
        /// </summary>
        public event EventHandler<GamerJoinedEventArgs> GamerJoined;

        /// <summary>
        /// True on the machine that created the session.
        /// </summary>
        public bool IsHost { get; private set; }

        /// <summary>
        /// The gamer on this machine.
        /// </summary>
        public ReadOnlyCollection<LocalNetworkGamer> LocalGamers
        {
            get { return new ReadOnlyCollection<LocalNetworkGamer>(new LocalNetworkGamer[] { LocalGamer }); }
        }

        /// <summary>
        /// The gamers on the other machines.
        /// </summary>
        public ReadOnlyCollection<NetworkGamer> RemoteGamers
        {
            get
            {
                lock (Sync)
                {
                    return allGamers.FindAll(delegate(NetworkGamer g) { return !g.IsLocal; }).AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Creates a session with the first signed-in gamer of this machine in it, and makes it
        /// findable until its host leaves.
        /// </summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers,
            int privateGamerSlots, NetworkSessionProperties sessionProperties)
        {
            Shared shared = new Shared();
            shared.Type = sessionType;
            shared.Properties = sessionProperties;
            shared.MaxGamers = maxGamers;
            NetworkSession session = new NetworkSession(shared, true);
            lock (Sync)
            {
                openSessions.Add(shared);
                session.Enter();
            }
            return session;
        }

        /// <summary>
        /// The open sessions of that type with room for the local gamers, whose properties have
        /// every value that the search sets.
        /// </summary>
        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers,
            NetworkSessionProperties searchProperties)
        {
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            lock (Sync)
            {
                foreach (Shared shared in openSessions)
                {
                    if (shared.Type != sessionType || shared.Members.Count + maxLocalGamers > shared.MaxGamers)
                    {
                        continue;
                    }
                    bool matches = true;
                    for (int i = 0; i < 8; i++)
                    {
                        if (searchProperties[i] != null && searchProperties[i] != shared.Properties[i])
                        {
                            matches = false;
                        }
                    }
                    if (matches)
                    {
                        found.Add(new AvailableNetworkSession(shared));
                    }
                }
            }
            return new AvailableNetworkSessionCollection(found);
        }

        /// <summary>
        /// Joins a session that Find saw.
        /// </summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            NetworkSession session = new NetworkSession(availableSession.Shared, false);
            lock (Sync)
            {
                if (!openSessions.Contains(availableSession.Shared))
                {
                    throw new InvalidOperationException("The session is no longer open");
                }
                session.Enter();
            }
            return session;
        }

        /// <summary>
        /// Raises GamerJoined for the gamers that came in since the last Update.
        /// </summary>
        public void Update()
        {
            List<GamerJoinedEventArgs> events;
            lock (Sync)
            {
                events = new List<GamerJoinedEventArgs>(joined);
                joined.Clear();
            }
            foreach (GamerJoinedEventArgs e in events)
            {
                if (GamerJoined != null)
                {
                    GamerJoined(this, e);
                }
            }
        }

        /// <summary>
        /// Leaves the session. When the host leaves, nobody else can find or join it.
        /// </summary>
        public void Dispose()
        {
            lock (Sync)
            {
                if (disposed)
                {
                    return;
                }
                disposed = true;
                Common.Members.Remove(this);
                foreach (NetworkSession member in Common.Members)
                {
                    member.allGamers.Remove(member.FindGamer(LocalGamer.Id));
                }
                if (IsHost || Common.Members.Count == 0)
                {
                    openSessions.Remove(Common);
                }
            }
        }

        internal NetworkGamer FindGamer(byte id)
        {
            foreach (NetworkGamer gamer in allGamers)
            {
                if (gamer.Id == id)
                {
                    return gamer;
                }
            }
            return null;
        }

        // Called under Sync: gives this machine its gamer and tells every member about every other.
        void Enter()
        {
            string gamertag = null;
            if (Gamer.SignedInGamers.Count > 0)
            {
                gamertag = Gamer.SignedInGamers[0].Gamertag;
            }
            LocalGamer = new LocalNetworkGamer(this, Common.NextId++, gamertag);
            foreach (NetworkSession member in Common.Members)
            {
                member.AddGamer(new NetworkGamer(member, LocalGamer.Id, LocalGamer.Gamertag));
                AddGamer(new NetworkGamer(this, member.LocalGamer.Id, member.LocalGamer.Gamertag));
            }
            AddGamer(LocalGamer);
            Common.Members.Add(this);
        }

        void AddGamer(NetworkGamer gamer)
        {
            allGamers.Add(gamer);
            joined.Add(new GamerJoinedEventArgs(gamer));
        }
    }
}
