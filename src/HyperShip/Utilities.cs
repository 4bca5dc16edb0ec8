using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace HyperShip
{
    /// <summary>
    /// Static helpers for text drawing, pixel collision, stick input shaping, duplicate removal and
    /// purchase checks.
    /// </summary>
    public class Utilities
    {
        /// <summary>
        /// Draw any font centered on the screen.
        /// </summary>
        public static void DrawCentered(SpriteFont spriteFont, string myText, int yPosition, Color drawColor, SpriteBatch spriteBatch)
        {
            // Centering uses a fixed 1280 pixel width, not the real viewport. Text 200 pixels wide
            // starts at 640 - 100 = 540.
            int screenWidth = 1280;
            Vector2 StringWidth = spriteFont.MeasureString(myText);

            int xPosition = (screenWidth / 2) - ((int)StringWidth.X / 2);

            // Draw the highscore bitmap font...
            spriteBatch.DrawString(spriteFont, myText, new Vector2(xPosition + 2, yPosition + 2), Color.Black);
            // Drawn after the 2 pixel black shadow so that, when the batch draws in call order,
            // the text covers it.
            spriteBatch.DrawString(spriteFont, myText, new Vector2(xPosition, yPosition), drawColor);
        }

        /// <summary>
        /// Checks for per pixel collision.
        /// </summary>
        public static bool CheckPerPixel(Texture2D texture1, Texture2D texture2, Vector2 position1, Vector2 position2)
        {
            #region Variables
            // Returns true when any screen pixel is opaque in both textures. Both textures are
            // read whole on every call, so cost grows with texture size, not with the overlap.
            bool bResult = false;

            // Create some buffers of what rectangles we're going to be working with
            uint[] dataA = new uint[texture1.Width * texture1.Height];
            // One 32-bit value per pixel. The alpha test below reads the top byte as alpha.
            uint[] dataB = new uint[texture2.Width * texture2.Height];

            // Positions are rounded to whole pixels by Convert.ToInt32, with ties going to even.
            Rectangle textureRectangle1 = new Rectangle(Convert.ToInt32(position1.X), Convert.ToInt32(position1.Y), texture1.Width, texture1.Height);
            Rectangle textureRectangle2 = new Rectangle(Convert.ToInt32(position2.X), Convert.ToInt32(position2.Y), texture2.Width, texture2.Height);


            // Copy the pixel data of both textures
            texture1.GetData(dataA);
            texture2.GetData(dataB);
            #endregion

            //Now, loop through the area defined by both textures
            //in screen space
            int left = Math.Max(textureRectangle1.X, textureRectangle2.X);
            // The scan covers only the overlap. Without overlap, right <= left or bottom <= top,
            // the loops never run and the result is false. Example: x 10 width 32 and x 30 width
            // 16 give columns 30 to 41.
            int right = Math.Min(textureRectangle1.X + textureRectangle1.Width, textureRectangle2.X + textureRectangle2.Width);
            int top = Math.Max(textureRectangle1.Y, textureRectangle2.Y);
            int bottom = Math.Min(textureRectangle1.Y + textureRectangle1.Height, textureRectangle2.Y + textureRectangle2.Height);

            for (int y = top; y < bottom; y++)
            {
                // Screen coordinates become row-major indexes by subtracting each texture's
                // origin. A pixel counts only when its alpha is above 20 out of 255, so faint
                // edges never collide.
                for (int x = left; x < right; x++)
                {
                    //Get the pixel of both textures
                    UInt32 color1 = dataA[x - textureRectangle1.X + (y - textureRectangle1.Y) * textureRectangle1.Width];
                    UInt32 color2 = dataB[x - textureRectangle2.X + (y - textureRectangle2.Y) * textureRectangle2.Width];

                    //If the alpha of both pixels is above the threshold,
                    if ((color1 & 0xFF000000) >> 24 > 20 && (color2 & 0xFF000000) >> 24 > 20)
                    {
                        //then an intersection has been found
                        bResult = true;
                        break;
                    }
                }//Next x
                // The break above leaves only the inner loop; this one ends the scan at the first
                // shared opaque pixel.
                if (bResult == true)
                {
                    // Exit for loop and return...
                    break;
                }
            }//Next y


            //If no intersection found, return false
            return bResult;
        }

        /// <summary>
        /// Uses the same overlap, alpha threshold and top-to-bottom row scan as CheckPerPixel.
        /// </summary>
        public static bool CheckPerPixelBottomUp(Texture2D texture1, Texture2D texture2, Vector2 position1, Vector2 position2, int startPosition)
        {
            #region Variables
            bool bResult = false;

            // Create some buffers of what rectangles we're going to be working with
            uint[] dataA = new uint[texture1.Width * texture1.Height];
            uint[] dataB = new uint[texture2.Width * texture2.Height];

            Rectangle textureRectangle1 = new Rectangle(Convert.ToInt32(position1.X), Convert.ToInt32(position1.Y), texture1.Width, texture1.Height);
            Rectangle textureRectangle2 = new Rectangle(Convert.ToInt32(position2.X), Convert.ToInt32(position2.Y), texture2.Width, texture2.Height);


            // Copy the pixel data of both textures
            texture1.GetData(dataA);
            texture2.GetData(dataB);
            #endregion

            //Now, loop through the area defined by both textures
            //in screen space
            int left = Math.Max(textureRectangle1.X, textureRectangle2.X);
            int right = Math.Min(textureRectangle1.X + textureRectangle1.Width, textureRectangle2.X + textureRectangle2.Width);
            int top = Math.Max(textureRectangle1.Y, textureRectangle2.Y);
            int bottom = Math.Min(textureRectangle1.Y + textureRectangle1.Height, textureRectangle2.Y + textureRectangle2.Height);

            for (int y = top; y < bottom; y++)
            {
                for (int x = left; x < right; x++)
                {
                    //Get the pixel of both textures
                    UInt32 color1 = dataA[x - textureRectangle1.X + (y - textureRectangle1.Y) * textureRectangle1.Width];
                    UInt32 color2 = dataB[x - textureRectangle2.X + (y - textureRectangle2.Y) * textureRectangle2.Width];

                    //If the alpha of both pixels is above the threshold,
                    if ((color1 & 0xFF000000) >> 24 > 20 && (color2 & 0xFF000000) >> 24 > 20)
                    {
                        //then an intersection has been found
                        bResult = true;
                        break;
                    }
                }//Next x
                if (bResult == true)
                {
                    // Exit for loop and return...
                    break;
                }
            }//Next y


            //If no intersection found, return false
            return bResult;
        }

        /// <summary>
        /// Draw any font with a shadow.
        /// </summary>
        public static void DrawFontWithShadow(SpriteFont spriteFont, string myText, Vector2 position, Color drawColor, SpriteBatch spriteBatch)
        {
            // Draw the highscore bitmap font...
            spriteBatch.DrawString(spriteFont, myText, new Vector2(position.X + 2, position.Y + 2), Color.Black);
            spriteBatch.DrawString(spriteFont, myText, position, drawColor);
        }

        /// <summary>
        /// Same as the overload above, but with a chosen shadow color.
        /// </summary>
        public static void DrawFontWithShadow(SpriteFont spriteFont, string myText, Vector2 position, Color drawColor, SpriteBatch spriteBatch, Color shadowColor)
        {
            // Draw the highscore bitmap font...
            spriteBatch.DrawString(spriteFont, myText, new Vector2(position.X + 2, position.Y + 2), shadowColor);
            spriteBatch.DrawString(spriteFont, myText, position, drawColor);
        }

        /// <summary>
        /// Check to see whether player can purchase downloadable content (premium status).
        /// </summary>
        public static bool CanPlayerBuyGame(PlayerIndex player)
        {
            // No gamer signed in at this index means false.
            if (Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[player] == null)
            {
                return false;
            }

            Microsoft.Xna.Framework.GamerServices.SignedInGamer signedInGamer = Microsoft.Xna.Framework.GamerServices.Gamer.SignedInGamers[player];

            // A profile not signed in to Live returns false before privileges are read.
            if (!signedInGamer.IsSignedInToLive)
            {
                return false;
            }

            return signedInGamer.Privileges.AllowPurchaseContent;
        }

        /// <summary>
        /// This returns a nice movement curve based upon X left or X right gamepad position.
        /// Note - The code works the same whether we choose X right or X left.
        /// </summary>
        public static float GetPowerCurveX(GamePadState thisGamePadState, string thumbpad)
        {
            Vector2 newMove;
            float rightThumbX;
            // Any string other than exactly "left" selects the right stick.
            if (thumbpad == "left")
            {
                // Roundness 3 pulls toward the square mapping mainly near full deflection; see
                // CircleToSquare.
                newMove = Utilities.CircleToSquare(thisGamePadState.ThumbSticks.Left, 3); // 3 is most accurate
                return newMove.X;
            }
            else
            {
                rightThumbX = thisGamePadState.ThumbSticks.Right.X;
                // Cubing the magnitude and restoring the sign keeps the range -1 to 1 and gives
                // finer control near center: 0.5 gives 0.125, and -0.8 gives -0.512.
                return (float)(System.Math.Pow(System.Math.Abs(rightThumbX), 3)) * System.Math.Sign(rightThumbX); // Use cube for a nicely graduated power curve.
            }
        }

        /// <summary>
        /// This returns a nice movement curve based upon Y left or Y right gamepad position.
        /// Note - The code works the same whether we choose Y up or Y down.
        /// </summary>
        public static float GetPowerCurveY(GamePadState thisGamePadState, string thumbpad)
        {
            Vector2 newMove;
            float rightThumbY;
            // As in GetPowerCurveX, anything but "left" reads the right stick.
            if (thumbpad == "left")
            {
                newMove = Utilities.CircleToSquare(thisGamePadState.ThumbSticks.Left, 3); // 3 is most accurate
                return newMove.Y;
            }
            else
            {
                rightThumbY = thisGamePadState.ThumbSticks.Right.Y;
                return (float)(System.Math.Pow(System.Math.Abs(rightThumbY), 3)) * System.Math.Sign(rightThumbY); // Use cube for a nicely graduated power curve.
            }
        }

        /// <summary>
        /// Remove duplicated blocks from tile bitmap to avoid pixel collision problems.
        /// </summary>
        public static List<Block> RemoveDuplicateBlocks(List<Block> inputList)
        {
            // Keeps the first of each type-and-position pair in input order and leaves the input
            // list unchanged. Pairwise checking costs O(n squared). An empty input gives an empty
            // list.
            List<Block> uniqueList = new List<Block>();

            foreach (Block currentBlock in inputList)
            {
                bool duplicate = false;

                foreach (Block returnBlock in uniqueList)
                {
                    // Test for same item and position...
                    if (BlocksEqual(currentBlock, returnBlock) == true)
                    {
                        duplicate = true;
                        break;
                    }
                }// Next Return item

                // Previous items will be in returnable list...
                if (duplicate == false)
                {
                    uniqueList.Add(currentBlock);
                }
            }// Next Current item

            return uniqueList;
        }// Remove duplicates

        public static bool BlocksEqual(Block block1, Block block2)
        {
            // Position is compared with its own type's == operator.
            if (block1.CurrentBlockType == block2.CurrentBlockType && block1.Position == block2.Position)
            {
                // Duplicated block was found...
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Remove duplicated collectables from tile bitmap to avoid pixel collision problems.
        /// </summary>
        public static List<Item> RemoveDuplicateItems(List<Item> inputList)
        {
            // Same first-wins, order-keeping rule as RemoveDuplicateBlocks, using ItemsEqual.
            List<Item> uniqueList = new List<Item>();

            foreach (Item currentBlock in inputList)
            {
                bool duplicate = false;

                foreach (Item returnBlock in uniqueList)
                {
                    // Test for same item and position...
                    if (ItemsEqual(currentBlock, returnBlock) == true)
                    {
                        duplicate = true;
                        break;
                    }
                }// Next Return item

                // Previous items will be in returnable list...
                if (duplicate == false)
                {
                    uniqueList.Add(currentBlock);
                }
            }// Next Current item

            return uniqueList;
        }// Remove duplicates


        public static bool ItemsEqual(Item item1, Item item2)
        {
            if (item1.CurrentItemType == item2.CurrentItemType && item1.Position == item2.Position)
            {
                // Duplicated block was found...
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// This will take a point within the unit circle (less than 1 length) and map it to a position within the unit square.
        /// </summary>
        public static Vector2 CircleToSquare(Vector2 point, double innerRoundness)
        {
            // Scales the point so its larger component equals its length, then blends by length to
            // the power innerRoundness. Example: (0.5, 0.5) has length 0.707 and maps to (0.707,
            // 0.707). With roundness 3 the weight is 0.354, giving about (0.573, 0.573). A full
            // diagonal (0.707, 0.707) maps to (1, 1).
            const double pi = MathHelper.Pi;
            // Adding pi turns the angle by half a turn, and each sector's divisor carries the
            // matching sign: (1, 0) gives angle pi and is scaled by -1/cos(pi) = 1.
            double angle = Math.Atan2(point.Y, point.X) + pi; // Result is in units of radians, -pi to pi, but we want 0 to 2*pi
            // (0, 0) gives Atan2 zero and angle pi, and maps to zero. The sectors cover 0 to 2 pi,
            // so only a NaN component reaches the throw.
            Vector2 onSquare;
            if (angle <= pi / 4 || angle > 2 * pi - pi / 4) onSquare = point * (float)(1 / Math.Cos(angle));
            else if (angle > pi / 4 && angle <= 3 * pi / 4) onSquare = point * (float)(1 / Math.Sin(angle));
            else if (angle > 3 * pi / 4 && angle <= 5 * pi / 4) onSquare = point * (float)(-1 / Math.Cos(angle));
            else if (angle > 5 * pi / 4 && angle <= 7 * pi / 4) onSquare = point * (float)(-1 / Math.Sin(angle));
            else throw new InvalidOperationException("Invalid angle...?");

            // Zero roundness returns the pure square mapping.
            if (innerRoundness == 0) return onSquare;

            // Input near center keeps the circle shape, and full deflection takes the square shape
            // fully.
            float intensityReducer = point.Length();
            float fullAdjustmentPower = (float)Math.Pow(intensityReducer, innerRoundness);
            return Vector2.Lerp(point, onSquare, fullAdjustmentPower);
        }
    }
}
