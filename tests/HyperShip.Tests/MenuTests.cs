/*
 * Drives the main menu and the screens it opens through a GameDriver: each test presses pad
 * buttons, then reads the game's state and its fields by name. The helpers read that state back.
 * Cues takes snapshots of the audio cues, so PlayedSince can tell whether a sound started after a
 * press. Mode reads the selected game mode, Rows turns the high scores screen's drawn text into
 * comparable strings, and Add stores a score through the first game component. Each test starts
 * its own driver at the menu and disposes of it, and every press acts on whatever screen the
 * previous step left open.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace HyperShip.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// The cues of one name that the game's audio engine holds as playing or not yet updated.
        /// </summary>
        static List<Cue> Cues(GameDriver d, string name)
        {
            List<Cue> named = new List<Cue>();
            try
            {
                // Copies the engine's cue list with ToArray before filtering, so the loop walks a
                // snapshot. An ArgumentException while reading or copying leaves the result empty
                // instead of failing the test.
                foreach (Cue c in ((List<Cue>)GameDriver.Get(d.Field("audioEngine"), "ActiveCues")).ToArray())
                    if (c != null && c.Name == name) named.Add(c);
            }
            catch (ArgumentException) { }
            return named;
        }

        static bool PlayedSince(GameDriver d, string name, List<Cue> before)
        {
            // A cue counts only if the earlier snapshot doesn't contain it, so a same-named cue
            // that was already held before the press isn't taken as its sound.
            return Cues(d, name).Exists(c => !before.Contains(c));
        }

        static GameState.GameMode Mode(GameDriver d)
        {
            return ((GameState)d.Field("currentGameState")).CurrentGameMode;
        }

        /// <summary>
        /// The rows the high scores screen drew last, as "rank gamertag score".
        /// </summary>
        static string Rows(GameDriver d)
        {
            Game1.Text[] texts;
            // Any failure casting or copying the list yields a placeholder that never equals an
            // expected row string, so the comparison is simply false.
            try { texts = ((List<Game1.Text>)d.Field("hiscoreText")).ToArray(); }
            catch (Exception) { return "(being built)"; }
            List<string> rows = new List<string>();
            // Each drawn row takes six Text entries, and the first three are rank, gamertag and
            // score. The bound i + 2 < Length drops a trailing partial row. For 12 entries, i
            // takes the values 0 and 6, giving two rows; with no entries the result is an empty
            // string, which the empty table check expects.
            for (int i = 0; i + 2 < texts.Length; i += 6)
                rows.Add(texts[i].Str + " " + texts[i + 1].Str + " " + texts[i + 2].Str);
            return string.Join(", ", rows);
        }

        /// <summary>
        /// Stores a score with a fixed date through the first component, cast to the high score
        /// storage, so tests can fill tables without playing.
        /// </summary>
        static void Add(GameDriver d, string gamertag, string gametype, int score)
        {
            ((Highscores2.Storage)d.Game.Components[0]).AddHighscore(
                new Highscores2.Highscore(new DateTime(2010, 1, 1), gamertag, gametype, score, 1, "0"), false);
        }

        [Fact]
        public void MainMenuOpensEachRowAndBGoesBackXAsksToBuyYShowsOtherGames()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                Menu menu = (Menu)d.Field("currentMenu");
                Assert.Equal(MenuOption.NewGame, menu.CurrentMenuOption);
                // Up from New Game wraps to Exit, the last row, and Down brings the cursor back.
                d.Tap(Buttons.DPadUp);
                Assert.Equal(MenuOption.Exit, menu.CurrentMenuOption);
                d.Tap(Buttons.DPadDown);
                GameState.GameStateType[] opens =
                {
                    GameState.GameStateType.GameMode, GameState.GameStateType.Awardments,
                    GameState.GameStateType.HighScores, GameState.GameStateType.Options,
                    GameState.GameStateType.Help, GameState.GameStateType.Credits, GameState.GameStateType.Exit
                };
                // The cast (MenuOption)(i + 1) makes row i + 1 open opens[i], so New Game is 1 and
                // Exit is 7 in menu order. Every screen, Exit included, returns to the menu on B.
                for (int i = 0; i < opens.Length; i++)
                {
                    // The cursor already rests on New Game for the first row; each later row needs
                    // one Down.
                    if (i > 0) d.Tap(Buttons.DPadDown);
                    Assert.Equal((MenuOption)(i + 1), menu.CurrentMenuOption);
                    d.Tap(Buttons.A);
                    Assert.Equal(opens[i], d.State);
                    d.Tap(Buttons.B);
                    Assert.Equal(GameState.GameStateType.Menu, d.State);
                }

                // Nobody is signed in: X in the trial gets the buzzer and the LIVE account message.
                List<Cue> buzzers = Cues(d, "Buzzer");
                // X is held until a Buzzer cue started after the snapshot exists. The running
                // message timer and the unchanged Menu state show the purchase was refused.
                d.HoldUntil(Buttons.X, () => PlayedSince(d, "Buzzer", buzzers), "the buzzer");
                Assert.True((float)d.Field("LiveRequiredTimer") > 0f);
                Assert.Equal(GameState.GameStateType.Menu, d.State);

                d.Tap(Buttons.Y);
                Assert.Equal(GameState.GameStateType.OtherGames, d.State);
                // Other Games opens on picture 1; each A advances one picture, and after 3 it
                // wraps back to 1.
                Assert.Equal(1, d.Field("currentOtherGame"));
                foreach (int picture in new[] { 2, 3, 1 })
                {
                    d.Tap(Buttons.A);
                    Assert.Equal(picture, d.Field("currentOtherGame"));
                }
                d.Tap(Buttons.B);
                Assert.Equal(GameState.GameStateType.Menu, d.State);
            }
        }

        [Fact]
        public void BuyPromptOpensOnlyForTheLiveGamerOnThePadThatMayPurchase()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                // With Ann signed in on pad one and all three flags set, X plays Select for the
                // marketplace, with no buzzer and no LIVE message.
                SignedInGamer.SignIn(PlayerIndex.One, "Ann", true, true, true);
                List<Cue> buzzers = Cues(d, "Buzzer"), selects = Cues(d, "Select");
                d.HoldUntil(Buttons.X, () => PlayedSince(d, "Select", selects), "the marketplace");
                Assert.False(PlayedSince(d, "Buzzer", buzzers));
                Assert.False((float)d.Field("LiveRequiredTimer") > 0f);

                // Signed in again with the first two flags cleared, the same press gets the buzzer
                // and the LIVE message.
                SignedInGamer.SignIn(PlayerIndex.One, "Ann", false, false, true);
                d.HoldUntil(Buttons.X, () => PlayedSince(d, "Buzzer", buzzers), "the buzzer");
                Assert.True((float)d.Field("LiveRequiredTimer") > 0f);

                // With the full version, X plays neither sound; fresh snapshots keep earlier cues
                // from counting.
                Guide.SetFullVersion(true);
                buzzers = Cues(d, "Buzzer");
                selects = Cues(d, "Select");
                d.Tap(Buttons.X);
                Assert.False(PlayedSince(d, "Buzzer", buzzers) || PlayedSince(d, "Select", selects));
            }
        }

        [Fact]
        public void GameModeScreenInTrialStartsOnlyNormalAndSuperSpeed()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                d.Tap(Buttons.A);
                Assert.Equal(GameState.GameStateType.GameMode, d.State);
                // Mode selection starts on Normal, with Practice directly above it.
                Assert.Equal(GameState.GameMode.Normal, Mode(d));
                d.Tap(Buttons.DPadUp);
                Assert.Equal(GameState.GameMode.Practice, Mode(d));
                d.Tap(Buttons.DPadDown);
                Assert.Equal(GameState.GameMode.Normal, Mode(d));

                // Down steps from Normal, wrapping as needed, to each locked mode. fileSaveMessage
                // is cleared first so the message checked after A comes from this press.
                foreach (GameState.GameMode locked in new[] { GameState.GameMode.Hardcore, GameState.GameMode.CoinDown, GameState.GameMode.Practice })
                {
                    while (Mode(d) != locked)
                        d.Tap(Buttons.DPadDown);
                    GameDriver.Set(d.Game, "fileSaveMessage", "");
                    d.Tap(Buttons.A);
                    Assert.Equal(GameState.GameStateType.GameMode, d.State);
                    Assert.Equal("mode not available in trial game", d.Field("fileSaveMessage"));
                }

                // In the trial, the right shoulder leaves reverse mode off.
                d.Tap(Buttons.RightShoulder);
                Assert.False((bool)d.Field("reverseMode"));

                // Up is tapped until each open mode is current; A opens the join screen and B
                // returns to mode selection.
                foreach (GameState.GameMode open in new[] { GameState.GameMode.SuperSpeed, GameState.GameMode.Normal })
                {
                    while (Mode(d) != open)
                        d.Tap(Buttons.DPadUp);
                    d.Tap(Buttons.A);
                    Assert.Equal(GameState.GameStateType.Join, d.State);
                    d.Tap(Buttons.B);
                    Assert.Equal(GameState.GameStateType.GameMode, d.State);
                }
                d.Tap(Buttons.B);
                Assert.Equal(GameState.GameStateType.Menu, d.State);
            }
        }

        [Fact]
        public void FullVersionPracticeStartsOnlyAReachedWaveAndRBReverses()
        {
            // Buying the full version opens Hardcore, Practice and reverse mode.
            Guide.SetFullVersion(true);
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                d.Tap(Buttons.A);
                // Each right shoulder press toggles reverseMode.
                d.Tap(Buttons.RightShoulder);
                Assert.True((bool)d.Field("reverseMode"));
                d.Tap(Buttons.RightShoulder);
                Assert.False((bool)d.Field("reverseMode"));

                d.Tap(Buttons.DPadDown);
                Assert.Equal(GameState.GameMode.Hardcore, Mode(d));
                d.Tap(Buttons.A);
                Assert.Equal(GameState.GameStateType.Join, d.State);
                d.Tap(Buttons.B);

                // As if an earlier game had reached the second wave.
                Level level = (Level)d.Field("currentLevel");
                // With HighestWave 1, two Rights from wave 0 select wave 2, which A refuses with a
                // message; one Left back to wave 1 is accepted.
                level.HighestWave = 1;
                while (Mode(d) != GameState.GameMode.Practice)
                    d.Tap(Buttons.DPadUp);
                d.Tap(Buttons.DPadRight);
                d.Tap(Buttons.DPadRight);
                Assert.Equal(2, level.CurrentWave);
                d.Tap(Buttons.A);
                Assert.Equal(GameState.GameStateType.GameMode, d.State);
                Assert.Equal("you have not reached this level", d.Field("fileSaveMessage"));
                d.Tap(Buttons.DPadLeft);
                d.Tap(Buttons.A);
                Assert.Equal(GameState.GameStateType.Join, d.State);
                // A joins pad one's ship, and Start begins Practice on the chosen wave.
                d.Tap(Buttons.A);
                d.Tap(Buttons.Start);
                Assert.Equal(GameState.GameStateType.NormalGame, d.State);
                Assert.Equal(GameState.GameMode.Practice, Mode(d));
                Assert.Equal(1, level.CurrentWave);
            }
        }

        [Fact]
        public void JoinScreenTakesEachPadThatPressesAAndStartBeginsWithThem()
        {
            // Started with 4, the driver lets pads 0 to 3 press buttons. The first A opens mode
            // selection on Normal, and the second opens the join screen.
            using (GameDriver d = GameDriver.StartAtMenu(4))
            {
                d.Tap(Buttons.A);
                d.Tap(Buttons.A);
                Assert.Equal(GameState.GameStateType.Join, d.State);
                Ships ships = (Ships)d.Field("currentShips");

                // Start with no ship joined stays on the join screen and sets the message.
                d.Tap(Buttons.Start);
                Assert.Equal(GameState.GameStateType.Join, d.State);
                Assert.Equal("Must Join to Start Game", d.Field("fileSaveMessage"));

                // Pads 0, 1 and 3 join with A, while pad 2's ship stays InActive.
                foreach (int pad in new[] { 0, 1, 3 })
                    d.Tap(Buttons.A, pad);
                Assert.Equal(Ship.Status.InActive, ships[2].CurrentStatus);
                // Only a pad that joined may start the game.
                d.Tap(Buttons.Start, 2);
                Assert.Equal(GameState.GameStateType.Join, d.State);
                // B takes the pad's ship out again.
                d.Tap(Buttons.B, 1);
                Assert.Equal(Ship.Status.InActive, ships[1].CurrentStatus);
                // Rejoining pad 1 and joining pad 2 makes all four ships Alive, so Start from pad
                // 2 then begins with four active players.
                d.Tap(Buttons.A, 1);
                d.Tap(Buttons.A, 2);
                for (int i = 0; i < 4; i++)
                    Assert.Equal(Ship.Status.Alive, ships[i].CurrentStatus);

                d.Tap(Buttons.Start, 2);
                Assert.Equal(GameState.GameStateType.NormalGame, d.State);
                Assert.Equal(4, ships.CurrentActivePlayers);
            }
        }

        [Fact]
        public void HighScoresShowEachGameTypesTablePageByPageAllOrOwn()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                // Ann is signed in so that the X filter has a gamertag to keep.
                SignedInGamer.SignIn(PlayerIndex.One, "Ann", false, false, false);
                // Eleven Normal scores fill a page of ten plus one row of a second page; one
                // NormalReverse score fills a separate table.
                foreach (int score in new[] { 100, 200, 300, 400, 500, 600, 700, 800 })
                    Add(d, "Bob", "Normal", score);
                foreach (int score in new[] { 150, 250, 1000 })
                    Add(d, "Ann", "Normal", score);
                Add(d, "Ann", "NormalReverse", 777);

                d.Choose(MenuOption.HighScores, GameState.GameStateType.HighScores);
                // Rows are sorted by score, highest first, across gamertags and ranked from 1.
                d.WaitUntil(() => Rows(d) == "1 Ann 1000, 2 Bob 800, 3 Bob 700, 4 Bob 600, 5 Bob 500, "
                    + "6 Bob 400, 7 Bob 300, 8 Ann 250, 9 Bob 200, 10 Ann 150", "the first page");
                d.Tap(Buttons.DPadDown);
                d.WaitUntil(() => Rows(d) == "11 Bob 100", "the second page");
                // Down on the last page keeps startingDisplayScore at 11, and Up returns it to 1.
                d.Tap(Buttons.DPadDown);
                Assert.Equal(11, d.Field("startingDisplayScore"));
                d.Tap(Buttons.DPadUp);
                Assert.Equal(1, d.Field("startingDisplayScore"));

                // X shows only Ann's scores, ranked again from 1. With three rows, Down leaves the
                // page at 1, and a second X restores all scores.
                d.Tap(Buttons.X);
                d.WaitUntil(() => Rows(d) == "1 Ann 1000, 2 Ann 250, 3 Ann 150", "Ann's scores");
                d.Tap(Buttons.DPadDown);
                Assert.Equal(1, d.Field("startingDisplayScore"));
                d.Tap(Buttons.X);

                // gameTypeFilter wraps over 0 to 7. Left from 0 gives 7, two Rights go 7, 0, 1 to
                // reach the Hardcore table, and three more reach 4, Normal Reverse.
                d.Tap(Buttons.DPadLeft);
                Assert.Equal(7, d.Field("gameTypeFilter"));
                d.Tap(Buttons.DPadRight);
                d.Tap(Buttons.DPadRight);
                Assert.Equal(1, d.Field("gameTypeFilter"));
                d.WaitUntil(() => Rows(d) == "", "the empty Hardcore table");
                d.Tap(Buttons.DPadRight);
                d.Tap(Buttons.DPadRight);
                d.Tap(Buttons.DPadRight);
                d.WaitUntil(() => Rows(d) == "1 Ann 777", "the Normal Reverse table");

                // Here a held right stick moves one table either way; only the D-pad and the left
                // stick repeat.
                d.Pads[0].SetRightStick(new Vector2(1, 0));
                // From 4, the held stick reaches 5 and stays there through 60 further frames.
                d.WaitUntil(() => (int)d.Field("gameTypeFilter") == 5, "the right stick to move right");
                d.Frames(60);
                d.Pads[0].SetRightStick(Vector2.Zero);
                Assert.Equal(5, d.Field("gameTypeFilter"));

                d.Tap(Buttons.B);
                Assert.Equal(GameState.GameStateType.Menu, d.State);
            }
        }

        [Fact]
        public void HelpTurnsFourPagesAndCreditsTwoThenBGoesBack()
        {
            using (GameDriver d = GameDriver.StartAtMenu())
            {
                Menu menu = (Menu)d.Field("currentMenu");
                d.Choose(MenuOption.Help, GameState.GameStateType.Help);
                // Help opens on page 1; A turns to pages 2, 3 and 4, then wraps to 1.
                Assert.Equal(1, menu.HelpScreen);
                foreach (int page in new[] { 2, 3, 4, 1 })
                {
                    d.Tap(Buttons.A);
                    Assert.Equal(page, menu.HelpScreen);
                }
                d.Tap(Buttons.B);
                Assert.Equal(GameState.GameStateType.Menu, d.State);

                d.Choose(MenuOption.Credits, GameState.GameStateType.Credits);
                // Credits has two pages and A alternates between them. After B, creditsPage is
                // back at 1 even though page 2 was showing.
                Assert.Equal(1, d.Field("creditsPage"));
                foreach (int page in new[] { 2, 1, 2 })
                {
                    d.Tap(Buttons.A);
                    Assert.Equal(page, d.Field("creditsPage"));
                }
                d.Tap(Buttons.B);
                Assert.Equal(GameState.GameStateType.Menu, d.State);
                Assert.Equal(1, d.Field("creditsPage"));
            }
        }
    }
}
