/*
 * Provides an in-game level editor for one wave. Update reads key presses and mouse clicks to
 * scroll the camera and to switch between Blocks, Items and Select modes. It also places or
 * removes blocks and items in the wave's lists, and tunes a selected block's horizontal speed.
 * Draw renders the same wave, a cursor preview in camera space and a HUD in screen space; it
 * expects the sprite batch to be already begun and leaves it begun. The mouse helpers turn screen
 * positions into world coordinates, and FindGridLocation snaps placements using the grid setting
 * the S key cycles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace HyperShip
{
    public class Editor
    {
        /// <summary>
        /// Highest block type number the B key reaches before wrapping back to 1; the number is
        /// cast to Block.BlockType both when placing and for the HUD label.
        /// </summary>
        private const int MAX_BLOCK_ID = 35;
        /// <summary>
        /// Highest item type number the Enter key reaches in Items mode before wrapping to 1; it is
        /// cast to ItemType the same way.
        /// </summary>
        private const int MAX_ITEM_ID = 10;
        /// <summary>
        /// Camera scroll speed in world units per second, multiplied by elapsed seconds so
        /// scrolling does not depend on frame rate; at 60 fps each frame moves about 41.7 units.
        /// </summary>
        private const int CAMERA_SPEED = 2500;

        private SpriteFont debugSpriteFont;
        private Stars debugStars;
        private MouseState currentMouseState;
        private MouseState previousMouseState;
        /// <summary>
        /// Grid snap setting: 1 is off, and 2, 3 and 4 snap to 16, 32 and 64 units. Update only
        /// ever sets it within 1..4, and FindGridLocation relies on that range.
        /// </summary>
        private int snapToGrid;
        /// <summary>
        /// The wave being edited. Clicks change its block and item lists in place, and Draw renders
        /// them every frame.
        /// </summary>
        private Wave currentWave;
        private string saveFile;
        /// <summary>
        /// Marker texture, tinted orange and partly transparent, that shows the 16x16 cursor box in
        /// remove and select modes.
        /// </summary>
        private Texture2D red;
        /// <summary>
        /// Selection for Select mode: the BlockID of the last clicked block, or null when the last
        /// click hit nothing. This is not CurrentBlockID, which is the type number of the block to
        /// place.
        /// </summary>
        private int? currentBlockID;

        private EditorMode editorMode;
        public EditorMode CurrentEditorMode { get { return this.editorMode; } set { this.editorMode = value; } }
        private BlockMode blockMode;
        public BlockMode CurrentBlockMode { get { return this.blockMode; } set { this.blockMode = value; } }
        private ItemMode itemMode;
        public ItemMode CurrentItemMode { get { return this.itemMode; } set { this.itemMode = value; } }
        /// <summary>
        /// Type number of the block to place, kept in 1..MAX_BLOCK_ID by the B key cycle.
        /// </summary>
        private int blockID;
        public int CurrentBlockID { get { return this.blockID; } set { this.blockID = value; } }
        /// <summary>
        /// Type number of the item to place, kept in 1..MAX_ITEM_ID by the Enter key cycle.
        /// </summary>
        private int itemID;
        public int CurrentItemID { get { return this.itemID; } set { this.itemID = value; } }

        /// <summary>
        /// Loads the debug font and marker texture, creates the star background and loads wave 1.
        /// The editor then starts in Blocks mode, adding block type 1 with snapping off.
        /// </summary>
        public Editor(ContentManager content)
        {
            debugSpriteFont = content.Load<SpriteFont>(@"Fonts\Debug");
            red = content.Load<Texture2D>(@"Debug\Red");
            debugStars = new Stars(content);
            CurrentEditorMode = EditorMode.Blocks;
            CurrentItemMode = ItemMode.Add;
            CurrentBlockID = 1;
            CurrentItemID = 1;
            snapToGrid = 1;
            currentWave = new Wave(content, 1);
            CurrentBlockMode = BlockMode.Add;
        }

        public void Update(GameTime gameTime, KeyboardState currentKeyboardState, KeyboardState previousKeyboardState,
            Camera currentCamera, ContentManager content)
        {
            float fElapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Read once per frame. Every click test and cursor conversion this frame uses this
            // snapshot, which becomes previousMouseState at the end of Update.
            currentMouseState = Mouse.GetState();

            #region Simple Controls
            // Up is not clamped, so the camera can scroll upward without limit and world Y
            // coordinates can go negative.
            if (currentKeyboardState.IsKeyDown(Keys.Up))
            {
                currentCamera.Position = new Vector2(currentCamera.Position.X, currentCamera.Position.Y - (fElapsed * CAMERA_SPEED));
            }
            if (currentKeyboardState.IsKeyDown(Keys.Down))
            {
                currentCamera.Position = new Vector2(currentCamera.Position.X, currentCamera.Position.Y + (fElapsed * CAMERA_SPEED));
                // Down is clamped at 360, the camera Y at which GetAbsoluteMouseYPosition maps
                // screen Y straight to world Y, so the view never scrolls below its starting
                // point.
                if (currentCamera.Position.Y > 360)
                    currentCamera.Position = new Vector2(currentCamera.Position.X, 360);
            }
            // Each key action fires only on the frame the key goes down (down now, up last frame),
            // so holding a key triggers it once.
            if (currentKeyboardState.IsKeyDown(Keys.F1) && !previousKeyboardState.IsKeyDown(Keys.F1))
            {
                SaveFile();
            }
            if (currentKeyboardState.IsKeyDown(Keys.F2) && !previousKeyboardState.IsKeyDown(Keys.F2))
            {
                LoadFile(content);
            }
            // Cycles 1 → 2 → 3 → 4 → 1, that is off, 16, 32, 64.
            if (currentKeyboardState.IsKeyDown(Keys.S) && !previousKeyboardState.IsKeyDown(Keys.S))
            {
                if (snapToGrid < 4)
                {
                    snapToGrid++;
                }
                else
                {
                    snapToGrid = 1;
                }
            }
            // Space cycles Blocks → Items → Select → Blocks; any other value also falls back to
            // Blocks.
            if (currentKeyboardState.IsKeyDown(Keys.Space) && !previousKeyboardState.IsKeyDown(Keys.Space))
            {
                if (CurrentEditorMode == EditorMode.Blocks)
                {
                    CurrentEditorMode = EditorMode.Items;
                }
                else if (CurrentEditorMode == EditorMode.Items)
                {
                    CurrentEditorMode = EditorMode.Select;
                }
                else
                {
                    CurrentEditorMode = EditorMode.Blocks;
                }
            }
            #endregion

            switch (CurrentEditorMode)
            {
                case EditorMode.Blocks:
                    // Steps the block type to place; after 35 it wraps to 1.
                    if (currentKeyboardState.IsKeyDown(Keys.B) && !previousKeyboardState.IsKeyDown(Keys.B))
                    {
                        if (CurrentBlockID < MAX_BLOCK_ID)
                        {
                            CurrentBlockID += 1;
                        }
                        else
                        {
                            CurrentBlockID = 1;
                        }
                    }
                    if (currentKeyboardState.IsKeyDown(Keys.A) && !previousKeyboardState.IsKeyDown(Keys.A))
                    {
                        CurrentBlockMode = BlockMode.Add;
                    }
                    if (currentKeyboardState.IsKeyDown(Keys.R) && !previousKeyboardState.IsKeyDown(Keys.R))
                    {
                        CurrentBlockMode = BlockMode.Remove;
                    }
                    break;
                case EditorMode.Items:
                    if (currentKeyboardState.IsKeyDown(Keys.A) && !previousKeyboardState.IsKeyDown(Keys.A))
                    {
                        CurrentItemMode = ItemMode.Add;
                    }
                    if (currentKeyboardState.IsKeyDown(Keys.R) && !previousKeyboardState.IsKeyDown(Keys.R))
                    {
                        CurrentItemMode = ItemMode.Remove;
                    }
                    // Increments first, then wraps, so pressing Enter at 10 gives 1.
                    if (currentKeyboardState.IsKeyDown(Keys.Enter) && !previousKeyboardState.IsKeyDown(Keys.Enter))
                    {
                        CurrentItemID += 1;
                        if (CurrentItemID > MAX_ITEM_ID)
                        {
                            CurrentItemID = 1;
                        }
                    }
                    break;
                case EditorMode.Select:
                    // Plus and minus change the selected block's X speed by 5, and the close and
                    // open bracket keys by 50; Y speed is kept. With no selection nothing happens.
                    // Example: speed 0, press ] and then - to get 45.
                    if (currentKeyboardState.IsKeyDown(Keys.OemPlus) && !previousKeyboardState.IsKeyDown(Keys.OemPlus))
                    {
                        if (currentBlockID != null)
                        {
                            foreach (Block block in currentWave.CurrentBlocks.ListOfBlocks)
                            {
                                // Only the first block whose BlockID equals the selection is
                                // changed, and the loop stops there.
                                if (block.BlockID == currentBlockID)
                                {
                                    block.Speed = new Vector2(block.Speed.X + 5, block.Speed.Y);
                                    break;
                                }
                            }
                        }
                    }
                    if (currentKeyboardState.IsKeyDown(Keys.OemCloseBrackets) && !previousKeyboardState.IsKeyDown(Keys.OemCloseBrackets))
                    {
                        if (currentBlockID != null)
                        {
                            foreach (Block block in currentWave.CurrentBlocks.ListOfBlocks)
                            {
                                if (block.BlockID == currentBlockID)
                                {
                                    block.Speed = new Vector2(block.Speed.X + 50, block.Speed.Y);
                                    break;
                                }
                            }
                        }
                    }
                    if (currentKeyboardState.IsKeyDown(Keys.OemMinus) && !previousKeyboardState.IsKeyDown(Keys.OemMinus))
                    {
                        if (currentBlockID != null)
                        {
                            foreach (Block block in currentWave.CurrentBlocks.ListOfBlocks)
                            {
                                if (block.BlockID == currentBlockID)
                                {
                                    block.Speed = new Vector2(block.Speed.X - 5, block.Speed.Y);
                                    break;
                                }
                            }
                        }
                    }
                    if (currentKeyboardState.IsKeyDown(Keys.OemOpenBrackets) && !previousKeyboardState.IsKeyDown(Keys.OemOpenBrackets))
                    {
                        if (currentBlockID != null)
                        {
                            foreach (Block block in currentWave.CurrentBlocks.ListOfBlocks)
                            {
                                if (block.BlockID == currentBlockID)
                                {
                                    block.Speed = new Vector2(block.Speed.X - 50, block.Speed.Y);
                                    break;
                                }
                            }
                        }
                    }
                    break;
            }
            // A click acts only on the frame the left button goes down, compared against
            // previousMouseState, which is saved on the last line of Update.
            if (currentMouseState.LeftButton == ButtonState.Pressed && previousMouseState.LeftButton != ButtonState.Pressed)
            {
                switch (CurrentEditorMode)
                {
                    case EditorMode.Blocks:
                        if (CurrentBlockMode == BlockMode.Add)
                        {
                            // Builds a block of the chosen type at the cursor's world position,
                            // snapped to the current grid.
                            Block toAdd = new Block(content, (Block.BlockType)CurrentBlockID);
                            toAdd.Position = FindGridLocation(new Vector2(GetAbsoluteMouseXPosition(currentCamera), GetAbsoluteMouseYPosition(currentCamera)));
                            // The new ID is one more than the largest existing ID, or 0 for an
                            // empty list. Example: IDs 0, 3, 1 give 0>=0 → 1, 3>=1 → 4, and 1>=4
                            // fails, so the new block gets 4. This keeps IDs unique for the Select
                            // mode lookups.
                            int BiggestBlockID = 0;
                            foreach (Block block in currentWave.CurrentBlocks.ListOfBlocks)
                            {
                                if (block.BlockID >= BiggestBlockID)
                                {
                                    BiggestBlockID = block.BlockID + 1;
                                }
                            }
                            toAdd.BlockID = BiggestBlockID;
                            currentWave.CurrentBlocks.ListOfBlocks.Add(toAdd);
                        }
                        else
                        {
                            // Removal tests an unsnapped 16x16 box at the cursor. Only the first
                            // overlapping block is removed, and the loop stops right after Remove
                            // so it never steps further through the changed list.
                            Rectangle collissionRec = new Rectangle(GetAbsoluteMouseXPosition(currentCamera), GetAbsoluteMouseYPosition(currentCamera), 16, 16);
                            foreach (Block block in currentWave.CurrentBlocks.ListOfBlocks)
                            {
                                if (block.CollissionRectangle.Intersects(collissionRec))
                                {
                                    currentWave.CurrentBlocks.ListOfBlocks.Remove(block);
                                    break;
                                }
                            }
                        }
                        break;
                    case EditorMode.Items:
                        if (CurrentItemMode == ItemMode.Add)
                        {
                            // Items get no ID; they are placed at the snapped cursor position the
                            // same way blocks are.
                            Item toAdd = new Item(content, (ItemType)CurrentItemID);
                            toAdd.Position = FindGridLocation(new Vector2(GetAbsoluteMouseXPosition(currentCamera), GetAbsoluteMouseYPosition(currentCamera)));
                            currentWave.CurrentItems.ListOfItems.Add(toAdd);
                        }
                        else
                        {
                            Rectangle collissionRec = new Rectangle(GetAbsoluteMouseXPosition(currentCamera), GetAbsoluteMouseYPosition(currentCamera), 16, 16);
                            foreach (Item item in currentWave.CurrentItems.ListOfItems)
                            {
                                if (item.CollissionRectangle.Intersects(collissionRec))
                                {
                                    currentWave.CurrentItems.ListOfItems.Remove(item);
                                    break;
                                }
                            }
                        }
                        break;
                    case EditorMode.Select:
                        //Find mouse position
                        Rectangle mouseCollission = new Rectangle(GetAbsoluteMouseXPosition(currentCamera), GetAbsoluteMouseYPosition(currentCamera), 16, 16);
                        bool foundBlock = false;
                        foreach (Block block in currentWave.CurrentBlocks.ListOfBlocks)
                        {
                            if (block.CollissionRectangle.Intersects(mouseCollission))
                            {
                                currentBlockID = block.BlockID;
                                foundBlock = true;
                                break;
                            }
                        }
                        //If accessed, blockID was not found. Make null
                        if (!foundBlock)
                            currentBlockID = null;
                        break;
                }
            }
            // Must stay last so that next frame's click test sees this frame's button state.
            previousMouseState = currentMouseState;
        }

        public void Draw(SpriteBatch spriteBatch, ContentManager content, Camera currentCamera, Blocks currentBlocks, GraphicsDevice graphicsDevice, bool isEditor)
        {
            // The stars go into the batch the caller already began, before that batch is ended
            // here.
            debugStars.Draw(spriteBatch);
            spriteBatch.End();
            // Reopens the batch with the camera transform so the wave and cursor are drawn in
            // world coordinates, which match the positions the mouse helpers produce.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState, currentCamera.GetTransformation(graphicsDevice));

            currentWave.CurrentBlocks.Draw(spriteBatch, true,currentCamera);
            currentWave.CurrentItems.Draw(spriteBatch, true,currentCamera);
            switch (CurrentEditorMode)
            {
                case EditorMode.Blocks:
                    if (CurrentBlockMode == BlockMode.Add)
                    {
                        // The preview is rebuilt every frame at the same snapped position a click
                        // would use, so what is shown is where the block lands.
                        Block currentBlock = new Block(content, (Block.BlockType)CurrentBlockID);
                        currentBlock.Position = FindGridLocation(new Vector2(GetAbsoluteMouseXPosition(currentCamera), GetAbsoluteMouseYPosition(currentCamera)));
                        currentBlock.Draw(spriteBatch, isEditor);
                    }
                    else
                    {
                        // In Remove mode the marker shows the unsnapped box used for hit testing.
                        Rectangle recToDraw = new Rectangle(GetAbsoluteMouseXPosition(currentCamera), GetAbsoluteMouseYPosition(currentCamera), 16, 16);
                        spriteBatch.Draw(red, recToDraw, new Color(1f, 0.5f, 0f, 0.75f));
                    }
                    break;
                case EditorMode.Items:
                    if (CurrentItemMode == ItemMode.Add)
                    {
                        Item currentItem = new Item(content, (ItemType)CurrentItemID);
                        currentItem.Position = FindGridLocation(new Vector2(GetAbsoluteMouseXPosition(currentCamera), GetAbsoluteMouseYPosition(currentCamera)));
                        currentItem.Draw(spriteBatch, isEditor);
                    }
                    else
                    {
                        Rectangle recToDraw = new Rectangle(GetAbsoluteMouseXPosition(currentCamera), GetAbsoluteMouseYPosition(currentCamera), 16, 16);
                        spriteBatch.Draw(red, recToDraw, new Color(1f, 0.5f, 0f, 0.75f));
                    }
                    break;
                case EditorMode.Select:
                    //Draw the selection box
                    Rectangle recToDrawMouse = new Rectangle(GetAbsoluteMouseXPosition(currentCamera), GetAbsoluteMouseYPosition(currentCamera), 16, 16);
                    spriteBatch.Draw(red, recToDrawMouse, new Color(1f, 0.5f, 0f, 0.75f));
                    //Now do for any blocks on the game that have movement.
                    foreach (Block block in currentWave.CurrentBlocks.ListOfBlocks)
                    {
                        // Only blocks with nonzero X speed get their speed written just inside
                        // their top-left corner.
                        if (block.Speed.X!=0)
                        {
                            spriteBatch.DrawString(debugSpriteFont, block.Speed.X.ToString(), new Vector2(block.Position.X+5,block.Position.Y+5), Color.Red);
                        }
                    }
                    break;
            }
            // Switches to an untransformed batch so the HUD stays fixed on screen. This batch is
            // left open for the caller to end.
            spriteBatch.End();
            spriteBatch.Begin();
            Utilities.DrawCentered(debugSpriteFont, "Editor", 20, Color.Red, spriteBatch);
            Utilities.DrawCentered(debugSpriteFont, CurrentEditorMode.ToString(), 60, Color.Red, spriteBatch);
            if (CurrentEditorMode == EditorMode.Blocks)
            {
                Utilities.DrawCentered(debugSpriteFont, ((Block.BlockType)CurrentBlockID).ToString(), 80, Color.Red, spriteBatch);
                Utilities.DrawCentered(debugSpriteFont, CurrentBlockMode.ToString(), 100, Color.Red, spriteBatch);
                spriteBatch.DrawString(debugSpriteFont, "A - Add", new Vector2(800, 60), Color.Green);
                spriteBatch.DrawString(debugSpriteFont, "R - Remove", new Vector2(800, 80), Color.Green);
            }
            if (CurrentEditorMode == EditorMode.Items)
            {
                Utilities.DrawCentered(debugSpriteFont, ((ItemType)CurrentItemID).ToString(), 80, Color.Red, spriteBatch);
                Utilities.DrawCentered(debugSpriteFont, CurrentItemMode.ToString(), 100, Color.Red, spriteBatch);
                spriteBatch.DrawString(debugSpriteFont, "A - Add", new Vector2(800, 60), Color.Green);
                spriteBatch.DrawString(debugSpriteFont, "R - Remove", new Vector2(800, 80), Color.Green);
            }
            if (CurrentEditorMode == EditorMode.Select)
            {
                if (currentBlockID != null)
                {
                    Utilities.DrawCentered(debugSpriteFont, "BlockID: " + currentBlockID.Value, 80, Color.Red, spriteBatch);
                }
                else
                {
                    Utilities.DrawCentered(debugSpriteFont, "BlockID: None", 80, Color.Red, spriteBatch);
                }
                // The speed line appears only while the selected ID still matches a block; if that
                // block was removed in Blocks mode, only the ID line shows.
                if (currentBlockID != null)
                {
                    foreach (Block block in currentWave.CurrentBlocks.ListOfBlocks)
                    {
                        if (block.BlockID == currentBlockID)
                        {
                            Utilities.DrawCentered(debugSpriteFont, "Speed: " + block.Speed.X, 100,Color.Red,spriteBatch);
                            break;
                        }
                    }
                }
            }
            spriteBatch.DrawString(debugSpriteFont, "Camera: " + currentCamera.Position.X + "," + currentCamera.Position.Y, new Vector2(800, 20), Color.Green);
            // These labels follow the same mapping of snapToGrid to cell size that
            // FindGridLocation uses.
            switch (snapToGrid)
            {
                case 1:
                    spriteBatch.DrawString(debugSpriteFont, "Off - S to Toggle SnapTo", new Vector2(800, 40), Color.Green);
                    break;
                case 2:
                    spriteBatch.DrawString(debugSpriteFont, "16x16 - S to Toggle SnapTo", new Vector2(800, 40), Color.Green);
                    break;
                case 3:
                    spriteBatch.DrawString(debugSpriteFont, "32x32 - S to Toggle SnapTo", new Vector2(800, 40), Color.Green);
                    break;
                case 4:
                    spriteBatch.DrawString(debugSpriteFont, "64x64 - S to Toggle SnapTo", new Vector2(800, 40), Color.Green);
                    break;
            }
            spriteBatch.DrawString(debugSpriteFont, "F1 - Save", new Vector2(50, 600), Color.Orange);
            spriteBatch.DrawString(debugSpriteFont, "F2 - Load", new Vector2(50, 630), Color.Orange);
            spriteBatch.DrawString(debugSpriteFont, "Space - Change Mode", new Vector2(50, 660), Color.Orange);
            // Shows screen X next to world Y; X needs no conversion because
            // GetAbsoluteMouseXPosition ignores the camera.
            spriteBatch.DrawString(debugSpriteFont, "Mouse - " + currentMouseState.X + "," + GetAbsoluteMouseYPosition(currentCamera), new Vector2(50, 690), Color.Orange);
        }

        #region SaveFile
        private void LoadFile(ContentManager content)
        {
        }
        private void SaveFile()
        {
        }

        /// <summary>
        /// Builds the text form of the wave. First it sorts the live block and item lists and
        /// replaces them with deduplicated lists, so calling it changes the wave being edited as
        /// well as producing text.
        /// </summary>
        private string CreateSaveText()
        {
            //Sort the blocks
            currentWave.CurrentBlocks.SortBlocks();
            currentWave.CurrentItems.SortItems();
            //Remove Duplicate Blocks
            currentWave.CurrentBlocks.ListOfBlocks = Utilities.RemoveDuplicateBlocks(currentWave.CurrentBlocks.ListOfBlocks);
            currentWave.CurrentItems.ListOfItems = Utilities.RemoveDuplicateItems(currentWave.CurrentItems.ListOfItems);

            string toReturn = string.Empty;
            // Each block line is type number, x, y and X speed, separated by commas; for example,
            // type 3 at (32, 64) with speed 50 gives "3, 32, 64, 50". Each section ends with *END*
            // and a blank line.
            toReturn += "- Blocks (type,x,y)" + Environment.NewLine;
            foreach (Block block in currentWave.CurrentBlocks.ListOfBlocks)
            {
                toReturn += Convert.ToInt32(block.CurrentBlockType).ToString() + ", " + block.Position.X.ToString()
                    + ", " + block.Position.Y.ToString()+", "+block.Speed.X.ToString()+Environment.NewLine;
            }
            toReturn += "*END*" + Environment.NewLine;
            toReturn += Environment.NewLine;
            toReturn += "- Items (type,x,y)" + Environment.NewLine;
            foreach (Item item in currentWave.CurrentItems.ListOfItems)
            {
                // Item lines have three fields: type number, x and y.
                toReturn += Convert.ToInt32(item.CurrentItemType).ToString() + ", " + item.Position.X.ToString()
                    + ", " + item.Position.Y.ToString() + Environment.NewLine;
            }
            toReturn += "*END*" + Environment.NewLine;
            toReturn += Environment.NewLine;
            return toReturn;
        }
        #endregion

        #region Utilities
        /// <summary>
        /// World Y is screen Y plus camera Y minus 360. With the camera at 360 (its lowest point),
        /// mouse Y 100 gives 100; with the camera scrolled up to 0, it gives -260.
        /// </summary>
        private int GetAbsoluteMouseYPosition(Camera currentCamera)
        {
            return Convert.ToInt32(currentMouseState.Y + currentCamera.Position.Y - 360);
        }
        /// <summary>
        /// The camera's X position is not used, so world X is the screen X.
        /// </summary>
        private int GetAbsoluteMouseXPosition(Camera currentCamera)
        {
            return Convert.ToInt32(currentMouseState.X);
        }
        /// <summary>
        /// Snaps by flooring each coordinate to a multiple of the cell size; setting 1 returns the
        /// input unchanged. Example with 16: (37, -5) gives floor(2.31) = 2 → 32 and floor(-0.31) =
        /// -1 → -16, so negative values round down, not toward zero.
        /// </summary>
        public Vector2 FindGridLocation(Vector2 inputVector)
        {
            int gridType = 0;
            switch(snapToGrid)
            {
                case 1:
                    //No grid snap
                    return inputVector;
                case 2:
                    gridType = 16;
                    break;
                case 3:
                    gridType = 32;
                    break;
                case 4:
                    gridType = 64;
                    break;
            }
            // gridType is nonzero here because snapToGrid stays within 1..4 and case 1 has already
            // returned.
            float outputX = Convert.ToInt64(Math.Floor(inputVector.X / gridType));
            float outputY = Convert.ToInt64(Math.Floor(inputVector.Y / gridType));
            return new Vector2(outputX * gridType, outputY * gridType);
        }
        #endregion
    }
}
