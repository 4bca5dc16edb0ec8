using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HyperShip
{    
    /// <summary>
    /// The list of options for the main menu  
    /// </summary>
    public enum MenuOption
    {
        /// <summary>
        /// Numbered from 1 in menu order; a zero value matches no option.
        /// </summary>
        NewGame = 1,
        Awardments,
        HighScores,
        Options,
        Help,
        Credits,
        Exit
    }
}
