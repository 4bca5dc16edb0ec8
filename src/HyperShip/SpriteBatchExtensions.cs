using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EvlaRix
{
    public static class SpriteBatchExtensions
    {
        /// <summary>
        /// Draws a whole number as text, e.g. a score, speed or wave number.
        /// </summary>
        public static void DrawInt32(this SpriteBatch spriteBatch, SpriteFont spriteFont, int value, Vector2 position, Color color)
        {
            spriteBatch.DrawString(spriteFont, value.ToString(), position, color);
        }
    }
}
