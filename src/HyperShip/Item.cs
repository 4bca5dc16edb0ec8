/*
 * Models one collectible pickup, a coin or a power-up, from loading to being picked up. The
 * constructor picks frames, a particle effect, points and popup text by ItemType, then measures
 * that text. Update cycles the frames and moves the item along Direction at the level speed.
 * Collected applies the item's effect to the Ship and marks it inactive, after which Draw replaces
 * the sprite with the popup text, fading and growing over one second. CompareTo lets callers sort
 * items by their height on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HyperShip
{
    /// <summary>
    /// This is a package object containing a texture, a direction, a speed, update,
    /// and draw methods
    /// </summary>
    public class Item : IComparable
    {
        // ship stays invincible for this duration after collecting the star
        private const float INVINSIBLE_TIME = 13f;
        #region Declarations

        /// <summary>
        /// Animation frames, indexed by currentTexture. The constructor loads four frames for coins
        /// and one for every other type.
        /// </summary>
        private List<Texture2D> textures;
        private SpriteFont scoreSpriteFont;
        private Color drawColor;
        private int scoreStringWidth;
        private int scoreStringHeight;
        /// <summary>
        /// Shared by Draw and Collected. Draw stores the popup text's top-left corner here, and
        /// Collected stores the sprite centre for the explosion.
        /// </summary>
        private Vector2 centerPosition;
        /// <summary>
        /// Grows from 1 to nearly 2 as ScoreDisplayTimer counts down from 1 to 0.
        /// </summary>
        private float scoreDisplayScale;

        #endregion

        #region Properties

        /// <summary>
        /// Turned off by Collected or when the item passes Y 720. While it is false, Draw shows the
        /// popup text instead of the sprite.
        /// </summary>
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }
        bool active;

        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        Vector2 position;

        /// <summary>
        /// Only Reset reads this, copying it into Position. The constructor leaves it at its
        /// default.
        /// </summary>
        public Vector2 InitialPosition
        {
            get { return initialPosition; }
            set { initialPosition = value; }
        }
        Vector2 initialPosition;

        /// <summary>
        /// Zero after construction and Reset. Update overwrites it with the level speed each tick
        /// while the item is above Y 720.
        /// </summary>
        public Vector2 Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        Vector2 speed;

        /// <summary>
        /// Multiplied component-wise with Speed. The default (0, 1) keeps only the vertical part,
        /// so a level speed of (50, 200) moves the item 200 units per time unit straight along Y.
        /// </summary>
        public Vector2 Direction
        {
            get { return direction; }
            set { direction = value; }
        }
        Vector2 direction;

        public ItemType CurrentItemType
        {
            get { return currentItemType; }
            set { currentItemType = value; }
        }
        ItemType currentItemType;

        /// <summary>
        /// Gets rectangle three pixels larger than position on each side
        /// </summary>
        public Rectangle CollissionRectangle
        {
            // With Position (100, 50) and a 32 by 32 texture, this gives a rectangle at (97, 47)
            // that is 38 by 38.
            get { return new Rectangle(Convert.ToInt32(Position.X - 3),
                Convert.ToInt32(Position.Y - 3), Width+6, Height+6); }
        }

        public int Width
        {
            get { return width; }
            set { width = value; }
        }
        int width;

        public int Height
        {
            get { return height; }
            set { height = value; }
        }
        int height;

        /// <summary>
        /// Index into textures. Update wraps it back to 0 after the last frame.
        /// </summary>
        public int CurrentTexture
        {
            get { return currentTexture; }
            set { currentTexture = value; }
        }
        int currentTexture;

        /// <summary>
        /// Set to textures.Count in the constructor. Update wraps frames using textures.Count, not
        /// this value.
        /// </summary>
        public int MaxTextures
        {
            get { return maxTextures; }
            set { maxTextures = value; }
        }
        int maxTextures;

        public int Points
        {
            get { return points; }
            set { points = value; }
        }
        int points;

        /// <summary>
        /// Is 1 only for DestroyAll and 0 otherwise. Collected adds it to the ship's bomb count.
        /// </summary>
        public int DestroyAllBombs
        {
            get { return destroyAllBombs; }
            set { destroyAllBombs = value; }
        }
        int destroyAllBombs;

        /// <summary>
        /// Starts at 1 and counts down only while the item is inactive. Draw uses it as the popup
        /// text's alpha.
        /// </summary>
        public float ScoreDisplayTimer
        {
            get { return scoreDisplayTimer; }
            set { scoreDisplayTimer = value; }
        }
        float scoreDisplayTimer;

        public Particles CurrentParticles
        {
            get { return currentParticles; }
            set { currentParticles = value; }
        }
        Particles currentParticles;

        public string DisplayText
        {
            get { return displayText; }
            set { displayText = value; }
        }
        string displayText;

        public float AnimationTime
        {
            get { return animationTime; }
            set { animationTime = value; }
        }
        float animationTime;

        public float AnimationTimer
        {
            get { return animationTimer; }
            set { animationTimer = value; }
        }
        float animationTimer;

        public bool HasBackground
        {
            get { return hasBackground; }
            set { hasBackground = value; }
        }
        bool hasBackground;

        public bool KeepOnScreen
        {
            get { return keepOnScreen; }
            set { keepOnScreen = value; }
        }
        bool keepOnScreen;

        #endregion

        #region Construction and Initialization

        /// <summary>
        ///  Load item texture(s) into list
        /// </summary>
        public Item(ContentManager content, ItemType initialItemType)
        {
            // initialize animation time and timer to show 6 frames a second
            AnimationTime = .15f;
            // Starting the timer full means the first frame change happens one AnimationTime after
            // creation.
            AnimationTimer = animationTime;

            // Load font file
            scoreSpriteFont = content.Load<SpriteFont>
                (@"Fonts\ArcadeFontTexture");

            Active = true;
            Speed = Vector2.Zero;
            textures = new List<Texture2D>();
            CurrentItemType = initialItemType;
            // The popup text stays visible until this timer reaches 0.
            ScoreDisplayTimer = 1.0f;
            Points = 0;
            CurrentTexture = 0;
            Direction = new Vector2(0f, 1f);
            DestroyAllBombs = 0;
            HasBackground = false;
            KeepOnScreen = true;

            #region Load texture for each type

            // Load textures
            switch (CurrentItemType)
            {
                // Coins get four frames and a point value. Points is shown as "+N" text, for
                // example "+50".
                case ItemType.YellowCoin:
                    CurrentParticles = new Particles(15, content, 
                        Particle.ParticleType.YellowLaser);
                    Texture2D YellowTexture1 = content.Load<Texture2D>
                        (@"Units\Coin1a");
                    Texture2D YellowTexture2 = content.Load<Texture2D>
                        (@"Units\Coin1b");
                    Texture2D YellowTexture3 = content.Load<Texture2D>
                        (@"Units\Coin1c");
                    Texture2D YellowTexture4 = content.Load<Texture2D>
                        (@"Units\Coin1d");

                    textures.Add(YellowTexture1);
                    textures.Add(YellowTexture2);
                    textures.Add(YellowTexture3);
                    textures.Add(YellowTexture4);

                    Points = 50;
                    DisplayText = "+" + Points.ToString();
                    KeepOnScreen = false;
                    break;
                case ItemType.RedCoin:
                    CurrentParticles = new Particles(15, content, 
                        Particle.ParticleType.RedLaser);
                    Texture2D RedTexture1 = content.Load<Texture2D>(@"Units\Coin2a");
                    Texture2D RedTexture2 = content.Load<Texture2D>(@"Units\Coin2b");
                    Texture2D RedTexture3 = content.Load<Texture2D>(@"Units\Coin2c");
                    Texture2D RedTexture4 = content.Load<Texture2D>(@"Units\Coin2d");

                    textures.Add(RedTexture1);
                    textures.Add(RedTexture2);
                    textures.Add(RedTexture3);
                    textures.Add(RedTexture4);

                    // Collected multiplies this by the ship's coin multiplier, so a red coin at
                    // multiplier 3 adds 900.
                    Points = 300;
                    DisplayText = "+" + Points.ToString();
                    KeepOnScreen = false;
                    break;
                case ItemType.GreenCoin:
                    CurrentParticles = new Particles(15, content, 
                        Particle.ParticleType.GreenLaser);
                    Texture2D GreenTexture1 = content.Load<Texture2D>(@"Items\Coin3a");
                    Texture2D GreenTexture2 = content.Load<Texture2D>(@"Items\Coin3b");
                    Texture2D GreenTexture3 = content.Load<Texture2D>(@"Items\Coin3c");
                    Texture2D GreenTexture4 = content.Load<Texture2D>(@"Items\Coin3d");

                    textures.Add(GreenTexture1);
                    textures.Add(GreenTexture2);
                    textures.Add(GreenTexture3);
                    textures.Add(GreenTexture4);

                    Points = 2000;
                    DisplayText = "+" + Points.ToString();
                    KeepOnScreen = false;
                    break;
                // Power-ups leave Points at 0, so collecting them adds nothing to the score. With
                // a single frame, the animation wrap in Update keeps the index at 0.
                case ItemType.PowerShot:
                    CurrentParticles = new Particles(15, content, 
                        Particle.ParticleType.Orange);
                    Texture2D PowerShotTexture1 = 
                        content.Load<Texture2D>(@"Items\PowerShot");

                    textures.Add(PowerShotTexture1);
                    DisplayText = "PowerShot!";
                    HasBackground = true;
                    break;
                case ItemType.SlowDown:
                    CurrentParticles = new Particles(15, content, 
                        Particle.ParticleType.BlueLaser);
                    Texture2D SlowDownTexture1 = content.Load<Texture2D>
                        (@"Items\SlowDown");

                    textures.Add(SlowDownTexture1);
                    DisplayText = "SlowDown!";
                    HasBackground = true;
                    break;
                case ItemType.DestroyAll:
                    CurrentParticles = new Particles(20, content, 
                        Particle.ParticleType.GreenLaser);
                    Texture2D DestroyAllTexture1 = content.Load<Texture2D>
                        (@"Items\DestroyAll");

                    textures.Add(DestroyAllTexture1);
                    DisplayText = "Destroy All!";
                    // The only type that grants a bomb. Collected adds this value to the ship.
                    DestroyAllBombs = 1;
                    HasBackground = true;
                    break;
                case ItemType.Shield:
                    CurrentParticles = new Particles(15, content, 
                        Particle.ParticleType.BlueLaser);
                    Texture2D ShieldTexture1 = content.Load<Texture2D>(@"Items\Shield");

                    textures.Add(ShieldTexture1);
                    DisplayText = "Shield!";
                    HasBackground = true;
                    break;
                case ItemType.MaxSpeed:
                    CurrentParticles = new Particles(15, content, 
                        Particle.ParticleType.BlueLaser);
                    Texture2D MaxSpeedTexture1 = content.Load<Texture2D>
                        (@"Items\MaxSpeed");

                    textures.Add(MaxSpeedTexture1);
                    DisplayText = "MaxSpeed!";
                    HasBackground = true;
                    break;
                case ItemType.Invinsible:
                    CurrentParticles = new Particles(15, content, 
                        Particle.ParticleType.BlueLaser);
                    Texture2D InvinsibleTexture1 = 
                        content.Load<Texture2D>(@"Items\Invinsible");

                    textures.Add(InvinsibleTexture1);
                    DisplayText = "Magic Star!";
                    HasBackground = true;
                    break;
                case ItemType.FunSloth:
                    CurrentParticles = new Particles(15, content, 
                        Particle.ParticleType.Orange);
                    Texture2D FunSlothTexture1 = 
                        content.Load<Texture2D>(@"Items\FunSloth");

                    textures.Add(FunSlothTexture1);
                    // The only non-coin item that gives points.
                    Points = 10000;
                    DisplayText = "+" + Points.ToString();
                    HasBackground = true;
                    break;
            }

            #endregion

            // Size comes from the first frame, and Draw stretches every frame into that same
            // rectangle. An ItemType with no case above leaves the list empty, and indexing it
            // throws here.
            Width = textures[0].Width;
            Height = textures[0].Height;
            MaxTextures = textures.Count;

            // measure the displayText for width and height
            Vector2 stringSize = scoreSpriteFont.MeasureString(DisplayText);
            // Measured once at construction. Draw centres the popup text using these values, so
            // changing DisplayText later will not re-centre it.
            scoreStringWidth = Convert.ToInt32(stringSize.X);
            scoreStringHeight = Convert.ToInt32(stringSize.Y);

        }

        /// <summary>
        /// Gets values from obj to sort by vertical position
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Item)
            {
                // The comparison is reversed, so items sort by descending Y. If this item is at Y
                // 100 and the other at Y 300, the result is 1 and this item sorts after the other.
                // A null or non-Item argument throws.
                float otherItem = (obj as Item).Position.Y;
                return otherItem.CompareTo(Position.Y);
            }
            throw new ArgumentException("Error sorting items.");
        }

        /// <summary>
        /// Switches item to active and restores to initial position and animation
        /// of texture
        /// </summary>
        public void Reset()
        {
            // initialize animation time and timer to show 6 frames a second
            AnimationTime = .15f;
            // Reset leaves Direction, Points, DisplayText and the particle effect unchanged.
            AnimationTimer = animationTime;

            Active = true;
            Speed = Vector2.Zero;
            ScoreDisplayTimer = 1.0f;
            CurrentTexture = 0;
            // Puts the item back at the spot stored in InitialPosition.
            Position = InitialPosition;
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Moves item according to speed in direction if Position is on-screen
        /// </summary>
        public void Update(GameTime gameTime, Vector2 levelSpeed)
        {
            // The whole update is skipped at Y 720 or below it on screen. Once the item has gone
            // past, its animation and its text timer both stop.
            if (Position.Y < 720)
            {
                // The popup timer runs only after the item stops being active, whether through
                // Collected or by leaving the screen.
                if (Active == false && ScoreDisplayTimer > 0)
                {
                    ScoreDisplayTimer -= Program.ElapsedTime;
                }

                #region Animate texture

                if (animationTimer > 0)
                {
                    animationTimer -= Program.ElapsedTime;
                }
                else
                {
                    animationTimer = animationTime;
                    currentTexture++;
                    // Keeps the index in range: with four frames, it goes 0, 1, 2, 3 and then back
                    // to 0.
                    if (currentTexture > textures.Count - 1)
                    {
                        currentTexture = 0;
                    }
                }

                #endregion

                // This movement uses the Speed set on the previous tick. Right after construction
                // or Reset, Speed is zero, so the first Update does not move the item.
                Position += Speed * Direction * Program.ElapsedTime;

                // deactivate once the item leaves the bottom of the screen,
                // otherwise keep it moving with the level
                if (Position.Y > 720f)
                {
                    // Once deactivated here, the item also fails the Y < 720 check above, so every
                    // later Update does nothing.
                    Active = false;
                }
                else
                {
                    // Stored for the next tick's movement, so a change in level speed takes effect
                    // one update later.
                    Speed = levelSpeed;
                }
            }
        }

        /// <summary>
        /// Updates particle emitters
        /// </summary>
        public void UpdateParticles(Level currentLevel)
        {
            // Not limited by the Y < 720 check, so the explosion keeps animating after the item
            // leaves the screen.
            CurrentParticles.Update();
        }

        /// <summary>
        /// Draws item's texture while active, otherwise its fading display text
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, bool isEditor)
        {
            // draw item pickup
            if (Active == true)
            {
                // Drawn at integer coordinates, with Convert.ToInt32 rounding the position to the
                // nearest whole number.
                spriteBatch.Draw(textures[CurrentTexture], 
                    new Rectangle(Convert.ToInt32(Position.X), 
                        Convert.ToInt32(Position.Y), Width, Height), 
                    Color.White);
            }
            else if (ScoreDisplayTimer > 0)
            {
                // draw display text
                centerPosition = new Vector2(Position.X + Width / 2 - scoreStringWidth / 2, 
                    Position.Y + Height / 2 - scoreStringHeight / 2);
                // White whose alpha follows the timer: fully opaque at 1, transparent at 0.
                drawColor = new Color(1, 1, 1, ScoreDisplayTimer);
                // At a timer value of 0.5 the scale is 1.5, so the text grows as it fades.
                scoreDisplayScale = (1 - ScoreDisplayTimer) + 1;

                // Scaling happens around Vector2.Zero, the text's top-left corner. Growing text
                // therefore spreads right and down from the centred start point rather than around
                // the sprite centre.
                spriteBatch.DrawString(scoreSpriteFont, DisplayText, centerPosition,
                drawColor, 0.0f, Vector2.Zero, scoreDisplayScale, SpriteEffects.None, 0f); 

            }

            // Particles are drawn whether or not the item is active, so the pickup explosion shows
            // under the popup text.
            CurrentParticles.Draw(spriteBatch);
        }

        #endregion

        #region Power Up methods

        /// <summary>
        /// Adds points to currentScore and deactivates item
        /// </summary>
        public void Collected(Ship currentShip, SoundBank soundBank, 
            GameState.GameMode currentGameMode)
        {
            // Switching Active off starts the ScoreDisplayTimer countdown in Update and the popup
            // text in Draw.
            Active = false;
            // Uses the multiplier in effect before any increase this same pickup causes below.
            currentShip.Score += Points * currentShip.CoinScoreMultipler;

            // increases destroy all bombs for ship
            if (currentShip.DestroyAllBombs < 3)
            {
                // Adds only while the ship holds fewer than 3 bombs, so a bomb pickup can raise
                // the count to 3 at most.
                currentShip.DestroyAllBombs += DestroyAllBombs;
            }

            // center particle emmitter on sprites center
            centerPosition = new Vector2(this.Position.X + this.Width / 2,
                this.Position.Y + this.Height / 2);
            // Centred on the sprite: a 32 by 32 item at (100, 50) explodes from (116, 66).
            CurrentParticles.StartExplosion(centerPosition);

            switch (currentItemType)
            {
                case ItemType.YellowCoin:
                    // The 100th coin takes the count past 99 and triggers the multiplier step
                    // below, which resets the count to 0. In CoinDown mode, or once the multiplier
                    // has reached 5, the count keeps climbing.
                    currentShip.CurrentCoinCount += 1;

                    // every 100 coins raise the score multiplier, up to 5
                    if (currentShip.CurrentCoinCount > 99 && currentShip.CoinScoreMultipler < 5
                        && currentGameMode != GameState.GameMode.CoinDown)
                    {
                        soundBank.PlayCue("Multiplier");
                        currentShip.CurrentCoinCount = 0;
                        currentShip.MultiplierIncreasedTimer = 1.5f;
                        // Raised one step at a time, and the check above stops it at 5.
                        currentShip.CoinScoreMultipler += 1;
                    }
                    else
                    {
                        soundBank.PlayCue("PickupCoin");
                    }

                    break;
                case ItemType.RedCoin:
                    currentShip.CurrentCoinCount += 1;

                    // every 100 coins raise the score multiplier, up to 5
                    if (currentShip.CurrentCoinCount > 99 && currentShip.CoinScoreMultipler < 5
                        && currentGameMode != GameState.GameMode.CoinDown)
                    {
                        soundBank.PlayCue("Multiplier");
                        currentShip.CurrentCoinCount = 0;
                        currentShip.MultiplierIncreasedTimer = 1.5f;
                        currentShip.CoinScoreMultipler += 1;
                    }
                    else
                    {
                        soundBank.PlayCue("PickupCoin");
                    }

                    break;
                case ItemType.GreenCoin:
                    currentShip.CurrentCoinCount += 1;
                    // Green coins also feed the shared coin count, so they count toward the
                    // multiplier like the other coins.
                    currentShip.GreenCoinCount += 1;

                    // every 100 coins raise the score multiplier, up to 5
                    if (currentShip.CurrentCoinCount > 99 && currentShip.CoinScoreMultipler < 5
                        && currentGameMode != GameState.GameMode.CoinDown)
                    {
                        soundBank.PlayCue("Multiplier");
                        currentShip.CurrentCoinCount = 0;
                        currentShip.MultiplierIncreasedTimer = 1.5f;
                        currentShip.CoinScoreMultipler += 1;
                    }
                    else
                    {
                        soundBank.PlayCue("PickupCoin");
                    }
                    break;
                case ItemType.SlowDown:
                    // Only sets a flag on the ship. The slowdown itself is applied wherever
                    // SlowDownGame is read.
                    currentShip.SlowDownGame = true;
                    soundBank.PlayCue("PowerUp");
                    break;
                case ItemType.PowerShot:
                    soundBank.PlayCue("PowerUp");
                    // Sets PowerShotTimer to 20, replacing any time already on it rather than
                    // adding to it.
                    currentShip.PowerShotTimer = 20;
                    break;
                case ItemType.DestroyAll:
                    // Only plays a sound here. The bomb was already granted above through
                    // DestroyAllBombs.
                    soundBank.PlayCue("PowerUp");
                    break;
                case ItemType.Shield:
                    soundBank.PlayCue("ShieldUp");
                    currentShip.HasShield = true;
                    break;
                case ItemType.MaxSpeed:
                    currentShip.MaxSpeedGame = true;
                    soundBank.PlayCue("PowerUp");
                    break;
                case ItemType.Invinsible:
                    soundBank.PlayCue("Invinsible");
                    // The respawn timer is cleared and the star's own 13-unit timer takes over.
                    currentShip.InvunerableOnRespawnTimer = 0;
                    currentShip.InvinsibleTimer = INVINSIBLE_TIME;
                    break;
                case ItemType.FunSloth:
                    soundBank.PlayCue("FunSloth");
                    currentShip.CollectedSloth = true;
                    // A static flag on Program, so the unlock applies beyond this ship and this
                    // item.
                    Program.FunModeUnlocked = true;
                    break;
            }
        }

        #endregion
    }
}
