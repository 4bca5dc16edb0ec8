using System;
using System.Linq;
using System.Net.Mail;
using IO = System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Threading;
#if XBOX
using Highscores2;
#else
using Highscores;
#endif
using EvlaRix;

namespace HyperShip
{
    public partial class Game1 : Game
    {
        private void LoadGameAssets()
        {
            //Stars
            currentStars = new Stars(Content);

            //Ships
            currentShips = new Ships(Content);

            //Blocks
            currentBlocks = new Blocks(Content);

            //Level
            currentLevel = new Level();

            //Awardments
            currentAwardments = new Awardments(Content);

            currentEditor = new Editor(Content);

            //Intro Ship
            introShip = new Ship(Content, PlayerIndex.One);
            introShip.Position = new Vector2(640 - introShip.Width / 2, 1200);
            introShip.PreviousPosition1 = introShip.Position;
            introShip.PreviousPosition2 = introShip.Position;
            introShip.PreviousPosition3 = introShip.Position;
            introShip.CurrentStatus = Ship.Status.Alive;

            //Menu
            menuCoin = new Item(Content, ItemType.YellowCoin);

            //GameOverCoin
            gameOverCoin = new Item(Content, ItemType.YellowCoin);
            gameModeCoin = new Item(Content, ItemType.YellowCoin);

            menuDownHeld = 0;
            menuUpHeld = 0;
            menuLeftHeld = 0;
            menuRightHeld = 0;

            creditsPage = 1;

            sharingStarted = false;

            goldUserFound = false;

            percentComplete.Length = 0;
            percentComplete.Append("Assembling ships");
            loadingLength = 5;
            Ship ship1 = new Ship(Content, PlayerIndex.One);
            ship1.Speed = new Vector2(0, 500);
            ship1.Position = new Vector2(200, 800);
            ship1.PreviousPosition1 = ship1.Position;
            ship1.PreviousPosition2 = ship1.Position;
            ship1.PreviousPosition3 = ship1.Position;
            ship1.CurrentStatus = Ship.Status.Alive;
            ship1.HideTrails = true;
            titleShips.Add(ship1);
            Ship ship2 = new Ship(Content, PlayerIndex.Two);
            ship2.Speed = new Vector2(0, 500);
            ship2.Position = new Vector2(200, 1200);
            ship2.PreviousPosition1 = ship2.Position;
            ship2.PreviousPosition2 = ship2.Position;
            ship2.PreviousPosition3 = ship2.Position;
            ship2.CurrentStatus = Ship.Status.Alive;
            ship2.HideTrails = true;
            titleShips.Add(ship2);
            Ship ship3 = new Ship(Content, PlayerIndex.Three);
            ship3.Speed = new Vector2(0, 500);
            ship3.Position = new Vector2(200, 1600);
            ship3.PreviousPosition1 = ship3.Position;
            ship3.PreviousPosition2 = ship3.Position;
            ship3.PreviousPosition3 = ship3.Position;
            ship3.CurrentStatus = Ship.Status.Alive;
            ship3.HideTrails = true;
            titleShips.Add(ship3);
            Ship ship4 = new Ship(Content, PlayerIndex.Four);
            ship4.Speed = new Vector2(0, 500);
            ship4.Position = new Vector2(200, 2000);
            ship4.PreviousPosition1 = ship4.Position;
            ship4.PreviousPosition2 = ship4.Position;
            ship4.PreviousPosition3 = ship4.Position;
            ship4.CurrentStatus = Ship.Status.Alive;
            ship4.HideTrails = true;
            titleShips.Add(ship4);

            percentComplete.Length = 0;
            percentComplete.Append("Putting blocks into space");
            loadingLength = 10;
            //launch the intro blocks
            introBlocks = new Blocks(Content);
            Block block = new Block(Content);
            block.Position = new Vector2(640 - block.Width / 2, -block.Height);
            introBlocks.ListOfBlocks.Add(block);

            //Items for games over
            fakeLevel = new Level();
            Wave wave = new Wave(Content, 1);
            fakeLevel.Waves.Add(wave);
            fakeItems = new Items(Content);

            //Camera
            currentCamera = new Camera();

            //Game State
            currentGameState.InGame = false;


            leftBorder = Content.Load<Texture2D>(@"UI\LeftBorder");
            rightBorder = Content.Load<Texture2D>(@"UI\RightBorder");

            scoreSpriteFont = Content.Load<SpriteFont>(@"Fonts\ArcadeFontTexture");
            speedSpriteFont = Content.Load<SpriteFont>(@"Fonts\ArcadeFontTextureSpeed");
            hugeSpriteFont = Content.Load<SpriteFont>(@"Fonts\FontHuge");

            elnoRiaBackground = Content.Load<Texture2D>(@"UI\ElnoRiaBackground");
            elnoRiaLogo = Content.Load<Texture2D>(@"UI\ElnoRiaLogo");
            title = Content.Load<Texture2D>(@"UI\Title");
            join = Content.Load<Texture2D>(@"UI\Join");
            black = Content.Load<Texture2D>(@"UI\Black");
            gameOver = Content.Load<Texture2D>(@"UI\GameOver");
            credits1 = Content.Load<Texture2D>(@"UI\Credits1");
            credits2 = Content.Load<Texture2D>(@"UI\Credits2");
            help1 = Content.Load<Texture2D>(@"UI\Help1");
            help2 = Content.Load<Texture2D>(@"UI\Help2");
            help3 = Content.Load<Texture2D>(@"UI\Help3");
            help4 = Content.Load<Texture2D>(@"UI\Help4");
            awardments = Content.Load<Texture2D>(@"UI\Awardments");
            options = Content.Load<Texture2D>(@"UI\Options");
            toggleOn = Content.Load<Texture2D>(@"UI\ToggleOn");
            toggleOff = Content.Load<Texture2D>(@"UI\ToggleOff");
            arrowLeft = Content.Load<Texture2D>(@"UI\ArrowLeft");
            arrowRight = Content.Load<Texture2D>(@"UI\ArrowRight");
            endMessage = Content.Load<Texture2D>(@"UI\EndMessage");
            trialEndMessage = Content.Load<Texture2D>(@"UI\TrialEndMessage");
            exitConfirmation = Content.Load<Texture2D>(@"UI\ExitConfirmation");
            quitConfirmation = Content.Load<Texture2D>(@"UI\QuitConfirmation");
            highScores = Content.Load<Texture2D>(@"UI\HighScores");
            buyNow = Content.Load<Texture2D>(@"UI\BuyNow");
            moreGames = Content.Load<Texture2D>(@"UI\MoreGames");
            pause = Content.Load<Texture2D>(@"UI\Pause");
            intro1 = Content.Load<Texture2D>(@"UI\Intro1");
            intro2 = Content.Load<Texture2D>(@"UI\Intro2");
            intro3 = Content.Load<Texture2D>(@"UI\Intro3");
            intro4 = Content.Load<Texture2D>(@"UI\Intro4");
            speedBorder1 = Content.Load<Texture2D>(@"UI\SpeedBorder1");
            speedBorder2 = Content.Load<Texture2D>(@"UI\SpeedBorder2");
            speedBorder3 = Content.Load<Texture2D>(@"UI\SpeedBorder3");
            max = Content.Load<Texture2D>(@"UI\Max");
            otherGames = Content.Load<Texture2D>(@"UI\OtherGames");
            abductionAction = Content.Load<Texture2D>(@"UI\AbductionAction");
            nasty = Content.Load<Texture2D>(@"UI\Nasty");
            nastier = Content.Load<Texture2D>(@"UI\Nastier");
            menuHighlight = Content.Load<Texture2D>(@"UI\MenuHighlight");
            menuHighlightLong = Content.Load<Texture2D>(@"UI\MenuHighlightLong");
            menu = Content.Load<Texture2D>(@"UI\Menu");
            inactiveShip = Content.Load<Texture2D>(@"Units\ShipInactive");
            speedMeter1 = Content.Load<Texture2D>(@"UI\SpeedMeter1");
            speedMeter2 = Content.Load<Texture2D>(@"UI\SpeedMeter2");
            speedMeter3 = Content.Load<Texture2D>(@"UI\SpeedMeter3");
            gameMode = Content.Load<Texture2D>(@"UI\GameMode");
            lockImage = Content.Load<Texture2D>(@"UI\Lock");
            rightShoulder = Content.Load<Texture2D>(@"UI\RightShoulder");
            leftShoulder = Content.Load<Texture2D>(@"UI\LeftShoulder");
            restart = Content.Load<Texture2D>(@"UI\Restart");

            percentComplete.Length = 0;
            percentComplete.Append("Harvesting speed");
            loadingLength = 20;

            threadThree = new Thread(UpdateThread3);
            threadThreeExit = new ManualResetEvent(false);
            updateThread3Complete = true;

            highScoresThread = new Thread(UpdateHelperThread);
            highScoresThreadExit = new ManualResetEvent(false);
            if (highScoresThread != null)
                highScoresThread.Start();

            doGameOverSave = false;
            saveOnGameOver = new Thread(UpdateGameOverHelperThread);
            saveOnGameOverThreadExit = new ManualResetEvent(false);
            if (saveOnGameOver != null)
                saveOnGameOver.Start();

            percentComplete.Length = 0;
            percentComplete.Append("Starting fun engine");
            loadingLength = 25;

            updateAudioTimer = AUDIO_TIME;

            //create skull particles
            skullParticles = new Particles(20, Content, Particle.ParticleType.Skull1);
            skullLocation = new Vector2(640, 360);

            if (threadThree != null)
                threadThree.Start();
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            if (!storageDisconnected && Program.Device != null && !Program.Device.IsConnected)
            {
                fileSaveMessage = "Storage Device disconnected" + Environment.NewLine + "Restart game to enable online scores";
                fileSaveErrorTimer = 5.0f;
                storageDisconnected = true;
            }
            
            if (isDraw == true)
            {
                gameTimeForThreads = gameTime;
                Program.ElapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

                //saveStorage
                if (storageStarted && currentGameState.CurrentGameState != GameState.GameStateType.NormalGame)
                {
                    if (maybeAutoSaveTimer > 0.0f)
                        maybeAutoSaveTimer -= Program.ElapsedTime;
                    else
                    {
                        Storage storage = (Storage)Components[0];
                        storage.MaybeAutosave();
                        maybeAutoSaveTimer = MAYBE_AUTOSAVE_TIME;
                    }
                }

                player1GamePadState = GamePad.GetState(PlayerIndex.One);
                player2GamePadState = GamePad.GetState(PlayerIndex.Two);
                player3GamePadState = GamePad.GetState(PlayerIndex.Three);
                player4GamePadState = GamePad.GetState(PlayerIndex.Four);


                UpdateTimers(gameTime);
                if (currentStars != null)
                    currentStars.UpdateStarFading();
                currentMusic.Update();

                switch (currentGameState.CurrentGameState)
                {
                    case GameState.GameStateType.LoadGame:
                        // While the worker thread loads, only the loading screen is updated: the
                        // ships and the rest below do not exist yet.
                        UpdateLoadGame(gameTime);
                        return;
                    case GameState.GameStateType.ElnoRiaIntro:
                        UpdateElnoRiaIntro(gameTime);
                        break;
                    case GameState.GameStateType.Intro:
                        UpdateIntro(gameTime);
                        break;
                    case GameState.GameStateType.TitleScreen:
                        UpdateTitle(gameTime);
                        break;
                    case GameState.GameStateType.Menu:
                        CheckIfScoreSharingAllowed();
                        UpdateMainMenu(gameTime);
                        break;
                    case GameState.GameStateType.Join:
                        CheckIfScoreSharingAllowed();
                        UpdateJoin(gameTime);
                        break;
                    case GameState.GameStateType.GameMode:
                        CheckIfScoreSharingAllowed();
                        UpdateGameMode(gameTime);
                        break;
                    case GameState.GameStateType.Editor:
                        UpdateEditor(gameTime);
                        break;
                    case GameState.GameStateType.NormalGame:
                        UpdateNormalGame(gameTime);
                        break;
                    case GameState.GameStateType.Exit:
                        UpdateExit(gameTime);
                        break;
                    case GameState.GameStateType.QuitConfirmation:
                        UpdateQuitConfirmation(gameTime);
                        break;
                    case GameState.GameStateType.Credits:
                        CheckIfScoreSharingAllowed();
                        UpdateCredits(gameTime);
                        break;
                    case GameState.GameStateType.Help:
                        CheckIfScoreSharingAllowed();
                        UpdateHelp(gameTime);
                        break;
                    case GameState.GameStateType.Awardments:
                        CheckIfScoreSharingAllowed();
                        UpdateAwardments(gameTime);
                        break;
                    case GameState.GameStateType.Options:
                        CheckIfScoreSharingAllowed();
                        UpdateOptions(gameTime);
                        break;
                    case GameState.GameStateType.HighScores:
                        CheckIfScoreSharingAllowed();
                        UpdateHighScores(gameTime);
                        break;
                    case GameState.GameStateType.OtherGames:
                        CheckIfScoreSharingAllowed();
                        UpdateOtherGames(gameTime);
                        break;
                    case GameState.GameStateType.Restart:
                        UpdateRestart(gameTime);
                        break;
                }

                if (!Program.PCVersion)
                {
                    if (controllerDisconnectedTimer > 0.0f)
                    {
                        bool controllerFound = false;

                        for (int i = 0; i < currentShips.Count(); ++i)
                        {
                            GamePadState gamePadState = GamePad.GetState(currentShips[i].CurrentPlayerIndex);
                            if (currentShips[i].CurrentStatus != Ship.Status.InActive && !gamePadState.IsConnected)
                            {
                                controllerFound = true;
                                break;
                            }
                        }

                        if (!controllerFound)
                            controllerDisconnectedTimer = 0.0f;
                    }
                }

                if (currentGameState.CurrentGameState != GameState.GameStateType.NormalGame)
                {
                    for (int i = 0; i < currentShips.Count(); ++i)
                    {
                        currentShips[i].RumbleObject.StopRumble(currentShips[i].CurrentPlayerIndex);
                    }
                }

                previousPlayer1GamePadState = player1GamePadState;
                previousPlayer2GamePadState = player2GamePadState;
                previousPlayer3GamePadState = player3GamePadState;
                previousPlayer4GamePadState = player4GamePadState;

                if (updateAudioTimer > 0.0f)
                    updateAudioTimer -= Program.ElapsedTime;
                else
                {
                    updateAudioTimer = AUDIO_TIME;
                    audioEngine.Update();
                }

                isUpdate = true;
                isDraw = false;

                base.Update(gameTime);
            }

            if (currentGameState.CurrentGameState == GameState.GameStateType.LoadGame)
                Thread.Sleep(100);

                 
            if (previousIsTrialMode != Guide.IsTrialMode && (currentGameState.CurrentGameState == GameState.GameStateType.Menu || currentGameState.CurrentGameState == GameState.GameStateType.TitleScreen
                || currentGameState.CurrentGameState == GameState.GameStateType.Options))
            {
                fileSaveMessage = "Thanks for buying Hypership" + Environment.NewLine + "have fun now you will";
                fileSaveErrorTimer = 5.0f;
                Storage storage = (Storage)Components[0];
                storage.TrialMode = false;
                CheckIfScoreSharingAllowed();
            }
            previousIsTrialMode = Guide.IsTrialMode;
        }

