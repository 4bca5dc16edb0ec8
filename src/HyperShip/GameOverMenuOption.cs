using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HyperShip
{    
    /// <summary>
    /// The list of options for the game over menu  
    /// </summary>
    public enum GameOverMenuOption
    {
        /// <summary>
        /// Starts at 1, so a zero value matches no option.
        /// </summary>
        TryAgain = 1,
        Quit
    }
}
