/*
 * Three editor modes: Blocks is 1, Items is 2 and Select is 3.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.CSharp;

namespace HyperShip
{
    public enum EditorMode
    {
        Blocks = 1,
        Items,
        Select
    }
}
