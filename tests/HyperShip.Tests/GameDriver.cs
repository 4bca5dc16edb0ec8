using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HyperShip.Tests
{
    /// <summary>
    /// Runs the game as Program.Main does, on a thread of its own, and plays it with virtual pads.
    /// Each driver gets a fresh storage folder (XDG_DATA_HOME) unless it is handed one to restart in.
    /// </summary>
    public sealed class GameDriver : IDisposable
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(60);

        readonly Thread thread;
        readonly Game before = Running();
        Exception crash;
        public readonly string DataFolder;
        public Game1 Game;
        public VirtualPad[] Pads = new VirtualPad[0];

        GameDriver(string dataFolder)
        {
            // MonoGame leaves an ended game's GL context for the next game's loop to delete after its
            // window is gone, which crashes in Mesa; ExceptionGame empties the list the same way.
            ((System.Collections.IList)typeof(Microsoft.Xna.Framework.Graphics.GraphicsDevice)
                .GetField("_disposeContexts", Any).GetValue(null)).Clear();
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("hypership-").FullName;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            thread = new Thread(() =>
            {
                // MonoGame takes the first thread that used it as its UI thread; each game here has its own.
                typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetField("_mainThreadId", Any)
                    .SetValue(null, Environment.CurrentManagedThreadId);
                try { typeof(Program).GetMethod("Main", Any).Invoke(null, new object[] { new string[0] }); }
                catch (Exception e) { crash = e; }
            });
            thread.Start();
            WaitUntil(() => Running() is Game1 g && Get(g, "currentGameState") != null, "the game to load its content");
            Game = (Game1)Running();
        }

        /// <summary>
        /// Starts the game, plugs in the pads once SDL runs, and waits for the given state.
        /// </summary>
        public static GameDriver Start(int pads = 1, string dataFolder = null)
        {
            GameDriver d = new GameDriver(dataFolder);
            d.WaitUntil(() => VirtualPad.IsSdlReady, "SDL");
            d.Pads = new VirtualPad[pads];
            for (int i = 0; i < pads; i++)
                d.Pads[i] = VirtualPad.Attach();
            return d;
        }

        /// <summary>
        /// Starts the game and plays through the intros and the title screen to the main menu.
        /// </summary>
        public static GameDriver StartAtMenu(int pads = 1, string dataFolder = null)
        {
            GameDriver d = Start(pads, dataFolder);
            d.WaitFor(GameState.GameStateType.ElnoRiaIntro);
            d.Tap(Buttons.A);
            d.WaitFor(GameState.GameStateType.Intro);
            d.Tap(Buttons.A);
            d.WaitFor(GameState.GameStateType.TitleScreen);
            d.Tap(Buttons.Start);
            d.WaitFor(GameState.GameStateType.Menu);
            return d;
        }

        static Game Running()
        {
            return (Game)typeof(Game).GetProperty("Instance", Any).GetValue(null);
        }

        public static object Get(object o, string name)
        {
            Type t = o as Type ?? o.GetType();
            object target = o is Type ? null : o;
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) return f.GetValue(target);
                PropertyInfo p = t.GetProperty(name, Any);
                if (p != null) return p.GetValue(target);
            }
            throw new MissingMemberException(o.ToString(), name);
        }

        public static void Set(object o, string name, object value)
        {
            Type t = o as Type ?? o.GetType();
            object target = o is Type ? null : o;
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Any);
                if (f != null) { f.SetValue(target, value); return; }
                PropertyInfo p = t.GetProperty(name, Any);
                if (p != null) { p.SetValue(target, value); return; }
            }
            throw new MissingMemberException(o.ToString(), name);
        }

        public object Field(string name) { return Get(Game, name); }

        public GameState.GameStateType State
        {
            get { return ((GameState)Field("currentGameState")).CurrentGameState; }
        }

        public void WaitUntil(Func<bool> condition, string what)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (true)
            {
                if (crash != null) throw new Exception("The game ended with an exception", crash);
                Game g = Running();
                if (g is ExceptionGame && g != before && Get(g, "exception") != null)
                {
                    Exception shown = (Exception)Get(g, "exception");
                    g.Exit();
                    throw new Exception("The game showed ExceptionGame", shown);
                }
                if (condition()) return;
                if (sw.Elapsed > Timeout)
                    throw new TimeoutException("Waited in vain for " + what + "; the state is " + SafeState());
                Thread.Sleep(10);
            }
        }

        string SafeState()
        {
            try { return State.ToString(); } catch (Exception) { return "unknown"; }
        }

        public void WaitFor(GameState.GameStateType state)
        {
            WaitUntil(() => State == state, state.ToString());
        }

        GamePadState Seen(int player)
        {
            return (GamePadState)Field("previousPlayer" + (player + 1) + "GamePadState");
        }

        /// <summary>
        /// Presses and releases buttons on a pad, each held until one Update of the game has seen it.
        /// </summary>
        public void Tap(Buttons b, int player = 0)
        {
            Pads[player].Press(b);
            WaitUntil(() => Seen(player).IsButtonDown(b), "the game to see " + b + " down");
            Pads[player].Release(b);
            WaitUntil(() => Seen(player).IsButtonUp(b), "the game to see " + b + " up");
        }

        /// <summary>
        /// Holds buttons until the condition is met, then lets go.
        /// </summary>
        public void HoldUntil(Buttons b, Func<bool> condition, string what, int player = 0, bool seenUp = true)
        {
            Pads[player].Press(b);
            try { WaitUntil(condition, what); }
            finally { Pads[player].Release(b); }
            if (seenUp) WaitUntil(() => Seen(player).IsButtonUp(b), "the game to see " + b + " up");
        }

        /// <summary>
        /// Waits for the given number of the game's updates.
        /// </summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                TimeSpan before = ((GameTime)Field("gameTimeForThreads")).TotalGameTime;
                WaitUntil(() => ((GameTime)Field("gameTimeForThreads")).TotalGameTime != before, "an update");
            }
        }

        /// <summary>
        /// Picks a main menu row by holding down, then opens it with A.
        /// </summary>
        public void Choose(MenuOption option, GameState.GameStateType opens)
        {
            Menu menu = (Menu)Field("currentMenu");
            if (menu.CurrentMenuOption != option)
                HoldUntil(Buttons.DPadDown, () => menu.CurrentMenuOption == option, option.ToString());
            Tap(Buttons.A);
            WaitFor(opens);
        }

        /// <summary>
        /// Leaves through the main menu's Exit and waits for the process's game to end.
        /// </summary>
        public void ExitThroughMenu()
        {
            Choose(MenuOption.Exit, GameState.GameStateType.Exit);
            HoldUntil(Buttons.A, () => State == GameState.GameStateType.DisposeGame, "the exit", 0, false);
            Assert.True(thread.Join(Timeout), "the game did not end");
            if (crash != null) throw new Exception("The game ended with an exception", crash);
        }

        public void Dispose()
        {
            foreach (VirtualPad p in Pads)
                p.Dispose();
            if (thread.IsAlive)
            {
                // The game ends first: in play its thread waits for the shot thread, which stops at
                // DisposeGame; then its helper threads are let go.
                Running().Exit();
                thread.Join(Timeout);
                if (Game != null)
                    ((GameState)Field("currentGameState")).CurrentGameState = GameState.GameStateType.DisposeGame;
            }
            Guide.SetFullVersion(false);
            SignedInGamer.SignOutAll();
        }
    }
}
