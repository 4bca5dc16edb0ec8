/*
 * Handles the game's screens outside active play (game over, credits, help, awardments, other
 * games, high scores, options, pause and exit) and saves results and settings to the storage
 * device. Each Update method reads the all-controller input helpers, changes selection state held
 * in shared fields such as currentMenu, currentGameState, the menu*Held timers and the coin and
 * highlight positions, plays a cue, and moves between screens by setting
 * currentGameState.CurrentGameState. A held direction adds Program.ElapsedTime to a timer and
 * takes one repeat step each time the timer passes MENU_SCROLL_TIME, while a single press takes
 * one step at once. GameOverSave writes the high level, awardments, gamer lists and scores through
 * the Highscores2.Storage component at Components[0], and save failures show up through
 * fileSaveMessage and fileSaveErrorTimer. Leaving the options screen starts a separate thread that
 * writes Options.sav.
 */
#region Using Statements
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using System.Threading;
using System.Diagnostics;
#endregion

namespace HyperShip
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// This method saves the player achievements after the game is completed
        /// </summary>
        private void GameOverSave()
        {
            // Nothing is written while storageDisconnected is set. In that case the else branch
            // shows a two-line message for 5 time units rather than FILE_SAVE_INITIAL_TIME.
            if (!storageDisconnected)
            {
                //save the high level reached
                if (saveHighLevel)
                {
                    // The high level is written only when saveHighLevel is set, and this comes
                    // before the awardments and scores.
                    this.SaveHighLevelToFile();
                }

                //save the awardments obtained
                if (!currentAwardments.SaveAwardments(Program.Device))
                {
                    // SaveAwardments reports failure by returning false. The message is queued,
                    // but score saving below still goes ahead.
                    fileSaveMessage = "Unable to save awardments to storage device";
                    fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                }                

                // Scores are recorded only outside trial mode, outside Practice and when maxWaves
                // is not 2. In the else branch only trial and Practice set a message, so a game
                // blocked only by maxWaves being 2 saves no score and shows nothing.
                if (!Guide.IsTrialMode && maxWaves != 2 && currentGameState.CurrentGameMode != GameState.GameMode.Practice)
                {
                    // Save the player's score if it is not a trial mode
                    for (int ndx = 0; ndx < currentShips.Count(); ndx++)
                    {
                        // Inactive ships and ships whose score is zero or less get no high score
                        // entry. Each other ship gets its own entry.
                        if (currentShips[ndx].CurrentStatus != Ship.Status.InActive && currentShips[ndx].Score > 0)
                        {
                            // A ship with no signed-in profile is stored under the literal name
                            // *Guest* and is never submitted online.
                            bool submitOnline = false;
                            string gamertag = "*Guest*";

                            // SignedInGamers is indexed by the ship's controller index and gives
                            // null when no profile is signed in on that controller, so the guest
                            // defaults are kept.
                            SignedInGamer currentUser = SignedInGamer.SignedInGamers[currentShips[ndx].CurrentPlayerIndex];
                            if (currentUser != null)
                            {
                                gamertag = currentUser.Gamertag;
                                // Online submission needs a profile that is signed in to Live. A
                                // profile that is only signed in locally still uses its gamertag
                                // but is stored locally only.
                                if (currentUser.IsSignedInToLive)
                                {
                                    submitOnline = true;
                                }
                            }

                            // Components[0] is cast to Highscores2.Storage here and throughout. A
                            // new name, including *Guest*, is added once, and the whole list is
                            // rewritten to disk straight away.
                            if (!(Components[0] as Highscores2.Storage).AllGamersOnThisXbox.Contains(gamertag))
                            {
                                (Components[0] as Highscores2.Storage).AllGamersOnThisXbox.Add(gamertag);
                                this.SaveAllGamersOnThisXbox();
                            }

                            // Only signed-in profiles without the online-sessions privilege go on
                            // the local-only list. Guests never do, because currentUser is null
                            // for them.
                            if (currentUser != null && !currentUser.Privileges.AllowOnlineSessions)
                            {
                                if (!(Components[0] as Highscores2.Storage).LocalGamersOnThisXbox.Contains(gamertag))
                                {
                                    (Components[0] as Highscores2.Storage).LocalGamersOnThisXbox.Add(gamertag);
                                    this.SaveLocalGamersOnThisXbox();
                                }
                            }

                            // The mode name stored with the score follows reverseMode. Normal,
                            // Hardcore, SuperSpeed and CoinDown map to their Reverse counterparts,
                            // and any other mode keeps its own name.
                            GameState.GameMode gameType = currentGameState.CurrentGameMode;
                            if (reverseMode)
                            {
                                if (currentGameState.CurrentGameMode == GameState.GameMode.Normal)
                                {
                                    gameType = GameState.GameMode.NormalReverse;
                                }
                                else if (currentGameState.CurrentGameMode == GameState.GameMode.Hardcore)
                                {
                                    gameType = GameState.GameMode.HardcoreReverse;
                                }
                                else if (currentGameState.CurrentGameMode == GameState.GameMode.SuperSpeed)
                                {
                                    gameType = GameState.GameMode.SuperSpeedReverse;
                                }
                                else if (currentGameState.CurrentGameMode == GameState.GameMode.CoinDown)
                                {
                                    gameType = GameState.GameMode.CoinDownReverse;
                                }
                            }

                            // The entry takes its timestamp from Highscores2.Timing.NowTicks. The
                            // score is cast to int, which drops any fraction, and HighSpeedReached
                            // is passed through Convert.ToInt32 and stored as text in the last
                            // field.
                            Highscores2.Highscore newScore =
                                new Highscores2.Highscore(
                                    new DateTime(Highscores2.Timing.NowTicks),
                                    gamertag,
                                    gameType.ToString(),
                                    (int)currentShips[ndx].Score,
                                    currentShips[ndx].WavesCompleted,
                                    Convert.ToInt32(currentShips[ndx].HighSpeedReached).ToString());

                            (Components[0] as Highscores2.Storage).AddHighscore(newScore, submitOnline);

                        }
                    }
                }
                else
                {
                    // Trial mode is checked first, so a trial game in Practice shows only the
                    // trial message.
                    if (Guide.IsTrialMode)
                    {
                        fileSaveMessage = "Saving Scores Disabled in Trial Mode";
                        fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                    }
                    else if (currentGameState.CurrentGameMode == GameState.GameMode.Practice)
                    {
                        fileSaveMessage = "Saving Scores Disabled in Practice";
                        fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                    }
                }

                (Components[0] as Highscores2.Storage).MaybeAutosave();
            }
            else
            {
                // The autosave below is also skipped on this path, because it sits inside the
                // connected branch.
                fileSaveMessage = "unable to save" + Environment.NewLine + "Storage device disconnected";
                fileSaveErrorTimer = 5;
            }
        }

        /// <summary>
        /// Save the all active gamers right now
        /// </summary>
        public void SaveAllGamersOnThisXbox()
        {
            //
            // Save the data to the device.
            //
            try
            {
                // With no storage device selected, the method returns without writing and without
                // any message.
                if (Program.Device != null)
                {
                    // Every save in this class opens the same HyperShip container, and the using
                    // block disposes it after the write.
                    using (StorageContainer container = Program.Device.OpenContainer("HyperShip"))
                    {
                        // Create the file.
                        string fullFileName = Path.Combine(container.Path, "AllLocalGamerList.sav");
                        // The file holds one name per line, and each name, the last one included,
                        // is followed by Environment.NewLine. For example, names A and B are
                        // written as A, newline, B, newline.
                        string fileSaveContents = string.Empty;
                        foreach (string name in (Components[0] as Highscores2.Storage).AllGamersOnThisXbox)
                        {
                            fileSaveContents += name + Environment.NewLine;
                        }

                        // FileMode.Create truncates an existing file, so the file always holds the
                        // full current list and never appends to an older one.
                        using (FileStream stream = File.Open(fullFileName, FileMode.Create))
                        {
                            using (StreamWriter writer = new StreamWriter(stream))
                            {
                                writer.Write(fileSaveContents);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, from opening the container to writing the file, is only traced. The
                // player sees no message, and the label in the trace text is SaveLocalGamers().
                System.Diagnostics.Trace.WriteLine(string.Format("SaveLocalGamers(): {0}", e.ToString()));
            }
        }

        /// <summary>
        /// Save the local on this xbox gamers right now
        /// </summary>
        public void SaveLocalGamersOnThisXbox()
        {
            //
            // Save the data to the device.
            //
            try
            {
                // This follows the same steps as SaveAllGamersOnThisXbox but writes
                // LocalGamersOnThisXbox to LocalLocalGamerList.sav. A missing device skips the
                // write silently.
                if (Program.Device != null)
                {
                    using (StorageContainer container = Program.Device.OpenContainer("HyperShip"))
                    {
                        // Create the file.
                        string fullFileName = Path.Combine(container.Path, "LocalLocalGamerList.sav");
                        string fileSaveContents = string.Empty;
                        foreach (string name in (Components[0] as Highscores2.Storage).LocalGamersOnThisXbox)
                        {
                            fileSaveContents += name + Environment.NewLine;
                        }

                        using (FileStream stream = File.Open(fullFileName, FileMode.Create))
                        {
                            using (StreamWriter writer = new StreamWriter(stream))
                            {
                                writer.Write(fileSaveContents);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are traced only, under the label SaveLocalLocalGamers().
                System.Diagnostics.Trace.WriteLine(string.Format("SaveLocalLocalGamers(): {0}", e.ToString()));
            }
        }
        
        /// <summary>
        /// This method updates the game over screen
        /// </summary>
        /// <param name="gameTime">An object containing the game time</param>
        private void UpdateGameOver(GameTime gameTime)
        {
            // The coin and the skull particles animate every frame, even while input is still
            // ignored below.
            this.gameOverCoin.Update(gameTime, Vector2.Zero);
            this.skullParticles.Update();

            // All input is ignored until gameOverSaveComplete is set, so the player can neither
            // change the choice nor leave before the save has finished.
            if (this.gameOverSaveComplete)
            {
                if (this.AllUpHeld())
                {
                    // These hold timers are the same fields used by the other menus, so a hold is
                    // measured only while the button stays down and goes back to 0 the first frame
                    // it is released.
                    menuUpHeld += Program.ElapsedTime;
                }
                else
                {
                    menuUpHeld = 0;
                }

                if (this.AllDownHeld())
                {
                    menuDownHeld += Program.ElapsedTime;
                }
                else
                {
                    menuDownHeld = 0;
                }


                // The game over menu has only two entries, so a long hold of either up or down
                // toggles between them. Both timers reset so the next step waits a full
                // MENU_SCROLL_TIME.
                if (menuDownHeld > MENU_SCROLL_TIME || this.menuUpHeld > MENU_SCROLL_TIME)
                {
                    menuDownHeld = 0;
                    menuUpHeld = 0;
                    soundBank.PlayCue("MenuClick");
                    if (this.currentMenu.CurrentGameOverMenuOption == GameOverMenuOption.TryAgain)
                    {
                        this.currentMenu.CurrentGameOverMenuOption = GameOverMenuOption.Quit;
                        // The coin sits at y 510 for Try Again and y 560 for Quit, and both share
                        // x 456.
                        this.gameOverCoin.Position = new Vector2(456, 560);
                    }
                    else
                    {
                        this.currentMenu.CurrentGameOverMenuOption = GameOverMenuOption.TryAgain;
                        this.gameOverCoin.Position = new Vector2(456, 510);
                    }
                }

                // A single press of up or down toggles in the same way, without waiting for the
                // hold time.
                if (this.AllUpPressed() || this.AllDownPressed())
                {
                    soundBank.PlayCue("MenuClick");
                    if (this.currentMenu.CurrentGameOverMenuOption == GameOverMenuOption.TryAgain)
                    {
                        this.currentMenu.CurrentGameOverMenuOption = GameOverMenuOption.Quit;
                        this.gameOverCoin.Position = new Vector2(456, 560);
                    }
                    else
                    {
                        this.currentMenu.CurrentGameOverMenuOption = GameOverMenuOption.TryAgain;
                        this.gameOverCoin.Position = new Vector2(456, 510);
                    }
                }

                // A or Start on any controller confirms. Try Again goes to the Join state and sets
                // up a new game with the current camera, while Quit returns to the main menu.
                if (this.AllAButtonPressed() || this.AllStartButtonPressed())
                {
                    this.soundBank.PlayCue("Select");
                    if (this.currentMenu.CurrentGameOverMenuOption == GameOverMenuOption.TryAgain)
                    {
                        this.currentGameState.CurrentGameState = GameState.GameStateType.Join;
                        this.SetupNewGame(false, this.currentCamera);
                    }
                    else
                    {
                        this.currentGameState.CurrentGameState = GameState.GameStateType.Menu;
                        this.currentGameState.InGame = false;
                        // Back on the main menu, the coin and highlight go to the top row, and the
                        // star field leaves max speed.
                        this.menuCoin.Position = new Vector2(456, 210);
                        this.menuHighlightPosition = new Vector2(450, 202);
                        this.currentStars.MaxSpeed = false;
                    }

                    // For both choices, the selection is reset to Try Again for the next game
                    // over, every ship explosion and the skull effect are stopped, and the music
                    // restarts from song 0.
                    this.currentMenu.CurrentGameOverMenuOption = GameOverMenuOption.TryAgain;
                    for (int ndx = 0; ndx < currentShips.Count(); ndx++)
                    {
                        this.currentShips[ndx].ShipParticles.StopExplosion();
                    }
                    this.currentMusic.Stop();
                    this.currentMusic.SetSong(0);
                    this.currentMusic.Play();
                    this.skullParticles.StopExplosion();
                }
            }
        }

        /// <summary>
        /// This method updates the credits screen
        /// </summary>
        /// <param name="gameTime">An object containing the game time</param>
        private void UpdateCredits(GameTime gameTime)
        {
            // A or Start moves through credits pages 1 and 2 and wraps from 2 back to 1.
            if (this.AllAButtonPressed() || this.AllStartButtonPressed())
            {
                soundBank.PlayCue("Select");

                this.creditsPage++;
                if (this.creditsPage > 2)
                {
                    this.creditsPage = 1;
                }
            }

            if (this.AllBButtonPressed() || this.AllBackButtonPressed())
            {
                soundBank.PlayCue("MenuBack");
                this.currentGameState.CurrentGameState = GameState.GameStateType.Menu;
                // The page is reset so the credits open on page 1 the next time.
                this.creditsPage = 1;
            }
        }

        /// <summary>
        /// This method updates the help screen
        /// </summary>
        /// <param name="gameTime">An object containing the game time</param>
        private void UpdateHelp(GameTime gameTime)
        {
            if (this.AllAButtonPressed() || this.AllStartButtonPressed())
            {
                soundBank.PlayCue("Select");

                // HelpScreen runs from 1 to MaxHelpScreen and wraps to 1 after the last page. For
                // example, with MaxHelpScreen 3 the pages go 1, 2, 3, 1.
                this.currentMenu.HelpScreen++;
                if (this.currentMenu.HelpScreen > this.currentMenu.MaxHelpScreen)
                {
                    this.currentMenu.HelpScreen = 1;
                }
            }

            if (this.AllBButtonPressed() || this.AllBackButtonPressed())
            {
                soundBank.PlayCue("MenuBack");

                // Help can be opened from the pause menu, so leaving it returns to NormalGame when
                // a game is in progress and to the main menu otherwise. Paused is not changed
                // here.
                if (this.currentGameState.InGame)
                {
                    this.currentGameState.CurrentGameState = GameState.GameStateType.NormalGame;
                }
                else
                {
                    this.currentGameState.CurrentGameState = GameState.GameStateType.Menu;
                }
            }
        }

        /// <summary>
        /// This method updates the awardments screen
        /// </summary>
        /// <param name="gameTime">An object containing the game time</param>
        private void UpdateAwardments(GameTime gameTime)
        {
            // The hold timers give repeated scrolling while up or down stays held.
            if (this.AllUpHeld())
            {
                menuUpHeld += Program.ElapsedTime;
            }
            else
            {
                menuUpHeld = 0;
            }

            if (this.AllDownHeld())
            {
                menuDownHeld += Program.ElapsedTime;
            }
            else
            {
                menuDownHeld = 0;
            }

            // Scrolling down is capped at the awardment count minus 5. For example, with 12
            // awardments the position stops at 7. Ting plays only when the step was not capped.
            if (this.menuDownHeld > MENU_SCROLL_TIME)
            {
                this.menuDownHeld = 0;
                this.awardmentScrollPosition += AWARDMENT_SCROLL_AMOUNT;
                if (this.awardmentScrollPosition > this.currentAwardments.Count() - 5)
                {
                    this.awardmentScrollPosition = this.currentAwardments.Count() - 5;
                }
                else
                {
                    this.soundBank.PlayCue("Ting");
                }
            }

            // Scrolling up stops at 0, and Ting plays only when that limit was not reached.
            if (this.menuUpHeld > MENU_SCROLL_TIME)
            {
                this.menuUpHeld = 0;
                this.awardmentScrollPosition -= AWARDMENT_SCROLL_AMOUNT;
                if (this.awardmentScrollPosition < 0) { this.awardmentScrollPosition = 0; }
                else
                {
                    this.soundBank.PlayCue("Ting");
                }
            }

            // Both A/Start and B/Back return to the main menu; only the cue differs.
            if (this.AllAButtonPressed() || this.AllStartButtonPressed())
            {
                soundBank.PlayCue("Select");
                this.currentGameState.CurrentGameState = GameState.GameStateType.Menu;
            }

            if (this.AllBButtonPressed() || this.AllBackButtonPressed())
            {
                soundBank.PlayCue("MenuBack");
                this.currentGameState.CurrentGameState = GameState.GameStateType.Menu;
            }

            // Single presses use the same bounds as the hold steps, but they play Ting even when
            // the position is already at a limit.
            if (this.AllUpPressed())
            {
                soundBank.PlayCue("Ting");
                this.awardmentScrollPosition -= AWARDMENT_SCROLL_AMOUNT;
                if (this.awardmentScrollPosition < 0)
                {
                    this.awardmentScrollPosition = 0;
                }
            }

            if (this.AllDownPressed())
            {
                soundBank.PlayCue("Ting");
                this.awardmentScrollPosition += AWARDMENT_SCROLL_AMOUNT;
                if (this.awardmentScrollPosition > this.currentAwardments.Count() - 5)
                {
                    this.awardmentScrollPosition = this.currentAwardments.Count() - 5;
                }
            }
        }

        /// <summary>
        /// This method updates the Other Games menu
        /// </summary>
        /// <param name="gameTime">An object containing the game time</param>
        private void UpdateOtherGames(GameTime gameTime)
        {
            if (this.AllAButtonPressed() || this.AllStartButtonPressed())
            {
                soundBank.PlayCue("Select");

                // The other-games page cycles 1, 2, 3 and then back to 1.
                this.currentOtherGame++;

                if (this.currentOtherGame > 3)
                {
                    this.currentOtherGame = 1;
                }
            }

            if (this.AllBButtonPressed() || this.AllBackButtonPressed())
            {
                soundBank.PlayCue("MenuBack");
                this.currentGameState.CurrentGameState = GameState.GameStateType.Menu;
            }
        }
        
        /// <summary>
        /// This method updates the high scores
        /// </summary>
        /// <param name="gameTime">An object containing the game time</param>
        private void UpdateHighScores(GameTime gameTime)
        {
            // isHighScoresMenu is true only while the left and right hold helpers are called, and
            // it is false for the rest of the frame.
            this.isHighScoresMenu = true;
            if (this.AllLeftButtonHeld())
            {
                this.menuLeftHeld += Program.ElapsedTime;
            }
            else
            {
                this.menuLeftHeld = 0;
            }

            if (this.AllRightButtonHeld())
            {
                this.menuRightHeld += Program.ElapsedTime;
            }
            else
            {
                this.menuRightHeld = 0;
            }
            this.isHighScoresMenu = false;

            // Holding left or right moves through the eight game-type filters 0 to 7 and wraps at
            // both ends, so 0 goes to 7 and 7 goes to 0. The list starts again from rank 1 under
            // the new filter.
            if (this.menuLeftHeld > MENU_SCROLL_TIME)
            {
                this.menuLeftHeld = 0;
                this.gameTypeFilter--;
                soundBank.PlayCue("Select");
                this.startingDisplayScore = 1;
                // gameTypeFilter indexes gametypes in ScrollScoresDown, so the 0 to 7 range has to
                // stay inside that array.
                if (this.gameTypeFilter < 0) { this.gameTypeFilter = 7; }
            }

            if (this.menuRightHeld > MENU_SCROLL_TIME)
            {
                this.menuRightHeld = 0;
                this.gameTypeFilter++;
                soundBank.PlayCue("Select");
                this.startingDisplayScore = 1;
                if (this.gameTypeFilter > 7) { this.gameTypeFilter = 0; }
            }

            if (this.AllUpHeld())
            {
                menuUpHeld += Program.ElapsedTime;
            }
            else
            {
                menuUpHeld = 0;
            }

            if (this.AllDownHeld())
            {
                menuDownHeld += Program.ElapsedTime;
            }
            else
            {
                menuDownHeld = 0;
            }

            // Holding up or down pages the table by ten ranks each MENU_SCROLL_TIME, using the
            // same limits as single presses.
            if (this.menuDownHeld > MENU_SCROLL_TIME)
            {
                this.menuDownHeld = 0;
                this.ScrollScoresDown();
            }

            if (this.menuUpHeld > MENU_SCROLL_TIME)
            {
                this.menuUpHeld = 0;
                this.ScrollScoresUp();
            }

            // Single left and right presses change the filter with the same wrap and reset to rank
            // 1.
            if (this.AllRightButtonPressed())
            {
                soundBank.PlayCue("Select");
                this.startingDisplayScore = 1;

                this.gameTypeFilter++;
                if (this.gameTypeFilter > 7)
                {
                    this.gameTypeFilter = 0;
                }
            }

            if (this.AllLeftButtonPressed())
            {
                soundBank.PlayCue("Select");
                this.startingDisplayScore = 1;

                this.gameTypeFilter--;
                if (this.gameTypeFilter < 0)
                {
                    this.gameTypeFilter = 7;
                }
            }

            if (this.AllBButtonPressed() || this.AllBackButtonPressed())
            {
                soundBank.PlayCue("MenuBack");
                this.currentGameState.CurrentGameState = GameState.GameStateType.Menu;
            }

            // X switches between all scores and only the current player's scores, and goes back to
            // rank 1 because the list length changes.
            if (this.AllXButtonPressed())
            {
                soundBank.PlayCue("Toggle");
                this.showOwnScores = !this.showOwnScores;
                this.startingDisplayScore = 1;
            }

            if (this.AllUpPressed())
            {
                this.ScrollScoresUp();
            }

            if (this.AllDownPressed())
            {
                this.ScrollScoresDown();
            }
        }

        /// <summary>
        /// This method scrolls the score table up one page
        /// </summary>
        private void ScrollScoresUp()
        {
            // startingDisplayScore is the 1-based rank of the first row shown, and a page is ten
            // ranks. For example, 11 goes to 1 with a Ting, while 1 and 5 both clamp to 1
            // silently.
            this.startingDisplayScore -= 10;
            if (this.startingDisplayScore < 1)
            {
                this.startingDisplayScore = 1;
            }
            else
            {
                soundBank.PlayCue("Ting");
            }
        }

        /// <summary>
        /// This method scrolls the score table down one page
        /// </summary>
        private void ScrollScoresDown()
        {    
            // The page is advanced first and then checked against the number of scores that the
            // current filter returns.
            this.startingDisplayScore += 10;
            string gamertag = "*Guest*";

            // The own-scores filter uses the profile on lastPlayerIndex, falling back to *Guest*,
            // which is the same name GameOverSave stores for guests.
            SignedInGamer currentUser = SignedInGamer.SignedInGamers[lastPlayerIndex];
            if (currentUser != null)
            {
                gamertag = currentUser.Gamertag;
            }

            Highscores2.Highscore[] displayed;
            if (!this.showOwnScores)
            {
                // At most 100 scores are requested, so the last page that can be reached starts at
                // rank 91.
                displayed = Highscores2.Storage.Instance.QueryHighscores(null, this.gametypes[this.gameTypeFilter], null, null, 100);
            }
            else
            {
                displayed = Highscores2.Storage.Instance.QueryHighscores(gamertag, this.gametypes[this.gameTypeFilter], null, null, 100);
            }

            // If the new start is past the end, the step is taken back. For example, with 25
            // scores a start of 21 moves to 31, which is over 25, so it returns to 21; a start of
            // 11 moves to 21 and plays Ting.
            if (this.startingDisplayScore > displayed.Length)
            {
                this.startingDisplayScore = this.startingDisplayScore = this.startingDisplayScore - 10;
            }
            else
            {
                soundBank.PlayCue("Ting");
            }
        }

        /// <summary>
        /// This method updates the options menu
        /// </summary>
        /// <param name="gameTime">An object containing the game time</param>
        private void UpdateOptions(GameTime gameTime)
        {
            // The options screen tracks all four hold timers. Up and down pick a row, and left and
            // right change the value on that row.
            this.menuCoin.Update(gameTime, Vector2.Zero);

            //scroll left and right for some options
            if (this.AllLeftButtonHeld())
            {
                this.menuLeftHeld += Program.ElapsedTime;
            }
            else
            {
                this.menuLeftHeld = 0;
            }

            if (this.AllRightButtonHeld())
            {
                this.menuRightHeld += Program.ElapsedTime;
            }
            else
            {
                this.menuRightHeld = 0;
            }

            //scroll up and down
            if (this.AllUpHeld())
            {
                this.menuUpHeld += Program.ElapsedTime;
            }
            else
            {
                this.menuUpHeld = 0;
            }

            if (this.AllDownHeld())
            {
                this.menuDownHeld += Program.ElapsedTime;
            }
            else
            {
                this.menuDownHeld = 0;
            }

            // A hold or a press can move the option enum out of range for a moment, and the wrap
            // below brings it back before the value is used.
            if (this.menuDownHeld > MENU_SCROLL_TIME)
            {
                this.menuDownHeld = 0;
                this.currentGameState.CurrentOptionMenuOption++;
                soundBank.PlayCue("MenuClick");

            }

            if (this.menuUpHeld > MENU_SCROLL_TIME)
            {
                this.menuUpHeld = 0;
                this.currentGameState.CurrentOptionMenuOption--;
                soundBank.PlayCue("MenuClick");
            }

            // Confirming and backing out do the same thing apart from the cue: each starts a new
            // thread to write the options, resets the selection to the first row, and returns to
            // the game or the main menu. Only confirm also accepts Space and Enter.
            if (this.AllAButtonPressed() || this.AllStartButtonPressed() ||
                this.SpaceBarPressed() || this.EnterPressed())
            {
                // The thread reads the volume and rumble values while the game loop keeps running,
                // and each exit from the screen starts another thread.
                Thread saveOptionsThread = new Thread(new ThreadStart(SaveOptionsWorkerThread));
                saveOptionsThread.Start();
                this.soundBank.PlayCue("Select");
                this.currentGameState.CurrentOptionMenuOption = GameState.OptionsMenuOption.SoundEffectVolume;

                if (this.currentGameState.InGame)
                {
                    this.currentGameState.CurrentGameState = GameState.GameStateType.NormalGame;
                }
                else
                {
                    this.currentGameState.CurrentGameState = GameState.GameStateType.Menu;
                }
            }

            if (this.AllBButtonPressed() || this.AllBackButtonPressed())
            {
                Thread saveOptionsThread = new Thread(new ThreadStart(SaveOptionsWorkerThread));
                saveOptionsThread.Start();
                this.soundBank.PlayCue("MenuBack");
                this.currentGameState.CurrentOptionMenuOption = GameState.OptionsMenuOption.SoundEffectVolume;

                if (this.currentGameState.InGame)
                {
                    this.currentGameState.CurrentGameState = GameState.GameStateType.NormalGame;
                }
                else
                {
                    this.currentGameState.CurrentGameState = GameState.GameStateType.Menu;
                }
            }

            if (this.AllUpPressed())
            {
                this.currentGameState.CurrentOptionMenuOption--;
                soundBank.PlayCue("MenuClick");
            }

            if (this.AllDownPressed())
            {
                this.currentGameState.CurrentOptionMenuOption++;
                soundBank.PlayCue("MenuClick");
            }

            // The wrap assumes SoundEffectVolume is the lowest option and Rumble the highest.
            // Going down from Rumble selects SoundEffectVolume, and going up from it selects
            // Rumble.
            if (this.currentGameState.CurrentOptionMenuOption > GameState.OptionsMenuOption.Rumble)
            {
                this.currentGameState.CurrentOptionMenuOption = GameState.OptionsMenuOption.SoundEffectVolume;
            }
            else if (this.currentGameState.CurrentOptionMenuOption < GameState.OptionsMenuOption.SoundEffectVolume)
            {
                this.currentGameState.CurrentOptionMenuOption = GameState.OptionsMenuOption.Rumble;
            }

            AudioCategory category;
            switch (this.currentGameState.CurrentOptionMenuOption)
            {
                case GameState.OptionsMenuOption.SoundEffectVolume:
                    // The sound-effect level is applied to the Default audio category.
                    category = this.audioEngine.GetCategory("Default");
                    // Volume moves one step per press or per MENU_SCROLL_TIME of holding, limited
                    // to Off through Five; the held timer resets only when a step is taken.
                    if ((this.menuLeftHeld > MENU_SCROLL_TIME ||
                        this.AllLeftButtonPressed()) &&
                        this.currentMusic.CurrentSoundEffectVolumeLevel
                        > Music.VolumeLevel.Off)
                    {
                        this.currentMusic.CurrentSoundEffectVolumeLevel--;
                        this.currentMusic.SetSoundEffectVolume(category);
                        soundBank.PlayCue("Blip");
                        this.menuLeftHeld = 0;
                        
                    }

                    if ((this.menuRightHeld > MENU_SCROLL_TIME ||
                        this.AllRightButtonPressed()) &&
                        this.currentMusic.CurrentSoundEffectVolumeLevel <
                        Music.VolumeLevel.Five)
                    {
                        this.currentMusic.CurrentSoundEffectVolumeLevel++;
                        this.currentMusic.SetSoundEffectVolume(category);
                        soundBank.PlayCue("Blip");
                        this.menuRightHeld = 0;
                    }

                    break;

                // Music volume follows the same one-step rule and the same Off to Five range, but
                // it is applied through SetMusicVolume with no category.
                case GameState.OptionsMenuOption.MusicVolume:
                    if ((this.menuLeftHeld > MENU_SCROLL_TIME ||
                        this.AllLeftButtonPressed()) &&
                        this.currentMusic.CurrentMusicVolumeLevel >
                        Music.VolumeLevel.Off)
                    {
                        this.currentMusic.CurrentMusicVolumeLevel--;
                        this.currentMusic.SetMusicVolume();
                        soundBank.PlayCue("Blip");
                        this.menuLeftHeld = 0;
                    }

                    if ((this.menuRightHeld > MENU_SCROLL_TIME ||
                        this.AllRightButtonPressed()) &&
                        this.currentMusic.CurrentMusicVolumeLevel <
                        Music.VolumeLevel.Five)
                    {
                        this.currentMusic.CurrentMusicVolumeLevel++;
                        this.currentMusic.SetMusicVolume();
                        soundBank.PlayCue("Blip");
                        this.menuRightHeld = 0;
                    }

                    break;

                // Rumble is a plain on/off setting, so either direction flips it, and both hold
                // timers reset so one hold does not flip it twice.
                case GameState.OptionsMenuOption.Rumble:
                    if (this.menuLeftHeld > MENU_SCROLL_TIME ||
                        this.AllLeftButtonPressed() ||
                        this.menuRightHeld > MENU_SCROLL_TIME ||
                        this.AllRightButtonPressed())
                    {
                        this.currentGameState.EnableRumble = !this.currentGameState.EnableRumble;
                        soundBank.PlayCue("Blip");
                        this.menuLeftHeld = 0;
                        this.menuRightHeld = 0;
                    }

                    break;

                default:
                    break;
            }

            // Rows sit 50 pixels apart at 310, 360 and 410, all shifted up by 30. The highlight
            // sits 6 pixels left of and 8 pixels above the coin, so for example MusicVolume puts
            // the coin at (176, 330) and the highlight at (170, 322).
            int menuCoinX = 176;
            float menuCoinOffsetY = -30;    //the offset in the Y direction
            switch (this.currentGameState.CurrentOptionMenuOption)
            {
                case GameState.OptionsMenuOption.SoundEffectVolume:
                    this.menuCoin.Position = new Vector2(menuCoinX, 310 + menuCoinOffsetY);
                    this.menuHighlightPosition = new Vector2(170, 302 + menuCoinOffsetY);
                    break;

                case GameState.OptionsMenuOption.MusicVolume:
                    this.menuCoin.Position = new Vector2(menuCoinX, 360 + menuCoinOffsetY);
                    this.menuHighlightPosition = new Vector2(170, 352 + menuCoinOffsetY);
                    break;

                case GameState.OptionsMenuOption.Rumble:
                    this.menuCoin.Position = new Vector2(menuCoinX, 410 + menuCoinOffsetY);
                    this.menuHighlightPosition = new Vector2(170, 402 + menuCoinOffsetY);
                    break;
            }
        }

        /// <summary>
        /// This thread saves the options
        /// </summary>
        private void SaveOptionsWorkerThread()
        {
            // This is the thread entry point used by UpdateOptions so the write runs off the game
            // loop.
            this.SaveOptions();
        }

        /// <summary>
        /// This method saves the user's options
        /// </summary>
        private void SaveOptions()
        {
            // Save the data to the device.
            try
            {
                // With no device the options are not written and no message appears.
                if (Program.Device != null)
                {
                    using (StorageContainer container = Program.Device.OpenContainer("HyperShip"))
                    {
                        // Create the file.
                        string fullFileName = Path.Combine(container.Path, "Options.sav");
                        // Options.sav has three lines: the sound-effect level and the music level
                        // as the integer values of their enums, then rumble as 1 or 0.
                        string saveData = string.Empty;
                        saveData += Convert.ToInt32(this.currentMusic.CurrentSoundEffectVolumeLevel).ToString() + Environment.NewLine;
                        saveData += Convert.ToInt32(this.currentMusic.CurrentMusicVolumeLevel).ToString() + Environment.NewLine;
                        saveData += Convert.ToInt32(this.currentGameState.EnableRumble).ToString() + Environment.NewLine;
                        using (FileStream stream = File.Open(fullFileName, FileMode.Create))
                        {
                            using (StreamWriter writer = new StreamWriter(stream))
                            {
                                writer.Write(saveData);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure shows a message. The worker thread sets these fields, and the game
                // loop reads them.
                fileSaveMessage = "Unable to save options.";
                fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
            }
        }

        /// <summary>
        /// This method updates the game while it is paused
        /// </summary>
        /// <param name="gameTime">Snapshot of the timing values for updating the game</param>
        private void UpdatePaused(GameTime gameTime)
        {
            this.menuCoin.Update(gameTime, Vector2.Zero);
            // Up from Resume wraps to Quit, and down from Quit wraps to Resume. Other steps move
            // through the enum, so Restart, Options and Help must lie between Resume and Quit.
            if (this.AllUpPressed())
            {
                soundBank.PlayCue("MenuClick");
                if (this.currentMenu.CurrentInGameMenuOption == InGameMenuOption.Resume)
                {
                    this.currentMenu.CurrentInGameMenuOption = InGameMenuOption.Quit;
                }
                else
                {
                    this.currentMenu.CurrentInGameMenuOption--;
                }
            }

            if (this.AllDownPressed())
            {
                soundBank.PlayCue("MenuClick");
                if (this.currentMenu.CurrentInGameMenuOption == InGameMenuOption.Quit)
                {
                    this.currentMenu.CurrentInGameMenuOption = InGameMenuOption.Resume;
                }
                else
                {
                    this.currentMenu.CurrentInGameMenuOption++;
                }
            }

            // B or Back resumes the game directly: it clears Paused, resets the selection to
            // Resume and refreshes each ship's stored gamepad state.
            if (this.AllBButtonPressed() || this.AllBackButtonPressed())
            {
                soundBank.PlayCue("MenuBack");
                this.currentGameState.Paused = false;
                this.currentMenu.CurrentInGameMenuOption = InGameMenuOption.Resume;
                for (int ndx = 0; ndx < currentShips.Count(); ndx++)
                {
                    this.currentShips[ndx].SetGamePadStates();
                }
            }

            // Resume does the same as B/Back. Restart, Options, Help and Quit switch screens and
            // leave Paused as it is.
            if (this.AllAButtonPressed() || this.AllStartButtonPressed() || SpaceBarPressed() || EnterPressed())
            {
                soundBank.PlayCue("Select");
                switch (this.currentMenu.CurrentInGameMenuOption)
                {
                    case InGameMenuOption.Resume:
                        this.currentGameState.Paused = false;
                        this.currentMenu.CurrentInGameMenuOption = InGameMenuOption.Resume;
                        for (int ndx = 0; ndx < currentShips.Count(); ndx++)
                        {
                            this.currentShips[ndx].SetGamePadStates();
                        }
                        break;
                    case InGameMenuOption.Restart:
                        this.currentGameState.CurrentGameState = GameState.GameStateType.Restart;
                        break;
                    case InGameMenuOption.Options:
                        this.currentGameState.CurrentGameState = GameState.GameStateType.Options;
                        break;
                    case InGameMenuOption.Help:
                        this.currentGameState.CurrentGameState = GameState.GameStateType.Help;
                        break;
                    case InGameMenuOption.Quit:
                        this.currentGameState.CurrentGameState = GameState.GameStateType.QuitConfirmation;
                        break;
                }
            }
            // The five pause rows sit 50 pixels apart from y 310 to 510, and the highlight sits at
            // x 450, 8 pixels above the coin.
            int menuCoinX = 456;
            switch (this.currentMenu.CurrentInGameMenuOption)
            {
                case InGameMenuOption.Resume:
                    this.menuCoin.Position = new Vector2(menuCoinX, 310);
                    this.menuHighlightPosition = new Vector2(450, 302);
                    break;
                case InGameMenuOption.Restart:
                    this.menuCoin.Position = new Vector2(menuCoinX, 360);
                    this.menuHighlightPosition = new Vector2(450, 352);
                    break;
                case InGameMenuOption.Options:
                    this.menuCoin.Position = new Vector2(menuCoinX, 410);
                    this.menuHighlightPosition = new Vector2(450, 402);
                    break;
                case InGameMenuOption.Help:
                    this.menuCoin.Position = new Vector2(menuCoinX, 460);
                    this.menuHighlightPosition = new Vector2(450, 452);
                    break;
                case InGameMenuOption.Quit:
                    this.menuCoin.Position = new Vector2(menuCoinX, 510);
                    this.menuHighlightPosition = new Vector2(450, 502);
                    break;
            }
        }

        /// <summary>
        /// This method updates the exit screen
        /// </summary>
        /// <param name="gameTime">An object containing the game time</param>
        private void UpdateExit(GameTime gameTime)
        {
            // Confirming exit moves the state to DisposeGame, tells the network component at
            // Components[1] that the game is exiting, and disposes it. It then disposes the
            // storage component before calling Exit.
            if (this.AllAButtonPressed() || this.APressed())
            {
                this.soundBank.PlayCue("Select");
                this.currentGameState.CurrentGameState = GameState.GameStateType.DisposeGame;
                (Components[1] as Highscores2.Network).ExitingGame();
                (Components[1] as Highscores2.Network).Dispose();
                (Components[0] as Highscores2.Storage).Dispose();
                this.Exit();
            }

            // Any cancel input returns to the main menu without disposing anything.
            if (this.AllBButtonPressed() || this.AllBackButtonPressed() || this.BPressed())
            {
                this.soundBank.PlayCue("MenuBack");
                this.currentGameState.CurrentGameState = GameState.GameStateType.Menu;
            }
        }
    }
}
