using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace HyperShip
{
    public class Shots
    {
        private SpriteFont debugFont;

        #region AccessMethods

        public List<Shot> ListOfShots { get; set; }

        #endregion

        /// <summary>
        /// Shots Constructor
        /// </summary>
        /// <param name="content">XNA Content Manager</param>
        public Shots(ContentManager content)
        {
            this.ListOfShots = new List<Shot>();

            debugFont = content.Load<SpriteFont>("Fonts\\ArcadeFontTextureBig");
        }

        /// <summary>
        /// Draw all shots in list
        /// </summary>
        /// <param name="spriteBatch">XNA sprite batch</param>
        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < this.ListOfShots.Count(); i++)
            {
                this.ListOfShots[i].Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Update all shots in list
        /// </summary>
        /// <param name="currentCamera">Camera reference for the frustum calc</param>
        /// <param name="currentBlocks">Reference to the blocks in the world</param>
        /// <param name="thisShip">Reference to the players ship</param>
        /// <param name="soundBank">XNA sound bank for SFX</param>
        /// <param name="currentAwardments">Reference to the statistical data for the players ship</param>
        public void Update(Camera currentCamera, Blocks currentBlocks, Ship thisShip, SoundBank soundBank, Awardments currentAwardments, float levelSize)
        {
            // Camera Y becomes more negative as the level goes on, so negating it gives the
            // distance travelled. Shots stop updating once that distance passes the level size.
            if (currentCamera.Position.Y * -1 <= levelSize)
            {
                // Shots are pooled: every shot is updated each frame and each one handles its own
                // active or inactive state.
                for (int i = 0; i < this.ListOfShots.Count(); i++)
                {
                    this.ListOfShots[i].Update(currentCamera, currentBlocks, thisShip, soundBank, currentAwardments);
                }
            }
        }

        public void UpdateParticles(Level currentLevel)
        {
            for (int i = 0; i < this.ListOfShots.Count(); i++)
            {
                this.ListOfShots[i].UpdateParticles(currentLevel);
            }
        }

        /// <summary>
        /// Method to make all shots inactive for Game Over
        /// </summary>
        public void MakeInactive()
        {
            // Every pooled shot is marked inactive without being removed, so the pool can be
            // reused after Game Over.
            for (int i = 0; i < this.ListOfShots.Count(); i++)
            {
                this.ListOfShots[i].CurrentShotStatus = ShotStatus.InActive;
            }
        }

        /// <summary>
        /// Method for firing a shot from the player
        /// </summary>
        /// <param name="shotPosition">Vector2 shot position</param>
        /// <param name="MaxSpeed">Bool determining max speed or not</param>
        /// <param name="powerShotTimer">Power shot timer to determine power</param>
        public void FireShot(Vector2 shotPosition, bool MaxSpeed, float powerShotTimer)
        {
            // Firing reuses the first inactive pooled shot of the right kind. If none is free,
            // nothing is fired.
            for (int i = 0; i < this.ListOfShots.Count(); i++)
            {
                // A running power timer fires only power shots and otherwise only normal shots, so
                // the two kinds never share slots.
                if (powerShotTimer > 0)
                {
                    if (this.ListOfShots[i].CurrentShotStatus == ShotStatus.InActive && this.ListOfShots[i].CurrentShotType == ShotType.PowerShot)
                    {
                        this.ListOfShots[i].Position = shotPosition;
                        this.ListOfShots[i].CurrentShotStatus = ShotStatus.Active;
                        this.ListOfShots[i].MaxSpeedShot = MaxSpeed;
                        // Under 3 on the timer the shot is flagged low, so its drawing or
                        // behaviour can warn that the power-up is about to end.
                        if (powerShotTimer < 3)
                        {
                            this.ListOfShots[i].TimerLow = true;
                        }
                        else
                        {
                            this.ListOfShots[i].TimerLow = false;
                        }

                        // The loop stops after one slot is used, so each call fires at most one
                        // shot.
                        break;
                    }
                }
                else
                {
                    if (this.ListOfShots[i].CurrentShotStatus == ShotStatus.InActive && this.ListOfShots[i].CurrentShotType != ShotType.PowerShot)
                    {
                        this.ListOfShots[i].Position = shotPosition;
                        this.ListOfShots[i].CurrentShotStatus = ShotStatus.Active;
                        this.ListOfShots[i].MaxSpeedShot = MaxSpeed;
                        break;
                    }
                }
            }
        }
    }
}
