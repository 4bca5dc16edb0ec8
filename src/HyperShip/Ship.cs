/*
 * Models one player's ship. The constructor loads per-player textures, fills a shared pool of
 * laser and power shots, and lays out HUD positions. Update runs once per frame: it reads the
 * gamepad, ticks the timers, and then, by Status, either moves, shoots, collects items, fires
 * bombs and tests block hits, or counts down from death to respawn or game over. Edge detection
 * depends on previousGamePadState being copied at the end of each Update, so calling Update twice
 * in a frame would hide fresh presses. Draw renders the fading trail, the ship, the invincibility
 * overlay and the shield.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HyperShip
{
    /// <summary>
    /// A new ship finishes its constructor InActive. Respawn refuses an InActive ship, and Update's
    /// status switch has no branch for InActive, so only the shared timers tick until other code
    /// changes CurrentStatus.
    /// </summary>
    public class Ship
    {
        #region Declarations

        /// <summary>
        /// Scales the 0..1 Speed components into distance per unit of Program.ElapsedTime.
        /// FireDestroyAllBomb also reuses it as a distance: 800 + 360 puts the bomb's reach 1160
        /// units above the camera.
        /// </summary>
        private const float MOVEMENT_SPEED = 800;
        private const float INITIAL_Y_POSITION = 600;
        private const float TOP_SAFE_ZONE = 72;
        private const float BOTTOM_SAFE_ZONE = 616;
        /// <summary>
        /// LEFT_SAFE_ZONE and RIGHT_SAFE_ZONE clamp Position.X in UpdateMovement. The right limit
        /// subtracts Width so the whole sprite stays inside; a 64-wide ship, for example, stops at
        /// X 1088.
        /// </summary>
        private const float LEFT_SAFE_ZONE = 128;
        private const float RIGHT_SAFE_ZONE = 1152;
        /// <summary>
        /// Distance score per frame is ElapsedTime * 0.15 * LevelSpeed * SpeedScoreMultiplier. At
        /// LevelSpeed 400 with multiplier 1, that earns 60 points per unit of elapsed time.
        /// </summary>
        private const float SCORE_ACCELERATOR = .15f;
        /// <summary>
        /// After Killed, the Dead branch waits this long before checking for game over. It then
        /// waits NEW_LIFE_RESPAWN_TIME as well, so a normal death lasts 1.5 + 9.9 = 11.4 before
        /// Respawn is called.
        /// </summary>
        private const float RESPAWN_TIME = 1.5f;
        private const float NORMAL_ANIMATION_FRAME_TIME = .1f;
        /// <summary>
        /// Shared by ResetShip after a respawn and by the shield-break path in Update. In both
        /// cases block collision is skipped completely until it runs out.
        /// </summary>
        private const float INVUNERABLE_TIME = 5;
        /// <summary>
        /// HOLD_DOWN_SHOT_TIME is the auto-fire interval while A or the right trigger is held.
        /// ALLOW_SHOT_TIME is the minimum gap between volleys. Because it is slightly shorter, held
        /// fire every 0.15 is never blocked by the 0.145 gap.
        /// </summary>
        private const float HOLD_DOWN_SHOT_TIME = .15f;
        private const float ALLOW_SHOT_TIME = .145f;
        private const int INITIAL_LIVES = 4;
        /// <summary>
        /// A dodge moves the ship sideways at 1300 for about BOOST_TIME, roughly 130 units. The
        /// exact distance depends on how frames split the 0.1 window, because the boost also
        /// applies on the frame it starts.
        /// </summary>
        private const float BOOST_SPEED = 1300;
        private const float BOOST_TIME = .1f;
        /// <summary>
        /// Emits at most one engine particle each time the timer expires. With frames of about
        /// 0.0167, the timer resets to 0.005 on one frame, goes negative on the next, and emits
        /// again on the third, so a particle appears every other frame.
        /// </summary>
        private const float ENGINE_PARTICLE_TIME = .005f;
        /// <summary>
        /// Works like the engine timer. When frames are longer than 0.0005, the trail positions
        /// shift every other frame, not once per 0.0005.
        /// </summary>
        private const float PREVIOUS_POSITION_TIME = .0005f;
        /// <summary>
        /// ScoreDisplayString is rebuilt only this often, which keeps StringBuilder work out of
        /// most frames.
        /// </summary>
        private const float SCORE_UPDATE_TIME = .1f;
        private const float NEW_LIFE_RESPAWN_TIME = 9.9f;

        /// <summary>
        /// Top-left corner of the sprite in world coordinates. UpdateMovement lowers Y every frame
        /// by LevelSpeed, and the collision rectangles, trail and draw calls all derive from it.
        /// </summary>
        public Vector2 Position { get; set; }
        /// <summary>
        /// Per-axis magnitude from 0 to 1, always stored positive. Direction comes from which
        /// helper matched. Each helper overwrites only its own axis, so a stale value can remain on
        /// the other axis until that axis is pressed again.
        /// </summary>
        public Vector2 Speed { get; set; }

        /// <summary>
        /// The gamepad reading from the previous Update, copied at its end. It is used to tell new
        /// presses from held buttons and to require the triggers above 0.25 on two frames in a row.
        /// </summary>
        private GamePadState previousGamePadState;

        private float normalAnimationTimer;
        private float boostLeftTimer;
        private float boostRightTImer;
        /// <summary>
        /// Cycles from 0.3 down while respawn invulnerability lasts. Draw shows the ship at alpha
        /// 0.25 while the timer is above 0.15 and at alpha 0.75 below it, giving an even blink.
        /// </summary>
        private float blinkTimer;
        /// <summary>
        /// Cycles from 0.4 down while InvinsibleTimer is positive. Draw shows the overlay while the
        /// timer is above 0.1, which is about three quarters of each cycle.
        /// </summary>
        private float invinsibleBlinkTimer;
        private float engineTimer;

        /// <summary>
        /// Index into NormalTextures, from 0 to 3. It wraps after the last frame and also selects
        /// the texture passed to the block collision check.
        /// </summary>
        private int normalAnimationFrame;

        /// <summary>
        /// Set only by the held-fire countdown in UpdateShooting and cleared at its start, so it is
        /// true for at most one frame per interval.
        /// </summary>
        private bool fireShot;

        private Texture2D red;
        private Texture2D shield;

        /// <summary>
        /// Counted down every frame in Update whatever the status. UpdateShooting refuses to fire
        /// until it reaches zero or below.
        /// </summary>
        private float allowShotTimer;

        public PlayerIndex CurrentPlayerIndex { get; set; }

        public bool HideTrails { get; set; }

        public int WavesCompleted { get; set; }

        public bool CollectedSloth { get; set; }

        /// <summary>
        /// Set when Y is newly pressed on a living ship that still has lives. Nothing in this class
        /// clears it.
        /// </summary>
        public bool ReviveShips { get; set; }

        public int Deaths { get; set; }

        /// <summary>
        /// Without a shield, the box is inset 8 on the left and 12 on the top and shrunk 16 in each
        /// dimension. That leaves margins of 8 on the right and 4 on the bottom. A shield grows the
        /// box 7 on every side. For a 64x64 ship at (100,200), that gives (108,212,48,48), or
        /// (93,193,78,78) when shielded. Convert.ToInt32 rounds to the nearest value, with halves
        /// going to even.
        /// </summary>
        public Rectangle CollissionRectangle
        {
            get
            {
                if (!HasShield)
                {
                    return new Rectangle(Convert.ToInt32(Position.X + 8), Convert.ToInt32(Position.Y + 12), Width - 16, Height - 16);
                }
                else
                {
                    return new Rectangle(Convert.ToInt32(Position.X - 7), Convert.ToInt32(Position.Y - 7), Width + 14, Height + 14);
                }
            }
        }

        /// <summary>
        /// Top-left corner for the shield sprite. Draw always renders the shield at 96x96 from this
        /// point, whatever the ship's size.
        /// </summary>
        public Vector2 ShieldPosition
        {
            get
            {
                return new Vector2(Position.X - 24, Position.Y - 20);
            }
        }

        public Status CurrentStatus { get; set; }

        public GamePadState CurrentGamePadState { get; set; }

        /// <summary>
        /// Raised to Program.LevelSpeed whenever the level goes faster, but only while the ship is
        /// alive.
        /// </summary>
        public float HighSpeedReached { get; set; }
        public int Lives { get; set; }
        /// <summary>
        /// Bomb stock. FireDestroyAllBomb spends one per use and plays a refusal cue at zero or
        /// below.
        /// </summary>
        public int DestroyAllBombs { get; set; }

        /// <summary>
        /// Always at least eight characters, padded with leading zeros. The constructor seeds it
        /// with eight zeros so it is valid before the first refresh.
        /// </summary>
        public StringBuilder ScoreDisplayString { get; set; }

        public int SpaceMinesDetroyed { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        /// <summary>
        /// Incremented here for yellow and red coin pickups. In CoinDown it is also cut on each
        /// death, and the Dead branch ends the game when it reaches zero or below.
        /// </summary>
        public int Coins { get; set; }

        private float previousPositionTimer;

        /// <summary>
        /// Absorbs exactly one block hit. It also enlarges CollissionRectangle and is cleared by
        /// ResetShip.
        /// </summary>
        public bool HasShield { get; set; }

        public float RespawnTimer { get; set; }

        /// <summary>
        /// While positive, the block collision test is not run at all, and Draw blinks the ship
        /// translucent.
        /// </summary>
        public float InvunerableOnRespawnTimer { get; set; }

        /// <summary>
        /// Kept as a float so per-frame distance score can build up in fractions. Block points from
        /// bombs and respawn clears are added directly.
        /// </summary>
        public float Score { get; set; }

        private Vector2 leftShot;
        private Vector2 rightShot;

        /// <summary>
        /// Counts free shots of the currently usable kind and stops counting at 2. A volley needs
        /// more than one free slot.
        /// </summary>
        private int shotsToFire;

        /// <summary>
        /// True when a volley is fired at or above the level's MaxYSpeed, and passed to FireShot.
        /// It is recomputed before each volley.
        /// </summary>
        private bool maxSpeed;

        /// <summary>
        /// While positive, shooting uses only the PowerShot entries of the pool and fires a single
        /// centred shot. Below 3 it also drives the warning cue. Killed and ResetShip both zero it.
        /// </summary>
        public float PowerShotTimer { get; set; }

        public bool SlowDownGame { get; set; }

        public bool MaxSpeedGame { get; set; }

        public int SpeedScoreMultiplier { get; set; }

        /// <summary>
        /// Reset to 0 by ResetShip in every mode except CoinDown, where it carries across respawns.
        /// In CoinDown, Respawn also requires it to be positive.
        /// </summary>
        public int CurrentCoinCount { get; set; }

        public int CoinScoreMultipler { get; set; }

        public int GreenCoinCount { get; set; }

        /// <summary>
        /// Cooldown set to 1 after a bomb goes off and counted down at the top of Update.
        /// </summary>
        public float DestroyBombTime { get; set; }
        private Vector2 centerShot;

        private Color drawColor;

        /// <summary>
        /// Horizontal spawn offset per player: -300, -100, 100 or 300. It is applied by ResetShip
        /// unless exactly one player is active.
        /// </summary>
        private int playerOffset;

        /// <summary>
        /// Trail tints with alpha 0.15, 0.1 and 0.05, so the oldest position is the faintest.
        /// </summary>
        private Color previousDrawColor1;
        private Color previousDrawColor2;
        private Color previousDrawColor3;

        private float scoreUpdateTimer;

        private Vector2 centerPosition;

        private bool performRespawn;

        private Texture2D invinsibleShip;

        /// <summary>
        /// In this class it drives the overlay blink in Draw and the ending cue in Update, and it
        /// is counted down only while the ship is alive.
        /// </summary>
        public float InvinsibleTimer { get; set; }

        /// <summary>
        /// Counts frames in the last 3 of invincibility. The cue plays when the count passes 8, so
        /// once every 9 frames, then the count restarts.
        /// </summary>
        private int playSoundCount;

        private int powerShotPlaySoundCount;

        public Color UIColor { get; set; }

        /// <summary>
        /// Counts down only while fire is held on two frames in a row. It is reloaded to
        /// HOLD_DOWN_SHOT_TIME whenever fire is released, so each new hold starts a full interval.
        /// </summary>
        public float HoldDownShotTimer { get; set; }

        public Particles ShipParticles { get; set; }

        public Particles EngineParticles { get; set; }

        public Shots CurrentShots { get; set; }

        public Texture2D LivesIcon { get; set; }

        public Rumble RumbleObject { get; set; }

        /// <summary>
        /// The last three sampled positions, with 1 the newest. They shift together on each
        /// PREVIOUS_POSITION_TIME expiry and are collapsed onto Position by ResetShip so no trail
        /// streaks from the death spot.
        /// </summary>
        public Vector2 PreviousPosition1 { get; set; }
        public Vector2 PreviousPosition2 { get; set; }
        public Vector2 PreviousPosition3 { get; set; }

        /// <summary>
        /// X is 112 + PlayerBorderOffset, so the four 192-wide score boxes sit side by side. For
        /// player two, 128 + 192 - 16 gives 304.
        /// </summary>
        public Rectangle ScoreBorderRectangle { get; set; }

        /// <summary>
        /// 0, 192, 384 or 576 by player index. Every HUD position set in the constructor adds it to
        /// a base X.
        /// </summary>
        public int PlayerBorderOffset { get; set; }

        public Vector2 CoinScoreMultiplerPosition { get; set; }

        public Vector2 XScorePosition { get; set; }

        public Vector2 XCoinPosition { get; set; }

        public Vector2 CoinCountPosition { get; set; }

        public Vector2 CoinCountCoinDownPosition { get; set; }

        public Vector2 MultiplierDrawPosition { get; set; }

        public Vector2 RespawnDrawPosition { get; set; }

        public Vector2 ScoreDrawPosition { get; set; }

        public float NewLifeRespawnTimer { get; set; }

        /// <summary>
        /// Counted down at the top of Update. Nothing in this class sets it.
        /// </summary>
        public float MultiplierIncreasedTimer { get; set; }

        /// <summary>
        /// Recomputed at the start of UpdateMovement from the raw left and right sticks. The
        /// direction helpers read these fields, so they only see current input when called after
        /// that step.
        /// </summary>
        private Vector2 goodLeftThumbstick;

        private Vector2 goodRightThumbstick;

        private Vector2 killedCenterPosition;

        /// <summary>
        /// Four animation frames for this player. All are drawn at the size of the first frame.
        /// </summary>
        private List<Texture2D> NormalTextures = new List<Texture2D>();

        public bool HasFiredThisWave { get; set; }

        private KeyboardState currentKeyboardState;

        private KeyboardState previousKeyboardState;

        /// <summary>
        /// Alive runs the full update. Dead counts down toward respawn or game over. GameOver and
        /// InActive get only the shared timers at the top of Update.
        /// </summary>
        public enum Status
        {
            Alive,
            Dead,
            GameOver,
            InActive
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Loads per-player assets and resets all counters. ResetShip is called before Width is
        /// read from the texture, so the position it sets uses Width 0. Respawn later calls
        /// ResetShip again with the real size.
        /// </summary>
        public Ship(ContentManager content, PlayerIndex initialPlayerIndex)
        {
            HideTrails = false;
            HasShield = false;

            RumbleObject = new Rumble();

            CurrentPlayerIndex = initialPlayerIndex;

            Lives = 3;

            Score = 0;

            // Explosion particles, started by Killed. UpdateParticles advances them only while the
            // ship is not alive.
            ShipParticles = new Particles(100, content, Particle.ParticleType.Orange);

            // Engine trail pool. UpdateEngineParticles activates one idle particle per timer
            // expiry, and nothing is emitted if all 50 are active.
            EngineParticles = new Particles(50, content, Particle.ParticleType.Engine);
            EngineParticles.UseIndividualParticleTimer = true;

            ResetShip(0, new Camera(), GameState.GameMode.Normal);

            PowerShotTimer = 0;

            SlowDownGame = false;

            MaxSpeedGame = false;

            SpeedScoreMultiplier = 1;

            DestroyAllBombs = 0;
            DestroyBombTime = 0;

            blinkTimer = 0;

            Coins = 0;

            SpaceMinesDetroyed = 0;

            // Starting at a full interval delays the first engine particle by one expiry.
            engineTimer = ENGINE_PARTICLE_TIME;

            allowShotTimer = 0;

            PreviousPosition1 = Position;
            PreviousPosition2 = Position;
            PreviousPosition3 = Position;

            previousDrawColor1 = new Color(1f, 1f, 1f, .15f);
            previousDrawColor2 = new Color(1f, 1f, 1f, .1f);
            previousDrawColor3 = new Color(1f, 1f, 1f, .05f);

            scoreUpdateTimer = 0;

            // Seeded with eight zeros to match the padded format that Update produces, so the HUD
            // shows a valid score before the first refresh.
            ScoreDisplayString = new StringBuilder();
            ScoreDisplayString.Append("00000000");

            GreenCoinCount = 0;

            WavesCompleted = 0;

            InvinsibleTimer = 0;

            playSoundCount = 0;

            CollectedSloth = false;

            HasFiredThisWave = false;

            Deaths = 0;

            powerShotPlaySoundCount = 0;

            ReviveShips = false;

            red = content.Load<Texture2D>("Debug\\Red");

            // Each player gets 20 lasers of their own type, a lives icon, a shield texture, a UI
            // colour and a HUD offset. The four cases differ only in those values.
            switch (CurrentPlayerIndex)
            {
                case PlayerIndex.One:
                    CurrentShots = new Shots(content);
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));

                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser1));

                    LivesIcon = content.Load<Texture2D>("UI\\LivesIcon1");
                    shield = content.Load<Texture2D>("Units\\Shield1");

                    UIColor = new Color(1f, 0f, 0f, 1f);

                    PlayerBorderOffset = 0;
                    ScoreBorderRectangle = new Rectangle(128 + PlayerBorderOffset - 16, 78, 192, 88);

                    break;
                case PlayerIndex.Two:
                    CurrentShots = new Shots(content);
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));

                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser2));

                    LivesIcon = content.Load<Texture2D>("UI\\LivesIcon2");
                    shield = content.Load<Texture2D>("Units\\Shield2");

                    UIColor = new Color(0f, 0f, 1f, 1f);

                    PlayerBorderOffset = 192;
                    ScoreBorderRectangle = new Rectangle(128 + PlayerBorderOffset - 16, 78, 192, 88);

                    break;
                case PlayerIndex.Three:
                    CurrentShots = new Shots(content);
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));

                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser3));

                    LivesIcon = content.Load<Texture2D>("UI\\LivesIcon3");

                    shield = content.Load<Texture2D>("Units\\Shield3");

                    UIColor = new Color(0f, 1f, 0f, 1f);

                    PlayerBorderOffset = 384;
                    ScoreBorderRectangle = new Rectangle(128 + PlayerBorderOffset - 16, 78, 192, 88);

                    break;
                case PlayerIndex.Four:
                    CurrentShots = new Shots(content);
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));

                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));
                    CurrentShots.ListOfShots.Add(new Shot(content, ShotType.Laser4));

                    LivesIcon = content.Load<Texture2D>("UI\\LivesIcon4");

                    shield = content.Load<Texture2D>("Units\\Shield4");

                    UIColor = new Color(1f, 1f, 0f, 1f);

                    PlayerBorderOffset = 576;
                    ScoreBorderRectangle = new Rectangle(128 + PlayerBorderOffset - 16, 78, 192, 88);

                    break;
            }

            // Six power shots are appended to the same pool as the lasers. UpdateShooting and
            // FireShot tell the two kinds apart by ShotType.
            CurrentShots.ListOfShots.Add(new Shot(content, ShotType.PowerShot));
            CurrentShots.ListOfShots.Add(new Shot(content, ShotType.PowerShot));
            CurrentShots.ListOfShots.Add(new Shot(content, ShotType.PowerShot));
            CurrentShots.ListOfShots.Add(new Shot(content, ShotType.PowerShot));
            CurrentShots.ListOfShots.Add(new Shot(content, ShotType.PowerShot));
            CurrentShots.ListOfShots.Add(new Shot(content, ShotType.PowerShot));

            // Overrides the Alive status that ResetShip set above.
            CurrentStatus = Status.InActive;
            InvunerableOnRespawnTimer = 0;

            Texture2D ship1Normal1 = null;
            Texture2D ship1Normal2 = null;
            Texture2D ship1Normal3 = null;
            Texture2D ship1Normal4 = null;

            switch (CurrentPlayerIndex)
            {
                case PlayerIndex.One:
                    ship1Normal1 = content.Load<Texture2D>("Units\\Ship1Normal1");
                    ship1Normal2 = content.Load<Texture2D>("Units\\Ship1Normal2");
                    ship1Normal3 = content.Load<Texture2D>("Units\\Ship1Normal3");
                    ship1Normal4 = content.Load<Texture2D>("Units\\Ship1Normal4");
                    break;
                case PlayerIndex.Two:
                    ship1Normal1 = content.Load<Texture2D>("Units\\Ship2Normal1");
                    ship1Normal2 = content.Load<Texture2D>("Units\\Ship2Normal2");
                    ship1Normal3 = content.Load<Texture2D>("Units\\Ship2Normal3");
                    ship1Normal4 = content.Load<Texture2D>("Units\\Ship2Normal4");
                    break;
                case PlayerIndex.Three:
                    ship1Normal1 = content.Load<Texture2D>("Units\\Ship3Normal1");
                    ship1Normal2 = content.Load<Texture2D>("Units\\Ship3Normal2");
                    ship1Normal3 = content.Load<Texture2D>("Units\\Ship3Normal3");
                    ship1Normal4 = content.Load<Texture2D>("Units\\Ship3Normal4");
                    break;
                case PlayerIndex.Four:
                    ship1Normal1 = content.Load<Texture2D>("Units\\Ship4Normal1");
                    ship1Normal2 = content.Load<Texture2D>("Units\\Ship4Normal2");
                    ship1Normal3 = content.Load<Texture2D>("Units\\Ship4Normal3");
                    ship1Normal4 = content.Load<Texture2D>("Units\\Ship4Normal4");
                    break;
            }

            NormalTextures.Add(ship1Normal1);
            NormalTextures.Add(ship1Normal2);
            NormalTextures.Add(ship1Normal3);
            NormalTextures.Add(ship1Normal4);

            normalAnimationTimer = NORMAL_ANIMATION_FRAME_TIME;
            normalAnimationFrame = 0;

            // Width and Height come from the first frame and are used for collision, drawing,
            // clamping and every shot offset.
            Width = ship1Normal1.Width;
            Height = ship1Normal1.Height;

            // HUD anchors relative to the player's score box. For player three, CoinCountPosition
            // is (254 + 384, 122) = (638, 122).
            CoinScoreMultiplerPosition = new Vector2(215 + PlayerBorderOffset, 122);
            XScorePosition = new Vector2(235 + PlayerBorderOffset, 128);
            XCoinPosition = new Vector2(235 + PlayerBorderOffset - 110, 128);
            CoinCountPosition = new Vector2(254 + PlayerBorderOffset, 122);
            CoinCountCoinDownPosition = new Vector2(254 + PlayerBorderOffset - 20, 122);

            MultiplierDrawPosition = new Vector2(138 + PlayerBorderOffset, 160);
            RespawnDrawPosition = new Vector2(198 + PlayerBorderOffset, 180);

            ScoreDrawPosition = new Vector2(128 + PlayerBorderOffset, 88);

            invinsibleShip = content.Load<Texture2D>("Units\\InvinsibleShip");
        }

        #endregion

        /// <summary>
        /// Explosion particles only move while the ship is dead or inactive. Engine particles
        /// always update, so a trail already emitted keeps fading after death.
        /// </summary>
        public void UpdateParticles(Level currentLevel)
        {
            if (CurrentStatus != Status.Alive)
            {
                ShipParticles.Update();
            }

            EngineParticles.Update();
        }

        /// <summary>
        /// Advances only the animation frame and the trail samples. It reads no input and does no
        /// movement, shooting or collision.
        /// </summary>
        public void UpdateAutoPilotShip()
        {
            if (normalAnimationTimer > 0)
            {
                normalAnimationTimer -= Program.ElapsedTime;
            }
            else
            {
                normalAnimationFrame++;
                normalAnimationTimer = NORMAL_ANIMATION_FRAME_TIME;
                if (normalAnimationFrame > NormalTextures.Count() - 1)
                {
                    normalAnimationFrame = 0;
                }
            }

            if (previousPositionTimer > 0)
            {
                previousPositionTimer -= Program.ElapsedTime;
            }
            else
            {
                previousPositionTimer = PREVIOUS_POSITION_TIME;
                PreviousPosition3 = PreviousPosition2;
                PreviousPosition2 = PreviousPosition1;
                PreviousPosition1 = Position;
            }
        }

        /// <summary>
        /// Fires two lasers immediately without counting free shots or checking allowShotTimer. The
        /// spawn offsets are 10 and Width - 21, and maxSpeed is passed as false.
        /// </summary>
        public void AutoFireShot(SoundBank soundBank)
        {
            soundBank.PlayCue("LaserVersion2");

            leftShot = new Vector2(Position.X + 10, Position.Y + 8);
            rightShot = new Vector2(Position.X + Width - 21, Position.Y + 8);

            CurrentShots.FireShot(leftShot, false, PowerShotTimer);
            CurrentShots.FireShot(rightShot, false, PowerShotTimer);
        }

        #region Update

        /// <summary>
        /// Expects one call per frame. The gamepad is read first, then the shared timers tick, then
        /// the status branch runs, and finally the current pad state is stored as previous.
        /// </summary>
        public void Update(Blocks currentBlocks, SoundBank soundBank, Camera currentCamera, bool rumbleEnabled, Items currentItems, int activePlayers, 
            Level currentLevel, GameState.GameMode currentGameMode, Awardments currentAwardments)
        {
            CurrentGamePadState = GamePad.GetState(CurrentPlayerIndex);

            #region Get Timers

            // These three timers tick whatever the status, so the bomb and shot cooldowns keep
            // running while the ship is dead.
            if (DestroyBombTime > 0)
            {
                DestroyBombTime -= Program.ElapsedTime;
            }

            if (allowShotTimer > 0)
            {
                allowShotTimer -= Program.ElapsedTime;
            }

            if (MultiplierIncreasedTimer > 0)
            {
                MultiplierIncreasedTimer -= Program.ElapsedTime;
            }

            #endregion

            switch (CurrentStatus)
            {
                case Status.Alive:
                    #region Alive

                    #region Update Timers

                    // With more than 3 left, the blink timer runs at normal speed. In the last 3,
                    // it runs three times faster and the ending cue repeats, warning that
                    // invincibility is running out. A blink timer at zero or below reloads to 0.4
                    // on that frame.
                    if (InvinsibleTimer > 0)
                    {
                        if (invinsibleBlinkTimer > 0)
                        {
                            if (InvinsibleTimer > 3)
                            {
                                invinsibleBlinkTimer -= Program.ElapsedTime;
                            }
                            else
                            {
                                playSoundCount++;
                                if (playSoundCount > 8)
                                {
                                    soundBank.PlayCue("InvinsibleEnding");
                                    playSoundCount = 0;
                                }
                                invinsibleBlinkTimer -= (Program.ElapsedTime * 3);
                            }
                        }
                        else
                        {
                            invinsibleBlinkTimer = .4f;
                        }

                        InvinsibleTimer -= Program.ElapsedTime;
                    }

                    if (Program.LevelSpeed > HighSpeedReached)
                    {
                        HighSpeedReached = Program.LevelSpeed;
                    }

                    // The blink timer reloads to 0.3 on the frame after it reaches zero or below,
                    // and it keeps cycling only while invulnerability remains.
                    if (InvunerableOnRespawnTimer > 0)
                    {
                        if (blinkTimer > 0)
                        {
                            blinkTimer -= Program.ElapsedTime;
                        }
                        else
                        {
                            blinkTimer = .3f;
                        }

                        InvunerableOnRespawnTimer -= Program.ElapsedTime;
                    }

                    // The power shot ends when the timer crosses zero. In its last 3 it plays the
                    // same ending cue every 9 frames through a separate counter.
                    if (PowerShotTimer > 0)
                    {
                        PowerShotTimer -= Program.ElapsedTime;

                        if (PowerShotTimer < 3)
                        {
                            powerShotPlaySoundCount++;
                            if (powerShotPlaySoundCount > 8)
                            {
                                soundBank.PlayCue("InvinsibleEnding");
                                powerShotPlaySoundCount = 0;
                            }
                        }
                    }

                    if (boostRightTImer > 0)
                    {
                        boostRightTImer -= Program.ElapsedTime;
                    }

                    if (boostLeftTimer > 0)
                    {
                        boostLeftTimer -= Program.ElapsedTime;
                    }

                    // Runs here as well as in UpdateAutoPilotShip, so the trail follows the ship
                    // in both modes.
                    if (previousPositionTimer > 0)
                    {
                        previousPositionTimer -= Program.ElapsedTime;
                    }
                    else
                    {
                        previousPositionTimer = PREVIOUS_POSITION_TIME;
                        PreviousPosition3 = PreviousPosition2;
                        PreviousPosition2 = PreviousPosition1;
                        PreviousPosition1 = Position;
                    }

                    if (scoreUpdateTimer > 0)
                    {
                        scoreUpdateTimer -= Program.ElapsedTime;
                    }
                    else
                    {
                        // For example, Score 1234.6 rounds to 1235 and is padded to 00001235. A
                        // score above 99,999,999 produces more than eight digits because nothing
                        // trims it. Convert.ToInt32 throws OverflowException once the float is
                        // outside the int range.
                        scoreUpdateTimer = SCORE_UPDATE_TIME;
                        ScoreDisplayString.Length = 0;												// reset stringbuilder each tick
                        ScoreDisplayString.Append(Convert.ToInt32(Score).ToString());				// add score to existing string
                        while (ScoreDisplayString.Length < 8)					// always display 8 digits in blank case, add 0s
                        {
                            ScoreDisplayString.Insert(0, "0");
                        }
                    }

                    #endregion

                    UpdateEngineParticles();

                    #region Animate the ship

                    // Four frames at 0.1 each give a cycle of roughly 0.4. The frame advances on
                    // the update after the timer reaches zero, so each frame lasts slightly more
                    // than 0.1.
                    if (normalAnimationTimer > 0)
                    {
                        normalAnimationTimer -= Program.ElapsedTime;
                    }
                    else
                    {
                        normalAnimationFrame++;
                        normalAnimationTimer = NORMAL_ANIMATION_FRAME_TIME;
                        if (normalAnimationFrame > NormalTextures.Count() - 1)
                        {
                            normalAnimationFrame = 0;
                        }
                    }

                    #endregion

                    if (Lives > 0 && ButtonYPressed())
                    {
                        ReviveShips = true;
                    }

                    #region Movement Code

                    // Movement runs before shooting and collision, so shots spawn from and hits
                    // are tested against this frame's position.
                    UpdateMovement(soundBank, currentCamera);

                    UpdateShooting(soundBank, currentLevel);

                    #endregion

                    #region Collissions

                    CheckForItemCollissions(currentItems, soundBank, currentCamera, currentGameMode);

                    #region Destroy All Bombs

                    // The bomb runs before the block collision test, so blocks it destroys this
                    // frame can no longer hit the ship.
                    FireDestroyAllBomb(currentBlocks, soundBank, currentCamera);

                    #endregion

                    #region Block Collissions

                    // The current animation frame's texture goes to the block check with the
                    // collision box. During respawn or shield invulnerability the check is skipped
                    // entirely, so no hit is possible.
                    if (InvunerableOnRespawnTimer <= 0 &&
                        currentBlocks.CheckCollission(CollissionRectangle, NormalTextures[normalAnimationFrame], soundBank, this, currentCamera, currentAwardments))
                    {
                        // A shield hit costs the shield but not a life. It grants a full
                        // invulnerability period so the same block cannot kill the ship on the
                        // next frame.
                        if (HasShield)
                        {
                            soundBank.PlayCue("ShieldDown");
                            HasShield = false;
                            RumbleObject.Rumble_Killed(CurrentPlayerIndex);
                            InvunerableOnRespawnTimer = INVUNERABLE_TIME;
                        }
                        else
                        {
                            // Each CoinDown death costs 50 times the death count. The first death
                            // costs 50, the second 100 and the third 150. If CurrentCoinCount
                            // would go negative, it and Coins are both zeroed.
                            if (currentGameMode == GameState.GameMode.CoinDown)
                            {
                                Deaths++;
                                CurrentCoinCount -= (50 * Deaths);
                                Coins -= (50 * Deaths);
                                if (CurrentCoinCount < 0)
                                {
                                    CurrentCoinCount = 0;
                                    Coins = 0;
                                }
                            }

                            Killed(soundBank);
                        }
                    }

                    // Runs after the collision block, so a ship killed this frame still earns this
                    // frame's distance score.
                    Score += Program.ElapsedTime * SCORE_ACCELERATOR * Program.LevelSpeed * SpeedScoreMultiplier;

                    #endregion

                    #endregion

                    #endregion

                    break;
                case Status.Dead:
                    #region Dead

                    if (RespawnTimer > 0)
                    {
                        RespawnTimer -= Program.ElapsedTime;
                    }
                    else
                    {
                        // Checked every frame once RespawnTimer has run out. Outside CoinDown the
                        // game ends on lives, and in CoinDown it ends on Coins.
                        if ((Lives <= 0 && currentGameMode != GameState.GameMode.CoinDown) || (Coins <= 0 && currentGameMode == GameState.GameMode.CoinDown))
                        {
                            CurrentStatus = Status.GameOver;
                        }
                        else
                        {
                            if (NewLifeRespawnTimer > 0)
                            {
                                NewLifeRespawnTimer -= Program.ElapsedTime;
                            }
                            else if (Lives > 0)
                            {
                                Respawn(soundBank, currentLevel, currentCamera, performRespawn, activePlayers, currentGameMode);
                            }
                        }
                    }

                    break;
                    #endregion
                case Status.GameOver:
                    break;
            }

            // Must be the last step. Every press test in the next Update compares against this
            // value.
            previousGamePadState = CurrentGamePadState;
        }

        /// <summary>
        /// Lives are not touched here; Respawn takes the life. The explosion centre uses integer
        /// halves of Width and Height, so a 63-wide ship centres at X + 31.
        /// </summary>
        public void Killed(SoundBank soundBank)
        {
            soundBank.PlayCue("ShipExplossion");
            CurrentStatus = Status.Dead;
            RespawnTimer = RESPAWN_TIME;
            NewLifeRespawnTimer = NEW_LIFE_RESPAWN_TIME;

            powerShotPlaySoundCount = 0;
            PowerShotTimer = 0;
            killedCenterPosition = new Vector2(Position.X + (Width / 2), Position.Y + (Height / 2));

            ShipParticles.StartExplosion(killedCenterPosition);
            RumbleObject.Rumble_Killed(CurrentPlayerIndex);
        }

        /// <summary>
        /// Finds the first inactive particle and places it 16 in from the left edge plus its own
        /// random spread, at the ship's bottom edge. The break stops after one, and nothing happens
        /// if every particle is active.
        /// </summary>
        public void UpdateEngineParticles()
        {
            if (engineTimer > 0)
            {
                engineTimer -= Program.ElapsedTime;
            }
            else
            {
                engineTimer = ENGINE_PARTICLE_TIME;
                for (int i = 0; i < EngineParticles.ListOfParticles.Count; i++)
                {
                    if (!EngineParticles.ListOfParticles[i].Active)
                    {
                        EngineParticles.ListOfParticles[i].Position = new Vector2(Position.X + 16 + EngineParticles.ListOfParticles[i].RandomSpreadDistance, Position.Y + Height);
                        EngineParticles.ListOfParticles[i].ParticleTimer = EngineParticles.ListOfParticles[i].ParticleTimerStartValue;
                        EngineParticles.ListOfParticles[i].Active = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Needs the ship not to be InActive, plus a positive Lives outside CoinDown or a positive
        /// CurrentCoinCount in CoinDown. A life is taken only outside CoinDown. After ResetShip,
        /// any active block in the current wave that overlaps the new unshielded collision box is
        /// destroyed and its points are added.
        /// </summary>
        public void Respawn(SoundBank soundBank, Level currentLevel, Camera currentCamera, bool performRespawn, int currentActivePlayers, GameState.GameMode currentGameMode)
        {
            if ((Lives > 0 && CurrentStatus != Status.InActive && currentGameMode != GameState.GameMode.CoinDown) ||
                (CurrentCoinCount > 0 && CurrentStatus != Status.InActive && currentGameMode == GameState.GameMode.CoinDown))
            {
                soundBank.PlayCue("Respawn");

                if (currentGameMode != GameState.GameMode.CoinDown)
                {
                    Lives--;
                }

                ResetShip(currentActivePlayers, currentCamera, currentGameMode);

                performRespawn = true;

                // The scan starts at LastInactiveBlock and stops at the first block more than 872
                // above the camera. Skipping the rest assumes later blocks in the list lie further
                // up.
                for (int i = currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.LastInactiveBlock; i < currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks.Count; i++)
                {
                    if (currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Position.Y < currentCamera.Position.Y - 360 - 512)
                    {
                        break;
                    }

                    if (currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].CurrentBlockStatus == Block.BlockStatus.Active)
                    {
                        // Each block is tested with its circle or its rectangle, whichever it
                        // uses, against the ship's box. Either way the explosion starts at the
                        // block's centre.
                        if (currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].UseCircle && currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].CollissionCircle.Intersects(CollissionRectangle))
                        {
                            currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Destroyed(soundBank);
                            Score += currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Points;
                            centerPosition = new Vector2(currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Position.X + (currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Width / 2),
                                currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Position.Y + (currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Height / 2));
                            currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].CurrentParticles.StartExplosion(centerPosition);
                        }
                        else if (!currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].UseCircle && currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].CollissionRectangle.Intersects(CollissionRectangle))
                        {
                            currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Destroyed(soundBank);
                            Score += currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Points;
                            centerPosition = new Vector2(currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Position.X + (currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Width / 2),
                                currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Position.Y + (currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].Height / 2));
                            currentLevel.Waves[currentLevel.CurrentWave].CurrentBlocks.ListOfBlocks[i].CurrentParticles.StartExplosion(centerPosition);
                        }
                    }
                }
            }
            else if (currentGameMode == GameState.GameMode.CoinDown && CurrentStatus == Status.Dead && CurrentCoinCount <= 0)
            {
                CurrentStatus = Status.GameOver;
            }
        }

        /// <summary>
        /// B fires only on a new press. The left trigger fires while held above 0.25 in two frames
        /// in a row, and DestroyBombTime, set when a bomb goes off, limits it to once per second.
        /// Only blocks below a line 1160 px above the camera are hit.
        /// </summary>
        private void FireDestroyAllBomb(Blocks currentBlocks, SoundBank soundBank, Camera currentCamera)
        {
            if (DestroyBombTime <= 0 && (ButtonBPressed() || (CurrentGamePadState.Triggers.Left > .25f && previousGamePadState.Triggers.Left > .25f)))
            {
                // With no bombs left, DestroyBombTime is not set, so the refusal cue can play
                // again on the next qualifying frame.
                if (DestroyAllBombs <= 0)
                {
                    soundBank.PlayCue("NoBombs");
                }
                else
                {
                    DestroyAllBombs -= 1;
                    DestroyBombTime = 1;
                    soundBank.PlayCue("DestroyAllExplossion");

                    // Unlike the respawn scan, this loop visits the whole list and hits every
                    // active block below the 1160 line.
                    for (int i = 0; i < currentBlocks.ListOfBlocks.Count(); i++)
                    {
                        if (currentBlocks.ListOfBlocks[i].CurrentBlockStatus == Block.BlockStatus.Active && currentBlocks.ListOfBlocks[i].Position.Y > currentCamera.Position.Y - MOVEMENT_SPEED - 360)
                        {
                            currentBlocks.ListOfBlocks[i].Destroyed(soundBank, false);
                            Score += currentBlocks.ListOfBlocks[i].Points;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shots are updated separately from Update, so the caller decides when shot movement and
        /// hits run relative to the ship.
        /// </summary>
        public void UpdateShots(Camera currentCamera, Blocks currentBlocks, SoundBank soundBank, Awardments currentAwardments, float levelSize)
        {
            CurrentShots.Update(currentCamera, currentBlocks, this, soundBank, currentAwardments, levelSize);
        }

        /// <summary>
        /// Stick values are mapped, and then each direction helper both sets a Speed axis and
        /// reports a press. Position moves immediately after each helper returns true.
        /// </summary>
        private void UpdateMovement(SoundBank soundBank, Camera currentCamera)
        {
            goodLeftThumbstick = Utilities.CircleToSquare(CurrentGamePadState.ThumbSticks.Left, 3);
            goodRightThumbstick = Utilities.CircleToSquare(CurrentGamePadState.ThumbSticks.Right, 3);

            #region Move the ship

            // Left and right can both fire in one frame when the two sticks disagree. With the
            // left stick at X -0.5 and the right stick at X 0.8, the ship first moves left at 0.5
            // and then right at 0.8, a net 0.3 * 800 * ElapsedTime to the right.
            if (LeftPressed())
            {
                Position = new Vector2(Position.X + (MOVEMENT_SPEED * Speed.X * Program.ElapsedTime * -1), Position.Y);
            }

            if (RightPressed())
            {
                Position = new Vector2(Position.X + (MOVEMENT_SPEED * Speed.X * Program.ElapsedTime), Position.Y);
            }

            // Stick Y is positive when pushed up, while screen Y grows downward, so Up subtracts
            // from Position.Y.
            if (UpPressed())
            {
                Position = new Vector2(Position.X, Position.Y + (MOVEMENT_SPEED * Speed.Y * Program.ElapsedTime * -1));
            }

            if (DownPressed())
            {
                Position = new Vector2(Position.X, Position.Y + (MOVEMENT_SPEED * Speed.Y * Program.ElapsedTime));
            }

            #endregion

            #region Dodge Boost

            // A dodge needs a new shoulder press and no dodge already running, so left and right
            // dodges never overlap. The boost is applied on the same frame it starts.
            if (boostLeftTimer <= 0 && boostRightTImer <= 0 && CurrentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed && previousGamePadState.Buttons.LeftShoulder != ButtonState.Pressed)
            {
                soundBank.PlayCue("Dodge");
                boostLeftTimer = BOOST_TIME;
            }

            if (boostLeftTimer <= 0 && boostRightTImer <= 0 && CurrentGamePadState.Buttons.RightShoulder == ButtonState.Pressed && previousGamePadState.Buttons.RightShoulder != ButtonState.Pressed)
            {
                soundBank.PlayCue("Dodge");
                boostRightTImer = BOOST_TIME;
            }

            if (boostLeftTimer > 0)
            {
                Position = new Vector2(Position.X - (BOOST_SPEED * Program.ElapsedTime), Position.Y);
            }

            if (boostRightTImer > 0)
            {
                Position = new Vector2(Position.X + (BOOST_SPEED * Program.ElapsedTime), Position.Y);
            }

            #endregion

            // Moves the ship up by the level speed every frame, whatever the input.
            Position = new Vector2(Position.X, Position.Y - Program.ElapsedTime * Program.LevelSpeed);

            #region Check against screen boundries

            // X is clamped to the range 128 to 1152 - Width. Y is clamped between 300 above and
            // 250 below the camera's Y.
            if (Position.X > RIGHT_SAFE_ZONE - Width)
            {
                Position = new Vector2(RIGHT_SAFE_ZONE - Width, Position.Y);
            }

            if (Position.X < LEFT_SAFE_ZONE)
            {
                Position = new Vector2(LEFT_SAFE_ZONE, Position.Y);
            }

            if (Position.Y < currentCamera.Position.Y - 300)
            {
                Position = new Vector2(Position.X, currentCamera.Position.Y - 300);
            }

            if (Position.Y > currentCamera.Position.Y + 250)
            {
                Position = new Vector2(Position.X, currentCamera.Position.Y + 250);
            }

            #endregion
        }

        /// <summary>
        /// Counts free shots first. A volley then needs more than one free shot, the shot cooldown
        /// at zero or below, and either a fresh press or the held-fire interval elapsing.
        /// </summary>
        private void UpdateShooting(SoundBank soundBank, Level currentLevel)
        {
            shotsToFire = 0;

            // During a power shot only PowerShot entries count, and otherwise only lasers do. The
            // single power shot also waits until two power shots are free.
            for (int i = 0; i < CurrentShots.ListOfShots.Count(); i++)
            {
                if (PowerShotTimer > 0)
                {
                    if (CurrentShots.ListOfShots[i].CurrentShotStatus == ShotStatus.InActive && CurrentShots.ListOfShots[i].CurrentShotType == ShotType.PowerShot)
                    {
                        shotsToFire++;
                    }
                }
                else
                {
                    if (CurrentShots.ListOfShots[i].CurrentShotStatus == ShotStatus.InActive && CurrentShots.ListOfShots[i].CurrentShotType != ShotType.PowerShot)
                    {
                        shotsToFire++;
                    }
                }

                if (shotsToFire > 1)
                {
                    break;
                }
            }

            fireShot = false;

            // && binds tighter than ||, so this means A held on both frames, or the trigger above
            // 0.25 on both frames. A fresh press fires through the edge test below, and holding
            // then fires once per 0.15.
            if (CurrentGamePadState.Buttons.A == ButtonState.Pressed && previousGamePadState.Buttons.A == ButtonState.Pressed ||
                CurrentGamePadState.Triggers.Right > .25 && previousGamePadState.Triggers.Right > .25)
            {
                HoldDownShotTimer -= Program.ElapsedTime;
                if (HoldDownShotTimer <= 0)
                {
                    HoldDownShotTimer = HOLD_DOWN_SHOT_TIME;
                    fireShot = true;
                }
            }
            else
            {
                HoldDownShotTimer = HOLD_DOWN_SHOT_TIME;
            }

            if (allowShotTimer <= 0 && shotsToFire > 1 && (fireShot || (CurrentGamePadState.Buttons.A == ButtonState.Pressed && previousGamePadState.Buttons.A != ButtonState.Pressed ||
                CurrentGamePadState.Triggers.Right > .25 && previousGamePadState.Triggers.Right <= .25)))
            {
                maxSpeed = false;

                allowShotTimer = ALLOW_SHOT_TIME;

                HasFiredThisWave = true;

                // maxSpeed is compared with the level's MaxYSpeed at the moment of firing, not
                // once per frame.
                if (Program.LevelSpeed >= currentLevel.MaxYSpeed)
                {
                    maxSpeed = true;
                }

                if (PowerShotTimer > 0)
                {
                    soundBank.PlayCue("PowerShot");
                    // The centre shot starts 20 left of the ship's horizontal middle. The lasers
                    // start 9 from the left edge and 20 from the right edge.
                    centerShot = new Vector2(Position.X + (Width / 2) - 20, Position.Y + 8);
                    CurrentShots.FireShot(centerShot, maxSpeed, PowerShotTimer);
                }
                else
                {
                    soundBank.PlayCue("LaserVersion2");

                    leftShot = new Vector2(Position.X + 9, Position.Y + 8);
                    rightShot = new Vector2(Position.X + Width - 20, Position.Y + 8);

                    CurrentShots.FireShot(leftShot, maxSpeed, PowerShotTimer);
                    CurrentShots.FireShot(rightShot, maxSpeed, PowerShotTimer);
                }
            }
        }

        /// <summary>
        /// Scans from LastInactiveItem and stops at the first item more than 872 above the camera.
        /// Yellow and red coins also add to Coins here, in addition to whatever Collected does.
        /// </summary>
        private void CheckForItemCollissions(Items currentItems, SoundBank soundBank, Camera currentCamera, GameState.GameMode currentGameMode)
        {
            for (int i = currentItems.LastInactiveItem; i < currentItems.ListOfItems.Count(); i++)
            {
                if (currentItems.ListOfItems[i].Position.Y < currentCamera.Position.Y - 360 - 512)
                {
                    break;
                }

                if (currentItems.ListOfItems[i].Active && currentItems.ListOfItems[i].CollissionRectangle.Intersects(CollissionRectangle))
                {
                    currentItems.ListOfItems[i].Collected(this, soundBank, currentGameMode);
                    if (currentItems.ListOfItems[i].CurrentItemType == ItemType.YellowCoin ||
                        currentItems.ListOfItems[i].CurrentItemType == ItemType.RedCoin)
                    {
                        Coins++;
                    }
                }

                // Items more than 360 below the camera move the scan start forward. For each such
                // item the index overwrites the last one, so the start ends at the last passed
                // item found.
                if (currentItems.ListOfItems[i].Position.Y > currentCamera.Position.Y + 360)
                {
                    currentItems.LastInactiveItem = i;
                }
            }
        }

        #endregion

        #region Draw

        /// <summary>
        /// Shots and engine particles are drawn whatever the status, so they stay visible after
        /// death. The ship itself is drawn only while alive.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Level currentLevel)
        {
            CurrentShots.Draw(spriteBatch);

            EngineParticles.Draw(spriteBatch);

            switch (CurrentStatus)
            {
                case Status.Alive:
                    // The alpha alternates between 0.25 and 0.75 with blinkTimer during
                    // invulnerability. Otherwise the ship is drawn opaque white.
                    if (InvunerableOnRespawnTimer > 0)
                    {
                        if (blinkTimer > .15f)
                        {
                            drawColor = new Color(1f, 1f, 1f, .25f);
                        }
                        else
                        {
                            drawColor = new Color(1f, 1f, 1f, .75f);
                        }
                    }
                    else
                    {
                        drawColor = Color.White;
                    }

                    // The trail is drawn from oldest to newest and the ship last, so fresher
                    // images cover older ones. Every image uses the current animation frame.
                    spriteBatch.Draw(NormalTextures[normalAnimationFrame], new Rectangle(Convert.ToInt32(PreviousPosition3.X), Convert.ToInt32(PreviousPosition3.Y), Width, Height), previousDrawColor3);
                    spriteBatch.Draw(NormalTextures[normalAnimationFrame], new Rectangle(Convert.ToInt32(PreviousPosition2.X), Convert.ToInt32(PreviousPosition2.Y), Width, Height), previousDrawColor2);
                    spriteBatch.Draw(NormalTextures[normalAnimationFrame], new Rectangle(Convert.ToInt32(PreviousPosition1.X), Convert.ToInt32(PreviousPosition1.Y), Width, Height), previousDrawColor1);

                    spriteBatch.Draw(NormalTextures[normalAnimationFrame], new Rectangle(Convert.ToInt32(Position.X), Convert.ToInt32(Position.Y), Width, Height), drawColor);

                    // The overlay is drawn at the ship's size on top of the ship. It shows only
                    // while the blink timer is above 0.1.
                    if (InvinsibleTimer > 0 && invinsibleBlinkTimer > .1f)
                    {
                        spriteBatch.Draw(invinsibleShip, new Rectangle(Convert.ToInt32(Position.X), Convert.ToInt32(Position.Y), Width, Height), Color.White);
                    }

                    #region Shield

                    if (HasShield)
                    {
                        spriteBatch.Draw(shield, new Rectangle(Convert.ToInt32(ShieldPosition.X), Convert.ToInt32(ShieldPosition.Y), 96, 96), Color.White);
                    }

                    #endregion

                    break;
            }
        }

        #endregion

        /// <summary>
        /// Puts the ship back to a fresh alive state. Exactly one active player centres it at 640 -
        /// Width. Counts of 0, 2, 3 and 4 add playerOffset, and any other count leaves Position
        /// unchanged. Y is camera + 250, the lowest point UpdateMovement allows.
        /// </summary>
        public void ResetShip(int activePlayers, Camera currentCamera, GameState.GameMode currentGameMode)
        {
            playerOffset = 0;

            CoinScoreMultipler = 1;

            playSoundCount = 0;
            powerShotPlaySoundCount = 0;

            // In CoinDown the coin count carries across lives, so only other modes clear it.
            if (currentGameMode != GameState.GameMode.CoinDown)
            {
                CurrentCoinCount = 0;
            }

            NewLifeRespawnTimer = 0;

            switch (CurrentPlayerIndex)
            {
                case PlayerIndex.One:
                    playerOffset = -300;
                    break;
                case PlayerIndex.Two:
                    playerOffset = -100;
                    break;
                case PlayerIndex.Three:
                    playerOffset = 100;
                    break;
                case PlayerIndex.Four:
                    playerOffset = 300;
                    break;
            }

            switch (activePlayers)
            {
                case 0:
                    // For player two with a 64-wide ship, X is 640 - 64 - 100 = 476.
                    Position = new Vector2(640 - Width + playerOffset, currentCamera.Position.Y + (500 / 2));
                    break;
                case 1:
                    Position = new Vector2(640 - Width, currentCamera.Position.Y + (500 / 2));
                    break;
                case 2:
                    Position = new Vector2(640 - Width + playerOffset, currentCamera.Position.Y + (500 / 2));
                    break;
                case 3:
                    Position = new Vector2(640 - Width + playerOffset, currentCamera.Position.Y + (500 / 2));
                    break;
                case 4:
                    Position = new Vector2(640 - Width + playerOffset, currentCamera.Position.Y + (500 / 2));
                    break;
            }

            RespawnTimer = 0;

            CurrentStatus = Status.Alive;

            InvunerableOnRespawnTimer = INVUNERABLE_TIME;

            HoldDownShotTimer = HOLD_DOWN_SHOT_TIME;

            PowerShotTimer = 0;

            HasShield = false;

            // All three trail positions snap to the spawn point so the trail does not streak from
            // where the ship died.
            PreviousPosition1 = Position;
            PreviousPosition2 = Position;
            PreviousPosition3 = Position;
        }

        /// <summary>
        /// Makes the previous and current states equal, so a button already held at this moment
        /// does not count as a new press on the next Update.
        /// </summary>
        public void SetGamePadStates()
        {
            CurrentGamePadState = GamePad.GetState(CurrentPlayerIndex);
            previousGamePadState = CurrentGamePadState;
        }

        #region ButtonPresses

        /// <summary>
        /// The direction helpers use the same priority: left stick, then D-pad, then right stick,
        /// each with a 0.25 deadzone. A D-pad press gives full speed 1. Stick values are stored as
        /// positive magnitudes.
        /// </summary>
        private bool LeftPressed()
        {
            if (goodLeftThumbstick.X < -0.25)
            {
                Speed = new Vector2(goodLeftThumbstick.X * -1, Speed.Y);
                return true;
            }

            if (CurrentGamePadState.DPad.Left == ButtonState.Pressed)
            {
                Speed = new Vector2(1, Speed.Y);
                return true;
            }

            if (goodRightThumbstick.X < -0.25)
            {
                Speed = new Vector2(goodRightThumbstick.X * -1, Speed.Y);
                return true;
            }

            return false;
        }

        private bool RightPressed()
        {
            if (goodLeftThumbstick.X > 0.25)
            {
                Speed = new Vector2(goodLeftThumbstick.X, Speed.Y);
                return true;
            }

            if (CurrentGamePadState.DPad.Right == ButtonState.Pressed)
            {
                Speed = new Vector2(1, Speed.Y);
                return true;
            }

            if (goodRightThumbstick.X > 0.25)
            {
                Speed = new Vector2(goodRightThumbstick.X, Speed.Y);
                return true;
            }

            return false;
        }

        private bool UpPressed()
        {
            if (goodLeftThumbstick.Y > 0.25)
            {
                Speed = new Vector2(Speed.X, goodLeftThumbstick.Y);
                return true;
            }

            if (CurrentGamePadState.DPad.Up == ButtonState.Pressed)
            {
                Speed = new Vector2(Speed.X, 1);
                return true;
            }

            if (goodRightThumbstick.Y > 0.25)
            {
                Speed = new Vector2(Speed.X, goodRightThumbstick.Y);
                return true;
            }

            return false;
        }

        private bool DownPressed()
        {
            if (goodLeftThumbstick.Y < -0.25)
            {
                Speed = new Vector2(Speed.X, goodLeftThumbstick.Y * -1);
                return true;
            }

            if (CurrentGamePadState.DPad.Down == ButtonState.Pressed)
            {
                Speed = new Vector2(Speed.X, 1);
                return true;
            }

            if (goodRightThumbstick.Y < -0.25)
            {
                Speed = new Vector2(Speed.X, goodRightThumbstick.Y * -1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only on the frame B goes down, so holding B does not fire again.
        /// </summary>
        private bool ButtonBPressed()
        {
            if (CurrentGamePadState.Buttons.B == ButtonState.Pressed && previousGamePadState.Buttons.B != ButtonState.Pressed)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Detects a new Y press the same way as ButtonBPressed.
        /// </summary>
        private bool ButtonYPressed()
        {
            if (CurrentGamePadState.Buttons.Y == ButtonState.Pressed && previousGamePadState.Buttons.Y != ButtonState.Pressed)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
