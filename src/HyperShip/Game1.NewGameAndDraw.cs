/*
 * Runs the game-mode selection screen, starts a new game, and draws one frame for whichever screen
 * state is active. UpdateGameMode reads menu input to cycle through the five modes, pick a
 * practice wave, toggle reverse and fun modes, and move on to Join or back to Menu. StartNewGame
 * switches into NormalGame, sets the wave limit by trial status, resets level and ships, and gives
 * CoinDown ships their coins. SetupNewGame builds fresh ships and resets level, camera and
 * game-over state. Draw renders only after an update has set isUpdate, then clears it, so each
 * update is drawn at most once.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
#endregion
namespace HyperShip
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Called each update while the mode screen is shown. It first acts on confirm, reverse,
        /// fun and back input. It then moves the selection on up or down, and only after that
        /// places the coin and highlight, so they follow a change in the same frame. Last, it
        /// handles the practice wave picker.
        /// </summary>
        private void UpdateGameMode(GameTime gameTime)
        {
            // The coin animates every frame, whatever input arrives.
            gameModeCoin.Update(gameTime, Vector2.Zero);
            // On PC, Space or Enter also confirm. The gamepad A check below still runs afterwards,
            // and both paths apply the same rules.
            if (Program.PCVersion)
            {
                if (SpaceBarPressed() || EnterPressed())
                {
                    // In trial only Normal and SuperSpeed may start, while the full game allows
                    // every mode. For example, Hardcore in trial falls to the outer else, sounds
                    // the buzzer and shows the trial message.
                    if (currentGameState.CurrentGameMode == GameState.GameMode.Normal
                        || currentGameState.CurrentGameMode == GameState.GameMode.SuperSpeed
                        || !Guide.IsTrialMode)
                    {
                        // Practice starts at the picked wave, so it is allowed only when
                        // HighestWave has reached CurrentWave. With HighestWave 3, picking wave 5
                        // gives the buzzer and the not-reached message, while wave 3 is accepted.
                        if (currentGameState.CurrentGameMode != GameState.GameMode.Practice
                            || (currentGameState.CurrentGameMode == GameState.GameMode.Practice 
                            && currentLevel.HighestWave >= currentLevel.CurrentWave))
                        {
                            soundBank.PlayCue("Select");
                            // The mode chosen here stays in currentGameState, where StartNewGame
                            // reads it later to pick the starting wave and coins.
                            currentGameState.CurrentGameState = GameState.GameStateType.Join;
                        }
                        else
                        {
                            soundBank.PlayCue("Buzzer");
                            // A refusal reuses the file-save message slot. Draw shows
                            // fileSaveMessage in red while fileSaveErrorTimer is above zero, and
                            // the join and pause screens fade their art during that time.
                            fileSaveMessage = "you have not reached this level";
                            fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                        }
                    }
                    else
                    {
                        soundBank.PlayCue("Buzzer");
                        fileSaveMessage = "mode not available in trial game";
                        fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                    }
                }
            }

            // Gamepad confirm applies the same trial and practice checks as the PC path above.
            if (AllAButtonPressed())
            {
                if (currentGameState.CurrentGameMode == GameState.GameMode.Normal
                        || currentGameState.CurrentGameMode == GameState.GameMode.SuperSpeed
                        || !Guide.IsTrialMode)
                {
                    if (currentGameState.CurrentGameMode != GameState.GameMode.Practice
                        || (currentGameState.CurrentGameMode == GameState.GameMode.Practice
                        && currentLevel.HighestWave >= currentLevel.CurrentWave))
                    {
                        soundBank.PlayCue("Select");
                        currentGameState.CurrentGameState = GameState.GameStateType.Join;
                    }
                    else
                    {
                        soundBank.PlayCue("Buzzer");
                        fileSaveMessage = "you have not reached this level";
                        fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                    }
                }
                else
                {
                    soundBank.PlayCue("Buzzer");
                    fileSaveMessage = "mode not available in trial game";
                    fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                }
            }
            
            // Reverse is offered only outside trial. The flag is flipped after the call, so it
            // matches the ReverseLevel or UnReverseLevel just applied, and the next press undoes
            // it.
            if (!Guide.IsTrialMode
                && AllRBPressed())
            {
                if (reverseMode)
                {
                    currentLevel.UnReverseLevel();
                }
                else
                {
                    currentLevel.ReverseLevel();
                }
                soundBank.PlayCue("Select");
                reverseMode = !reverseMode;
            }
            if (AllLBPressed())
            {
                // The star field toggles its own fun mode and is handed the sound bank.
                currentStars.ToggleFunMode(soundBank);
            }

            // Going back to Menu leaves the chosen mode and practice wave as they are.
            if (AllBButtonPressed() || AllBackButtonPressed())
            {
                soundBank.PlayCue("MenuBack");
                currentGameState.CurrentGameState = GameState.GameStateType.Menu;
            }
            // Up steps to the previous enum value and wraps from Normal to Practice. This relies
            // on the modes running in order from Normal to Practice, as the positions below show,
            // so a mode declared outside that range would break the wrap.
            if (AllUpPressed())
            {
                soundBank.PlayCue("MenuClick");

                if (currentGameState.CurrentGameMode == GameState.GameMode.Normal)
                {
                    currentGameState.CurrentGameMode = GameState.GameMode.Practice;
                }
                else
                {
                    currentGameState.CurrentGameMode--;
                }
            }

            // Down is the reverse: CoinDown plus one gives Practice, and Practice wraps back to
            // Normal.
            if (AllDownPressed())
            {
                soundBank.PlayCue("MenuClick");

                if (currentGameState.CurrentGameMode == GameState.GameMode.Practice)
                {
                    currentGameState.CurrentGameMode = GameState.GameMode.Normal;
                }
                else
                {
                    currentGameState.CurrentGameMode++;
                }
            }

            // x is the coin column and y shifts the whole list down. Rows are 50 pixels apart, and
            // the highlight sits 6 left of and 8 above the coin. For example, SuperSpeed puts the
            // coin at (456, 360) and the highlight at (450, 352).
            int x = 456;
            int y = 50;

            switch (currentGameState.CurrentGameMode)
            {
                case GameState.GameMode.Normal:
                    gameModeCoin.Position = new Vector2(x, 210 + y);
                    gameModeHighlightPosition = new Vector2(450, 202 + y);
                    break;
                case GameState.GameMode.Hardcore:
                    gameModeCoin.Position = new Vector2(x, 260 + y);
                    gameModeHighlightPosition = new Vector2(450, 252 + y);
                    break;
                case GameState.GameMode.SuperSpeed:
                    gameModeCoin.Position = new Vector2(x, 310 + y);
                    gameModeHighlightPosition = new Vector2(450, 302 + y);
                    break;
                case GameState.GameMode.CoinDown:
                    gameModeCoin.Position = new Vector2(x, 360 + y);
                    gameModeHighlightPosition = new Vector2(450, 352 + y);
                    break;
                case GameState.GameMode.Practice:
                    gameModeCoin.Position = new Vector2(x, 410 + y);
                    gameModeHighlightPosition = new Vector2(450, 402 + y);
                    break;
            }

            // The practice picker steps CurrentWave through 0 to 9 and wraps at both ends, so left
            // from 0 gives 9 and right from 9 gives 0. Whether the picked wave has been reached is
            // checked only on confirm, above.
            if (currentGameState.CurrentGameMode == GameState.GameMode.Practice)
            {
                if (AllLeftButtonPressed())
                {
                    soundBank.PlayCue("MenuClick");
                    currentLevel.CurrentWave -= 1;
                    if (currentLevel.CurrentWave < 0)
                    {
                        currentLevel.CurrentWave = 9;
                    }
                }
                if (AllRightButtonPressed())
                {
                    soundBank.PlayCue("MenuClick");
                    currentLevel.CurrentWave += 1;
                    if (currentLevel.CurrentWave > 9)
                    {
                        currentLevel.CurrentWave = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Enters play. It sets NormalGame and InGame, clears game over, sets the wave limit and
        /// upsell timer by trial status, and resets level and ships. It then chooses the starting
        /// wave and coins from the selected mode.
        /// </summary>
        private void StartNewGame()
        {
            currentMenu.CurrentMenuOption = MenuOption.NewGame;
            currentGameState.CurrentGameState = GameState.GameStateType.NormalGame;
            currentGameState.InGame = true;
            isGameOver = false;

            // The full game gets maxWaves 9 and no upsell timer; trial gets maxWaves 2 and an
            // upsell timer starting at UPSELL_TIME.
            if (!Guide.IsTrialMode)
            {
                maxWaves = 9;
                upsellTimer = 0;
            }
            else
            {
                maxWaves = 2;
                upsellTimer = UPSELL_TIME;
            }
            currentLevel.ResetLevel();
            // The CoinDown coins below are assigned after SetForNewGame, so they are the values
            // the game begins with, whatever that call sets.
            currentShips.SetForNewGame(currentGameState);
            // The waves completed in the last game unlock nothing in this one's mode.
            currentAwardments.CompleteAllWaves = false;

            // Only non-Practice modes are put on wave 0 here; this method leaves a Practice game's
            // CurrentWave untouched.
            if (currentGameState.CurrentGameMode != GameState.GameMode.Practice)
            {
                currentLevel.CurrentWave = 0;
            }
            if (currentGameState.CurrentGameMode == GameState.GameMode.CoinDown)
            {
                // In CoinDown every ship in the list, joined or not, gets 100 in both Coins and
                // CurrentCoinCount.
                for (int x = 0; x < currentShips.Count; x++)
                {
                    currentShips[x].Coins = 100;
                    currentShips[x].CurrentCoinCount = 100;
                }
            }
            // Each signed-in gamer's presence is set to AtTitle.
            foreach (SignedInGamer gamer in Gamer.SignedInGamers)
            {
                gamer.Presence.PresenceMode = GamerPresenceMode.AtTitle;
            }
        }

        /// <summary>
        /// Readies fresh ships, the level, the camera and the game-over state before the join and
        /// mode screens. A new game from the main menu (newPlayers true) has every player join
        /// again and starts the wave picker at the first wave; a restart or try again keeps the
        /// players of the last game joined, so Start begins the game at once.
        /// </summary>
        private void SetupNewGame(bool newPlayers, Camera camera)
        {
            // New ships start with no score, coins, waves or shots from the last game.
            Ships previousShips = currentShips;
            currentShips = new Ships(Content);

            if (newPlayers)
            {
                currentLevel.CurrentWave = 0;
            }
            else
            {
                // Try again runs inside UpdateNormalGame, which goes on to check every ship that
                // is not InActive for a connected pad and, in CoinDown, for coins left; the kept
                // ships read their pads now and get the coins a CoinDown game starts with.
                for (int i = 0; i < currentShips.Count; i++)
                {
                    // Old and new ships are paired by index, so both lists must hold the same
                    // player slots in the same order. Only whether a slot was active carries over;
                    // everything else starts fresh.
                    if (previousShips[i].CurrentStatus != Ship.Status.InActive)
                    {
                        currentShips[i].CurrentStatus = Ship.Status.Alive;
                        currentShips[i].SetGamePadStates();
                        if (currentGameState.CurrentGameMode == GameState.GameMode.CoinDown)
                        {
                            currentShips[i].CurrentCoinCount = 100;
                        }
                    }
                }
            }

            // Level and camera are reset after either branch above, so both a fresh start and a
            // try again begin from their starting state.
            currentLevel.ResetLevel();
            camera.Reset();

            // The next game over waits again for its own save before offering its menu.
            gameOverSaveComplete = false;
            // The end-of-game message timer counts again from zero in the next game over.
            endMessageTimer = 0.0f;
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Nothing is drawn unless an update has run since the last draw. At the end, isDraw is
            // set and isUpdate cleared, so two Draw calls with no update in between render once.
            if (isUpdate)
            {
                GraphicsDevice.Clear(Color.Black);

                // One default batch is opened here and ended after the overlays. Screen methods
                // such as DrawNormalGame and DrawPaused end it and begin their own batches, and
                // each must leave a batch open for the overlay text and the End call below.
                spriteBatch.Begin();

                switch (currentGameState.CurrentGameState)
                {
                    case GameState.GameStateType.LoadGame:
                        DrawLoadGameScreen(gameTime);
                        break;
                    case GameState.GameStateType.ElnoRiaIntro:
                        DrawElnoRiaIntro();
                        break;
                    case GameState.GameStateType.Intro:
                        DrawIntro();
                        break;
                    case GameState.GameStateType.TitleScreen:
                        DrawTitle();
                        break;
                    case GameState.GameStateType.Menu:
                        DrawMainMenu();
                        break;
                    case GameState.GameStateType.Join:
                        DrawJoin();
                        break;
                    case GameState.GameStateType.GameMode:
                        DrawGameMode();
                        break;
                    case GameState.GameStateType.NormalGame:
                        DrawNormalGame();
                        // The pause menu is drawn over the frozen game frame in the same pass.
                        if (currentGameState.Paused)
                        {
                            DrawPaused();
                        }
                        break;
                    case GameState.GameStateType.Editor:
                        DrawEditor();
                        break;
                    case GameState.GameStateType.Exit:
                        DrawExit();
                        break;
                    case GameState.GameStateType.QuitConfirmation:
                        DrawQuitConfirmation();
                        break;
                    case GameState.GameStateType.Credits:
                        DrawCredits();
                        break;
                    case GameState.GameStateType.Help:
                        DrawHelp();
                        break;
                    case GameState.GameStateType.Awardments:
                        DrawAwardments();
                        break;
                    case GameState.GameStateType.Options:
                        DrawOptions();
                        break;
                    case GameState.GameStateType.HighScores:
                        DrawHighScores(gameTime);
                        break;
                    case GameState.GameStateType.OtherGames:
                        DrawOtherGames();
                        break;
                    case GameState.GameStateType.Restart:
                        DrawRestartConfirmation();
                        break;
                }

                // At most one red message shows, in this order of priority: the account message,
                // then fileSaveMessage, then controller disconnect. Each lasts while its timer is
                // above zero and is drawn on top of whatever screen is active.
                if (LiveRequiredTimer > 0)
                {
                    Utilities.DrawCentered(menuSpriteFont, "You must use a valid Xbox Live", 90, Color.Red, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Account to purchase this game.", 120, Color.Red, spriteBatch);
                }
                else if (fileSaveErrorTimer > 0)
                {
                    Utilities.DrawCentered(menuSpriteFont, fileSaveMessage, 90, Color.Red, spriteBatch);
                }
                else if (controllerDisconnectedTimer > 0)
                {
                    Utilities.DrawCentered(menuSpriteFont, "Controller disconnected.", 90, Color.Red, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "You should fix that.", 120, Color.Red, spriteBatch);
                }
                spriteBatch.End();
                isDraw = true;
                isUpdate = false;
                base.Draw(gameTime);
            }
        }

        private void UpdateFPS(GameTime gameTime)
        {
        }

        /// <summary>
        /// Draws in three batches. The stars go in the default batch that Draw opened. The wave,
        /// blocks, items, ships and particles go in a batch transformed by the camera. The HUD and
        /// awardments go in a plain batch left open for Draw to end.
        /// </summary>
        private void DrawNormalGame()
        {
            currentStars.Draw(spriteBatch);
            spriteBatch.End();


            // SaveStateMode.SaveState restores the device state when this batch ends. With
            // deferred sorting, later calls draw on top: background, then blocks, items, ships and
            // finally particles.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState, currentCamera.GetTransformation(GraphicsDevice));
            // CurrentWave indexes Waves directly, so it must be a valid wave index whenever
            // gameplay is drawn.
            currentLevel.Waves[currentLevel.CurrentWave].Draw(spriteBatch);

            currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.Draw(spriteBatch, false, currentCamera);
            currentLevel.Waves[currentLevel.CurrentWave].CurrentItems.Draw(spriteBatch, false, currentCamera);
            currentShips.Draw(spriteBatch, currentLevel);
            currentShips.DrawParticles(spriteBatch);
            spriteBatch.End();
            spriteBatch.Begin();
            DrawNormalGameUI(currentGameState);
            currentAwardments.Draw(spriteBatch);
        }

        private void DrawLoadGameScreen(GameTime gameTime)
        {
            // loadScreenFrame picks one of four full-size loading images; any value outside 1 to 4
            // draws no image.
            switch (loadScreenFrame)
            {
                case 1:
                    spriteBatch.Draw(loading1, new Rectangle(0, 0, loading1.Width, loading1.Height), Color.White);
                    break;
                case 2:
                    spriteBatch.Draw(loading2, new Rectangle(0, 0, loading2.Width, loading2.Height), Color.White);
                    break;
                case 3:
                    spriteBatch.Draw(loading3, new Rectangle(0, 0, loading3.Width, loading3.Height), Color.White);
                    break;
                case 4:
                    spriteBatch.Draw(loading4, new Rectangle(0, 0, loading4.Width, loading4.Height), Color.White);
                    break;
            }
            spriteBatch.DrawString(menuSpriteFont, "Did you know", new Vector2(150, 80), Color.Red);
            spriteBatch.DrawString(menuSpriteFont, loadRandomText, new Vector2(150, 130), Color.White);

            Utilities.DrawCentered(menuSpriteFont, percentComplete.ToString(), 500, Color.Green, spriteBatch);
            // The dark bar is 400 pixels wide and the red fill is loadingLength times 4, so
            // loadingLength 50 fills half of it and 100 fills it completely.
            spriteBatch.Draw(darkRed, new Rectangle(440, 560, 400, 50), Color.White);
            spriteBatch.Draw(red, new Rectangle(440, 560, loadingLength * 4, 50), Color.White);
        }

        /// <summary>
        /// The batch is restarted so the pause overlay is drawn without the camera transform used
        /// for gameplay. A black sheet at three-quarter alpha darkens the game behind it.
        /// </summary>
        private void DrawPaused()
        {
            spriteBatch.End();
            spriteBatch.Begin();

            spriteBatch.Draw(black, new Rectangle(0, 0, 1280, 720), new Color(1f, 1f, 1f, 0.75f));

            // The pause art fades to a quarter alpha while fileSaveErrorTimer runs, leaving the
            // red message in front of it.
            if (fileSaveErrorTimer <= 0)
            {
                spriteBatch.Draw(pause, new Rectangle(0, 0, 1280, 720), Color.White);
            }
            else
            {

                spriteBatch.Draw(pause, new Rectangle(0, 0, 1280, 720), new Color(1f, 1f, 1f, 0.25f));

            }

            // menuHighlightPosition and menuCoin are positioned outside this method; here they are
            // only drawn.
            spriteBatch.Draw(menuHighlight, menuHighlightPosition, Color.White);

            menuCoin.Draw(spriteBatch, false);

            // Each case draws the same five items, 50 pixels apart from 300 to 500, with only the
            // selected one in white and the rest in gray.
            switch (currentMenu.CurrentInGameMenuOption)
            {
                case InGameMenuOption.Resume:
                    Utilities.DrawCentered(menuSpriteFont, "Resume", 300, Color.White, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Restart", 350, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Options", 400, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Help", 450, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Quit", 500, Color.Gray, spriteBatch);
                    break;
                case InGameMenuOption.Restart:
                    Utilities.DrawCentered(menuSpriteFont, "Resume", 300, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Restart", 350, Color.White, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Options", 400, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Help", 450, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Quit", 500, Color.Gray, spriteBatch);
                    break;
                case InGameMenuOption.Options:
                    Utilities.DrawCentered(menuSpriteFont, "Resume", 300, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Restart", 350, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Options", 400, Color.White, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Help", 450, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Quit", 500, Color.Gray, spriteBatch);
                    break;
                case InGameMenuOption.Help:
                    Utilities.DrawCentered(menuSpriteFont, "Resume", 300, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Restart", 350, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Options", 400, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Help", 450, Color.White, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Quit", 500, Color.Gray, spriteBatch);
                    break;
                case InGameMenuOption.Quit:
                    Utilities.DrawCentered(menuSpriteFont, "Resume", 300, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Restart", 350, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Options", 400, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Help", 450, Color.Gray, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Quit", 500, Color.White, spriteBatch);
                    break;
            }
        }

        private void DrawEditor()
        {
            // The editor draws with the shared camera and currentBlocks rather than with the
            // current level's wave.
            currentEditor.Draw(spriteBatch, Content, currentCamera, currentBlocks, GraphicsDevice, true);
        }

        /// <summary>
        /// The exit, quit and restart confirmation screens all draw the star field behind one
        /// full-screen image.
        /// </summary>
        private void DrawExit()
        {
            currentStars.Draw(spriteBatch);
            spriteBatch.Draw(exitConfirmation, new Rectangle(0, 0, 1280, 720), Color.White);
        }

        private void DrawQuitConfirmation()
        {
            currentStars.Draw(spriteBatch);
            spriteBatch.Draw(quitConfirmation, new Rectangle(0, 0, 1280, 720), Color.White);
        }

        private void DrawRestartConfirmation()
        {
            currentStars.Draw(spriteBatch);
            spriteBatch.Draw(restart, new Rectangle(0, 0, 1280, 720), Color.White);
        }

        private void UpdateEditor(GameTime gameTime)
        {

        }

        private void DrawJoin()
        {
            currentStars.Draw(spriteBatch);

            // Records whether any shown ship has joined; the start and cancel prompts appear only
            // then.
            bool draw = false;

            // Like the pause art, the join art fades to a quarter alpha while a message from
            // fileSaveErrorTimer is showing.
            if (fileSaveErrorTimer <= 0)
            {
                spriteBatch.Draw(join, new Rectangle(0, 0, 1280, 720), Color.White);
            }
            else
            {
                spriteBatch.Draw(join, new Rectangle(0, 0, 1280, 720), new Color(1f, 1f, 1f, 0.25f));
            }

            // The column comes from the ship's player index, not its place in the list. The
            // offsets 0, 200, 400 and 600 each get 200 added, so player three's ship is drawn at x
            // 720 and its label at x 650.
            for (int x = 0; x < currentShips.Count(); x++)
            {
                int shipOffset = 0;
                Color playerColor = Color.White;
                switch (currentShips[x].CurrentPlayerIndex)
                {
                    case PlayerIndex.One:
                        shipOffset = 0;
                        playerColor = new Color(1f, 0f, 0f, 1f);
                        break;
                    case PlayerIndex.Two:
                        shipOffset = 200;
                        playerColor = new Color(0f, 0f, 1f, 1f);
                        break;
                    case PlayerIndex.Three:
                        shipOffset = 400;
                        playerColor = new Color(0f, 1f, 0f, 1f);
                        break;
                    case PlayerIndex.Four:
                        shipOffset = 600;
                        playerColor = new Color(1f, 1f, 0f, 1f);
                        break;
                }
                shipOffset += 200;
                string pressA = "Press A";

                // PC players see Space instead of the gamepad prompt.
                if (Program.PCVersion)
                {
                    pressA = "Space";
                }

                if (currentShips[x].CurrentStatus != Ship.Status.InActive)
                {
                    draw = true;
                    // Drawing moves each joined ship to its slot every frame and sets all three
                    // previous positions to the same point, so they hold no offset from wherever
                    // the ship was before.
                    currentShips[x].Position = new Vector2(120 + shipOffset, 400);
                    currentShips[x].PreviousPosition1 = currentShips[x].Position;
                    currentShips[x].PreviousPosition2 = currentShips[x].Position;
                    currentShips[x].PreviousPosition3 = currentShips[x].Position;
                    currentShips[x].Draw(spriteBatch, currentLevel);
                    spriteBatch.DrawString(menuSpriteFont, "Active", new Vector2(50 + shipOffset, 500), playerColor);
                }
                else
                {
                    spriteBatch.DrawString(menuSpriteFont, pressA, new Vector2(50 + shipOffset, 500), playerColor);
                    spriteBatch.Draw(inactiveShip, new Rectangle(120 + shipOffset, 400, inactiveShip.Width, inactiveShip.Height), Color.White);
                }

                // On PC the loop stops after the first ship in the list, so only that one slot is
                // drawn.
                if (Program.PCVersion)
                {
                    break;
                }
            }

            // pressStartColor is set outside this method, and the prompt text matches the
            // platform's confirm and cancel keys.
            if (draw)
            {
                if (Program.PCVersion)
                {
                    Utilities.DrawCentered(menuSpriteFont, "Press Enter to Begin Game", 250, pressStartColor, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Press ESC to Cancel", 290, Color.Red, spriteBatch);
                }
                else
                {
                    Utilities.DrawCentered(menuSpriteFont, "Press Start to Begin Game", 250, pressStartColor, spriteBatch);
                    Utilities.DrawCentered(menuSpriteFont, "Press B to Cancel", 290, Color.Red, spriteBatch);
                }
            }
        }
    }
}
