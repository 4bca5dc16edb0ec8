using System;
using System.Collections.ObjectModel;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using EvlaRix;

namespace HyperShip
{
    //---------------------------------------------------
    // File Description: This class stores all of the ships playing the game,
    // along with any properties that will be updated/drawn for
    // all of the ships. Also has UI information
    //---------------------------------------------------
    public class Ships : Collection<Ship>
    {
        // Score fonts
        SpriteFont scoreSpriteFont;
        SpriteFont smallSpriteFont;
        // Score boarder
        Texture2D scoreBorder1;
        Texture2D scoreBorder2;
        Texture2D scoreBorder3;
        Texture2D scoreBorder4;
        // Bomb icon
        Texture2D destroyAllBombsIcon1;
        Texture2D destroyAllBombsIcon2;
        Texture2D destroyAllBombsIcon3;
        Texture2D destroyAllBombsIcon4;
        // Red flash
        Texture2D red;

        // Created in the constructor but not used for drawing
        StringBuilder scoreStringBuilder;
        bool performRespawn;
        int bombOffset;
        int livesOffset;

        /// <summary>
        /// Number of ships not InActive at the start of a game, counted in SetForNewGame and passed
        /// to each ship's Update and Respawn. It is not recounted when a ship later changes status.
        /// </summary>
        public int CurrentActivePlayers
        {
            get;
            set;
        }
        
        Vector2 namePosition;
        Vector2 scorePosition;
        Vector2 speedPosition;
        Vector2 wavePosition;

        #region Constructor
        /// <summary>
        /// Always holds exactly four ships, one per PlayerIndex and in that order, so Items[0] is
        /// player one. Draw code switches on CurrentPlayerIndex, so every index must be present
        /// once.
        /// </summary>
        public Ships(ContentManager content)
        {
            // Initialize count
            CurrentActivePlayers = 0;

            // Add a ship for each possible player
            // Default all players to start with no ship active, will enable when they start the game
            Ship player1 = new Ship(content, PlayerIndex.One);
            Add(player1);
            Ship player2 = new Ship(content, PlayerIndex.Two);
            Add(player2);
            Ship player3 = new Ship(content, PlayerIndex.Three);
            Add(player3);
            Ship player4 = new Ship(content, PlayerIndex.Four);
            Add(player4);

            // Load in the score fonts
            scoreSpriteFont = content.Load<SpriteFont>(@"Fonts\ArcadeFontTextureScores");
            smallSpriteFont = content.Load<SpriteFont>(@"Fonts\ArcadeFontTexture");

            // Load the score boards
            scoreBorder1 = content.Load<Texture2D>(@"UI\ScoreBorder1");
            scoreBorder2 = content.Load<Texture2D>(@"UI\ScoreBorder2");
            scoreBorder3 = content.Load<Texture2D>(@"UI\ScoreBorder3");
            scoreBorder4 = content.Load<Texture2D>(@"UI\ScoreBorder4");

            // Load the destroy all bombs icon
            destroyAllBombsIcon1 = content.Load<Texture2D>(@"UI\DestroyAllBombsIcon1");
            destroyAllBombsIcon2 = content.Load<Texture2D>(@"UI\DestroyAllBombsIcon2");
            destroyAllBombsIcon3 = content.Load<Texture2D>(@"UI\DestroyAllBombsIcon3");
            destroyAllBombsIcon4 = content.Load<Texture2D>(@"UI\DestroyAllBombsIcon4");

            // Load red flash
            red = content.Load<Texture2D>(@"UI\Red");

            // Init strinbuilder
            scoreStringBuilder = new StringBuilder(10,10);
        }
        #endregion

        #region Drawing
        public void Draw(SpriteBatch spriteBatch, Level currentLevel)
        {
            // Draw all of the ships
            for (int i = 0; i < Items.Count; ++i)
            {
                Items[i].Draw(spriteBatch, currentLevel);
            }
        }

        public void DrawParticles(SpriteBatch spriteBatch)
        {
            // Draw all of the ships
            for (int i = 0; i < Items.Count; ++i)
            {
                Items[i].ShipParticles.Draw(spriteBatch);
            }
        }
        #endregion

        #region Ships Alive Code

        // Checks whether any ship is alive or waiting to respawn
        public bool ShipAlive()
        {
            // A ship counts as still in play while it is Alive or while its RespawnTimer is above
            // zero. Update calls Respawn only when this returns false for all four ships.
            for (int i = 0; i < Items.Count; ++i)
            {
                if (Items[i].CurrentStatus == Ship.Status.Alive || Items[i].RespawnTimer > 0.0f)
                {
                    return true;
                }
            }

            return false;
        }

