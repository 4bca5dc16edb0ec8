// Stands in for the XNA 3.1 calls that MonoGame 3.8 no longer has: SpriteBatch.Begin with a
// SpriteBlendMode and SaveStateMode, and the Xbox 360's Thread.SetProcessorAffinity.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// XNA 3.1's sprite blending (the values the game uses).
    /// </summary>
    public enum SpriteBlendMode
    {
        AlphaBlend,
    }

    /// <summary>
    /// XNA 3.1's choice to restore the device state at SpriteBatch.End.
    /// </summary>
    public enum SaveStateMode
    {
        SaveState,
    }

    /// <summary>
    /// XNA 3.1's SpriteBatch.Begin overload, handed on to MonoGame's Begin.
    /// </summary>
    public static class SpriteBatchXna31Extensions
    {
        /// <summary>
        /// XNA 3.1's AlphaBlend was source-alpha blending of non-premultiplied colours; the state
        /// mode has nothing to do, as MonoGame sets its states at every Begin.
        /// </summary>
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            spriteBatch.Begin(sortMode, BlendState.NonPremultiplied, null, null, null, null, transformMatrix);
        }
    }
}

namespace System.Threading
{
    /// <summary>
    /// The Xbox 360's choice of hardware thread; the operating system places threads here.
    /// </summary>
    public static class ThreadXna31Extensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
