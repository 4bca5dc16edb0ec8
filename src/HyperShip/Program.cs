/*
 * Holds game-wide flags and per-frame values as static properties, such as the elapsed time and
 * level speed the camera reads, and starts the game. Main hands off to Run, which creates and runs
 * a fresh instance of the game type. Outside a debugger, an exception escaping that run is caught
 * and an ExceptionGame is run with it.
 */
using System;

namespace HyperShip
{
    /// <summary>
    /// The main class.
    /// </summary>
    public static class Program
    {
        static bool pcversion = false;
        public static bool PCVersion
        {
            get { return pcversion; }
            set { pcversion = value; }
        }

        static float elapsedTime = 0;
        public static float ElapsedTime
        {
            get { return elapsedTime; }
            set { elapsedTime = value; }
        }

        static float levelSpeed = 0;
        public static float LevelSpeed
        {
            get { return levelSpeed; }
            set { levelSpeed = value; }
        }

        static bool signedInGamerFound = false;
        public static bool SignedInGamerFound
        {
            get { return signedInGamerFound; }
            set { signedInGamerFound = value; }
        }

        static bool funModeUnlocked = false;
        public static bool FunModeUnlocked
        {
            get { return funModeUnlocked; }
            set { funModeUnlocked = value; }
        }
        static int playerCount = 0;
        public static int PlayerCount
        {
            get { return playerCount; }
            set { playerCount = value; }
        }

        /// <summary>
        /// Stays null until assigned.
        /// </summary>
        static Microsoft.Xna.Framework.Storage.StorageDevice device;
        public static Microsoft.Xna.Framework.Storage.StorageDevice Device
        {
            get { return device; }
            set { device = value; }
        }

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game1 game = new Game1()){
                Program.Run<Game1>();
            }
        }

        /// <summary>
        /// The new() constraint lets Run construct any Game subclass, and each using block disposes
        /// the instance once Run returns.
        /// </summary>
        public static void Run<T>() where T : Microsoft.Xna.Framework.Game, new()
        {
            // With a debugger attached nothing is caught, so the debugger stops where an exception
            // is thrown.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                using (var y = new T()) { y.Run(); }
                return;
            }
            try
            {
                using (var y = new T()) { y.Run(); }
            }
            catch (Exception ex)
            {
                // ExceptionGame is given the caught exception and run as a separate game before
                // Run returns.
                using (ExceptionGame e = new ExceptionGame(ex))
                    e.Run();
                return;
            }
        }

    }
}
