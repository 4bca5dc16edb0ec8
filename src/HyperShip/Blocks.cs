/*
 * Keeps a level's blocks and runs their per-frame update, drawing, particle update and collision
 * with the ship, all limited to a band around the camera. Update, Draw and CheckCollission each
 * start at LastInactiveBlock and stop at the first block whose Y is more than 872 units above the
 * camera's Y. CheckCollission is the only per-frame method that moves LastInactiveBlock forward,
 * and Reset puts it back to 0. UpdateParticles scans from index 0 with a wider 1080-unit limit.
 * How far these loops get depends on the list order that SortBlocks produces.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace HyperShip
{
    public class Blocks
    {
        private List<Block> listOfBlocks;
        public List<Block> ListOfBlocks
        {
            get { return listOfBlocks; }
            set { listOfBlocks = value; }
        }

        /// <summary>
        /// First index scanned by Update, Draw and CheckCollission, so blocks before it are
        /// skipped. CheckCollission moves it forward to the last block it visits that lies more
        /// than 872 units below the camera, and Reset sets it back to 0.
        /// </summary>
        private int lastInactiveBlock;
        public int LastInactiveBlock
        {
            get { return lastInactiveBlock; }
            set { lastInactiveBlock = value; }
        }
        
        private Color drawColor;
        private SpriteFont scoreSpriteFont;
        private Texture2D elnoRiaTexture;
        private Texture2D red;

        /// <summary>
        /// Shared sprite sheet: each typed block's SourceRectangle, HitTextureRectangle and
        /// BlinkRectangle select an area of it.
        /// </summary>
        private Texture2D texture;
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }
        
        /// <summary>
        /// Scratch values that are overwritten for each block drawn or exploded, so they hold no
        /// state between calls.
        /// </summary>
        private Vector2 centerPosition; 
        private float scoreDisplayScale;

        /// <summary>
        /// Loads every texture and font used by Draw; the block list starts empty and is filled
        /// through ListOfBlocks.
        /// </summary>
        public Blocks(ContentManager content)
        {
            ListOfBlocks = new List<Block>();
            LastInactiveBlock = 0;
            Texture = content.Load<Texture2D>(@"SpriteSheets\All");
            elnoRiaTexture = content.Load<Texture2D>(@"Blocks\ElnoRiaLogo");
            scoreSpriteFont = content.Load<SpriteFont>(@"Fonts\ArcadeFontTexture");
            red = content.Load<Texture2D>(@"Debug\Red");
        }

        /// <summary>
        /// Advances the blocks from LastInactiveBlock onward using the level speed and camera, and
        /// stops at the first block too far above the view.
        /// </summary>
        public void Update(Vector2 levelSpeed, Camera currentCamera)
        {
            for (int i = LastInactiveBlock; i < ListOfBlocks.Count(); i++)
            {
                // Example: with the camera at Y 1000 the limit is 1000 - 360 - 512 = 128, so a
                // block at Y 100 ends the loop and no later block in the list is updated this
                // frame.
                if (ListOfBlocks[i].Position.Y < currentCamera.Position.Y - 360 - 512)
                {
                    break;
                }

                ListOfBlocks[i].Update(levelSpeed, currentCamera);
            }
        }

        /// <summary>
        /// Starts at index 0 rather than LastInactiveBlock and uses a 1080-unit limit, so blocks
        /// that the other loops skip still have their particles updated.
        /// </summary>
        public void UpdateParticles(Level currentLevel, Camera currentCamera)
        {
            for (int i = 0; i <  ListOfBlocks.Count(); i++)
            {
                if (ListOfBlocks[i].Position.Y < currentCamera.Position.Y - 360 - 720)
                {
                    break;
                }

                ListOfBlocks[i].UpdateParticles(currentLevel);
            }
        }

        /// <summary>
        /// Draws each block in range as hit, blinking, normal or fading score text, and then draws
        /// its particles.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, bool isEditor, Camera currentCamera)
        {
            for (int i = LastInactiveBlock; i < ListOfBlocks.Count(); i++)
            {
                // In the editor this limit is ignored, so every block from LastInactiveBlock to
                // the end is drawn.
                if (ListOfBlocks[i].Position.Y < currentCamera.Position.Y - 360 - 512 && !isEditor)
                {
                    break;
                }

                if (ListOfBlocks[i].CurrentBlockStatus == Block.BlockStatus.Active)
                {
                    // A positive HitTimer overrides the blinking and normal sprites, so the hit
                    // image is shown first.
                    if (ListOfBlocks[i].HitTimer > 0)
                    {
                        // Blocks with no type have their own HitTexture instead of an area of the
                        // shared sheet.
                        if (ListOfBlocks[i].CurrentBlockType != null)
                        {
                            if (ListOfBlocks[i].RotationSpeed > 0)
                            {
                                // The rotating overload places the origin RotationCenterPosition
                                // at the rectangle's position, so the position is moved by half
                                // the size. Because Width and Height are integers, a width of 65
                                // moves it by 32.
                                spriteBatch.Draw(
                                    Texture,
                                    new Rectangle(
                                        Convert.ToInt32(ListOfBlocks[i].Position.X + (ListOfBlocks[i].Width / 2)),
                                        Convert.ToInt32(ListOfBlocks[i].Position.Y + (ListOfBlocks[i].Height / 2)),
                                        ListOfBlocks[i].Width,
                                        ListOfBlocks[i].Height),
                                    ListOfBlocks[i].HitTextureRectangle,
                                    Color.White,
                                    ListOfBlocks[i].Rotation,
                                    ListOfBlocks[i].RotationCenterPosition,
                                    SpriteEffects.None,
                                    1.0f);
                            }
                            else
                            {
                                spriteBatch.Draw(
                                    Texture,
                                     new Rectangle(
                                        Convert.ToInt32(ListOfBlocks[i].Position.X),
                                        Convert.ToInt32(ListOfBlocks[i].Position.Y),
                                        ListOfBlocks[i].Width,
                                        ListOfBlocks[i].Height),
                                    ListOfBlocks[i].HitTextureRectangle,
                                    Color.White);
                            }
                        }
                        else
                        {
                            // The whole HitTexture is stretched over the block's rectangle, with
                            // no source area.
                            spriteBatch.Draw(
                                ListOfBlocks[i].HitTexture,
                                new Rectangle(
                                    Convert.ToInt32(ListOfBlocks[i].Position.X),
                                    Convert.ToInt32(ListOfBlocks[i].Position.Y),
                                    ListOfBlocks[i].Width,
                                    ListOfBlocks[i].Height),
                                Color.White);
                        }
                    }
                    else if (ListOfBlocks[i].IsBlinking && ListOfBlocks[i].BlinkTimer > 0.8)
                    {
                        // The blink frame is drawn only while BlinkTimer is above 0.8, so a
                        // blinking block shows its normal sprite for the rest of its timer.
                        spriteBatch.Draw(
                            Texture,
                             new Rectangle(
                                Convert.ToInt32(ListOfBlocks[i].Position.X),
                                Convert.ToInt32(ListOfBlocks[i].Position.Y),
                                ListOfBlocks[i].Width,
                                ListOfBlocks[i].Height),
                            ListOfBlocks[i].BlinkRectangle,
                            Color.White);
                    }
                    else
                    {
                        // Same choice as the hit branch: typed blocks use SourceRectangle on the
                        // sheet, rotating ones drawn around their center.
                        if (ListOfBlocks[i].CurrentBlockType != null)
                        {
                            if (ListOfBlocks[i].RotationSpeed > 0)
                            {
                                spriteBatch.Draw(
                                    Texture,
                                    new Rectangle(
                                        Convert.ToInt32(ListOfBlocks[i].Position.X + (ListOfBlocks[i].Width / 2)),
                                        Convert.ToInt32(ListOfBlocks[i].Position.Y + (ListOfBlocks[i].Height / 2)),
                                        ListOfBlocks[i].Width,
                                        ListOfBlocks[i].Height),
                                    ListOfBlocks[i].SourceRectangle,
                                    Color.White,
                                    ListOfBlocks[i].Rotation,
                                    ListOfBlocks[i].RotationCenterPosition,
                                    SpriteEffects.None,
                                    1.0f);
                            }
                            else
                            {
                                spriteBatch.Draw(
                                    Texture,
                                     new Rectangle(
                                        Convert.ToInt32(ListOfBlocks[i].Position.X), 
                                        Convert.ToInt32(ListOfBlocks[i].Position.Y),
                                        ListOfBlocks[i].Width,
                                        ListOfBlocks[i].Height),
                                    ListOfBlocks[i].SourceRectangle,
                                    Color.White);
                            }
                        }
                        else
                        {
                            // Untyped blocks take their SourceRectangle from the logo texture
                            // rather than from the sheet.
                            spriteBatch.Draw(
                                elnoRiaTexture,
                                new Rectangle(
                                    Convert.ToInt32(ListOfBlocks[i].Position.X),
                                    Convert.ToInt32(ListOfBlocks[i].Position.Y),
                                    ListOfBlocks[i].Width,
                                    ListOfBlocks[i].Height),
                                ListOfBlocks[i].SourceRectangle,
                                Color.White);
                        }
                    }
                }
                else if (ListOfBlocks[i].ScoreDisplayTimer > 0)
                {
                    // Centers the score text on the block. Example: a block 64 wide with text 40
                    // wide gives X + 32 - 20 = X + 12.
                    centerPosition = new Vector2(
                            ListOfBlocks[i].Position.X + (ListOfBlocks[i].Width / 2) - (ListOfBlocks[i].ScoreStringWidth / 2),
                            ListOfBlocks[i].Position.Y + (ListOfBlocks[i].Height / 2) - (ListOfBlocks[i].ScoreStringHeight / 2));
                    // The timer is both alpha and size: at 0.75 the text is 75% opaque and scale
                    // is 2 - 0.75 = 1.25. At 1, which Reset sets, it is opaque and at normal size,
                    // and toward 0 it fades and approaches double size.
                    drawColor = new Color(new Vector4(1, 1, 1, ListOfBlocks[i].ScoreDisplayTimer));
                    scoreDisplayScale = 1.0f - ListOfBlocks[i].ScoreDisplayTimer + 1.0f;

                    spriteBatch.DrawString(
                        scoreSpriteFont,
                        ListOfBlocks[i].DisplayString,
                        centerPosition,
                        drawColor,
                        0.0f,
                        new Vector2(0, 0),
                        scoreDisplayScale,
                        SpriteEffects.None,
                        0.0f);
                }

                // Particles are drawn for every block in range, whatever its status, so explosions
                // stay visible after the block is gone.
                ListOfBlocks[i].CurrentParticles.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// Tests the ship's rectangle against active blocks in range. While InvinsibleTimer is
        /// positive, a hit block is destroyed, scored and exploded, and the loop goes on, so
        /// several blocks can fall in one call without returning true. Otherwise the first
        /// overlapping block returns true, destroying it first only in the cases below. False means
        /// no overlap was found while vulnerable.
        /// </summary>
        public bool CheckCollission(Rectangle objectRectangle, Texture2D texture, SoundBank soundBank, Ship currentShip, Camera currentCamera, Awardments currentAwardments)
        {
            for (int i = LastInactiveBlock; i < ListOfBlocks.Count(); i++)
            {
                if (ListOfBlocks[i].Position.Y < currentCamera.Position.Y - 360 - 512)
                {
                    break;
                }

                if (ListOfBlocks[i].CurrentBlockStatus == Block.BlockStatus.Active)
                {
                    // Each block uses either its collision circle or its rectangle, chosen by
                    // UseCircle, never both.
                    if (ListOfBlocks[i].UseCircle && (ListOfBlocks[i].CollissionCircle.Intersects(objectRectangle)))
                    {
                        // The giant-asteroid awardment is checked only here, in the circle branch.
                        if (currentShip.InvinsibleTimer > 0)
                        {
                            // destroying a giant asteroid in power up mode earns an awardment
                            if (ListOfBlocks[i].CurrentBlockType == Block.BlockType.BigAsteroid1 ||
                                ListOfBlocks[i].CurrentBlockType == Block.BlockType.BigAsteroid2)
                            {
                                currentAwardments.GiantAsteroidDestroyed = true;
                            }

                            // Destroy, add Points, and start the explosion at the block's center;
                            // this same sequence is repeated in every branch below that destroys a
                            // block.
                            ListOfBlocks[i].Destroyed(soundBank);
                            currentShip.Score += ListOfBlocks[i].Points;
                            centerPosition = new Vector2(ListOfBlocks[i].Position.X + (ListOfBlocks[i].Width / 2), ListOfBlocks[i].Position.Y + (ListOfBlocks[i].Height / 2));
                            ListOfBlocks[i].CurrentParticles.StartExplosion(centerPosition);
                        }
                        else
                        {
                            if (currentShip.HasShield && ListOfBlocks[i].Destroyable)
                            {
                                ListOfBlocks[i].Destroyed(soundBank);
                                currentShip.Score += ListOfBlocks[i].Points;
                                centerPosition = new Vector2(ListOfBlocks[i].Position.X + (ListOfBlocks[i].Width / 2), ListOfBlocks[i].Position.Y + (ListOfBlocks[i].Height / 2));
                                ListOfBlocks[i].CurrentParticles.StartExplosion(centerPosition);

                                return true;
                            }
                            else
                            {
                                // Space bees are destroyed on contact even without a shield, but
                                // the collision is still reported with true.
                                if (ListOfBlocks[i].CurrentBlockType == Block.BlockType.SpaceBees)
                                {
                                    ListOfBlocks[i].Destroyed(soundBank);
                                    currentShip.Score += ListOfBlocks[i].Points;
                                    centerPosition = new Vector2(ListOfBlocks[i].Position.X + (ListOfBlocks[i].Width / 2), ListOfBlocks[i].Position.Y + (ListOfBlocks[i].Height / 2));
                                    ListOfBlocks[i].CurrentParticles.StartExplosion(centerPosition);
                                }

                                return true;
                            }
                        }
                    }
                    else if (!ListOfBlocks[i].UseCircle && (ListOfBlocks[i].CollissionRectangle.Intersects(objectRectangle)))
                    {
                        // Rectangle blocks destroyed while invincible give no awardment, unlike
                        // the circle branch.
                        if (currentShip.InvinsibleTimer > 0)
                        {
                            ListOfBlocks[i].Destroyed(soundBank);
                            currentShip.Score += ListOfBlocks[i].Points;
                            centerPosition = new Vector2(ListOfBlocks[i].Position.X + (ListOfBlocks[i].Width / 2), ListOfBlocks[i].Position.Y + (ListOfBlocks[i].Height / 2));
                            ListOfBlocks[i].CurrentParticles.StartExplosion(centerPosition);
                        }
                        else
                        {
                            // A space mine is destroyed whenever it is touched while the ship is
                            // vulnerable, whether or not the ship has a shield.
                            if (ListOfBlocks[i].CurrentBlockType == Block.BlockType.SpaceMine)
                            {
                                ListOfBlocks[i].Destroyed(soundBank);
                                currentShip.Score += ListOfBlocks[i].Points;
                                centerPosition = new Vector2(ListOfBlocks[i].Position.X + (ListOfBlocks[i].Width / 2), ListOfBlocks[i].Position.Y + (ListOfBlocks[i].Height / 2));
                                ListOfBlocks[i].CurrentParticles.StartExplosion(centerPosition);

                                return true;
                            }
                            else if (currentShip.HasShield)
                            {
                                // With a shield, only Destroyable blocks are removed, but true is
                                // returned either way.
                                if (ListOfBlocks[i].Destroyable)
                                {
                                    ListOfBlocks[i].Destroyed(soundBank);
                                    currentShip.Score += ListOfBlocks[i].Points;
                                    centerPosition = new Vector2(ListOfBlocks[i].Position.X + (ListOfBlocks[i].Width / 2), ListOfBlocks[i].Position.Y + (ListOfBlocks[i].Height / 2));
                                    ListOfBlocks[i].CurrentParticles.StartExplosion(centerPosition);
                                }

                                return true;
                            }
                            else
                            {
                                // No shield and no special type: the collision is reported with
                                // nothing destroyed.
                                return true;
                            }
                        }
                    }
                }
              
                // Any block visited below camera Y + 872, active or not, raises the starting
                // index. Blocks after an early return are not visited, so the index does not move
                // for them in that call.
                if (ListOfBlocks[i].Position.Y > currentCamera.Position.Y + 360 + 512)
                {
                    LastInactiveBlock = i;
                }
            }

            // Reached only when no block in range collided while the ship was vulnerable.
            return false;
        }

        /// <summary>
        /// Restores each block's position, status, health and score timer, and sets the scan start
        /// back to 0 so the next frame sees the whole list again.
        /// </summary>
        public void Reset()
        {
            LastInactiveBlock = 0;
            for (int i = 0; i < ListOfBlocks.Count(); i++)
            {
                ListOfBlocks[i].Position = ListOfBlocks[i].InitialPosition;
                ListOfBlocks[i].CurrentBlockStatus = Block.BlockStatus.Active;
                ListOfBlocks[i].ScoreDisplayTimer = 1;
                ListOfBlocks[i].Health = ListOfBlocks[i].InitialHealth;
            }
        }

        /// <summary>
        /// Uses Block's default comparison, and the early breaks in the loops above depend on the
        /// order that comparison produces.
        /// </summary>
        public void SortBlocks()
        {
            ListOfBlocks.Sort();
        }
    }
}