        private void CheckIfScoreSharingAllowed()
        {
            if (sharingStarted == false && Guide.IsTrialMode == false && goldUserFound == true)
            {
                sharingStarted = true;
                Network network = (Network)Components[1];
                network.TrialMode = false;
                network.ShareSomeHighscores();
            }
        }

        private void UpdateTimers(GameTime gameTime)
        {
            if (LiveRequiredTimer > 0.0f)
                LiveRequiredTimer -= Program.ElapsedTime;

            if (fileSaveErrorTimer > 0.0f)
                fileSaveErrorTimer -= Program.ElapsedTime;
        }

        private void UpdateNormalGame(GameTime gameTime)
        {
            currentAwardments.Update(gameTime, soundBank, currentShips, currentLevel, currentGameState);

            if (currentGameState.Paused == false)
            {
                controllerDisconnectedTimer = 0.0f;

                updateThread3Complete = false;
                if (endMessageTimer > 0.0f)
                    endMessageTimer -= Program.ElapsedTime;

                if (upsellTimer > 0.0f)
                    upsellTimer -= Program.ElapsedTime;

                if (currentGameState.CurrentGameMode == GameState.GameMode.CoinDown)
                {
                    if (coinDownTime > 0.0f)
                        coinDownTime -= Program.ElapsedTime;
                    else
                    {
                        coinDownTime = COIN_DOWN_TIME;
                        for (int i = 0; i < currentShips.Count; ++i)
                        {
                            if (currentShips[i].CurrentStatus == Ship.Status.Alive)
                            {
                                --currentShips[i].Coins;
                                --currentShips[i].CurrentCoinCount;
                            }
                            if (currentShips[i].Coins < 0)
                            {
                                currentShips[i].Coins = 0;
                                currentShips[i].CurrentCoinCount = 0;
                            }
                            else if (currentShips[i].Coins < 20 && currentShips[i].CurrentStatus == Ship.Status.Alive)
                            {
                                soundBank.PlayCue("CountDown");
                            }
                        }
                    }
                }

                if (Program.LevelSpeed == currentLevel.MaxYSpeed && currentGameState.CurrentGameMode != GameState.GameMode.SuperSpeed)
                {
                    this.isMaxSpeed = true;

                    if (maxImageScale > 1.5f)
                    {
                        maxImageScaleUp = false;
                        maxImageScale = 1.5f;
                    }
                    else if (maxImageScale < 1.0f)
                    {
                        maxImageScaleUp = true;
                        maxImageScale = 1.0f;
                    }

                    if (maxImageScaleUp == true)
                        maxImageScale += Program.ElapsedTime * 1.5f;
                    else
                        maxImageScale -= Program.ElapsedTime * 1.5f;
                }
                else
                    this.isMaxSpeed = false;

                //Ships
                if (isGameOver == false)
                {
                    currentStars.Update(this.isMaxSpeed);
                    currentShips.Update(currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks, currentStars.ListOfStars[0].Speed, soundBank, currentLevel, currentCamera, currentGameState.EnableRumble, currentLevel.Waves[currentLevel.CurrentWave].CurrentItems, currentGameState.CurrentGameMode, currentAwardments);
                    shipAlive = currentShips.ShipAlive();

                    //Level
                    currentLevel.Update(currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks, currentStars, shipAlive, soundBank, currentGameState.CurrentGameMode);

                    if (currentShips.IsGameOver() == true)
                    {
                        isGameOver = true;
                        OnGameOver();
                    }

                    if (isGameOver == false)
                    {
                        for (int i = 0; i < currentShips.Count; ++i)
                        {
                            if (currentShips[i].ReviveShips == true)
                            {
                                currentShips[i].ReviveShips = false;
                                if (currentShips[i].Lives > 0)
                                {
                                    reviveShipFound = false;
                                    for (int j = 0; j < currentShips.Count; ++j)
                                    {
                                        if (i != j)
                                        {
                                            if (currentShips[j].CurrentStatus == Ship.Status.GameOver)
                                            {
                                                reviveShipFound = true;
                                                currentShips[j].CurrentStatus = Ship.Status.Dead;
                                                currentShips[j].Lives = 1;
                                                currentShips[j].Respawn(soundBank, currentLevel, currentCamera, true, 2, currentGameState.CurrentGameMode);
                                            }
                                        }
                                    }
                                    if (reviveShipFound == true)
                                        currentShips[i].Lives -= 1;
                                }
                            }
                        }
                    }


                    GoToNextWave();
                    if (Guide.IsVisible)
                        currentGameState.Paused = true;

                }

                currentLevel.Waves[currentLevel.CurrentWave].CurrentItems.Update(currentStars.ListOfStars[0].Speed, currentCamera);
                currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.Update(currentStars.ListOfStars[0].Speed, currentCamera);

                if (isGameOver == true)
                {
                    UpdateGameOver(gameTime);
                }
                else if (AllStartButtonPressed() || AllBackButtonPressed())
                {
                    currentGameState.Paused = true;

                    menuCoin.Position = new Vector2(456, 310);
                    menuHighlightPosition = new Vector2(450, 302);

                    for (int i = 0; i < currentShips.Count(); ++i)
                    {
                        currentShips[i].RumbleObject.StopRumble(currentShips[i].CurrentPlayerIndex);
                    }
                }

                while (updateThread3Complete == false)
                    Thread.Sleep(1);

                if (isGameOver == false)
                {
                    currentCamera.Update(currentLevel);
                    if (updateShotPositions == true)
                    {
                        for (int i = 0; i < currentShips.Count; ++i)
                        {
                            if (currentShips[i].CurrentStatus == Ship.Status.Alive)
                            {
                                positionOffset = new Vector2(currentShips[i].Position.X, (currentShips[i].Position.Y - oldCameraYPosition) + 360.0f);
                                currentShips[i].Position = positionOffset;

                                if (currentLevel.CurrentWave != 0)
                                {
                                    currentShips[i].WavesCompleted += 1;
                                }

                                for (int j = 0; j < currentShips[i].CurrentShots.ListOfShots.Count(); ++j)
                                {
                                    if (currentShips[i].CurrentShots.ListOfShots[j].CurrentShotStatus == ShotStatus.Active)
                                    {
                                        shotPositionOffset = new Vector2(currentShips[i].CurrentShots.ListOfShots[j].Position.X, (currentShips[i].CurrentShots.ListOfShots[j].Position.Y - oldCameraYPosition) + 360.0f);
                                        currentShips[i].CurrentShots.ListOfShots[j].Position = shotPositionOffset;
                                    }
                                }
                            }
                        }
                        updateShotPositions = false;
                    }
                }

                for (int i = 0; i < currentShips.Count; ++i)
                {
                    if (!Program.PCVersion)
                    {
                        if (currentShips[i].CurrentStatus != Ship.Status.InActive && !currentShips[i].CurrentGamePadState.IsConnected)
                        {
                            if (isGameOver == false)
                                currentGameState.Paused = true;

                            controllerDisconnectedTimer = 3.0f;
                        }
                    }

                    if (currentGameState.CurrentGameMode == GameState.GameMode.CoinDown)
                    {
                        if (currentShips[i].CurrentCoinCount <= 0 && currentShips[i].CurrentStatus == Ship.Status.Alive)
                            currentShips[i].Killed(soundBank);

                        if (currentShips[i].CurrentCoinCount > 999)
                            currentShips[i].CurrentCoinCount = 999;
                    }

                }

            }
            else
                UpdatePaused(gameTime);

            for (int j = 0; j < currentShips.Count; ++j)
            {
                currentShips[j].RumbleObject.Update(currentShips[j].CurrentPlayerIndex, currentGameState.EnableRumble);
            }
        }

