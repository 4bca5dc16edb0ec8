/*
 * Defines a game block whose type picks its sprite-sheet region, size, score, health, particle
 * effect and behaviour flags at construction, with a separate constructor for the logo block.
 * Update advances rotation and timers and moves the block horizontally with wraparound, all gated
 * on the block's vertical position, and marks the block Inactive once it is far enough below the
 * camera. Draw shows the hit texture, the blink region or the normal region while the block is
 * active, and draws its particles in every state. Hit starts a short timer that Draw reads.
 * Destroyed marks the block Inactive, which starts the score-label countdown in Update, and plays
 * a cue chosen by type.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Audio;

namespace HyperShip
{
    /// <summary>
    /// Blocks implement IComparable so a list of them can be sorted by vertical position through
    /// CompareTo.
    /// </summary>
    public class Block : IComparable
    {

        #region Enums
        /// <summary>
        /// Active blocks run hit, blink and movement updates and are drawn. Inactive blocks only
        /// count down ScoreDisplayTimer and keep drawing their particles.
        /// </summary>
        public enum BlockStatus
        { 
            Active,
            Inactive
        }

        /// <summary>
        /// Values start at 1, so a cast of 0 or of any number above 35 names no member, and the
        /// typed constructor throws for it.
        /// </summary>
        public enum BlockType
        { 
            Blue = 1,
            Green = 2,
            Orange = 3,
            Red = 4,
            SmallAsteroid1 = 5,
            SmallAsteroid2 = 6,
            MediumAsteriod1 = 7,
            MediumAsteroid2 = 8,
            BigAsteroid1 = 9,
            BigAsteroid2 = 10,
            GreenSquare = 11,
            GreenLong = 12,
            SpaceMine = 13,
            OrangeCracked1 = 14,
            GreenSand = 15,
            BlueWithEye = 16,
            Bars1 = 17,
            Bars2 = 18,
            GreenWithHole = 19,
            OrangeCracked2 = 20,
            Bars3 = 21,
            Purple = 22,
            Skull1 = 23,
            Yellow = 24,
            White = 25,
            YellowSand = 26,
            WhiteSquare = 27,
            DeflectorRed = 28,
            DeflectorBlue = 29,
            DeflectorGreen = 30,
            BlueSand = 31,
            WhiteSand = 32,
            BlackSand = 33,
            YellowFace = 34,
            SpaceBees = 35
        }
        #endregion

        #region Fields
        /// <summary>
        /// Seconds the hit texture stays visible after Hit. Update subtracts elapsed time from
        /// HitTimer until it is no longer positive.
        /// </summary>
        private const float HIT_TIME = .1f;
        /// <summary>
        /// Length of one blink cycle. Draw uses the blink region while BlinkTimer is above 0.8,
        /// which is about the first 0.2 of each cycle.
        /// </summary>
        private const float BLINK_TIME = 1f;

        /// <summary>
        /// Measured size of DisplayString. Only the logo constructor sets it, because only that
        /// constructor loads a font; the typed constructor uses fixed sizes instead.
        /// </summary>
        Vector2 textSize;

        Vector2 direction;
        SpriteFont scoreSpriteFont;

        /// <summary>
        /// True only for a block made by the logo constructor. It switches CollissionRectangle to
        /// the logo's own shape.
        /// </summary>
        bool isLogo;
        /// <summary>
        /// Instance that CollissionCircle fills in and returns on each read, rather than building a
        /// new one.
        /// </summary>
        Circle newCirle;
        /// <summary>
        /// Scratch value that each read of CollissionCircle overwrites.
        /// </summary>
        Vector2 centerPosition;
        #endregion

        #region Properties
        public int BlockID { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 InitialPosition { get; set; }
        public Vector2 Speed { get;  set; }
        public BlockStatus CurrentBlockStatus { get; set; }
        /// <summary>
        /// Null only for the logo block. A typed block keeps the type it was built with.
        /// </summary>
        public BlockType? CurrentBlockType { get; set; }
        public int ScoreStringWidth { get; set; }
        public int ScoreStringHeight { get; set; }
        public string DisplayString { get; set; }
        /// <summary>
        /// Seconds left to show the hit texture. Any positive value makes Draw use HitTexture
        /// instead of the sheet region.
        /// </summary>
        public float HitTimer { get; set; }
        /// <summary>
        /// Counts down from BLINK_TIME while the block is active and IsBlinking is set, then jumps
        /// back to BLINK_TIME once it is no longer positive.
        /// </summary>
        public float BlinkTimer { get; set; }
        public Texture2D HitTexture { get; set; }
        public bool IsBlinking { get; set; }
        public float Rotation { get; set; }
        public float RotationSpeed { get; set; }
        public Vector2 RotationCenterPosition { get; set; }
        /// <summary>
        /// Collision box shrunk from the drawn rectangle by a margin chosen by type, taken from
        /// each side, so width and height lose twice the margin. For example, a 64 by 64 Bars1
        /// block at (100, 50) gives (112, 54, 40, 56).
        /// </summary>
        public Rectangle CollissionRectangle 
        {
            get 
            {
                // The logo keeps its top-left corner and full width and loses 30 from its height
                // at the bottom.
                if (isLogo)
                {
                    return new Rectangle(Convert.ToInt32(Position.X), Convert.ToInt32(Position.Y), Width, Height - 30);
                }
                else
                {
                    // Convert.ToInt32 rounds each float coordinate to the nearest integer, with
                    // halves going to the even neighbour.
                    switch (CurrentBlockType)
                    {
                        case BlockType.GreenSand:
                        case BlockType.BlueWithEye:
                            return new Rectangle(Convert.ToInt32(Position.X + 4), Convert.ToInt32(Position.Y + 4), Width - 8, Height - 8);
                        case BlockType.SmallAsteroid1:
                        case BlockType.SmallAsteroid2:
                            return new Rectangle(Convert.ToInt32(Position.X + 3), Convert.ToInt32(Position.Y + 3), Width - 6, Height - 6);
                        case BlockType.MediumAsteriod1:
                        case BlockType.MediumAsteroid2:
                            return new Rectangle(Convert.ToInt32(Position.X + 3), Convert.ToInt32(Position.Y + 3), Width - 6, Height - 6);
                        case BlockType.BigAsteroid1:
                        case BlockType.BigAsteroid2:
                        case BlockType.GreenSquare:
                        case BlockType.GreenLong:
                        case BlockType.SpaceMine:
                        case BlockType.OrangeCracked1:
                            return new Rectangle(Convert.ToInt32(Position.X + 6), Convert.ToInt32(Position.Y + 6), Width - 12, Height - 12);
                        case BlockType.Bars1:
                            return new Rectangle(Convert.ToInt32(Position.X + 12), Convert.ToInt32(Position.Y + 4), Width - 24, Height - 8);
                        case BlockType.Bars2:
                            return new Rectangle(Convert.ToInt32(Position.X + 4), Convert.ToInt32(Position.Y + 12), Width - 8, Height - 24);
                        case BlockType.SpaceBees:
                            return new Rectangle(Convert.ToInt32(Position.X + 12), Convert.ToInt32(Position.Y + 12), Width - 24, Height - 24);
                        // Types with no case here, such as Bars3, the plain colours and the
                        // deflectors, get the same 4-pixel inset as GreenSand and BlueWithEye.
                        default:
                            return new Rectangle(Convert.ToInt32(Position.X + 4), Convert.ToInt32(Position.Y + 4), Width - 8, Height - 8);
                    }  

                    
                }
            } 
        }
        /// <summary>
        /// Sheet region drawn instead of SourceRectangle during the blink window. Only BlueWithEye
        /// and Skull1 set it.
        /// </summary>
        public Rectangle BlinkRectangle { get; set; }
        /// <summary>
        /// Sheet region set by the two small asteroids, SpaceMine and the three deflectors.
        /// </summary>
        public Rectangle HitTextureRectangle { get; set; }
        /// <summary>
        /// Circle centred on the block, with radius equal to half the width minus 4, using integer
        /// halves. For a 256 by 256 block at (0, 0), the centre is (128, 128) and the radius is
        /// 124. Height affects only the centre.
        /// </summary>
        public Circle CollissionCircle
        { 
            get 
            {
                centerPosition = new Vector2(Position.X + Width / 2, Position.Y + Height / 2);

                newCirle.Radius = (Width / 2) - 4;
                newCirle.Center = centerPosition;

                return newCirle;
            } 
        }
        /// <summary>
        /// Set by the constructor only for the two medium and two big asteroids.
        /// </summary>
        public bool UseCircle { get; set; }
        /// <summary>
        /// Both constructors leave this false.
        /// </summary>
        public bool UsePixelCollissions { get;  set; }
        public Texture2D Texture { get;  set; }
        public Rectangle SourceRectangle { get;  set; }
        /// <summary>
        /// The logo and every typed case set this to true, so width and height come from the
        /// constructor rather than from the texture.
        /// </summary>
        public bool UseSourceRectangle { get; set; }
        /// <summary>
        /// True for the logo, the small asteroids, SpaceMine, the deflectors, the five sand types
        /// and SpaceBees.
        /// </summary>
        public bool Destroyable { get; set; }
        /// <summary>
        /// Typed blocks start at 75 and the logo at 180. SpaceMine overrides this with 50, the
        /// deflectors with 125, and the sand types and SpaceBees with 1.
        /// </summary>
        public int Health { get; set; }
        public Particles CurrentParticles { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int Points { get; set; }
        /// <summary>
        /// Starts at 1. Update lowers it only after the block becomes Inactive, and stops once it
        /// is no longer positive.
        /// </summary>
        public float ScoreDisplayTimer { get; set; }
        /// <summary>
        /// Copy of Health taken at the end of construction, after any per-type override.
        /// </summary>
        public int InitialHealth { get; set; }
        /// <summary>
        /// Set only for the three deflector types.
        /// </summary>
        public bool CauseDeflection { get; set; }
        public int StartPosition { get; set; }
        #endregion

        #region ConstructorDestructor
        /// <summary>
        /// Sorts in descending Y because it compares the other block's Y with this one's. For
        /// example, with this block at Y 100 and the other at 300, 300.CompareTo(100) is positive,
        /// so this block sorts after the other. An argument that is not a Block, including null,
        /// throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Block)
            {
                float obj2 = (obj as Block).Position.Y;
                return obj2.CompareTo(Position.Y);
            }
            else
                throw new ArgumentException("Error sorting blocks.");
        }

        /// <summary>
        /// Constructor for the elnoria logo
        /// </summary>
        /// <param name="content"></param>
        public Block(ContentManager content)
        {
            // Loaded here so the "+150" label below can be measured. The typed constructor does
            // not load a font.
            scoreSpriteFont = content.Load<SpriteFont>(@"Fonts\ArcadeFontTexture");
            direction = new Vector2(0, 1);
            // A null type marks the logo. CollissionRectangle checks isLogo rather than this, and
            // Destroyed falls through to its default cue for null.
            CurrentBlockType = null;

            CurrentBlockStatus = Block.BlockStatus.Active;
            UsePixelCollissions = false;
            Destroyable = false;
            // These defaults match the typed constructor except for Health. Several are
            // overwritten below, so the values that remain are Destroyable true, 75 small-asteroid
            // particles, 150 points and StartPosition 11.
            Health = 180;
            HitTimer = 0f;
            Points = 0;
            StartPosition = 0;
            ScoreDisplayTimer = 1f;
            InitialHealth = 0;
            UseCircle = false;
            CurrentParticles = new Particles(100, content, Particle.ParticleType.Orange);

            HitTexture = content.Load<Texture2D>(@"Blocks\ElnoRiaLogoHit");
            Destroyable = true;
            CurrentParticles = new Particles(75, content, Particle.ParticleType.SmallAsteroid);
            Points = 150;
            StartPosition = 11;

            // Draw scales this 555 by 160 region to Width by Height, which are taken from the
            // texture's full size below.
            UseSourceRectangle = true;
            SourceRectangle = new Rectangle(0, 0, 555, 160);

            Texture = content.Load<Texture2D>(@"Blocks\ElnoRiaLogo");

            // Produces "+150". Its measured float size is rounded to whole numbers for the label
            // width and height.
            DisplayString = "+" + Points.ToString();
            textSize = scoreSpriteFont.MeasureString(DisplayString);
            ScoreStringWidth = Convert.ToInt32(textSize.X);
            ScoreStringHeight = Convert.ToInt32(textSize.Y);


            Width = Texture.Width;
            Height = Texture.Height;
            // Captured after Health is final, so it is 180.
            InitialHealth = Health;

            isLogo = true;
            newCirle = new Circle(); ;

            // With zero horizontal speed, Update skips the movement branch, and zero rotation
            // speed leaves Rotation at 0, so the logo stays put.
            Speed = Vector2.Zero;

            IsBlinking = false;

            Rotation = 0f;
            RotationSpeed = 0f;
        }

        public Block(ContentManager content, BlockType initialBlockType)
        {
            direction = new Vector2(0, 1);
            CurrentBlockType = initialBlockType;
            CurrentBlockStatus = Block.BlockStatus.Active;
            UsePixelCollissions = false;
            Destroyable = false;
            // Kept unless the type's case below sets its own Health.
            Health = 75;
            HitTimer = 0f;
            Points = 0;
            StartPosition = 0;
            ScoreDisplayTimer = 1f;
            InitialHealth = 0;
            UseCircle = false;
            // Every case below sets this back to true, and the width and height check after the
            // switch depends on it.
            UseSourceRectangle = false;
            isLogo = false;

            Speed = Vector2.Zero;

            CauseDeflection = false;

            // Each case picks a region of the shared sheet, a particle effect (count and kind),
            // Points and size. Some cases also make the block destroyable, rotating, blinking,
            // circle-tested or deflecting. Every BlockType member has a case.
            switch (CurrentBlockType)
            {
                case BlockType.Bars1:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Orange);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(960, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.Bars2:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Gray);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(1024, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.Bars3:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Gray);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(960, 64, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.Blue:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Blue);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(0, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.BlueWithEye:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Blue);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(832, 0, 64, 64);
                    // The open-eye frame sits in the next 64-pixel column of the sheet. Starting
                    // BlinkTimer at BLINK_TIME makes the first frames show the blink region.
                    BlinkRectangle = new Rectangle(896, 0, 64, 64);
                    BlinkTimer = BLINK_TIME;
                    Width = 64;
                    Height = 64;
                    IsBlinking = true;
                    break;
                case BlockType.Green:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Green);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(64, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.GreenWithHole:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Green);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(1088, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.Orange:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Orange);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(128, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.Red:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Red);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(192, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.SmallAsteroid1:
                    Destroyable = true;
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.SmallAsteroid);
                    Points = 150;
                    StartPosition = 11;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(256, 0, 64, 64);
                    HitTextureRectangle = new Rectangle(320, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    // Added to Rotation each update as RotationSpeed times Program.ElapsedTime.
                    // Rotation is compared against 2π, so the value is in radians per unit of
                    // elapsed time.
                    RotationSpeed = 2f;
                    break;
                case BlockType.SmallAsteroid2:
                    Destroyable = true;
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.SmallAsteroid);
                    Points = 150;
                    StartPosition = 10;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(384, 0, 64, 64);
                    HitTextureRectangle = new Rectangle(448, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    RotationSpeed = 2f;
                    break;
                case BlockType.MediumAsteriod1:
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.SmallAsteroid);
                    Points = 300;
                    StartPosition = 35;
                    // Circle testing is turned on only for the four large asteroid types, whose
                    // sprites are 256 or 512 square.
                    UseCircle = true;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(0, 65, 256, 256);
                    Width = 256;
                    Height = 256;
                    RotationSpeed = 0.5f;
                    break;
                case BlockType.MediumAsteroid2:
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.SmallAsteroid);
                    Points = 300;
                    StartPosition = 44;
                    UseCircle = true;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(252, 65, 256, 256);
                    Width = 256;
                    Height = 256;
                    RotationSpeed = 0.5f;
                    break;
                case BlockType.BigAsteroid1:
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.LargeAsteroid);
                    Points = 600;
                    StartPosition = 76;
                    UseCircle = true;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(0, 320, 512, 512);
                    Width = 512;
                    Height = 512;
                    RotationSpeed = 0.5f;
                    break;
                case BlockType.BigAsteroid2:
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.LargeAsteroid);
                    Points = 600;
                    StartPosition = 69;
                    UseCircle = true;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(512, 320, 512, 512);
                    Width = 512;
                    Height = 512;
                    RotationSpeed = 0.5f;
                    break;
                case BlockType.GreenSquare:
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.Green);
                    Points = 400;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(576, 0, 128, 128);
                    Width = 128;
                    Height = 128;
                    break;
                case BlockType.WhiteSquare:
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.Orange);
                    Points = 400;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(576, 128, 128, 128);
                    Width = 128;
                    Height = 128;
                    break;
                case BlockType.GreenLong:
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.Green);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(704, 0, 64, 320);
                    Width = 64;
                    Height = 320;
                    break;
                case BlockType.SpaceMine:
                    Destroyable = true;
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.Orange);
                    Points = 250;
                    StartPosition = 11;
                    // The mine overrides the default health with a lower value of 50, and spins
                    // faster than the asteroids.
                    Health = 50;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(768, 0, 64, 64);
                    HitTextureRectangle = new Rectangle(768, 64, 64, 64);
                    Width = 64;
                    Height = 64;
                    RotationSpeed = 5f;
                    break;
                case BlockType.DeflectorRed:
                    Destroyable = true;
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.Orange);
                    Points = 350;
                    StartPosition = 11;
                    Health = 125;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(768, 128, 64, 64);
                    HitTextureRectangle = new Rectangle(768, 192, 64, 64);
                    Width = 64;
                    Height = 64;
                    // All three deflectors share Points 350, Health 125, the same particle kind
                    // and the same hit region; they differ only in their normal sheet region.
                    CauseDeflection = true;
                    RotationSpeed = 5f;
                    break;
                case BlockType.DeflectorBlue:
                    Destroyable = true;
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.Orange);
                    Points = 350;
                    StartPosition = 11;
                    Health = 125;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(1024, 64, 64, 64);
                    HitTextureRectangle = new Rectangle(768, 192, 64, 64);
                    Width = 64;
                    Height = 64;
                    CauseDeflection = true;
                    RotationSpeed = 5f;
                    break;
                case BlockType.DeflectorGreen:
                    Destroyable = true;
                    CurrentParticles = new Particles(50, content, Particle.ParticleType.Orange);
                    Points = 350;
                    StartPosition = 11;
                    Health = 125;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(1024, 128, 64, 64);
                    HitTextureRectangle = new Rectangle(768, 192, 64, 64);
                    Width = 64;
                    Height = 64;
                    CauseDeflection = true;
                    RotationSpeed = 5f;
                    break;
                case BlockType.OrangeCracked1:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Orange);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(1152, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.OrangeCracked2:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Orange);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(1152, 64, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.GreenSand:
                    // A single point of health, paired with Destroyable, and the same settings are
                    // repeated for every sand colour below.
                    Health = 1;
                    UsePixelCollissions = false;
                    Destroyable = true;
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.GreenSand);
                    Points = 200;
                    StartPosition = 11;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(512, 0, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.BlueSand:
                    Health = 1;
                    UsePixelCollissions = false;
                    Destroyable = true;
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Blue);
                    Points = 200;
                    StartPosition = 11;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(512, 128, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.WhiteSand:
                    Health = 1;
                    UsePixelCollissions = false;
                    Destroyable = true;
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.White);
                    Points = 200;
                    StartPosition = 11;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(512, 192, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.BlackSand:
                    Health = 1;
                    UsePixelCollissions = false;
                    Destroyable = true;
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Gray);
                    Points = 200;
                    StartPosition = 11;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(512, 256, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.YellowSand:
                    Health = 1;
                    UsePixelCollissions = false;
                    Destroyable = true;
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Yellow);
                    Points = 200;
                    StartPosition = 11;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(512, 64, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.Purple:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Purple);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(832, 64, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.Skull1:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Purple);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(896, 64, 64, 64);
                    Width = 64;
                    Height = 64;
                    BlinkRectangle = new Rectangle(896, 128, 64, 64);
                    BlinkTimer = BLINK_TIME;
                    // Skull1 blinks like BlueWithEye, using the region directly below its normal
                    // frame.
                    IsBlinking = true;
                    break;
                case BlockType.Yellow:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Yellow);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(832, 128, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.YellowFace:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Yellow);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(896, 192, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.White:
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.White);
                    Points = 200;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(832, 192, 64, 64);
                    Width = 64;
                    Height = 64;
                    break;
                case BlockType.SpaceBees:
                    Destroyable = true;
                    CurrentParticles = new Particles(30, content, Particle.ParticleType.Yellow);
                    Points = 150;
                    StartPosition = 11;
                    UseSourceRectangle = true;
                    SourceRectangle = new Rectangle(960, 128, 64, 64);
                    Width = 64;
                    Height = 64;
                    // SpaceBees also has 1 health. The largest inset in CollissionRectangle, 12 on
                    // each side, belongs to this type.
                    Health = 1;
                    Destroyable = true;
                    break;
                default:
                    // Reached only for a cast value that names no member, since every member has a
                    // case above.
                    throw new ApplicationException();
            }

            // Score label shown after destruction, for example "+200".
            DisplayString = "+" + Points.ToString();

            // Fixed label sizes keyed by Points stand in for measuring, because no font is loaded
            // here. Every Points value set above has a case, so a new case with another value
            // would throw here until one is added.
            switch (Points)
            {
                case 150:
                    ScoreStringWidth = 58;
                    ScoreStringHeight = 32;
                    break;
                case 200:
                    ScoreStringWidth = 60;
                    ScoreStringHeight = 32;
                    break;
                case 250:
                    ScoreStringWidth = 60;
                    ScoreStringHeight = 32;
                    break;
                case 300:
                    ScoreStringWidth = 61;
                    ScoreStringHeight = 32;
                    break;
                case 350:
                    ScoreStringWidth = 61;
                    ScoreStringHeight = 32;
                    break;
                case 400:
                    ScoreStringWidth = 60;
                    ScoreStringHeight = 32;
                    break;
                case 600:
                    ScoreStringWidth = 60;
                    ScoreStringHeight = 32;
                    break;
                default:
                    throw new ApplicationException();
            }

            // Every case above sets UseSourceRectangle, so width and height always come from the
            // case rather than the texture.
            if (!UseSourceRectangle)
            {
                Width = Texture.Width;
                Height = Texture.Height;
            }
            // Taken after the switch so that per-type health overrides are included.
            InitialHealth = Health;

            // Integer half of the size. For example, a 64 by 64 block gives (32, 32), and a 512 by
            // 512 asteroid gives (256, 256).
            RotationCenterPosition = new Vector2(Width / 2, Height / 2);
        }
        #endregion

        #region Methods
        /// <summary>
        /// All work is skipped while Position.Y is 720 or more, including the camera check. Nothing
        /// in this method moves a block vertically unless its Speed has a Y component and X is
        /// non-zero, so an unmoving block's gate never changes.
        /// </summary>
        public void Update(Vector2 levelSpeed, Camera currentCamera)
        {
            if(Position.Y < 720)
            {
                #region RotationUpdate
                // Once Rotation passes 2π it is reset to 0 on that update without adding the step,
                // so it stays between 0 and just over 2π.
                if(Rotation > 2 * Math.PI)
                {
                    Rotation = 0f; 
                }
                else
                {
                    Rotation += RotationSpeed * Program.ElapsedTime;
                }
                
                #endregion

                #region ScoreTextUpdate

                    // The score label timer runs only after Destroyed or the bounds check has set
                    // the block Inactive.
                    if (ScoreDisplayTimer > 0 && CurrentBlockStatus == BlockStatus.Inactive)
                    {
                        ScoreDisplayTimer -= Program.ElapsedTime;
                    }
                #endregion

                    // Hit countdown, blinking and movement apply only to active blocks.
                    if (CurrentBlockStatus == BlockStatus.Active)
                    {
                        if (HitTimer > 0)
                        {
                            HitTimer -= Program.ElapsedTime;
                        }

                        #region BlinkEyeUpdate
                        // BlinkTimer falls from 1 toward 0 and is reset to 1 on the first update
                        // where it is no longer positive, which gives a repeating cycle that Draw
                        // reads.
                        if (IsBlinking)
                        {
                            if (BlinkTimer > 0)
                            {
                                BlinkTimer -= Program.ElapsedTime;
                            }
                            else
                            {
                                BlinkTimer = BLINK_TIME;
                            }
                        }
                        #endregion

                        // Movement runs only when the horizontal speed is non-zero. The whole
                        // Speed vector is then applied, so any vertical component moves the block
                        // too.
                        if (Speed.X != 0)
                        {
                            Position += Speed * Program.ElapsedTime;

                            #region Wraparound
                            // Example of the wraparound: a 64-wide block moving right that passes
                            // X 1152 jumps to X 64, so its right edge is at 128. A block moving
                            // left jumps to X 1152 once its right edge is below 128. The
                            // right-moving jump leaves the edge at exactly 128, which does not
                            // trigger the left-moving test.
                            if (Speed.X > 0)
                            {
                                if (Position.X > 1152)
                                {
                                    Position = new Vector2(128 - Width, Position.Y);
                                }
                            }
                            else if (Speed.X < 0)
                            {
                                if (Position.X + Width < 128)
                                {
                                    Position = new Vector2(1152, Position.Y);
                                }
                            }
                            #endregion
                        }
                    }

                    #region CheckOutsideBounds
                    // Marks the block Inactive when it is more than 360 below the camera's Y. For
                    // example, with the camera at Y 0, a block at Y 400 gives 400, which is above
                    // 360. This runs whatever the block's status is.
                    if (Position.Y - currentCamera.Position.Y > 360)
                    {
                        CurrentBlockStatus = BlockStatus.Inactive;
                    }
                    #endregion
            }
        }

        /// <summary>
        /// Advances the particles on every call regardless of status, so a destroyed block's
        /// particles keep animating.
        /// </summary>
        public void UpdateParticles(Level currentLevel)
        {
            CurrentParticles.Update();
        }

        public void Draw(SpriteBatch spriteBatch, bool isEditor)
        {
            if (CurrentBlockStatus == BlockStatus.Active)
            {
                // The hit texture takes priority over blinking and is drawn whole, stretched to
                // the block's rounded position and size.
                if (HitTimer > 0)
                {
                    spriteBatch.Draw(HitTexture, new Rectangle(Convert.ToInt32(Position.X), Convert.ToInt32(Position.Y), Width, Height), Color.White);
                }
                else if (IsBlinking && BlinkTimer > .8)
                {
                    // Blink frame drawn during the first 0.2 of each BlinkTimer cycle.
                    spriteBatch.Draw(Texture, new Rectangle(Convert.ToInt32(Position.X), Convert.ToInt32(Position.Y), Width, Height), BlinkRectangle, Color.White);
                }
                else
                {
                    spriteBatch.Draw(Texture, new Rectangle(Convert.ToInt32(Position.X), Convert.ToInt32(Position.Y), Width, Height), SourceRectangle, Color.White);
                }
            }

            // Drawn even when the block is Inactive, so particles remain visible after
            // destruction.
            CurrentParticles.Draw(spriteBatch);
        }

        public void Destroyed(SoundBank soundBank)
        {
            // Plays the destruction cue by default.
            Destroyed(soundBank, true);
        }

        public void Destroyed(SoundBank soundBank, bool playSounds)
        {
            // Setting Inactive stops drawing and starts the ScoreDisplayTimer countdown in Update.
            // There is no guard against repeat calls, so each call plays the cue again.
            CurrentBlockStatus = Block.BlockStatus.Inactive;
            if (playSounds)
            {
                // The cue depends on type. GreenSquare, GreenLong, OrangeCracked1 and all unlisted
                // types, including the logo's null type, use the same asteroid cue.
                switch (CurrentBlockType)
                {
                    case BlockType.GreenSquare:
                    case BlockType.GreenLong:
                    case BlockType.OrangeCracked1:
                        soundBank.PlayCue("AsteroidDestroyed");
                        break;
                    case BlockType.BigAsteroid1:
                    case BlockType.BigAsteroid2:
                    case BlockType.SpaceMine:
                        soundBank.PlayCue("BigExplossion");
                        break;
                    case BlockType.GreenSand:
                    case BlockType.YellowSand:
                        soundBank.PlayCue("SandExplode");
                        break;
                    case BlockType.SpaceBees:
                        soundBank.PlayCue("SpaceBeesKilled");
                        break;
                    default:
                        soundBank.PlayCue("AsteroidDestroyed");
                        break;
                }
            }
        }

        /// <summary>
        /// Only restarts the hit timer and does not change Health. Repeated hits reset the timer to
        /// HIT_TIME rather than adding to it.
        /// </summary>
        public void Hit()
        {
            HitTimer = HIT_TIME;
        }
        #endregion
    }
}
