/*
 * Plays games through a GameDriver and the Flight helpers to check the pause menu, the restart and
 * quit confirmations and the game over, including what each one writes to storage. Scores reads
 * stored high scores for one game type from the first component. Saved reads a file from the
 * driver's data folder and returns null while that file is unwritten. PauseChoose and
 * WaitForGameOver wait for screen changes and flags, so each next press acts on a settled screen.
 */
using System;
using System.IO;
using Highscores2;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace HyperShip.Tests
{
    /// <summary>
    /// The pause menu and the game over.
    /// </summary>
    public class PauseAndGameOverTests
    {
        static Menu Menu(GameDriver d)
        {
            return (Menu)d.Field("currentMenu");
        }

        /// <summary>
        /// Moves down the pause menu to the row and opens it with A.
        /// </summary>
        static void PauseChoose(GameDriver d, InGameMenuOption option, GameState.GameStateType opens)
        {
            // Only moves down, so the row must be reachable by Down presses from the current one.
            while (Menu(d).CurrentInGameMenuOption != option)
                d.Tap(Buttons.DPadDown);
            d.Tap(Buttons.A);
            d.WaitFor(opens);
        }

        static Highscore[] Scores(GameDriver d, string gametype)
        {
            return ((Storage)d.Game.Components[0]).QueryHighscores(null, gametype, null, null, 100);
        }

        static string Saved(GameDriver d, string container, string file)
        {
            // Files sit under DataFolder/XnaStorage/container/file; a missing file gives null,
            // which tests use to show that nothing was saved.
            string path = Path.Combine(d.DataFolder, "XnaStorage", container, file);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>
        /// Waits for the game over and its save, after which the menu shows.
        /// </summary>
        static void WaitForGameOver(GameDriver d)
        {
            // Both flags are awaited in order, so checks on saved scores and files run only after
            // the save has completed.
            d.WaitUntil(() => (bool)d.Field("isGameOver"), "the game over");
            d.WaitUntil(() => (bool)d.Field("gameOverSaveComplete"), "the game over save");
        }

        [Fact]
        public void ThePauseMenuResumesRestartsOpensOptionsAndHelpAndQuits()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                Flight.NewGame(d, GameState.GameMode.Normal, 1);
                Flight.FlyToWaveEnd(d);
                Awardments awardments = (Awardments)d.Field("currentAwardments");
                // Reaching the wave end unlocks an awardment, which the Quit step later expects to
                // find saved.
                d.WaitUntil(() => awardments.NeedToSave, "an awardment to unlock");

                // Start pauses, the level holds still, Resume goes on.
                Flight.Pause(d, Buttons.Start);
                Camera camera = (Camera)d.Field("currentCamera");
                // Camera Y is recorded and compared three frames later, because while paused it
                // must not move.
                float y = camera.Position.Y;
                d.Frames(3);
                Assert.Equal(y, camera.Position.Y);
                // A on the first pause row resumes.
                d.Tap(Buttons.A);
                d.WaitUntil(() => !Flight.State(d).Paused, "the game to resume");

                // Back pauses too; Options and Help open from here and B comes back to the pause.
                Flight.Pause(d, Buttons.Back);
                PauseChoose(d, InGameMenuOption.Options, GameState.GameStateType.Options);
                d.Tap(Buttons.B);
                d.WaitFor(GameState.GameStateType.NormalGame);
                PauseChoose(d, InGameMenuOption.Help, GameState.GameStateType.Help);
                d.Tap(Buttons.B);
                d.WaitFor(GameState.GameStateType.NormalGame);
                // Closing Options or Help returns to the game still paused.
                Assert.True(Flight.State(d).Paused);

                // Restart asks first: B goes back, A restarts through the join screen with the
                // same player joined, and Start begins again at the first wave.
                Ships ships = Flight.Ships(d);
                PauseChoose(d, InGameMenuOption.Restart, GameState.GameStateType.Restart);
                d.Tap(Buttons.B);
                d.WaitFor(GameState.GameStateType.NormalGame);
                // Cancelling with B keeps the same Ships object; confirming builds a new one, with
                // pad 0 joined and pad 1 not.
                Assert.Same(ships, Flight.Ships(d));
                // A reopens the confirmation because the cursor still rests on Restart.
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.Restart);
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.Join);
                Assert.NotSame(ships, Flight.Ships(d));
                Assert.Equal(Ship.Status.Alive, Flight.Ships(d)[0].CurrentStatus);
                Assert.Equal(Ship.Status.InActive, Flight.Ships(d)[1].CurrentStatus);
                d.Tap(Buttons.Start);
                d.WaitFor(GameState.GameStateType.NormalGame);
                Assert.False(Flight.State(d).Paused);
                // The new game begins at wave 0, and the restart writes no HighLevel.sav.
                Assert.Equal(0, Flight.Level(d).CurrentWave);
                Assert.Null(Saved(d, "hypership", "HighLevel.sav"));

                // Quit asks first too; A saves the highest wave and the awardments and goes to the menu.
                Flight.Pause(d, Buttons.Start);
                PauseChoose(d, InGameMenuOption.Quit, GameState.GameStateType.QuitConfirmation);
                d.Tap(Buttons.B);
                d.WaitFor(GameState.GameStateType.NormalGame);
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.QuitConfirmation);
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.Menu);
                Assert.False(Flight.State(d).InGame);
                // HighLevel.sav holds the highest wave reached, here 1, followed by a newline.
                Assert.Equal("1" + Environment.NewLine, Saved(d, "hypership", "HighLevel.sav"));
                // Awardments.sav has one line per awardment in index order, 1 for complete and 0
                // otherwise, and the earlier unlock must be among them.
                string[] flags = Saved(d, "hypership", "Awardments.sav").Split(Environment.NewLine);
                for (int i = 0; i < awardments.Count; i++)
                    Assert.Equal(awardments[i].Complete ? "1" : "0", flags[i]);
                Assert.Contains("1", flags);
            }
        }

        [Fact]
        public void GameOverShowsTheSkullKeepsTheScoresAndOffersTryAgainAndQuit()
        {
            // The full version is needed for Hardcore and for scores to be kept.
            Guide.SetFullVersion(true);
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                // Hardcore: one life, so the first crash ends the game.
                Flight.NewGame(d, GameState.GameMode.Hardcore, 1);
                Ship ship = Flight.Ships(d)[0];
                // Waiting for a score above 10 gives the stored entry a non-zero score to match.
                d.WaitUntil(() => ship.Score > 10f, "a score");
                Flight.Crash(d, 0);
                object skull = d.Field("skullParticles");
                // The skull's particleTimer is read by name from skullParticles and must be
                // running during the game over.
                d.WaitUntil(() => (bool)d.Field("isGameOver") && (float)GameDriver.Get(skull, "particleTimer") > 0f, "the skull");
                WaitForGameOver(d);
                Highscore[] scores = Scores(d, "Hardcore");
                Assert.Single(scores);
                // With nobody signed in, the score is stored under *Guest*, as the float score
                // truncated to an int.
                Assert.Equal("*Guest*", scores[0].Gamertag);
                Assert.Equal((int)ship.Score, scores[0].Score);
                Assert.Contains("Gametype=Hardcore", Saved(d, "highscores2", "Highscores.sav"));

                // Try Again: the join screen with the player still joined, then a new game.
                Assert.Equal(GameOverMenuOption.TryAgain, Menu(d).CurrentGameOverMenuOption);
                // Try Again is the default row; it opens the join screen with the player still
                // joined.
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.Join);
                Assert.Equal(Ship.Status.Alive, Flight.Ships(d)[0].CurrentStatus);
                d.Tap(Buttons.Start);
                d.WaitFor(GameState.GameStateType.NormalGame);
                Assert.False((bool)d.Field("isGameOver"));

                // Quit: the menu, and the second score is kept as well.
                ship = Flight.Ships(d)[0];
                d.WaitUntil(() => ship.Score > 10f, "a score");
                Flight.Crash(d, 0);
                WaitForGameOver(d);
                d.Tap(Buttons.DPadDown);
                Assert.Equal(GameOverMenuOption.Quit, Menu(d).CurrentGameOverMenuOption);
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.Menu);
                Assert.False(Flight.State(d).InGame);
                // Quitting after the second game over keeps both Hardcore scores.
                Assert.Equal(2, Scores(d, "Hardcore").Length);
            }
        }

        [Fact]
        public void TrialAndPracticeGameOversKeepNoScores()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                // A trial player on the last life.
                Flight.NewGame(d, GameState.GameMode.Normal, 1);
                Ship ship = Flight.Ships(d)[0];
                d.WaitUntil(() => ship.Score > 10f, "a score");
                // Zero lives makes this crash end the game.
                ship.Lives = 0;
                Flight.Crash(d, 0);
                WaitForGameOver(d);
                // In the trial, the game over shows a message with its timer running and stores no
                // Normal score.
                Assert.Equal("Saving Scores Disabled in Trial Mode", d.Field("fileSaveMessage"));
                Assert.True((float)d.Field("fileSaveErrorTimer") > 0f);
                Assert.Empty(Scores(d, "Normal"));
                // Down then A picks Quit from the game over menu.
                d.Tap(Buttons.DPadDown);
                d.Tap(Buttons.A);
                d.WaitFor(GameState.GameStateType.Menu);

                // Bought, a Practice game keeps none either.
                Guide.SetFullVersion(true);
                Flight.NewGame(d, GameState.GameMode.Practice, 1);
                ship = Flight.Ships(d)[0];
                d.WaitUntil(() => ship.Score > 10f, "a score");
                ship.Lives = 0;
                Flight.Crash(d, 0);
                WaitForGameOver(d);
                Assert.Equal("Saving Scores Disabled in Practice", d.Field("fileSaveMessage"));
                Assert.True((float)d.Field("fileSaveErrorTimer") > 0f);
                // Practice stores a score under none of the listed game types, and the high score
                // file is never written.
                foreach (string gametype in new[] { "Normal", "Hardcore", "SuperSpeed", "CoinDown" })
                    Assert.Empty(Scores(d, gametype));
                Assert.Null(Saved(d, "highscores2", "Highscores.sav"));
            }
        }
    }
}
