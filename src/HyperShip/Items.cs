using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace HyperShip
{
    //---------------------------------------------------
    // File Description: This class stores the list of all items for a level
    //---------------------------------------------------
    public class Items
    {
        // Stores a speed that will be made equal to the current level's speed
        Vector2 speed;

        // Used to track the current animation for all items
        int backgroundFrame;
        float backgroundTimer;
        /// <summary>
        /// Background frames advance every 0.05 seconds, so the four frames loop about every 0.2
        /// seconds.
        /// </summary>
        const float TIME_PER_BACKGROUND_FRAME = 0.05f;
        // Used to store the textures for essentially the "undelrying" black swirl for a special item
        List<Texture2D> backgroundTextures;

        
        // List of all the items for the level
        public List<Item> ListOfItems
        {
            get;
            set;
        }
        
        
        /// <summary>
        /// This will hold the last non active item.  This is needed because
        /// we prevent randomly selecting the same or recently resused item
        /// </summary>
        public int LastInactiveItem
        {
            get;
            set;
        }

        #region Constructor
        // Loads in all of the possible item textures
        public Items(ContentManager content)
        {
            // Create the list of possible items
            ListOfItems = new List<Item>();

            // Load in items background for special items
            backgroundTextures = new List<Texture2D>();
            Texture2D texture;
            
            texture = content.Load<Texture2D>(@"Items\ItemBackground1");
            backgroundTextures.Add(texture);
            texture = content.Load<Texture2D>(@"Items\ItemBackground2");
            backgroundTextures.Add(texture);
            texture = content.Load<Texture2D>(@"Items\ItemBackground3");
            backgroundTextures.Add(texture);
            texture = content.Load<Texture2D>(@"Items\ItemBackground4");
            backgroundTextures.Add(texture);

            // Items before this index are skipped by both Update and Draw. The list must stay
            // sorted, see SortItems, for this window to hold.
            LastInactiveItem = 0;
        }
        #endregion

        // Update the item animation
        public void Update(Vector2 levelSpeed, Camera currentCamera)
        {
            // Store the level speed
            speed = levelSpeed;

            // Non-item animation: Updates the special background item frame
            if (backgroundTimer > 0.0f)
            {
                backgroundTimer -= Program.ElapsedTime;
            }
            else
            {
                backgroundTimer = TIME_PER_BACKGROUND_FRAME;
                backgroundFrame++;
                // Wraps after index 3 to match the four background textures loaded in the
                // constructor.
                if (backgroundFrame > 3)
                {
                    backgroundFrame = 0;
                }
            }

            bool checkLastInactive = true;
            // Start from the last inactive item, earlier items are not updated
            for (int i = LastInactiveItem; i < ListOfItems.Count(); ++i)
            {
                // Check to see if the item is too far ahead of the screen
                if (ListOfItems[i].Position.Y < currentCamera.Position.Y - 360f - 512f)
                {
                    // Once set, this stays false for the rest of the loop. Later items still
                    // animate, but their score timers and deactivation are not processed.
                    checkLastInactive = false;
                }

                // Update animation frame
                if (ListOfItems[i].AnimationTimer > 0.0f)
                {
                    ListOfItems[i].AnimationTimer -= Program.ElapsedTime;
                }
                else
                {
                    ListOfItems[i].AnimationTimer = ListOfItems[i].AnimationTime;
                    ListOfItems[i].CurrentTexture += 1;
                    // The frame wraps to 0 after MaxTextures - 1.
                    if (ListOfItems[i].CurrentTexture > ListOfItems[i].MaxTextures - 1)
                    {
                        ListOfItems[i].CurrentTexture = 0;
                    }
                }

                // Only while items are still near the screen
                if (checkLastInactive)
                {
                    // Keep old score showing even if ite ms now inactive, this will draw
                    // it at the spot where it WAS, until the time runs out
                    if (!ListOfItems[i].Active && ListOfItems[i].ScoreDisplayTimer > 0.0f)
                    {
                        ListOfItems[i].ScoreDisplayTimer -= Program.ElapsedTime;

                        if (ListOfItems[i].KeepOnScreen)
                        {
                            // While the score is showing, the item is moved against the level
                            // speed so the score stays at a fixed place on screen.
                            ListOfItems[i].Position = new Vector2(ListOfItems[i].Position.X, ListOfItems[i].Position.Y - levelSpeed.Y * Program.ElapsedTime);
                        }
                    }

                    // If it is moved off screen, set them as not active so they can respawn
                    if (ListOfItems[i].Position.Y > 360f + currentCamera.Position.Y)
                    {
                        ListOfItems[i].Active = false;
                    }
                }
            }
        }

        // Update the particles
        public void UpdateParticles(Level currentLevel, Camera currentCamera)
        {
            for (int i = 0; i < ListOfItems.Count(); ++i)
            {
                ListOfItems[i].UpdateParticles(currentLevel);
            }
        }

        // Draw the item
        public void Draw(SpriteBatch spriteBatch, bool isEditor, Camera currentCamera)
        {
            // Start from the last inactive item
            for (int i = LastInactiveItem; i < ListOfItems.Count(); ++i)
            {
                // Stop once items are too far ahead of the screen, unless in the editor
                if (ListOfItems[i].Position.Y < currentCamera.Position.Y - 360f - 512f && !isEditor)
                {
                    return;
                }

                // Check for chaser background
                if (ListOfItems[i].HasBackground && ListOfItems[i].Active)
                {
                    // Using 64x64 same size as non special items
                    spriteBatch.Draw(backgroundTextures[backgroundFrame],
                        new Rectangle(Convert.ToInt32(ListOfItems[i].Position.X - 16), Convert.ToInt32(ListOfItems[i].Position.Y - 16), 64, 64),
                        Color.White);
                }

                // Have item draw itself
                ListOfItems[i].Draw(spriteBatch, isEditor);
            }
        }

        // Reset the item back to the first one
        public void Reset()
        {
            for (int i = 0; i < ListOfItems.Count(); ++i)
            {
                ListOfItems[i].Reset();
            }

            // Resetting the index brings the whole list back into the update and draw window.
            LastInactiveItem = 0;
        }

        public void SortItems()
        {
            // Uses Item's own comparison. It must be called after items are added or moved,
            // because Update and Draw rely on this order.
            ListOfItems.Sort();
        }
    }
}