        // Sets all ships to inactive, used when game is over
        public void MakeInactive()
        {
            // Also clears shields and shots, so nothing left over from the last game survives onto
            // the game-over screen.
            for (int i = 0; i < Items.Count; ++i)
            {
                Items[i].CurrentStatus = Ship.Status.InActive;
                Items[i].HasShield = false;
                Items[i].CurrentShots.MakeInactive();
            }
        }

        #endregion


        // Will set up ships for new game
        public void SetForNewGame(GameState currentGameState)
        {
            CurrentActivePlayers = 0;

            for (int i = 0; i < Items.Count; ++i)
            {
                // Status must already be set before this is called: the count comes from ships
                // whose status is not InActive.
                if (Items[i].CurrentStatus != Ship.Status.InActive)
                {
                    CurrentActivePlayers++;
                }

                // Hardcore starts every ship with zero lives; all other modes start with three.
                // InActive ships are reset too, so a player joining later starts clean.
                if (currentGameState.CurrentGameMode != GameState.GameMode.Hardcore)
                {
                    Items[i].Lives = 3;
                }
                else
                {
                    Items[i].Lives = 0;
                }

                Items[i].SlowDownGame = false;
                Items[i].MaxSpeedGame = false;
                Items[i].SpeedScoreMultiplier = 1;
                Items[i].DestroyAllBombs = 0;
                Items[i].HasShield = false;
                // All three previous positions collapse onto the current one, so no trail from the
                // last game is carried over.
                Items[i].PreviousPosition1 = Items[i].Position;
                Items[i].PreviousPosition2 = Items[i].Position;
                Items[i].PreviousPosition3 = Items[i].Position;
                Items[i].Deaths = 0;
            }

        }

        #region Update
        // Overall update method, updates all the individual ships and any
        // other game properties
        #region Comments
        // There are a variety of properties that can intertwine between a
        // ship and the level, we need to chek for if any items have
        // turned on flags for the level or ships. Also, we perform the
        // respawn here, as it requires updates for all ships since we
        // check for duplicating this respawn
        #endregion
        public void Update(Blocks currentBlocks, Vector2 Speed, SoundBank soundBank, Level currentLevel, 
            Camera currentCamera, bool rumbleEnabled, Items currentItems, GameState.GameMode currentGameMode,
            Awardments currentAwardments)
        {
            // Each ship is updated before its global flags are read, so a pickup collected this
            // frame takes effect the same frame.
            for (int i = 0; i < Items.Count; ++i)
            {
                // Update the ship
                Items[i].Update(currentBlocks, soundBank, currentCamera, rumbleEnabled, currentItems, CurrentActivePlayers, currentLevel,
                currentGameMode, currentAwardments);

                // Here we check if any item turned on any global modes
                if (Items[i].SlowDownGame)
                {
                    // Turn off flag
                    Items[i].SlowDownGame = false;

                    // Only change if not already slow
                    if (Program.LevelSpeed > 0.0f)
                    {
                        // Halving only when speed is above zero keeps a stopped level stopped. Two
                        // slow-downs in one frame halve it twice, for example 8 to 4 to 2.
                        Program.LevelSpeed /= 2.0f;
                    }
                }

                if (Items[i].MaxSpeedGame)
                {
                    // Flags are cleared as soon as they are read, so each pickup applies once.
                    Items[i].MaxSpeedGame = false;

                    // Only raises the speed to the level maximum and never lowers it.
                    if (Program.LevelSpeed < currentLevel.MaxYSpeed)
                    {
                        Program.LevelSpeed = currentLevel.MaxYSpeed;
                    }
                }
            }

            // Check to see if we need to stop the level
            StopLevelMovement(currentLevel);

            // Finally, if no one is alive, we issue respawn calls
            if (!ShipAlive())
            {
                // Right before we respawn, force a garbage collection
                GC.Collect();

                // Runs only when no ship is Alive and none has a respawn timer running. The
                // collection is forced here, when nothing is moving.
                Respawn(soundBank, currentLevel, currentCamera, currentGameMode);
            }
        }

