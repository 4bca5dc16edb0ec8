using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HyperShip
{    
    /// <summary>
    /// The list of options for the in-game menu  
    /// </summary>
    public enum InGameMenuOption
    {
        /// <summary>
        /// Numbered from 1 in menu order; zero matches no option.
        /// </summary>
        Resume = 1,
        Restart,
        Options,
        Help,
        Quit
    }
}
