/*
 * Holds the game's current screen or state, the options menu selection, the play mode, and the
 * pause, rumble and in-game flags as plain properties with no checks. The constructor starts in
 * LoadGame in Normal mode, with rumble on and not paused.
 */
namespace HyperShip
{
    public class GameState
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no named state; the constructor
        /// sets one explicitly.
        /// </summary>
        public enum GameStateType
        {
            ElnoRiaIntro = 1,
            TitleScreen,
            Menu,
            Join,
            NormalGame,
            Editor,
            Exit,
            Credits,
            Help,
            Options,
            Awardments,
            HighScores,
            QuitConfirmation,
            Intro,
            LoadGame,
            DisposeGame,
            OtherGames,
            GameMode,
            Restart,
        }

        private GameStateType currentGameState;
        public GameStateType CurrentGameState
        {
            get { return currentGameState; }
            set { currentGameState = value; }
        }
        
        public enum OptionsMenuOption
        {
            SoundEffectVolume = 1,
            MusicVolume,
            Rumble
        }
        
        private OptionsMenuOption currentOptionMenuOption ;
        public OptionsMenuOption CurrentOptionMenuOption
        {
            get { return currentOptionMenuOption; }
            set { currentOptionMenuOption = value; }
        }

        /// <summary>
        /// Each reverse mode is its forward mode plus 5 (Normal 1 to NormalReverse 6, CoinDown 4 to
        /// CoinDownReverse 9); Practice, 5, has no reverse.
        /// </summary>
        public enum GameMode
        {
            Normal = 1,
            Hardcore = 2,
            SuperSpeed = 3,
            CoinDown = 4,
            Practice = 5,
            NormalReverse = 6,
            HardcoreReverse = 7, 
            SuperSpeedReverse = 8,
            CoinDownReverse = 9,

        }

        private GameMode currentGameMode;
        public GameMode CurrentGameMode
        {
            get { return currentGameMode;}
            set { currentGameMode = value;}
        }

        private bool paused;
        public bool Paused
        {
            get { return paused; }
            set { paused = value; }
        }

        private bool enableRumble;
        public bool EnableRumble
        {
            get { return enableRumble; }
            set { enableRumble = value; }
        }

        private bool inGame;
        public bool InGame
        {
            get { return inGame; }
            set { inGame = value; }
        }

        /// <summary>
        /// Starts in LoadGame with the sound effect option selected, Normal mode, rumble on, and
        /// not paused or in game.
        /// </summary>
        public GameState()
        {
            CurrentGameState = GameStateType.LoadGame;
            CurrentOptionMenuOption = OptionsMenuOption.SoundEffectVolume;
            Paused = false;
            EnableRumble = true;
            InGame = false;
            CurrentGameMode = GameMode.Normal;
        }
        
    }
}
