/*
 * Builds one wave: the constructor picks the level size and banner texture from the wave number,
 * and Load fills CurrentBlocks and CurrentItems from a comma-separated text file in the title's
 * Waves folder. The file lists blocks first, then items, and each "*END*" line moves to the next
 * section. Draw shows only the banner, at WaveTexturePosition, which the constructor places above
 * y = 0. Load clears both lists first, so calling it again replaces the wave's contents.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace HyperShip
{
    /// <summary>
    /// Wave Class to display and load wave
    /// parameters
    /// </summary>
    public class Wave
    {
        /// <summary>
        /// Separator for every data line that Load splits.
        /// </summary>
        private char[] delimiterChars = { ',' };
        private Texture2D waveTexture;
        private Block newBlock;
        private Item newItem;
        private string[] fieldValues;
        private StreamReader levelFileStream;
        private LoadType thisLoadType;
        private string thisLine;
        /// <summary>
        /// Counts the blocks added during the current Load and becomes each block's BlockID, so IDs
        /// run 0, 1, 2 in file order; items do not advance it.
        /// </summary>
        private int blockCount;

        #region AccessMethods

        public Blocks CurrentBlocks { get; set; }
        public Items CurrentItems { get; set; }
        public bool IsEditor { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 WaveTexturePosition { get; set; }
        public int WaveNumber { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public float LevelSize { get; set; }

        #endregion

        /// <summary>
        /// Load Type Enum for loading levels
        /// </summary>
        public enum LoadType
        {
            /// <summary>
            /// Load moves through these values with ++ on each "*END*" line, so Blocks must be 0
            /// for loading to begin in the block section.
            /// </summary>
            Blocks = 0,
            Items = 1
        }

        /// <summary>
        /// Wave Class Constructor
        /// </summary>
        /// <param name="content">XNA Content Manager</param>
        /// <param name="waveNumber">Wave Number</param>
        public Wave(ContentManager content, int waveNumber)
        {
            this.CurrentBlocks = new Blocks(content);
            this.CurrentItems = new Items(content);
            this.IsEditor = false;

            this.Position = Vector2.Zero;
            this.WaveNumber = waveNumber;
            // Default size, which wave 3 keeps because its case sets only the texture.
            this.LevelSize = 33000f;

            switch (this.WaveNumber)
            {
                case 1:
                    this.LevelSize = 33000f;
                    waveTexture = content.Load<Texture2D>("UI\\Wave1");
                    break;

                case 2:
                    this.LevelSize = 35000f;
                    waveTexture = content.Load<Texture2D>("UI\\Wave2");
                    break;

                case 3:
                    waveTexture = content.Load<Texture2D>("UI\\Wave3");
                    break;

                case 4:
                    this.LevelSize = 33500f;
                    waveTexture = content.Load<Texture2D>("UI\\Wave4");
                    break;

                case 5:
                    this.LevelSize = 34500f;
                    waveTexture = content.Load<Texture2D>("UI\\Wave5");
                    break;

                case 6:
                    this.LevelSize = 42500f;
                    waveTexture = content.Load<Texture2D>("UI\\Wave6");
                    break;

                case 7:
                    this.LevelSize = 33500f;
                    waveTexture = content.Load<Texture2D>("UI\\Wave7");
                    break;

                case 8:
                    this.LevelSize = 33500f;
                    waveTexture = content.Load<Texture2D>("UI\\Wave8");
                    break;

                case 9:
                    this.LevelSize = 34500f;
                    waveTexture = content.Load<Texture2D>("UI\\Wave9");
                    break;

                case 10:
                    this.LevelSize = 35000f;
                    waveTexture = content.Load<Texture2D>("UI\\WaveFinal");
                    break;

                case 11:
                    // Wave 11 loads the final banner, but Draw never shows it for wave 11, so here
                    // it only supplies Width and Height.
                    this.LevelSize = 10000f;
                    waveTexture = content.Load<Texture2D>("UI\\WaveFinal");
                    break;
            }

            // For a banner 100 pixels tall, Y = -110, which puts it wholly above y = 0 with a 10
            // pixel gap.
            this.WaveTexturePosition = new Vector2(0, -waveTexture.Height - 10);
            this.Width = waveTexture.Width;
            this.Height = waveTexture.Height;
        }

        /// <summary>
        /// Draw Method
        /// </summary>
        /// <param name="spriteBatch">XNA SpriteBatch</param>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Waves 11 and above draw no banner.
            if (this.WaveNumber < 11)
            {
                // Drawing stops once the banner's Y has moved to 800 or beyond; nothing in this
                // class changes Y after construction.
                if (this.WaveTexturePosition.Y < 800 )
                {
                    // The destination rectangle uses the texture's own size, so the banner is
                    // drawn unscaled; Convert.ToInt32 rounds half to even, for example 2.5 becomes
                    // 2.
                    spriteBatch.Draw(waveTexture,
                    new Rectangle(Convert.ToInt32(this.WaveTexturePosition.X),
                                Convert.ToInt32(this.WaveTexturePosition.Y),
                                this.Width, this.Height),
                    Color.White);
                }
            }
        }

        /// <summary>
        /// Wave loading method
        /// </summary>
        /// <param name="content">XNA content manager</param>
        /// <param name="levelName">String for the level name</param>
        public void Load(ContentManager content, string levelName)
        {
            // Resetting here makes a repeated Load start again in the block section, with IDs
            // restarting at 0.
            this.thisLoadType = LoadType.Blocks;
            this.thisLine = string.Empty;
            this.blockCount = 0;

            //Clear everything
            this.CurrentItems.ListOfItems.Clear();
            this.CurrentBlocks.ListOfBlocks.Clear();


            // File.OpenText throws if the named wave file does not exist.
            this.levelFileStream = File.OpenText(Path.Combine(StorageContainer.TitleLocation, "Waves", levelName));

            while ((thisLine = this.levelFileStream.ReadLine()) != null)
            {
                //Not a comment or a line break
                if (this.thisLine.Length > 0 && this.thisLine[0].ToString() != "-")
                {
                    if (this.thisLine == "*END*")
                    {
                        // After the Items section, a further "*END*" gives a value that matches no
                        // case, so any later lines are split but ignored.
                        thisLoadType++;
                    }
                    else
                    {
                        // Fields are type, X and Y, plus a horizontal speed for blocks. For
                        // example, the line "2,100,-500,40" makes a type 2 block at (100, -500)
                        // with X speed 40.
                        fieldValues = thisLine.Split(delimiterChars);

                        switch (thisLoadType)
                        {
                            case LoadType.Blocks:
                                // Convert.ToInt64 throws on a field that is not an integer, and a
                                // line with too few fields throws when a missing index is read.
                                this.newBlock = new Block(content, (Block.BlockType)Convert.ToInt64(fieldValues[0]));
                                this.newBlock.Position = new Vector2(Convert.ToInt64(fieldValues[1]), Convert.ToInt64(fieldValues[2]));
                                // Keeps a copy of the starting position separate from Position.
                                this.newBlock.InitialPosition = this.newBlock.Position;
                                this.newBlock.BlockID = this.blockCount;

                                // Only the X speed comes from the file. The Y speed is fixed by
                                // type: 50 for SpaceBees, 25 for the three deflector colours and 0
                                // for everything else.
                                if (this.newBlock.CurrentBlockType == Block.BlockType.SpaceBees)
                                {
                                    this.newBlock.Speed = new Vector2(Convert.ToInt64(fieldValues[3]), 50);
                                }
                                else if (this.newBlock.CurrentBlockType == Block.BlockType.DeflectorBlue
                                    || this.newBlock.CurrentBlockType == Block.BlockType.DeflectorGreen
                                    || this.newBlock.CurrentBlockType == Block.BlockType.DeflectorRed)
                                {
                                    this.newBlock.Speed = new Vector2(Convert.ToInt64(fieldValues[3]), 25);
                                }
                                else
                                {
                                    this.newBlock.Speed = new Vector2(Convert.ToInt64(fieldValues[3]), 0);
                                }

                                CurrentBlocks.ListOfBlocks.Add(this.newBlock);
                                this.blockCount++;
                                break;

                            case LoadType.Items:
                                // Items read only type, X and Y; any fourth field is ignored.
                                this.newItem = new Item(content, (ItemType)Convert.ToInt64(fieldValues[0]));
                                this.newItem.Position = new Vector2(Convert.ToInt64(fieldValues[1]), Convert.ToInt64(fieldValues[2]));
                                this.newItem.InitialPosition = this.newItem.Position;
                                CurrentItems.ListOfItems.Add(this.newItem);
                                break;
                        }
                    }
                }
            }

            this.levelFileStream.Close();
        }
    }
}
