/*
 * Sets up the game: the constructor sets a 1280x720 windowed back buffer, resets timers and flags,
 * sets presence for signed-in gamers and registers the high-score storage with its eight game
 * types. XNA then calls Initialize, which adds gamer services, builds the XACT audio objects and
 * the menu, and calls base.Initialize. That in turn calls LoadContent, which creates the sprite
 * batch, game state and music, loads the loading-screen frames, debug textures and menu font, and
 * picks one random loading-screen tip. The many fields declared here are the state shared by the
 * rest of the partial class.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace HyperShip
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Timing and scroll constants used across the class; the constructor seeds
        /// pressStartColorTimer, loadScreenTimer and introShotTimer from them, and
        /// maybeAutoSaveTimer from both its initializer and the constructor.
        /// </summary>
        private const float ELNORIA_INTRO_TIME = 7;
        private const float INTRO_TIME = 16;
        private const float PRESS_START_COLOR_TIMER = 0.1F;
        private const float MAX_SPEED_INCREASE = 10;
        private const float END_MESSAGE_TIME = 7;
        private const float FILE_SAVE_INITIAL_TIME = 2.5F;
        private const float LOAD_SCREEN_FRAME_TIME = 0.25F;
        private const float UPSELL_TIME = 7.5F;
        private const float INTRO_SHOT_TIME = 0.3F;
        private const float ERROR_DISPLAY_TIME = 3;
        private const float COIN_DOWN_TIME = 0.31F;
        private const int AWARDMENT_SCROLL_AMOUNT = 5;
        private const float MENU_SCROLL_TIME = 0.35f;
        private const float MAYBE_AUTOSAVE_TIME = 30;
        private const float AUDIO_TIME = 2f;

        /// <summary>
        /// Created in the constructor, because XNA needs the GraphicsDeviceManager to exist before
        /// Initialize so it can create the device; spriteBatch waits for LoadContent, when
        /// GraphicsDevice is available.
        /// </summary>
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Built in Initialize in this order: the wave and sound banks take the audio engine as
        /// their first argument, so the engine must exist first.
        /// </summary>
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;

        private Stars currentStars;
        private Camera currentCamera;
        private Level currentLevel;
        private Blocks introBlocks;

        private Awardments currentAwardments;

        /// <summary>
        /// Of these textures, only loading1 to loading4, red, darkRed and safeZone are loaded in
        /// LoadContent here.
        /// </summary>
        private Texture2D red;
        private Texture2D darkRed;
        private Texture2D safeZone;
        private Texture2D leftBorder;
        private Texture2D rightBorder;
        private Texture2D elnoRiaLogo;
        private Texture2D elnoRiaBackground;
        private Texture2D title;
        private Texture2D join;
        private Texture2D black;
        private Texture2D gameOver;
        private Texture2D credits1;
        private Texture2D credits2;
        private Texture2D help1;
        private Texture2D help2;
        private Texture2D help3;
        private Texture2D help4;
        private Texture2D awardments;
        private Texture2D options;
        private Texture2D toggleOn;
        private Texture2D toggleOff;
        private Texture2D arrowLeft;
        private Texture2D arrowRight;
        private Texture2D endMessage;
        private Texture2D trialEndMessage;
        private Texture2D exitConfirmation;
        private Texture2D quitConfirmation;
        private Texture2D highScores;
        private Texture2D buyNow;
        private Texture2D moreGames;
        private Texture2D pause;
        private Texture2D intro1;
        private Texture2D intro2;
        private Texture2D intro3;
        private Texture2D intro4;
        private Texture2D speedBorder1;
        private Texture2D speedBorder2;
        private Texture2D speedBorder3;
        private Texture2D loading1;
        private Texture2D loading2;
        private Texture2D loading3;
        private Texture2D loading4;
        private Texture2D max;
        private Texture2D otherGames;
        private Texture2D abductionAction;
        private Texture2D nasty;
        private Texture2D nastier;
        private Texture2D menuHighlight;
        private Texture2D menuHighlightLong;
        private Texture2D menu;
        private Texture2D inactiveShip;
        private Texture2D speedMeter1;
        private Texture2D speedMeter2;
        private Texture2D speedMeter3;
        private Texture2D gameMode;
        private Texture2D lockImage;
        private Texture2D rightShoulder;
        private Texture2D leftShoulder;
        private Texture2D restart;

        private Color pressStartColor;
        /// <summary>
        /// Both scales start at 1 and both matching direction flags start true.
        /// </summary>
        private float maxImageScale = 1;
        private float ohNoScale = 1;
        private bool maxImageScaleUp = true;
        private bool ohNoScaleUp = true;
        private float pressStartColorTimer;
        private float endMessageTimer;
        private PlayerIndex lastPlayerIndex;

        private SpriteFont scoreSpriteFont;
        private SpriteFont menuSpriteFont;
        private SpriteFont speedSpriteFont;
        private SpriteFont hugeSpriteFont;

        private Blocks currentBlocks;
        private GameState currentGameState;
        private Menu currentMenu;
        private Ships currentShips;
        private Editor currentEditor;
        private Music currentMusic;

        private float loadScreenTimer;
        private float LiveRequiredTimer;
        private float upsellTimer;
        private float introShotTimer;
        private float controllerDisconnectedTimer;
        private int introShotCount;
        private int loadScreenFrame;
        private int maxWaves;
        private int currentOtherGame;

        private Ship introShip;
        private Item menuCoin;
        private Item gameModeCoin;
        private Item gameOverCoin;
        private Vector2 menuHighlightPosition;
        private Vector2 gameModeHighlightPosition;
        private bool playtFirstBullet;
        private bool playSecondBullet;
        private bool playThirdBullet;
        private bool playFourthBullet;
        private Color speedColor;
        private int speedPosition;
        private Rectangle AButtonSmallSource;
        /// <summary>
        /// These lists are created at declaration, so they are never null, even before LoadContent
        /// runs.
        /// </summary>
        private List<Game1.Text> events = new List<Game1.Text>();
        private List<Game1.Text> texts = new List<Game1.Text>();
        private List<Game1.Text> hiscoreText = new List<Game1.Text>();
        private bool shipAlive;
        private Color logoColor;
        private bool isDraw;
        private bool isUpdate;
        private Random loadRandom;
        private string loadRandomText;
        private int loadRandomInt;
        private Rectangle speedBorderRectangle;
        private float amountPer;
        private float tally;
        private int itemCount;
        private Level fakeLevel;
        private Items fakeItems;
        private bool isGameOver;
        private List<Ship> titleShips = new List<Ship>();
        private StringBuilder percentComplete;
        private Particles skullParticles;
        private Vector2 skullLocation;
        private bool saveHighLevel;
        
        private int loadingLength = 1;
        private float coinDownTime;
        private bool gameOverSaveComplete;
        private float updateTrialModeCounter = 1;
        private int awardmentScrollPosition = 0;
        private bool isMaxSpeed = false;
        private float oldCameraYPosition;
        
        private float menuDownHeld = 0;
        private float menuUpHeld = 0;
        private float menuLeftHeld = 0;
        private float menuRightHeld = 0;

        private int completedAllWavesCount = 0;

        private bool isHighScoresMenu = false;
        private bool isHighscores = false;
        private int gameTypeFilter;
        private bool showOwnScores = false;
        private int startingDisplayScore;

        private bool updateShotPositions = false;

        private int creditsPage = 0;

        private bool previousIsTrialMode;

        private bool storageStarted = false;

        private bool storageDisconnected;

        private bool reviveShipFound;

        private bool sharingStarted;

        private bool goldUserFound;

        private float maybeAutoSaveTimer = MAYBE_AUTOSAVE_TIME;

        private float loadingElapsedTime;

        private bool reverseMode = false;

        private float updateAudioTimer;

        /// <summary>
        /// Each worker Thread field is paired with an EventWaitHandle named for the same job;
        /// loadingException sits beside the loading-screen pair.
        /// </summary>
        private Thread loadingScreenThread;
        private EventWaitHandle loadingScreenThreadExit;
        private Exception loadingException;

        private Thread threadThree;
        private EventWaitHandle threadThreeExit;
        private GameTime gameTimeForThreads;
        private bool updateThread3Complete;
        private bool doGameOverSave;
        private Thread saveOnGameOver;
        private EventWaitHandle saveOnGameOverThreadExit;

        private Thread highScoresThread;
        private EventWaitHandle highScoresThreadExit;

        /// <summary>
        /// One current and one previous GamePadState for each of the four player indexes.
        /// </summary>
        private GamePadState player1GamePadState;
        private GamePadState player2GamePadState;
        private GamePadState player3GamePadState;
        private GamePadState player4GamePadState;

        private GamePadState previousPlayer1GamePadState;
        private GamePadState previousPlayer2GamePadState;
        private GamePadState previousPlayer3GamePadState;
        private GamePadState previousPlayer4GamePadState;

        private float elnoRiaIntroTimer;

        private float introTimer;

        private float fileSaveErrorTimer;
        private string fileSaveMessage;

        private bool storageDeviceSelected;
        /// <summary>
        /// Backing field for GameStorageDevice; the setter stores any value, null included, without
        /// checks and without touching storageDeviceSelected.
        /// </summary>
        private StorageDevice bm;
        public StorageDevice GameStorageDevice
        {
            get { return bm; }
            set { bm = value; }
        }

        /// <summary>
        /// The high-score tables, each registered with the high-score storage by
        /// AddHighScoreComponent in this order.
        /// </summary>
        private string[] gametypes = { "Normal", "Hardcore", "SuperSpeed", "CoinDown", "NormalReverse", "HardcoreReverse", "SuperSpeedReverse", "CoinDownReverse" };

        private Vector2 positionOffset;
        private Vector2 shotPositionOffset;

        private string highScoreName;

        public Game1()
        {
            // Both flags start pessimistic: no signed-in gamer is assumed, and storage is treated
            // as disconnected.
            Program.SignedInGamerFound = false;
            storageDisconnected = true;

            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // A 1280x720 windowed back buffer with the mouse cursor shown.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = false;
            IsMouseVisible = true;

            elnoRiaIntroTimer = 0;

            // The timers are loaded with their full intervals rather than zero, so each waits one
            // whole period before it first elapses.
            pressStartColorTimer = PRESS_START_COLOR_TIMER;
            pressStartColor = Color.Red;
            endMessageTimer = 0f;
            loadScreenFrame = 1;
            loadScreenTimer = LOAD_SCREEN_FRAME_TIME;
            introShotTimer = INTRO_SHOT_TIME;
            introShotCount = 0;
            currentOtherGame = 1;
            controllerDisconnectedTimer = 0;

            // awardmentScrollPosition, loadingLength, updateShotPositions, updateTrialModeCounter,
            // maybeAutoSaveTimer, storageStarted and reverseMode are set again here to the same
            // values as their initializers.
            awardmentScrollPosition = 0;

            loadingLength = 1;

            // Fixed rectangle at x 988, y 78, 160 wide and 88 high.
            speedBorderRectangle = new Rectangle(988, 78, 160, 88);

            // percentComplete starts with this text, so it is never empty.
            percentComplete = new StringBuilder();
            percentComplete.Append("Collecting pixels...");

            // All four bullet flags start true.
            playtFirstBullet = true;
            playSecondBullet = true;
            playThirdBullet = true;
            playFourthBullet = true;

            updateShotPositions = false;

            updateTrialModeCounter = 1;

            Program.FunModeUnlocked = false;

            maybeAutoSaveTimer = MAYBE_AUTOSAVE_TIME;

            storageStarted = false;

            reverseMode = false;

            // Presence is set only for gamers already signed in when the object is built; anyone
            // who signs in later is not touched by this loop.
            foreach (SignedInGamer gm in Gamer.SignedInGamers)
            {
                gm.Presence.PresenceMode = GamerPresenceMode.TimeAttack;
            }

            // High-score storage is attached and its game types registered during construction,
            // before Initialize adds the other components.
            AddHighScoreComponent();

            // Snapshot of trial mode taken here, before Initialize sets Guide.SimulateTrialMode to
            // false.
            previousIsTrialMode = Guide.IsTrialMode;
            Program.PCVersion = false;
        }

        private void AddHighScoreComponent()
        {
            // Resets the score filter to table 0 ("Normal") and to not showing only the player's
            // own scores, every time this method runs.
            showOwnScores = false;

            gameTypeFilter = 0;
            // The four event handlers are hooked up before any game type is added, so no storage
            // event raised from here on is missed.
            Highscores2.Storage st = Highscores2.Storage.Attach(this, true);
            st.HighscoresChanged += new EventHandler(HighscoresChanged);
            st.LoadComplete += new EventHandler(st_LoadComplete);
            st.NewHighscoreFound += new Highscores2.HighscoreEventHandler(st_NewHighscoreFound);
            st.SaveComplete += new EventHandler(st_SaveComplete);
            // The order of AddGameType calls matches gametypes, and gameTypeFilter starts at 0, so
            // "Normal" is the default table shown.
            st.AddGameType("Normal");
            st.AddGameType("Hardcore");
            st.AddGameType("SuperSpeed");
            st.AddGameType("CoinDown");
            st.AddGameType("NormalReverse");
            st.AddGameType("HardcoreReverse");
            st.AddGameType("SuperSpeedReverse");
            st.AddGameType("CoinDownReverse");

            // The network part is attached after the storage and all its game types.
            Highscores2.Network net = Highscores2.Network.Attach(this);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Added before base.Initialize, so it is initialized along with the other registered
            // components, including the high-score ones.
            Components.Add(new GamerServicesComponent(this));

            // XACT assets are loaded by file path from the Content folder, not through the
            // ContentManager.
            audioEngine = new AudioEngine("Content\\Audio\\HyperShipSounds.xgs");
            waveBank = new WaveBank(audioEngine, "Content\\Audio\\WaveBank.xwb");
            soundBank = new SoundBank(audioEngine, "Content\\Audio\\SoundBank.xsb");

            // currentMenu is created here, before base.Initialize triggers LoadContent.
            currentMenu = new Menu();
            
            // Runs after the constructor has already copied Guide.IsTrialMode into
            // previousIsTrialMode.
            Guide.SimulateTrialMode = false;

            // The flags start as update on and draw off.
            isUpdate = true;
            isDraw = false;

            // In XNA, base.Initialize initializes the components and then calls LoadContent, so
            // everything set above is ready by the time content loads.
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.

            spriteBatch = new SpriteBatch(GraphicsDevice);

            // The game state and music are built before any texture; Music is handed the
            // ContentManager so it can load its own assets.
            currentGameState = new GameState();
            currentMusic = new Music(Content);


            // The four loading frames are loaded first among the textures, alongside the menu
            // font.
            loading1 = Content.Load<Texture2D>("UI\\Loading1");
            loading2 = Content.Load<Texture2D>("UI\\Loading2");
            loading3 = Content.Load<Texture2D>("UI\\Loading3");
            loading4 = Content.Load<Texture2D>("UI\\Loading4");
            red = Content.Load<Texture2D>("Debug\\Red");
            darkRed = Content.Load<Texture2D>("Debug\\DarkRed");
            safeZone = Content.Load<Texture2D>("Debug\\SafeZone");

            // The menu font is the only font loaded here; the score, speed and huge fonts stay
            // null.
            menuSpriteFont = Content.Load<SpriteFont>("Fonts\\ArcadeFontTextureBig");

            // The parameterless Random constructor seeds from the system clock, so the chosen tip
            // changes from run to run.
            loadRandom = new Random();

            // Next(1, 26) returns 1 to 25, because the upper bound is exclusive. Each value
            // matches exactly one branch below, so the final else is never reached. For example,
            // 25 selects the reverse-mode tip.
            loadRandomInt = loadRandom.Next(1, 26);
            // Longer tips embed Environment.NewLine to split the text onto two lines.
            if (loadRandomInt == 1)
                loadRandomText = "Blinking eyeballs are" + Environment.NewLine + "common in space";
            else if (loadRandomInt == 2)
                loadRandomText = "Asteroids are made out of pixels";
            else if (loadRandomInt == 3)
                loadRandomText = "The best co-pilot is a cactus";
            else if (loadRandomInt == 4)
                loadRandomText = "Turtles could not survive" + Environment.NewLine + "in space";
            else if (loadRandomInt == 5)
                loadRandomText = "Only 8 bit music can be" + Environment.NewLine + "heard in space";
            else if (loadRandomInt == 6)
                loadRandomText = "Colored blocks were put into" + Environment.NewLine + "space to stop zombies";
            else if (loadRandomInt == 7)
                loadRandomText = "Space travel will probably" + Environment.NewLine + "kill you";
            else if (loadRandomInt == 8)
                loadRandomText = "Three fish were hugged during " + Environment.NewLine + "the making of this game";
            else if (loadRandomInt == 9)
                loadRandomText = "Going max speed makes " + Environment.NewLine + "lasers more strong";
            else if (loadRandomInt == 10)
                loadRandomText = "This load screen can " + Environment.NewLine + "read your mind";
            else if (loadRandomInt == 11)
                loadRandomText = "i locked my keys " + Environment.NewLine + "in my hypership";
            else if (loadRandomInt == 12)
                loadRandomText = "my other ride is " + Environment.NewLine + "a hypership";
            else if (loadRandomInt == 13)
                loadRandomText = "a chicken never dared " + Environment.NewLine + "cross a hypership";
            else if (loadRandomInt == 14)
                loadRandomText = "flying into the sun " + Environment.NewLine + "would be bad";
            else if (loadRandomInt == 15)
                loadRandomText = "A wood chuck can not " + Environment.NewLine + "chuck wood";
            else if (loadRandomInt == 16)
                loadRandomText = "Pants should be worn " + Environment.NewLine + "when flying a Hypership";
            else if (loadRandomInt == 17)
                loadRandomText = "Floating space blocks" + Environment.NewLine + "are real";
            else if (loadRandomInt == 18)
                loadRandomText = "Everyone hates " + Environment.NewLine + "space mines";
            else if (loadRandomInt == 19)
                loadRandomText = "space is evil";
            else if (loadRandomInt == 20)
                loadRandomText = "space is good";
            else if (loadRandomInt == 21)
                loadRandomText = "Giraffes cannot fly" + Environment.NewLine + "hyperships";
            else if (loadRandomInt == 22)
                loadRandomText = "space bees sting";
            else if (loadRandomInt == 23)
                loadRandomText = "airbags do not save you" + Environment.NewLine + "from space explosions";
            else if (loadRandomInt == 24)
                loadRandomText = "running into a pillow" + Environment.NewLine + "will not kill you";
            else if (loadRandomInt == 25)
                loadRandomText = "travel back in time by" + Environment.NewLine + "playing reverse mode";

            else
                loadRandomText = "this is the best game" + Environment.NewLine + "you are playing now";
        }
    }
}
