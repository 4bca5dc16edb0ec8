using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HyperShip
{
    /// <summary>
    /// Shown by Program.Run when the game throws: draws the exception's text until Back is
    /// pressed on any pad.
    /// </summary>
    public class ExceptionGame : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SpriteFont debugSpriteFont;
        Exception exception;

        public ExceptionGame(Exception e)
        {
            // MonoGame 3.8 (DesktopGL) queues the failed game's GL context for the next game's run
            // loop to delete, after its window is gone, which crashes there (seen with Mesa). The
            // queue is emptied first; that context is left for the process's end.
            ((System.Collections.IList)typeof(GraphicsDevice).GetField("_disposeContexts",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();

            exception = e;
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            debugSpriteFont = Content.Load<SpriteFont>(@"Fonts\Debug");
        }

        protected override void Update(GameTime gameTime)
        {
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                if (GamePad.GetState(i).Buttons.Back == ButtonState.Pressed)
                {
                    Exit();
                }
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            spriteBatch.DrawString(debugSpriteFont, exception.ToString(), new Vector2(64, 36), Color.White);
            spriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
