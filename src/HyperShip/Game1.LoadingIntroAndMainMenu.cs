/*
 * Runs the per-frame updates for the front-end screens: the loading screen, the two intros, the
 * title screen, the main menu, player join, and the restart and quit prompts. Each Update method
 * reads pads through the shared All...Pressed helpers and picks the next screen by writing
 * currentGameState.CurrentGameState. Loading runs on a worker thread that fills the shared
 * percentComplete and loadingLength, then sets ElnoRiaIntro last. Other worker loops run until the
 * state becomes DisposeGame and trade work with the game's thread through boolean flags. The
 * storage device is chosen on the title screen through the Guide's asynchronous selector, and its
 * callback only sets a flag that a later UpdateTitle acts on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace HyperShip
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        /// <summary>
        /// Handles the restart prompt. Confirming goes back to the Join screen rather than straight
        /// into play, so players can join again. The pause is cleared and the in-game menu is reset
        /// to Resume, so the next pause opens on that option. Song 0 is then stopped, selected and
        /// played again, the same sequence quitting to the menu uses.
        /// </summary>
        void UpdateRestart(GameTime gameTime)
        {
            if (AllAButtonPressed() == true)
            {
                soundBank.PlayCue("Select");
                currentGameState.Paused = false;
                currentMenu.CurrentInGameMenuOption = InGameMenuOption.Resume;
                currentGameState.CurrentGameState = GameState.GameStateType.Join;
                SetupNewGame(false, currentCamera);
                currentMusic.Stop();
                currentMusic.SetSong(0);
                currentMusic.Play();
                currentStars.MaxSpeed = false;
            }
            // Both checks run in the same frame. If A and B are both pressed, this branch runs
            // last and its NormalGame state replaces Join, although SetupNewGame has already run.
            if (AllBButtonPressed() == true || AllBackButtonPressed() == true)
            {
                soundBank.PlayCue("MenuBack");
                currentGameState.CurrentGameState = GameState.GameStateType.NormalGame;
            }
        }

        /// <summary>
        /// Handles the quit prompt. Besides the all-pad helpers it also accepts APressed and
        /// BPressed. Confirming returns to the main menu, deactivates every ship and clears InGame,
        /// then stores progress. The high level is saved only when saveHighLevel is set. Saving
        /// awardments is always tried. Last, the high-score storage component is asked to autosave.
        /// </summary>
        void UpdateQuitConfirmation(GameTime gameTime)
        {
            if (AllAButtonPressed() == true || APressed() == true)
            {
                soundBank.PlayCue("Select");

                currentGameState.CurrentGameState = GameState.GameStateType.Menu;
                currentMenu.CurrentInGameMenuOption = InGameMenuOption.Resume;
                currentShips.MakeInactive();
                currentGameState.InGame = false;
                currentMusic.Stop();
                currentMusic.SetSong(0);
                currentMusic.Play();
                currentStars.MaxSpeed = false;
                // Coin Y 210 and highlight Y 202 are the NewGame row in UpdateMainMenu, so the
                // menu reopens with its first option marked.
                menuCoin.Position = new Vector2(456, 210);
                menuHighlightPosition = new Vector2(450, 202);

                //Save High Level
                if (saveHighLevel == true)
                {
                    SaveHighLevelToFile();
                }

                //Save Awardments
                if (currentAwardments.SaveAwardments(Program.Device) == false)
                {
                    // Failures are not thrown. They are reported by setting the message text and
                    // starting its display timer, the same pattern the other storage paths in this
                    // file use.
                    fileSaveMessage = "Unable to save awardments to storage device.";
                    fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                }

                // The cast means the first registered component must be Highscores2.Storage.
                // UpdateTitle relies on the same index, and on Components[1] being
                // Highscores2.Network.
                Highscores2.Storage s = (Highscores2.Storage)Components[0];
                s.MaybeAutosave();
            }
            // As in UpdateRestart, if A and B arrive in the same frame this branch runs last, so
            // the game goes back to NormalGame even after the quit work has run.
            if (AllBButtonPressed() == true || AllBackButtonPressed() == true || BPressed() == true)
            {
                soundBank.PlayCue("MenuBack");
                currentGameState.CurrentGameState = GameState.GameStateType.NormalGame;
            }
        }

        /// <summary>
        /// Called every frame while loading. The worker thread is created on the first call only,
        /// because loadingScreenThread stays non-null after that. Later frames just check for a
        /// stored failure and advance the loading animation.
        /// </summary>
        void UpdateLoadGame(GameTime gameTime)
        {
            //Start the Background thread that loads the game, once; meanwhile Draw shows the
            //Loading Screen on the game's thread, the only thread MonoGame draws on
            if (loadingScreenThread == null)
            {
                // The worker body is wrapped so an exception is kept rather than left unhandled on
                // a background thread, which would end the process without passing through the
                // game's own handling.
                loadingScreenThread = new Thread(delegate()
                {
                    try
                    {
                        BackgroundWorkerThread();
                    }
                    catch (Exception e)
                    {
                        // Written by the worker and read on the game's thread in UpdateLoadGame.
                        // There, ExceptionDispatchInfo rethrows it with the worker's original
                        // stack trace kept.
                        loadingException = e;
                    }
                });
                loadingScreenThread.Start();
            }
            // A loading failure is thrown again here, on the game's thread, so Program.Run shows
            // it as before.
            if (loadingException != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(loadingException).Throw();
            // The animation advances every frame whatever stage the worker has reached.
            UpdateLoadScreen(gameTime);
        }

        /// <summary>
        /// Loads in fixed stages: assets, then waves, then music. Before each stage it replaces the
        /// percentComplete text and sets loadingLength, so the loading screen shows the stage name
        /// and a progress value of 30, then 95, then 100.
        /// </summary>
        private void BackgroundWorkerThread()
        {
            // the Xbox360 has six cores/threads, but you want
            // one to run the game, so we use core/thread five
            // to run the background worker
            int[] m_LoadingScreenThreadPrefrence = { 4 };
            // The array holds one entry, so the worker is pinned to that single hardware thread.
            Thread.CurrentThread.SetProcessorAffinity(m_LoadingScreenThreadPrefrence);

            LoadGameAssets();
            // Length = 0 clears the StringBuilder in place so the loading screen keeps reading the
            // same object while its text is replaced.
            percentComplete.Length = 0;
            percentComplete.Append("Generating Static Levels");
            // loadingLength is passed to LoadWaves as an out argument, so LoadWaves writes
            // straight into the field the loading screen reads. The 30 only shows until LoadWaves
            // assigns it.
            loadingLength = 30;
            // Waves is emptied first, so the level holds only what LoadWaves adds.
            currentLevel.Waves.Clear();
            currentLevel.LoadWaves(Content, percentComplete, out loadingLength);
            percentComplete.Length = 0;
            percentComplete.Append("Starting Music");
            loadingLength = 95;
            currentMusic.Play();
            percentComplete.Length = 0;
            percentComplete.Append("Loading Complete");
            loadingLength = 100;
            // The state is switched last, so the game's thread leaves the loading screen for the
            // intro only once everything has loaded.
            currentGameState.CurrentGameState = GameState.GameStateType.ElnoRiaIntro;
        }

        /// <summary>
        /// Worker loop pinned to hardware thread 3. It updates ship shots, ship particles, and the
        /// particles of the current wave's blocks and items. It does one pass each time
        /// updateThread3Complete is false, then sets the flag to true and idles until the flag is
        /// cleared again. It times its particles with the shared gameTimeForThreads and stops once
        /// the state becomes DisposeGame.
        /// </summary>
        void UpdateThread3()
        {
            //sets up this thread when it starts up
            int[] m_LoadingScreenThreadPrefrence = { 3 };
            Thread.CurrentThread.SetProcessorAffinity(m_LoadingScreenThreadPrefrence);
            Thread.CurrentThread.Name = "Thread3";

            while (currentGameState.CurrentGameState != GameState.GameStateType.DisposeGame)
            {
                if (updateThread3Complete == false)
                {
                    // The current wave is looked up through currentLevel.CurrentWave on every
                    // pass, so Waves must hold that index whenever the flag is cleared.
                    currentShips.UpdateShots(currentCamera, currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks,
                        currentLevel, soundBank, currentAwardments, currentLevel.Waves[currentLevel.CurrentWave].LevelSize);
                    currentShips.UpdateParticles(gameTimeForThreads, currentLevel);
                    currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.UpdateParticles(currentLevel, currentCamera);
                    currentLevel.Waves[currentLevel.CurrentWave].CurrentItems.UpdateParticles(currentLevel, currentCamera);
                    updateThread3Complete = true;
                }

                // Sleeping between polls keeps the idle loop from spinning. As a result, a pass
                // can start up to about 12 ms after the flag is cleared.
                Thread.Sleep(12);
            }
        }

        /// <summary>
        /// Calls audioEngine.Update every five seconds on hardware thread 3, the same thread as
        /// UpdateThread3. The DisposeGame check runs only between sleeps, so the thread can take up
        /// to five seconds to notice it and end.
        /// </summary>
        void UpdateHelperThread()
        {
            //sets up this thread when it starts up
            int[] m_LoadingScreenThreadPrefrence = { 3 };
            Thread.CurrentThread.SetProcessorAffinity(m_LoadingScreenThreadPrefrence);
            Thread.CurrentThread.Name = "HelperThread";

            while (currentGameState.CurrentGameState != GameState.GameStateType.DisposeGame)
            {
                audioEngine.Update();                
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// Serves save requests. When doGameOverSave is set, it runs GameOverSave, then sets
        /// gameOverSaveComplete before clearing the request. With no request it sleeps five
        /// seconds, so a request can wait that long before it starts. After a save it loops again
        /// without sleeping.
        /// </summary>
        void UpdateGameOverHelperThread()
        {
            //sets up this thread when it starts up
            int[] m_LoadingScreenThreadPrefrence = { 3 };
            Thread.CurrentThread.SetProcessorAffinity(m_LoadingScreenThreadPrefrence);
            Thread.CurrentThread.Name = "GameOverHelperThread";

            while (currentGameState.CurrentGameState != GameState.GameStateType.DisposeGame)
            {
                if (doGameOverSave == true)
                {
                    //Update Local Highscore List
                    GameOverSave();
                    gameOverSaveComplete = true;
                    doGameOverSave = false;
                }
                else
                {
                    Thread.Sleep(5000);
                }
            }
        }

        /// <summary>
        /// Drives the loading-screen animation through frames 1 to 4. The timer counts down by the
        /// frame's elapsed seconds. Once it reaches zero or below, the frame advances and the timer
        /// reloads, so each frame shows for about LOAD_SCREEN_FRAME_TIME plus one update. Going
        /// from frame 4 to 5 wraps back to 1.
        /// </summary>
        private void UpdateLoadScreen(GameTime gameTime)
        {
            isUpdate = true;
            loadingElapsedTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (loadScreenTimer > 0f)
            {
                loadScreenTimer -= loadingElapsedTime;
            }
            else
            {
                loadScreenFrame++;
                loadScreenTimer = LOAD_SCREEN_FRAME_TIME;
                if (loadScreenFrame > 4)
                {
                    loadScreenFrame = 1;
                }
            }
        }

        /// <summary>
        /// Scripted opening. The ship rises at 200 units per second while block 0 drops toward Y
        /// 175 at 125 per second. Below Y 500 the ship fires spaced shots, then flies off at 500
        /// per second. The screen ends at UPSELL_TIME or on A or Start.
        /// </summary>
        void UpdateElnoRiaIntro(GameTime gameTime)
        {
            elnoRiaIntroTimer += Program.ElapsedTime;
            introShip.EngineParticles.Update();
            // Switching to Intro does not return early, so the rest of the animation still updates
            // for this frame.
            if ((elnoRiaIntroTimer > UPSELL_TIME)
                || AllAButtonPressed() == true || AllStartButtonPressed() == true)
            {
                currentGameState.CurrentGameState = GameState.GameStateType.Intro;
                //Force Garbage Collecting
                GC.Collect();
            }
            // For example, starting at Y 700 at 60 updates a second, the ship moves about 3.3
            // units per update and reaches 500 in about one second.
            if (introShip.Position.Y > 500f)
            {
                introShip.Position = new Vector2(introShip.Position.X, introShip.Position.Y - 200f * Program.ElapsedTime);
                introShip.UpdateEngineParticles();
                if (introBlocks.ListOfBlocks[0].Position.Y < 175f)
                {
                    introBlocks.ListOfBlocks[0].Position = new Vector2(introBlocks.ListOfBlocks[0].Position.X,
                        introBlocks.ListOfBlocks[0].Position.Y + (125f * Program.ElapsedTime));
                }
            }
            else if (introShotCount <= 3)
            {
                // Shots are spaced by INTRO_SHOT_TIME. With introShotCount at 0 when shooting
                // starts, counts 0 through 3 pass the check, so four shots fire before the ship
                // leaves.
                if (introShotTimer > 0f)
                {
                    introShotTimer -= Program.ElapsedTime;
                }
                else
                {
                    introShip.AutoFireShot(soundBank);
                    introShotTimer = INTRO_SHOT_TIME;
                    introShotCount++;
                }
            }
            else
            {
                // The timer reloaded by the last shot must run out once more, so the ship holds
                // for one INTRO_SHOT_TIME before it departs.
                if (introShotTimer > 0f)
                {
                    introShotTimer -= Program.ElapsedTime;
                }
                else
                {
                    introShip.Position = new Vector2(introShip.Position.X, introShip.Position.Y - 500f * Program.ElapsedTime);
                    introShip.UpdateEngineParticles();
                }
            }
            // These updates run in every phase, so shots already fired keep moving and hitting
            // introBlocks while the ship climbs or leaves.
            introShip.UpdateAutoPilotShip();
            introShip.CurrentShots.Update(currentCamera, introBlocks, introShip, soundBank, currentAwardments, 1000f);
            introShip.CurrentShots.UpdateParticles(currentLevel);
            introBlocks.Update(Vector2.Zero, currentCamera);
            introBlocks.UpdateParticles(currentLevel, currentCamera);
        }

        /// <summary>
        /// Timed slideshow of four bullet points, in bands of 0 to 4, 4 to 8, 8 to 12, and 12
        /// seconds or more. Each bullet's cue plays once, guarded by its own flag, as the timer
        /// enters its band. In the last band, ohNoScale pulses between 1 and 1.5. The title screen
        /// follows at INTRO_TIME or on A or Start.
        /// </summary>
        void UpdateIntro(GameTime gameTime)
        {
            // The timer only advances while below INTRO_TIME. On the update that finds it at or
            // past that value, the game moves to the title screen.
            if (introTimer < INTRO_TIME)
            {
                introTimer += Program.ElapsedTime;
            } else
            {
                currentGameState.CurrentGameState = GameState.GameStateType.TitleScreen;
            }
            if (AllAButtonPressed() == true || AllStartButtonPressed() == true)
            {
                currentGameState.CurrentGameState = GameState.GameStateType.TitleScreen;
            }

            if (introTimer < 4f)
            {
                //show intro
                if (introTimer > LOAD_SCREEN_FRAME_TIME)
                {
                    // Each band lasts many frames. Clearing the flag right after the cue keeps the
                    // sound to a single play, and nothing here sets it back.
                    if (playtFirstBullet == true)
                    {
                        soundBank.PlayCue("BulletPoint");
                        playtFirstBullet = false;
                    }
                }
            }
            else if (introTimer < 8f)
            {
                if (playSecondBullet == true)
                {
                    soundBank.PlayCue("BulletPoint");
                    playSecondBullet = false;
                }
            }
            else if (introTimer < 12f)
            {
                if (playThirdBullet == true)
                {
                    soundBank.PlayCue("BulletPoint");
                    playThirdBullet = false;
                }
            }
            else
            {
                if (playFourthBullet == true)
                {
                    soundBank.PlayCue("BulletPointLoud");
                    playFourthBullet = false;
                }

                // Clamp first, then step at 2 units per second. For example, rising at 1.49 with
                // 0.02 s elapsed gives 1.53. The next update clamps it to 1.5 and starts it
                // falling, so each swing between 1 and 1.5 takes about a quarter second.
                if (ohNoScale > 1.5f)
                {
                    ohNoScaleUp = false;
                    ohNoScale = 1.5f;
                }
                else if (ohNoScale < 1f)
                {
                    ohNoScaleUp = true;
                    ohNoScale = 1f;
                }

                if (ohNoScaleUp == true)
                {
                    ohNoScale += Program.ElapsedTime * 2f;
                }
                else
                {
                    ohNoScale -= Program.ElapsedTime * 2f;
                }
            }
        }

        /// <summary>
        /// Title screen. The press-start colour cycles red, green, yellow every
        /// PRESS_START_COLOR_TIMER, and any other colour goes to red. A or Start opens the storage
        /// selector. Once its callback has flagged a device, the next update loads the saved data,
        /// starts the high-score components and moves to the menu.
        /// </summary>
        void UpdateTitle(GameTime gameTime)
        {
            if (pressStartColorTimer > 0f)
            {
                pressStartColorTimer -= Program.ElapsedTime;
            }
            else
            {
                pressStartColorTimer = PRESS_START_COLOR_TIMER;
                if (pressStartColor == Color.Red)
                {
                    pressStartColor = Color.Green;
                }
                else if (pressStartColor == Color.Green)
                {
                    pressStartColor = Color.Yellow;
                }
                else
                {
                    pressStartColor = Color.Red;
                }
            }
            if (AllAButtonPressed() == true || AllStartButtonPressed() == true)
            {
                soundBank.PlayCue("StartGame");
                // The check stops a second press from calling BeginShowStorageDeviceSelector while
                // the Guide is already showing, which XNA rejects with an exception.
                if (Guide.IsVisible == false)
                {
                    Guide.BeginShowStorageDeviceSelector(FindStorageDevice, null);
                }
            }

            // FindStorageDevice sets this flag from the selector's callback, so the loading below
            // runs on a later Update, on the game's thread.
            if (storageDeviceSelected == true)
            {
                storageDisconnected = false;
                currentGameState.CurrentGameState = GameState.GameStateType.Menu;
                currentMenu.CurrentMenuOption = MenuOption.NewGame;
                LoadOptionPresets();

                //Load Awardments
                if (currentAwardments.LoadAwardments(Program.Device) == false)
                {
                    fileSaveMessage = "Unable to load awardments from storage device.";
                    fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                }

                // FunModeUnlocked follows the Complete flag of the first FunSloth awardment found.
                // If none exists, the flag keeps its previous value.
                for (int i = 0; i < currentAwardments.Count(); ++i)
                {
                    if (currentAwardments[i].CurrentAwardmentType == AwardmentType.FunSloth)
                    {
                        Program.FunModeUnlocked = currentAwardments[i].Complete;
                        break;
                    }
                }

                menuCoin.Position = new Vector2(456, 210);
                menuHighlightPosition = new Vector2(450, 202);

                LoadHighLevel();

                // Cleared after loading, so the high level is written on quit only once something
                // sets this again.
                saveHighLevel = false;

                LoadAllGamersOnThisXbox();
                LoadLocalGamersOnThisXbox();

                // The storage component gets the trial flag and the chosen device before
                // StartLoading is called. The network component only needs the trial flag.
                Highscores2.Storage s = (Highscores2.Storage)Components[0];
                s.TrialMode = Guide.IsTrialMode;
                s.SetDevice(Program.Device);
                s.StartLoading();

                Highscores2.Network n = (Highscores2.Network)Components[1];
                n.TrialMode = Guide.IsTrialMode;

                CheckForGoldUser();
                CheckIfScoreSharingAllowed();

                s.MaybeAutosave();

                storageStarted = true;

            }

            // Each ship climbs 1000 units per second and is moved back to Y 2000 once above -400,
            // so the flyby repeats. For example, at 60 updates a second a ship moves about 16.7
            // units per update and takes about 2.4 s per lap.
            for (int i = 0; i < titleShips.Count; i++)
            {
                titleShips[i].Position = new Vector2(titleShips[i].Position.X, titleShips[i].Position.Y - Program.ElapsedTime * 1000f);
                titleShips[i].UpdateAutoPilotShip();
                titleShips[i].UpdateEngineParticles();
                titleShips[i].EngineParticles.Update();
                if (titleShips[i].Position.Y < -400f)
                {
                    titleShips[i].Position = new Vector2(titleShips[i].Position.X, 2000f);
                }
            }
        }

        /// <summary>
        /// Sets goldUserFound when the gamer signed in on lastPlayerIndex is on LIVE with online
        /// sessions allowed. Once it is true it is never checked again here, and this method never
        /// sets it back to false. The search stops at the first gamer on that index, even if the
        /// gamer does not qualify.
        /// </summary>
        private void CheckForGoldUser()
        {
            if (goldUserFound == false)
            {
                for (int i = 0; i < Gamer.SignedInGamers.Count; i++)
                {
                    if (Gamer.SignedInGamers[i].PlayerIndex == lastPlayerIndex)
                    {
                        if (Gamer.SignedInGamers[i].IsSignedInToLive == true)
                        {
                            //This is the Gamer!
                            if (Gamer.SignedInGamers[i].Privileges.AllowOnlineSessions == true)
                            {
                                goldUserFound = true;
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads Options.sav from the "HyperShip" container as records of three lines: sound effect
        /// volume, music volume and rumble, each an integer, with rumble on for any non-zero value.
        /// The loop reads until the text ends, so the last record wins. If the file is missing,
        /// current settings are kept and volumes are not reapplied.
        /// </summary>
        void LoadOptionPresets()
        {
            try
            {
                if (Program.Device != null)
                {
                    using (StorageContainer container = Program.Device.OpenContainer("HyperShip"))
                    {
                        string filepath = Path.Combine(container.Path, "Options.sav");
                        if (File.Exists(filepath) == true)
                        {
                            using (FileStream sr = File.Open(filepath, FileMode.Open))
                            {
                                StreamReader sr1 = new StreamReader(sr);
                                while (sr1.Peek() > -1)
                                {
                                    string tempString;
                                    tempString = sr1.ReadLine();
                                    // At the end of the text ReadLine gives null, and
                                    // Convert.ToInt32 turns null into 0. A record cut short
                                    // therefore sets its remaining values to level 0 or rumble off
                                    // instead of failing.
                                    currentMusic.CurrentSoundEffectVolumeLevel = (Music.VolumeLevel)Convert.ToInt32(tempString);

                                    tempString = sr1.ReadLine();
                                    currentMusic.CurrentMusicVolumeLevel = (Music.VolumeLevel)Convert.ToInt32(tempString);

                                    tempString = sr1.ReadLine();
                                    currentGameState.EnableRumble = Convert.ToBoolean(Convert.ToInt32(tempString));
                                }
                            }
                            // Volumes reach the audio engine only after the whole file has been
                            // read. The Default category is the one handed to the sound-effect
                            // setter.
                            AudioCategory audioCategory = audioEngine.GetCategory("Default");
                            currentMusic.SetMusicVolume();
                            currentMusic.SetSoundEffectVolume(audioCategory);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, from opening the container to parsing a line, ends up here, leaving
                // whatever values were already read.
                fileSaveMessage = "Unable to load data from storage device.";
                fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
            }
        }

        /// <summary>
        /// Callback for the Guide's storage selector. It only records the device and sets a flag or
        /// a message, and UpdateTitle does the actual loading later. A null result, such as when
        /// the player backs out of the selector, leaves storageDeviceSelected false, so the title
        /// screen stays until another press.
        /// </summary>
        void FindStorageDevice(IAsyncResult result)
        {
            Program.Device = Guide.EndShowStorageDeviceSelector(result);
            try
            {
                if (Program.Device != null)
                {
                    storageDeviceSelected = true;
                }
                else
                {
                    fileSaveMessage = "You must select a storage device.";
                    fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                }
            }
            catch (Exception)
            {
                fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                fileSaveMessage = "Error selecting storage device.";
            }
        }

        /// <summary>
        /// Main menu. The cursor moves once on each press and repeats while up or down is held. It
        /// wraps between NewGame and Exit. The coin and highlight follow the selected row, and A,
        /// Start, Space or Enter opens the selected screen. X in trial mode offers the Marketplace,
        /// and Y opens the other-games screen.
        /// </summary>
        void UpdateMainMenu(GameTime gameTime)
        {
            int x = 456;

            if (AllUpHeld() == true)
            {
                menuUpHeld += Program.ElapsedTime;
            }
            else
            {
                menuUpHeld = 0;
            }

            if (AllDownHeld() == true)
            {
                menuDownHeld += Program.ElapsedTime;
            }
            else
            {
                menuDownHeld = 0;
            }

            // A press also counts as held, but the held time is still near zero on that frame, so
            // the press moves the cursor once through AllDownPressed. Holding then adds one step
            // each time the held time passes MENU_SCROLL_TIME, after which it restarts from zero.
            if (menuDownHeld > MENU_SCROLL_TIME)
            {
                menuDownHeld = 0;
                soundBank.PlayCue("MenuClick");

                if (currentMenu.CurrentMenuOption == MenuOption.Exit)
                {
                    currentMenu.CurrentMenuOption = MenuOption.NewGame;
                }
                else
                {
                    // Stepping by one walks the enum, so the options from NewGame to Exit must
                    // have consecutive values in menu order. The wrap checks handle both ends.
                    currentMenu.CurrentMenuOption += 1;
                }
            }

            if (menuUpHeld > MENU_SCROLL_TIME)
            {
                menuUpHeld = 0f;
                soundBank.PlayCue("MenuClick");

                if (currentMenu.CurrentMenuOption == MenuOption.NewGame)
                {
                    currentMenu.CurrentMenuOption = MenuOption.Exit;
                }
                else
                {
                    currentMenu.CurrentMenuOption -= 1;
                }
            }

            // Unlike the title screen, ships here are not wrapped. Each keeps climbing until it
            // passes -400 and then stops being updated, so the flyby plays out once.
            for (int i = 0; i < titleShips.Count; i++)
            {
                if (titleShips[i].Position.Y > -400f)
                {
                    titleShips[i].Position = new Vector2(titleShips[i].Position.X, titleShips[i].Position.Y - Program.ElapsedTime * 1000f);
                    titleShips[i].UpdateAutoPilotShip();
                    titleShips[i].UpdateEngineParticles();
                    titleShips[i].EngineParticles.Update();
                }
            }

            // Rows are 50 apart, with coin Y at 210, 260, up to 510. The highlight sits 8 above
            // each coin, at X 450 against the coin's 456.
            switch (currentMenu.CurrentMenuOption)
            {
                case MenuOption.NewGame:
                    menuCoin.Position = new Vector2(x, 210);
                    menuHighlightPosition = new Vector2(450, 202);
                    int spacer = 50;
                    // While NewGame is only highlighted, the mode is preset to Normal and the
                    // game-mode cursor sits one row down. Selecting NewGame moves that cursor back
                    // to Y 210.
                    currentGameState.CurrentGameMode = GameState.GameMode.Normal;
                    gameModeCoin.Position = new Vector2(x, 210 + spacer);
                    gameModeHighlightPosition = new Vector2(450, 202 + spacer);
                    break;
                case MenuOption.Awardments:
                    menuCoin.Position = new Vector2(x, 260);
                    menuHighlightPosition = new Vector2(450, 252);
                    break;
                case MenuOption.HighScores:
                    // Reset whenever HighScores is highlighted, so the list opens from the first
                    // score.
                    startingDisplayScore = 1;
                    menuCoin.Position = new Vector2(x, 310);
                    menuHighlightPosition = new Vector2(450, 302);
                    break;
                case MenuOption.Options:
                    menuCoin.Position = new Vector2(x, 360);
                    menuHighlightPosition = new Vector2(450, 352);
                    break;
                case MenuOption.Help:
                    menuCoin.Position = new Vector2(x, 410);
                    menuHighlightPosition = new Vector2(450, 402);
                    break;
                case MenuOption.Credits:
                    menuCoin.Position = new Vector2(x, 460);
                    menuHighlightPosition = new Vector2(450, 452);
                    break;
                case MenuOption.Exit:
                    menuCoin.Position = new Vector2(x, 510);
                    menuHighlightPosition = new Vector2(450, 502);
                    break;
                default:
                    break;
            }
            menuCoin.Update(gameTime, Vector2.Zero);

            if (AllAButtonPressed() == true || AllStartButtonPressed() == true || SpaceBarPressed() == true || EnterPressed() == true)
            {
                soundBank.PlayCue("Select");
                switch (currentMenu.CurrentMenuOption)
                {
                    case MenuOption.NewGame:
                        currentGameState.CurrentGameState = GameState.GameStateType.GameMode;
                        
                        gameModeCoin.Position = new Vector2(x, 210);
                        gameModeHighlightPosition = new Vector2(450, 202);

                        currentGameState.Paused = false;

                        // Unlike the restart path, this passes true to SetupNewGame, and it does
                        // so before the game-mode screen appears. The collection runs after that
                        // setup.
                        SetupNewGame(true, currentCamera);
                        GC.Collect();
                        break;
                    case MenuOption.Exit:
                        currentGameState.CurrentGameState = GameState.GameStateType.Exit;
                        break;
                    case MenuOption.Credits:
                        currentGameState.CurrentGameState = GameState.GameStateType.Credits;
                        break;
                    case MenuOption.Help:
                        currentGameState.CurrentGameState = GameState.GameStateType.Help;
                        break;
                    case MenuOption.Awardments:
                        currentGameState.CurrentGameState = GameState.GameStateType.Awardments;
                        break;
                    case MenuOption.Options:
                        currentGameState.CurrentGameState = GameState.GameStateType.Options;
                        break;
                    case MenuOption.HighScores:
                        currentGameState.CurrentGameState = GameState.GameStateType.HighScores;
                        break;
                }
            }

            // The coin and highlight were placed earlier in this update, so a move made here shows
            // on the next Update.
            if (AllUpPressed() == true)
            {
                soundBank.PlayCue("MenuClick");

                if (currentMenu.CurrentMenuOption == MenuOption.NewGame)
                {
                    currentMenu.CurrentMenuOption = MenuOption.Exit;
                }
                else
                {
                    currentMenu.CurrentMenuOption -= 1;
                }
            }

            if (AllDownPressed() == true)
            {
                soundBank.PlayCue("MenuClick");

                if (currentMenu.CurrentMenuOption == MenuOption.Exit)
                {
                    currentMenu.CurrentMenuOption = MenuOption.NewGame;
                }
                else
                {
                    currentMenu.CurrentMenuOption += 1;
                }
            }

            // The purchase offer is checked only for the gamer on lastPlayerIndex. If that gamer
            // can buy, the Marketplace opens. If not, or if no gamer is signed in on that index, a
            // buzzer plays and LiveRequiredTimer starts.
            if (AllXButtonPressed() == true && Guide.IsTrialMode == true)
            {
                //Test for player signed in to LIVE and allowed to buy games
                bool foundPlayer = false;
                foreach (SignedInGamer g in Gamer.SignedInGamers)
                {
                    if (g.PlayerIndex == lastPlayerIndex)
                    {
                        foundPlayer = true;
                        if (Utilities.CanPlayerBuyGame(g.PlayerIndex) == true)
                        {
                            //Player can buy the game
                            soundBank.PlayCue("Select");
                            Guide.ShowMarketplace(lastPlayerIndex);

                            currentGameState.CurrentGameState = GameState.GameStateType.Menu;
                        }
                        else
                        {
                            //Player either isn't a gold user or isn't sign into Xbox LIVE
                            //Pop up that player must be LIVE and Gold to use the Marketplace
                            soundBank.PlayCue("Buzzer");
                            LiveRequiredTimer = ERROR_DISPLAY_TIME;
                        }
                        break;
                    }
                }
                if (foundPlayer == false)
                {
                    //warning - player profile doesn't exist!               
                    soundBank.PlayCue("Buzzer");
                    LiveRequiredTimer = ERROR_DISPLAY_TIME;
                }
            }

            // Unlike X, Y works whether or not the game is in trial mode.
            if (AllYButtonPressed() == true)
            {
                soundBank.PlayCue("Select");
                currentGameState.CurrentGameState = GameState.GameStateType.OtherGames;
            }
        }

        /// <summary>
        /// Join screen. Each pad's A activates its own ship: pad 1 ship 0, up to pad 4 ship 3. B or
        /// Back removes the pressing player's ship, or leaves the screen when nobody has joined.
        /// Start begins the game only if the player who pressed it has a living ship.
        /// </summary>
        void UpdateJoin(GameTime gameTime)
        {
            bool foundOne = false;
            if (pressStartColorTimer > 0f)
            {
                pressStartColorTimer -= Program.ElapsedTime;
            }
            else
            {
                pressStartColorTimer = PRESS_START_COLOR_TIMER;
                if (pressStartColor == Color.Red)
                {
                    pressStartColor = Color.Green;
                }
                else if (pressStartColor == Color.Green)
                {
                    pressStartColor = Color.Yellow;
                }
                else
                {
                    pressStartColor = Color.Red;
                }
            }
            // The count and foundOne are taken before this frame's joins. A player who presses A
            // and Start on the same update gets "Must Join to Start Game" and counts from the next
            // update.
            Program.PlayerCount = 0;
            for (int i = 0; i < currentShips.Count; i++)
            {
                if (currentShips[i].CurrentStatus != Ship.Status.InActive)
                {
                    foundOne = true;
                    Program.PlayerCount++;
                }
            }

            if (AllBButtonPressed() == true || AllBackButtonPressed() == true)
            {
                soundBank.PlayCue("MenuBack");
                // On the PC build, B deactivates ship 0 and forces foundOne false, so backing out
                // always returns to the game-mode screen.
                if (Program.PCVersion == true)
                {
                    currentShips[0].CurrentStatus = Ship.Status.InActive;
                    foundOne = false;
                }
                
                if (foundOne == false)
                {

                    currentGameState.CurrentGameState = GameState.GameStateType.GameMode;
                    currentShips.MakeInactive();
                    currentGameState.InGame = false;
                    // Returning here skips the A checks below, so no ship is reactivated on the
                    // update that leaves the screen.
                    return;
                }
                else
                {
                    for (int i = 0; i < currentShips.Count(); i++)
                    {
                        // On console, only ships owned by the pad that pressed B leave; other
                        // joined players stay.
                        if (currentShips[i].CurrentPlayerIndex == lastPlayerIndex)
                        {
                            currentShips[i].CurrentStatus = Ship.Status.InActive;
                        }
                    }
                }
            }

            // Each pad's A is compared with its previous state, so holding A joins once. The fixed
            // pad-to-ship mapping needs currentShips to hold at least four ships.
            if (player1GamePadState.Buttons.A == ButtonState.Pressed &&
                    previousPlayer1GamePadState.Buttons.A != ButtonState.Pressed)
            {
                soundBank.PlayCue("Select");
                currentShips[0].CurrentStatus = Ship.Status.Alive;
            }

            if (player2GamePadState.Buttons.A == ButtonState.Pressed &&
                    previousPlayer2GamePadState.Buttons.A != ButtonState.Pressed)
            {
                soundBank.PlayCue("Select");
                currentShips[1].CurrentStatus = Ship.Status.Alive;
            }

            if (player3GamePadState.Buttons.A == ButtonState.Pressed &&
                    previousPlayer3GamePadState.Buttons.A != ButtonState.Pressed)
            {
                soundBank.PlayCue("Select");
                currentShips[2].CurrentStatus = Ship.Status.Alive;
            }

            if (player4GamePadState.Buttons.A == ButtonState.Pressed &&
                    previousPlayer4GamePadState.Buttons.A != ButtonState.Pressed)
            {
                soundBank.PlayCue("Select");
                currentShips[3].CurrentStatus = Ship.Status.Alive;
            }

            if (AllStartButtonPressed() == true)
            {
                if (foundOne == true)
                {
                    //This makes sure the player that initiated the start button has joined the game
                    bool playerFound = false;
                    // Both branches run the same search: a living ship owned by lastPlayerIndex.
                    if (Program.PCVersion == true)
                    {
                        for (int i = 0; i < currentShips.Count; i++)
                        {
                            if (currentShips[i].CurrentPlayerIndex == lastPlayerIndex &&
                                currentShips[i].CurrentStatus == Ship.Status.Alive)
                            {
                                playerFound = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (Ship ship in currentShips)
                        {
                            if (ship.CurrentPlayerIndex == lastPlayerIndex &&
                                ship.CurrentStatus == Ship.Status.Alive)
                            {
                                playerFound = true;
                                break;
                            }

                        }
                    }
                    if (playerFound == true)
                    {
                        // StartNewGame runs before the switch to song 1 and to NormalGame.
                        StartNewGame();
                        currentMusic.SetSong(1);
                        currentMusic.Play();
                        currentGameState.CurrentGameState = GameState.GameStateType.NormalGame;
                    }
                    else
                    {
                        soundBank.PlayCue("Buzzer");
                        fileSaveMessage = "Must Join to Start Game";
                        fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                    }
                }
                else
                {
                    soundBank.PlayCue("Buzzer");
                    fileSaveMessage = "Must Join to Start Game";
                    fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
                }
            }
        }
    }

}
