using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HyperShip
{
    /// <summary>
    /// This class holds the menu state.
    /// variables that should last from menu to menu should display here
    /// </summary>
    public class Menu
    {
        #region Declarations

        #region Properties

        /// <summary>
        /// Highlighted entry on the main menu; starts at NewGame.
        /// </summary>
        public MenuOption CurrentMenuOption
        {
            get { return currentMenuOption; }
            set { currentMenuOption = value; }
        }
        MenuOption currentMenuOption;

        /// <summary>
        /// Highlighted entry in the pause menu; starts at Resume.
        /// </summary>
        public InGameMenuOption CurrentInGameMenuOption
        {
            get { return currentInGameMenuOption; }
            set { currentInGameMenuOption = value; }
        }
        InGameMenuOption currentInGameMenuOption;

        /// <summary>
        /// Current Menu option the user is highlighting while in the GameOver menu
        /// </summary>
        public GameOverMenuOption CurrentGameOverMenuOption
        {
            get { return currentGameOverMenuOption; }
            set { currentGameOverMenuOption = value; }
        }
        GameOverMenuOption currentGameOverMenuOption;

        /// <summary>
        /// This represents the current help screen being drawn plus 1
        /// so 1 = 1st help screen 2 = 2nd help screen and so on
        /// </summary>
        public int HelpScreen
        {
            get { return helpScreen; }
            set { helpScreen = value; }
        }
        int helpScreen;

        /// <summary>
        /// This represents the maximum number of help screens that can be drawn
        /// </summary>
        public int MaxHelpScreen
        {
            get { return maxHelpScreen; }
            set { maxHelpScreen = value; }
        }
        int maxHelpScreen;

        #endregion

        #endregion

        #region Method

        /// <summary>
        /// This method initializes the default menu options and the number of
        /// help screens.
        /// </summary>
        public Menu()
        {
            CurrentMenuOption = MenuOption.NewGame;
            CurrentInGameMenuOption = InGameMenuOption.Resume;
            CurrentGameOverMenuOption = GameOverMenuOption.TryAgain;
            // Help starts on the first screen, since the counting is one-based.
            HelpScreen = 1;
            MaxHelpScreen = 4;
        }

        #endregion
    }
}