        // Update the particles
        public void UpdateParticles(GameTime gameTime, Level currentLevel)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                // Only update particles if their ship is active
                if (Items[i].CurrentStatus != Ship.Status.InActive)
                {
                    // Update ships
                    Items[i].UpdateParticles(currentLevel);

                    // Update shots
                    Items[i].CurrentShots.UpdateParticles(currentLevel);
                }
            }
        }

        // Update the shots for all ships
        public void UpdateShots(Camera currentCamera, Blocks currentBlocks, Level currentLevel, 
            SoundBank soundBank, Awardments currentAwardments, float levelSize)
        {
            for (int i = 0; i < Items.Count; ++i)
            {
                Items[i].UpdateShots(currentCamera, currentBlocks, soundBank, currentAwardments, levelSize);
            }
        }

        // Used to respawn ALL ships when one is respawning
        public void Respawn(SoundBank soundBank, Level currentLevel, Camera currentCamera, GameState.GameMode currentGameMode)
        {
            // Passed by value into each ship's Respawn, so the shown code never sets it to true
            // and the cue below depends on that flag.
            performRespawn = false;

            // Check to see if we are respawning
            for (int i = 0; i < Items.Count; ++i)
            {
                // Only Dead ships are respawned. GameOver and InActive ships are left as they are.
                if (Items[i].CurrentStatus == Ship.Status.Dead)
                {
                    Items[i].Respawn(soundBank, currentLevel, currentCamera, performRespawn, CurrentActivePlayers, currentGameMode);
                }
            }

            // Play sound if we performed respawn
            if (performRespawn)
            {
                soundBank.PlayCue("Respawn");
            }
        }

        // Checks to see if all active ships are dead, this will stop the level movement
        void StopLevelMovement(Level currentLevel)
        {
            // Make sure we have no alive ships
            bool anyAlive = false;

            // Only the Alive status counts here, unlike ShipAlive. A running respawn timer does
            // not stop the level from being halted.
            for (int i = 0; i < Items.Count; ++i)
            {
                if (Items[i].CurrentStatus == Ship.Status.Alive)
                {
                    anyAlive = true;
                    break;
                }
            }

            // If not, stop the level
            if(!anyAlive)
            {
                currentLevel.StopLevel();
            }
        }
        #endregion

        /// <summary>
        /// Draw ship UI, during game
        /// </summary>
        public void DrawUI(SpriteBatch spriteBatch, Level currentLevel, GameState.GameMode currentGameMode)
        {
            // Do each ship
            for (int i = 0; i < Items.Count; ++i)
            {
                // Inactive players get no panel, flash or score.
                if (Items[i].CurrentStatus != Ship.Status.InActive)
                {
                    // Draw screen flash if any
                    if (Items[i].DestroyBombTime > 0.0f)
                    {
                        // Full-screen red overlay whose alpha is half the remaining bomb time. For
                        // example, 1.0 seconds left gives alpha 0.5, and 2 seconds or more gives
                        // full opacity.
                        spriteBatch.Draw(red, new Rectangle(0, 0, 1280, 720), new Color(1.0f, 1.0f, 1.0f, Items[i].DestroyBombTime / 2.0f));
                    }

                    // Start to draw Ship UI
                    switch (Items[i].CurrentPlayerIndex)
                    {
                        // First draw the background
                        case PlayerIndex.One:
                            spriteBatch.Draw(scoreBorder1, Items[i].ScoreBorderRectangle, Color.White);

                            // Now draw any extra stuff above the background
                            // Draw bombs
                            bombOffset = 0;
                            // Bomb icons are hidden while any of the three messages below can be
                            // shown, so they do not overlap the message area.
                            if (Items[i].MultiplierIncreasedTimer <= 0.0f && currentLevel.MaxSpeedIncreaseTimer <= 0.0f && Items[i].NewLifeRespawnTimer <= 0.0f)
                            {
                                for (int j = 0; j < Items[i].DestroyAllBombs; ++j)
                                {
                                    // Icons sit 24 pixels apart starting at x = 128 plus the
                                    // border offset. Three bombs fill x offsets 0, 24 and 48.
                                    spriteBatch.Draw(destroyAllBombsIcon1, new Rectangle(128 + Items[i].PlayerBorderOffset + bombOffset, 169, destroyAllBombsIcon1.Width, destroyAllBombsIcon1.Height), Color.White);
                                    bombOffset += 24;
                                }
                            }

                            break;

                        case PlayerIndex.Two:
                            spriteBatch.Draw(scoreBorder2, Items[i].ScoreBorderRectangle, Color.White);

                            bombOffset = 0;
                            // Same layout as player one. Only the border and icon textures differ.
                            if (Items[i].MultiplierIncreasedTimer <= 0.0f && currentLevel.MaxSpeedIncreaseTimer <= 0.0f && Items[i].NewLifeRespawnTimer <= 0.0f)
                            {
                                for (int j = 0; j < Items[i].DestroyAllBombs; ++j)
                                {
                                    spriteBatch.Draw(destroyAllBombsIcon2, new Rectangle(128 + Items[i].PlayerBorderOffset + bombOffset, 169, destroyAllBombsIcon1.Width, destroyAllBombsIcon1.Height), Color.White);
                                    bombOffset += 24;
                                }
                            }
                            break;

                        case PlayerIndex.Three:
                            spriteBatch.Draw(scoreBorder3, Items[i].ScoreBorderRectangle, Color.White);

                            bombOffset = 0;
                            if (Items[i].MultiplierIncreasedTimer <= 0.0f && currentLevel.MaxSpeedIncreaseTimer <= 0.0f && Items[i].NewLifeRespawnTimer <= 0.0f)
                            {
                                for (int j = 0; j < Items[i].DestroyAllBombs; ++j)
                                {
                                    spriteBatch.Draw(destroyAllBombsIcon3, new Rectangle(128 + Items[i].PlayerBorderOffset + bombOffset, 169, destroyAllBombsIcon1.Width, destroyAllBombsIcon1.Height), Color.White);
                                    bombOffset += 24;
                                }
                            }
                            break;

                        case PlayerIndex.Four:
                            spriteBatch.Draw(scoreBorder4, Items[i].ScoreBorderRectangle, Color.White);

                            bombOffset = 0;
                            if (Items[i].MultiplierIncreasedTimer <= 0.0f && currentLevel.MaxSpeedIncreaseTimer <= 0.0f && Items[i].NewLifeRespawnTimer <= 0.0f)
                            {
                                for (int j = 0; j < Items[i].DestroyAllBombs; ++j)
                                {
                                    spriteBatch.Draw(destroyAllBombsIcon4, new Rectangle(128 + Items[i].PlayerBorderOffset + bombOffset, 169, destroyAllBombsIcon1.Width, destroyAllBombsIcon1.Height), Color.White);
                                    bombOffset += 24;
                                }
                            }
                            break;
                    }

                    // Display coins 
                    // Check to see if we should display cointdown mode
                    if (currentGameMode == GameState.GameMode.CoinDown)
                    {
                        spriteBatch.DrawString(smallSpriteFont, "Coins", Items[i].XCoinPosition, Items[i].UIColor);
                        spriteBatch.DrawInt32(scoreSpriteFont, Items[i].CurrentCoinCount, Items[i].CoinCountCoinDownPosition, Items[i].UIColor);
                    }
                    else
                    {
                        spriteBatch.DrawInt32(scoreSpriteFont, Items[i].CoinScoreMultipler, Items[i].CoinScoreMultiplerPosition, Items[i].UIColor);
                        spriteBatch.DrawString(smallSpriteFont, "x", Items[i].XScorePosition, Items[i].UIColor);
                        // The coin count is capped at 99 on screen so it stays two digits. The
                        // stored count is not changed.
                        if (Items[i].CurrentCoinCount > 99)
                        {
                            spriteBatch.DrawInt32(scoreSpriteFont, 99, Items[i].CoinCountPosition, Items[i].UIColor);
                        }
                        else
                        {
                            spriteBatch.DrawInt32(scoreSpriteFont, Items[i].CurrentCoinCount, Items[i].CoinCountPosition, Items[i].UIColor);
                        }

                        // Draw Lives
                        livesOffset = 0;
                        // Lives are 20x20 icons spaced 24 pixels apart on row y = 131, just above
                        // the bomb row. They are drawn only outside CoinDown.
                        for (int lifeCount = 0; lifeCount < Items[i].Lives; ++lifeCount)
                        {
                            spriteBatch.Draw(Items[i].LivesIcon, new Rectangle(128 + Items[i].PlayerBorderOffset + livesOffset, 131, 20, 20), Color.White);

                            livesOffset += 24;
                        }
                    }

                    // Draw respawn timer or message, depending on if ship is dead

                    // Safe to use equal since these should be explicitly set in code
                    if (Items[i].CurrentStatus == Ship.Status.Dead && Items[i].Lives > 0 && Items[i].RespawnTimer <= 0.0f && Items[i].NewLifeRespawnTimer > 0.0f)
                    {
                        // Make sure this only is shown in multiplayer
                        if (currentGameMode != GameState.GameMode.CoinDown)
                        {
                            spriteBatch.DrawString(smallSpriteFont, "Respawn in", Items[i].MultiplierDrawPosition, Items[i].UIColor);
                            // Convert.ToInt32 rounds to the nearest value, with midpoints going to
                            // the even number, so 2.5 seconds shows as 2.
                            spriteBatch.DrawInt32(scoreSpriteFont, Convert.ToInt32(Items[i].NewLifeRespawnTimer), Items[i].RespawnDrawPosition, Items[i].UIColor);
                        }
                    }
                    // Or show level message for some skills
                    else if (currentLevel.MaxSpeedIncreaseTimer > 0.0f && Items[i].CurrentStatus == Ship.Status.Alive)
                    {
                        spriteBatch.DrawString(smallSpriteFont, "Max Speed" + Environment.NewLine + "Increased!", Items[i].MultiplierDrawPosition, Items[i].UIColor);
                    }
                    else if (Items[i].MultiplierIncreasedTimer > 0.0f)
                    {
                        spriteBatch.DrawString(smallSpriteFont, "Multiplier" + Environment.NewLine + "Increased!", Items[i].MultiplierDrawPosition, Items[i].UIColor);
                    }
                    

                    // Display score
                    spriteBatch.DrawString(scoreSpriteFont, Items[i].ScoreDisplayString, Items[i].ScoreDrawPosition, Items[i].UIColor);
                }
            }
        }

        #region Game Over Ship Draw UI
        public void DrawGameOverUI(SpriteBatch spriteBatch)
        {
            // Row labels at y = 110, 140 and 170 line up with each player's score, speed and wave
            // values below.
            spriteBatch.DrawString(scoreSpriteFont, "Score", new Vector2(128, 110), Color.White);
            spriteBatch.DrawString(scoreSpriteFont, "Max Speed", new Vector2(128, 140), Color.White);
            spriteBatch.DrawString(scoreSpriteFont, "Waves", new Vector2(128, 170), Color.White);

            // Do each ship
            int xOffset = 0;
            for (int i = 0; i < Items.Count; ++i)
            {
                if (Items[i].CurrentStatus != Ship.Status.InActive)
                {
                    // Initialize name incase user is guest.  They should not have a name
                    string currentGamerTag = "*Guest*";
                    // Players with no signed-in gamer are shown as "*Guest*".
                    if (Gamer.SignedInGamers[Items[i].CurrentPlayerIndex] != null)
                    {
                        currentGamerTag = Gamer.SignedInGamers[Items[i].CurrentPlayerIndex].Gamertag;
                    }

                    // Each column is placed from PlayerBorderOffset plus 340. After the first
                    // shown player, an extra 20 pixels is added to every later column.
                    namePosition = new Vector2(Items[i].PlayerBorderOffset + 340 + xOffset, 90);
                    scorePosition = new Vector2(Items[i].PlayerBorderOffset + 340 + xOffset, 110);
                    speedPosition = new Vector2(Items[i].PlayerBorderOffset + 340 + xOffset, 140);
                    wavePosition = new Vector2(Items[i].PlayerBorderOffset + 340 + xOffset, 170);

                    // Start to draw Ship UI
                    spriteBatch.DrawString(smallSpriteFont, currentGamerTag, namePosition, Items[i].UIColor);
                    spriteBatch.DrawString(scoreSpriteFont, Convert.ToInt32(Items[i].Score).ToString(), scorePosition, Items[i].UIColor);
                    spriteBatch.DrawString(scoreSpriteFont, Convert.ToInt32(Items[i].HighSpeedReached).ToString(), speedPosition, Items[i].UIColor);
                    spriteBatch.DrawString(scoreSpriteFont, Items[i].WavesCompleted.ToString(), wavePosition, Items[i].UIColor);

                    xOffset = 20;
                }
            }
        }
        #endregion

        /// <summary>
        /// Checks to see if all active players are game over
        /// </summary>
        /// <returns>True if all players are game over, false otherwise</returns>
        public bool IsGameOver()
        {
            // Check to see if all ships are gameover
            for (int i = 0; i < Items.Count; ++i)
            {
                // Inactive ships are ignored, so with no active players this returns true.
                if (Items[i].CurrentStatus != Ship.Status.InActive && Items[i].CurrentStatus != Ship.Status.GameOver)
                {
                    return false;
                }
            }

            return true;
        }
        
    }
}
