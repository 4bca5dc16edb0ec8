using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Highscores2
{
    /// <summary>
    /// Keeps one score table per game type, best score first, and saves the tables to the storage
    /// device and loads them back. The save is a text file of "Name=value" lines written and read
    /// through Marshal: "Count=n", then for each score its fields (Date as ticks, Gamertag,
    /// Gametype, Score, Statistic, Note) and "Online=1" or "Online=0" for whether it is shared.
    /// </summary>
    public class Storage : GameComponent, Marshal
    {
        private const string ContainerName = "Highscores2";
        private const string FileName = "Highscores.sav";

        private static Storage instance;
        private static bool timingStarted;

        // The game adds scores from its game-over thread while Update and the queries run on the
        // game's thread.
        private readonly object sync = new object();
        private readonly List<string> gametypes = new List<string>();
        private readonly Dictionary<string, List<Highscore>> tables = new Dictionary<string, List<Highscore>>();
        // The scores added with submitOnline, which Network shares.
        private readonly HashSet<Highscore> shared = new HashSet<Highscore>();
        private bool changed;
        private StorageDevice device;
        private List<string> allGamersOnThisXbox = new List<string>();
        private List<string> localGamersOnThisXbox = new List<string>();
        // The save file while it is written or read through Marshal.
        private StreamWriter writer;
        private StreamReader reader;

        /// <summary>
        /// Raised after every change to the tables.
        /// </summary>
        public event EventHandler HighscoresChanged;

        /// <summary>
        /// Raised when StartLoading has read the saved tables.
        /// </summary>
        public event EventHandler LoadComplete;

        /// <summary>
        /// Raised when MaybeAutosave has written the tables.
        /// </summary>
        public event EventHandler SaveComplete;

        /// <summary>
        /// Raised for each score ranked into a table, from this machine or from the network.
        /// </summary>
        public event HighscoreEventHandler NewHighscoreFound;

        private Storage(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The storage attached last.
        /// </summary>
        public static Storage Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Adds a storage to the game's components and makes it the Instance. The game starts as a
        /// trial when trialMode is true: nothing is saved until TrialMode is set false.
        /// </summary>
        public static Storage Attach(Game game, bool trialMode)
        {
            // One clock for the process, so that a second game does not set it back.
            if (!timingStarted)
            {
                Timing.Init();
                timingStarted = true;
            }
            Storage storage = new Storage(game);
            storage.TrialMode = trialMode;
            game.Components.Add(storage);
            instance = storage;
            return storage;
        }

        /// <summary>
        /// While true, MaybeAutosave writes nothing.
        /// </summary>
        public bool TrialMode { get; set; }

        /// <summary>
        /// Every gamertag that has played on this machine; the game keeps and saves it.
        /// </summary>
        public List<string> AllGamersOnThisXbox
        {
            get { return allGamersOnThisXbox; }
            set { allGamersOnThisXbox = value; }
        }

        /// <summary>
        /// The gamertags on this machine without online privileges; the game keeps and saves it.
        /// </summary>
        public List<string> LocalGamersOnThisXbox
        {
            get { return localGamersOnThisXbox; }
            set { localGamersOnThisXbox = value; }
        }

        /// <summary>
        /// Makes an empty table for a game type. Scores of a game type without a table are not kept.
        /// </summary>
        public void AddGameType(string name)
        {
            lock (sync)
            {
                tables.Add(name, new List<Highscore>());
                gametypes.Add(name);
            }
        }

        /// <summary>
        /// Ranks a score into its game type's table (after the scores that are as good) and raises
        /// NewHighscoreFound and HighscoresChanged. With submitOnline the score is shared by Network.
        /// </summary>
        public void AddHighscore(Highscore score, bool submitOnline)
        {
            HighscoreEventArgs args;
            lock (sync)
            {
                args = Rank(score, false);
                if (args == null)
                {
                    return;
                }
                if (submitOnline)
                {
                    shared.Add(score);
                }
            }
            RaiseAdded(args);
        }

        /// <summary>
        /// The scores of a game type's table, best first: only gamertag's when it is not null, only
        /// those dated from 'from' (inclusive) when it is not null, only those dated before 'to'
        /// when it is not null, and at most max of them.
        /// </summary>
        public Highscore[] QueryHighscores(string gamertag, string gametype, DateTime? from, DateTime? to, int max)
        {
            List<Highscore> result = new List<Highscore>();
            lock (sync)
            {
                List<Highscore> table;
                if (tables.TryGetValue(gametype, out table))
                {
                    foreach (Highscore h in table)
                    {
                        if (result.Count >= max)
                        {
                            break;
                        }
                        if ((gamertag == null || h.Gamertag == gamertag)
                            && (from == null || h.Date >= from.Value)
                            && (to == null || h.Date < to.Value))
                        {
                            result.Add(h);
                        }
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// The device that StartLoading and MaybeAutosave use.
        /// </summary>
        public void SetDevice(StorageDevice device)
        {
            this.device = device;
        }

        /// <summary>
        /// Reads the saved tables from the device into the tables (a score that is already there is
        /// not read twice), then raises LoadComplete.
        /// </summary>
        public void StartLoading()
        {
            lock (sync)
            {
                if (device != null)
                {
                    using (StorageContainer container = device.OpenContainer(ContainerName))
                    {
                        string path = Path.Combine(container.Path, FileName);
                        if (File.Exists(path))
                        {
                            Marshal m = this;
                            using (reader = File.OpenText(path))
                            {
                                int count = 0;
                                m.Marshal("Count", ref count);
                                for (int i = 0; i < count; i++)
                                {
                                    Highscore h = new Highscore();
                                    h.Marshal(m);
                                    int online = 0;
                                    m.Marshal("Online", ref online);
                                    if (Holds(h))
                                    {
                                        continue;
                                    }
                                    if (Rank(h, false) != null && online != 0)
                                    {
                                        shared.Add(h);
                                    }
                                }
                            }
                            reader = null;
                            // Loading alone leaves nothing new to save.
                            changed = false;
                        }
                    }
                }
            }
            if (LoadComplete != null)
            {
                LoadComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the tables to the device when they have changed since the last save or load, the
        /// game is not a trial and the device is connected, then raises SaveComplete.
        /// </summary>
        public void MaybeAutosave()
        {
            lock (sync)
            {
                if (TrialMode || device == null || !device.IsConnected || !changed)
                {
                    return;
                }
                using (StorageContainer container = device.OpenContainer(ContainerName))
                {
                    Marshal m = this;
                    using (writer = File.CreateText(Path.Combine(container.Path, FileName)))
                    {
                        int count = 0;
                        foreach (string gametype in gametypes)
                        {
                            count += tables[gametype].Count;
                        }
                        m.Marshal("Count", ref count);
                        foreach (string gametype in gametypes)
                        {
                            foreach (Highscore h in tables[gametype])
                            {
                                h.Marshal(m);
                                int online = shared.Member(h) ? 1 : 0;
                                m.Marshal("Online", ref online);
                            }
                        }
                    }
                    writer = null;
                }
                changed = false;
            }
            if (SaveComplete != null)
            {
                SaveComplete(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The scores added with submitOnline (and loaded as such).
        /// </summary>
        internal Highscore[] SharedHighscores()
        {
            List<Highscore> result = new List<Highscore>();
            lock (sync)
            {
                foreach (Highscore h in shared)
                {
                    result.Add(h);
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Ranks a score received from another machine, unless the table already holds the same
        /// one, and raises NewHighscoreFound (FromNetwork true) and HighscoresChanged.
        /// </summary>
        internal void AddHighscoreFromNetwork(Highscore score)
        {
            HighscoreEventArgs args;
            lock (sync)
            {
                if (Holds(score))
                {
                    return;
                }
                args = Rank(score, true);
                if (args == null)
                {
                    return;
                }
            }
            RaiseAdded(args);
        }

        // Called under sync. Null when the game type has no table.
        private HighscoreEventArgs Rank(Highscore score, bool fromNetwork)
        {
            List<Highscore> table;
            if (!tables.TryGetValue(score.Gametype, out table))
            {
                return null;
            }
            int index = 0;
            int rankInGamertag = 1;
            while (index < table.Count && table[index].Score >= score.Score)
            {
                if (table[index].Gamertag == score.Gamertag)
                {
                    rankInGamertag++;
                }
                index++;
            }
            table.Insert(index, score);
            changed = true;

            HighscoreEventArgs args = new HighscoreEventArgs();
            args.FromNetwork = fromNetwork;
            args.Score = score;
            args.RankInGametype = index + 1;
            args.RankInGamertag = rankInGamertag;
            return args;
        }

        // Called under sync.
        private bool Holds(Highscore score)
        {
            List<Highscore> table;
            if (tables.TryGetValue(score.Gametype, out table))
            {
                foreach (Highscore h in table)
                {
                    if (h.SameAs(score))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void RaiseAdded(HighscoreEventArgs args)
        {
            if (NewHighscoreFound != null)
            {
                NewHighscoreFound(this, args);
            }
            if (HighscoresChanged != null)
            {
                HighscoresChanged(this, EventArgs.Empty);
            }
        }

        // Marshal for the save file: each field is one "Name=value" line.

        void Marshal.Marshal(string name, ref DateTime date)
        {
            long ticks = date.Ticks;
            MarshalLine(name, ref ticks);
            date = new DateTime(ticks);
        }

        void Marshal.Marshal(string name, ref string txt)
        {
            if (writer != null)
            {
                writer.WriteLine(name + "=" + txt);
            }
            else
            {
                txt = ReadLine(name);
            }
        }

        void Marshal.Marshal(string name, ref int val)
        {
            long l = val;
            MarshalLine(name, ref l);
            val = (int)l;
        }

        private void MarshalLine(string name, ref long val)
        {
            if (writer != null)
            {
                writer.WriteLine(name + "=" + val.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                val = long.Parse(ReadLine(name), CultureInfo.InvariantCulture);
            }
        }

        // The value of the next line, which must be that field's.
        private string ReadLine(string name)
        {
            string line = reader.ReadLine();
            if (line == null || !line.StartsWith(name + "=", StringComparison.Ordinal))
            {
                throw new InvalidDataException("Expected " + name + " in the high score file");
            }
            return line.Substring(name.Length + 1);
        }
    }
}
