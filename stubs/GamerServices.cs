// Stands in for XNA 3.1's Microsoft.Xna.Framework.GamerServices (the console's sign-in, LIVE and
// Marketplace), which MonoGame does not have. Nobody is signed in and the title is a trial; only a
// test's own (internal) call signs a gamer in or makes it the full version.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A player profile.
    /// </summary>
    public class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        /// <summary>
        /// The profile's name.
        /// </summary>
        public string Gamertag { get; protected set; }

        /// <summary>
        /// The gamers signed in on this machine (none unless a test signs one in).
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    /// <summary>
    /// A profile signed in on a controller.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        readonly GamerPrivileges privileges = new GamerPrivileges();
        readonly GamerPresence presence = new GamerPresence();

        internal SignedInGamer(string gamertag, PlayerIndex playerIndex, bool isSignedInToLive)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
            IsSignedInToLive = isSignedInToLive;
        }

        public PlayerIndex PlayerIndex { get; private set; }

        public bool IsSignedInToLive { get; private set; }

        public GamerPrivileges Privileges
        {
            get { return privileges; }
        }

        public GamerPresence Presence
        {
            get { return presence; }
        }

        /// <summary>
        /// Test-only: signs a gamer in on a controller, replacing any gamer there.
        /// </summary>
        internal static SignedInGamer SignIn(PlayerIndex playerIndex, string gamertag, bool isSignedInToLive,
            bool allowOnlineSessions, bool allowPurchaseContent)
        {
            SignedInGamer gamer = new SignedInGamer(gamertag, playerIndex, isSignedInToLive);
            gamer.Privileges.AllowOnlineSessions = allowOnlineSessions;
            gamer.Privileges.AllowPurchaseContent = allowPurchaseContent;
            SignedInGamers.Set(gamer);
            return gamer;
        }

        /// <summary>
        /// Test-only: signs everybody out.
        /// </summary>
        internal static void SignOutAll()
        {
            SignedInGamers.Clear();
        }
    }

    /// <summary>
    /// The signed-in gamers: indexed by position (0 to Count - 1) or by controller (null where
    /// nobody is signed in).
    /// </summary>
    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        readonly List<SignedInGamer> gamers = new List<SignedInGamer>();

        public int Count
        {
            get { lock (gamers) return gamers.Count; }
        }

        public SignedInGamer this[int index]
        {
            get { lock (gamers) return gamers[index]; }
        }

        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                lock (gamers)
                {
                    foreach (SignedInGamer gamer in gamers)
                    {
                        if (gamer.PlayerIndex == index)
                        {
                            return gamer;
                        }
                    }
                }
                return null;
            }
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            lock (gamers) return new List<SignedInGamer>(gamers).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void Set(SignedInGamer gamer)
        {
            lock (gamers)
            {
                gamers.RemoveAll(g => g.PlayerIndex == gamer.PlayerIndex);
                gamers.Add(gamer);
                gamers.Sort((a, b) => a.PlayerIndex.CompareTo(b.PlayerIndex));
            }
        }

        internal void Clear()
        {
            lock (gamers) gamers.Clear();
        }
    }

    /// <summary>
    /// What a signed-in gamer may do.
    /// </summary>
    public class GamerPrivileges
    {
        public bool AllowOnlineSessions { get; internal set; }

        public bool AllowPurchaseContent { get; internal set; }
    }

    /// <summary>
    /// What the gamer's friends see the gamer doing.
    /// </summary>
    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    /// <summary>
    /// The presence modes the game sets.
    /// </summary>
    public enum GamerPresenceMode
    {
        AtTitle,
        TimeAttack,
    }

    /// <summary>
    /// The component that ran the gamer services; nothing to run here.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    /// <summary>
    /// The console's system interface: licence, Marketplace and the storage device selector.
    /// </summary>
    public static class Guide
    {
        static volatile bool isFullVersion;

        /// <summary>
        /// True while the title is an unpaid trial; only a test's call to
        /// <see cref="SetFullVersion"/> changes it.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return !isFullVersion; }
        }

        /// <summary>
        /// Accepted and kept; it does not change <see cref="IsTrialMode"/>.
        /// </summary>
        public static bool SimulateTrialMode { get; set; }

        /// <summary>
        /// No system dialog is ever showing.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// There is no Marketplace here: nothing is bought.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Picks the one storage device at once and calls back on another thread, as the console did.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            StorageDeviceResult result = new StorageDeviceResult(state, new StorageDevice());
            if (callback != null)
            {
                ThreadPool.QueueUserWorkItem(delegate { callback(result); });
            }
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((StorageDeviceResult)result).Device;
        }

        /// <summary>
        /// Test-only: makes the title the full (paid) version, or a trial again.
        /// </summary>
        internal static void SetFullVersion(bool full)
        {
            isFullVersion = full;
        }

        sealed class StorageDeviceResult : IAsyncResult
        {
            readonly ManualResetEvent waitHandle = new ManualResetEvent(true);

            public StorageDeviceResult(object state, StorageDevice device)
            {
                AsyncState = state;
                Device = device;
            }

            public StorageDevice Device { get; private set; }

            public object AsyncState { get; private set; }

            public WaitHandle AsyncWaitHandle
            {
                get { return waitHandle; }
            }

            public bool CompletedSynchronously
            {
                get { return false; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }
}