        private void GoToNextWave()
        {
            if ((currentCamera.Position.Y * -1) > currentLevel.Waves[currentLevel.CurrentWave].LevelSize)
            {
                updateShotPositions = true;
                oldCameraYPosition = currentCamera.Position.Y;
                currentCamera.Reset();

                if (currentLevel.CurrentWave < 10 && currentGameState.CurrentGameMode != GameState.GameMode.SuperSpeed)
                {
                    currentLevel.MaxYSpeed += MAX_SPEED_INCREASE;
                    currentLevel.MaxSpeedIncreaseTimer = 1.5f;
                    soundBank.PlayCue("SpeedIncrease");
                }

                currentLevel.Waves[currentLevel.CurrentWave].Position = Vector2.Zero;
                currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.Reset();

                currentLevel.Waves[currentLevel.CurrentWave].CurrentItems.Reset();

                currentLevel.Waves[currentLevel.CurrentWave].WaveTexturePosition = new Vector2(0, -currentLevel.Waves[currentLevel.CurrentWave].Height - 10);

                if (currentGameState.CurrentGameMode != GameState.GameMode.Practice)
                {
                    ++currentLevel.CurrentWave;
                    if (currentLevel.CurrentWave > currentLevel.HighestWave)
                    {
                        currentLevel.HighestWave = currentLevel.CurrentWave;
                        saveHighLevel = true;
                    }
                }

                if (currentAwardments.NoShotsFired == false)
                {
                    for (int i = 0; i < currentShips.Count; ++i)
                    {
                        if (currentShips[i].CurrentStatus != Ship.Status.GameOver && currentShips[i].CurrentStatus != Ship.Status.InActive && currentShips[i].HasFiredThisWave == false)
                        {
                            currentAwardments.NoShotsFired = true;
                        }
                        currentShips[i].HasFiredThisWave = false;
                    }
                }

                if (currentLevel.CurrentWave - 1 == maxWaves)
                {
                    currentAwardments.CompleteAllWaves = true;

                    if (Guide.IsTrialMode == false && maxWaves != 2)
                    {
                        ++completedAllWavesCount;
                        if (completedAllWavesCount > 1)
                        {
                            currentAwardments.CompleteTwice = true;
                        }
                    }

                    if (Guide.IsTrialMode == true || maxWaves == 2)
                        currentLevel.CurrentWave = 10;

                    for (int i = 0; i < currentShips.Count; ++i)
                    {
                        currentShips[i].GreenCoinCount = 0;
                        if (currentShips[i].SpeedScoreMultiplier < 5)
                            currentShips[i].SpeedScoreMultiplier += 1;
                    }

                    endMessageTimer = END_MESSAGE_TIME;

                }
                else if (currentLevel.CurrentWave == 11)
                {
                    currentLevel.CurrentWave = 0;
                }

            }
        }

        private void OnGameOver()
        {
            skullParticles.StartExplosion(skullLocation);
            soundBank.PlayCue("HaHaHa");
            doGameOverSave = true;
        }
    }
}
