/*
 * Holds every awardment in a fixed order and drives how they unlock, show on screen and are
 * stored. The constructor loads the banner and list art and adds one Awardment per type, 20 in
 * all; that order is both the on-screen numbering and the line order of the save file. Gameplay
 * code sets the shared flags, and Update tests each incomplete awardment against those flags, the
 * ships and the level. A new unlock plays a cue, starts the banner timer and raises NeedToSave.
 * SaveAwardments writes only while NeedToSave is set, and LoadAwardments reads the flags back in
 * the same order.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace HyperShip
{
    /// <summary>
    /// This is a collection of Awardments
    /// </summary>
    public class Awardments : Collection<Awardment>
    {
        #region Constructors and Deconstructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="content">The Content Manager</param>
        /// <returns>Void</returns>
        public Awardments(ContentManager content)
        {
            // A timer at or below zero hides the banner; Update resets it to
            // AWARDMENT_DISPLAY_TIME on each unlock.
            AwardmentDisplayTimer = 0.0f;
            GiantAsteroidDestroyed = false;
            // Stays empty until the first unlock; Draw shows it only while the timer is positive.
            awardmentDisplayMessage = string.Empty;
            NeedToSave = false;
            CompleteAllWaves = false;
            CompleteTwice = false;
            this.NoShotsFired = false;
            this.HitBees = false;

            // Load the Fonts, Textures and Backround
            black = content.Load<Texture2D>("UI\\Black");
            awardmentIcon = content.Load<Texture2D>("UI\\AwardmentIcon");
            awardmentListText = content.Load<SpriteFont>("Fonts\\AwardmentFont");
            awardmentDisplayText = content.Load<SpriteFont>("Fonts\\ArcadeFontTextureScores");
            awardmentBackground = content.Load<Texture2D>("UI\\AwardmentBackground");
       
            // Create the Awardments
            Awardment newEvent = new Awardment(AwardmentType.ReachMaxSpeed, content);
            // This Add order sets the numbers DrawList shows and the line each awardment takes in
            // Awardments.sav. LoadAwardments assigns lines by index, so inserting or reordering
            // entries moves saved flags onto other awardments; adding new entries at the end keeps
            // existing lines matched.
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.Reach1200Speed, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.Reach1500Speed, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.DestroyGiantAsteroid, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.DestorySpaceMines, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.ThreeBombs, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.SpaceBees, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.Collect1000Coins, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.Collect2000Coins, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.Collect200CoinDown, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.Score150k, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.CompleteAllWaves, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.CompleteWavesTwice, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.NoFiring, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.CompleteAllCoinDownWaves, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.CompleteAllHardCoreWaves, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.FiveXMultiplier, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.TenGreenCoins, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.ItTakesTwo, content);
            this.Add(newEvent);
            newEvent = new Awardment(AwardmentType.FunSloth, content);
            this.Add(newEvent);
        }

        #endregion
    
        #region Properties

        /// <summary>
        /// Update raises this when anything unlocks. SaveAwardments writes only while it is true
        /// and clears it after a successful write.
        /// </summary>
        private bool needToSave;
        public bool NeedToSave
        {
            get { return this.needToSave; }
            set { this.needToSave = value; }
        }
  
        /// <summary>
        /// Update reads this for DestroyGiantAsteroid. Nothing in this class clears it after the
        /// constructor.
        /// </summary>
        private bool giantAsteroidDestroyed;
        public bool GiantAsteroidDestroyed
        {
            get { return this.giantAsteroidDestroyed; }
            set { this.giantAsteroidDestroyed = value; }
        }

        /// <summary>
        /// Shared by three awardments. The game mode current when Update sees this flag true
        /// decides which one unlocks: normal, hardcore or coin down.
        /// </summary>
        private bool completeAllWaves;
        public bool CompleteAllWaves
        {
            get { return this.completeAllWaves; }
            set { this.completeAllWaves = value; }
        }

        /// <summary>
        /// Read by Update, only for CompleteWavesTwice.
        /// </summary>
        private bool completeTwice;
        public bool CompleteTwice
        {
            get { return this.completeTwice; }
            set { this.completeTwice = value; }
        }

        /// <summary>
        /// Update lowers this by Program.ElapsedTime; Draw shows the banner while it is above zero.
        /// </summary>
        private float awardmentDisplayTimer;
        public float AwardmentDisplayTimer
        {
            get { return this.awardmentDisplayTimer; }
            set { this.awardmentDisplayTimer = value; }
        }

        /// <summary>
        /// When true, the next Update outside practice mode unlocks NoFiring.
        /// </summary>
        private bool noShotsFired;
        public bool NoShotsFired
        {
            get { return this.noShotsFired; }
            set { this.noShotsFired = value; }
        }
        
        /// <summary>
        /// When true, the next Update outside practice mode unlocks SpaceBees.
        /// </summary>
        private bool hitBees;
        public bool HitBees
        {
            get { return this.hitBees; }
            set { this.hitBees = value; }
        }


        #endregion

        #region Variables

        /// <summary>
        /// Pixels between rows in DrawList. A full page starting at y 200 puts rows at 200, 270,
        /// 340, 410 and 480.
        /// </summary>
        private const int AWARDMENT_VERTICLE_DRAW_OFFSET = 70;
        /// <summary>
        /// Update loads this into the banner timer on each unlock, in the units of
        /// Program.ElapsedTime.
        /// </summary>
        private const float AWARDMENT_DISPLAY_TIME = 5.0f;
       
        // Resources
        private SpriteFont awardmentListText;
        private SpriteFont awardmentDisplayText;
        private Texture2D black;
        private Texture2D awardmentIcon;
        private Texture2D awardmentBackground;

        // Other Variables
        private string awardmentDisplayMessage;
        /// <summary>
        /// Used only by the ItTakesTwo check, which resets it to zero before each count.
        /// </summary>
        private int activeShipCount;

        #endregion

        #region Drawing

        /// <summary>
        /// Draw the awardment list
        /// </summary>
        /// <param name="spriteBatch">The batch to draw to</param>
        /// <param name="awardmentScrollPosition">The position int the awardment list that we are at</param>
        /// <returns>Void</returns>
        public void DrawList(SpriteBatch spriteBatch, int awardmentScrollPosition)
        {
            // Rows start at y 200. Their icons sit 40 pixels left of xAxis, at x 310, while the
            // summary line starts at x 350.
            int yAxis = 200;
            int xAxis = 350;
            // Draws at most five items starting at awardmentScrollPosition and stops at the end of
            // the list. Example: with 20 items and scroll position 18, only items 18 and 19 are
            // drawn, numbered 19 and 20.
            for (int i = awardmentScrollPosition; i < (awardmentScrollPosition + 5) && i < Items.Count(); i++)
            {
                // Awardment.Draw reads Position, so it must be set before that call.
                Items[i].Position = new Vector2(xAxis - 40, yAxis);
                // Passing i + 1 numbers each row by its place in the whole list, not its place on
                // the page.
                this.Items[i].Draw(spriteBatch, i + 1);
                yAxis += AWARDMENT_VERTICLE_DRAW_OFFSET;
            }

            // By now yAxis is one row step past the last drawn row: 550 after a full page, 340
            // after two rows. The text reads, for example, "Completed 3 of 20".
            string completeText = "Completed " + this.CompleteEventCount().ToString() + " of " + this.Items.Count.ToString();
            Utilities.DrawFontWithShadow(this.awardmentListText, completeText, new Vector2(xAxis, yAxis), Color.Gray, spriteBatch);
        }

        /// <summary>
        /// Draw the awards
        /// </summary>
        /// <param name="spriteBatch">The batch to draw to</param>
        /// <returns>Void</returns>
        public void Draw(SpriteBatch spriteBatch)
        {
            // Nothing is drawn once the timer has run down; only Update moves the timer.
            if (this.awardmentDisplayTimer <= 0.0f)
            {
                return;
            }

            float leftSide = 140.0f;
            int newTop = 72;

            // Draws an 80-pixel strip 1280 wide at y 72, the large icon at x 140, and two text
            // lines at x 240, at y 82 and y 112.
            spriteBatch.Draw(this.awardmentBackground, new Rectangle(0, newTop, 1280, 80), Color.White);
            spriteBatch.Draw(this.awardmentIcon, new Rectangle(Convert.ToInt32(leftSide), newTop, this.awardmentIcon.Width, this.awardmentIcon.Height), Color.White);
            spriteBatch.DrawString(awardmentDisplayText, "Awardment Complete", new Vector2(240.0f, newTop + 10), Color.White);
            // Holds the title of the latest unlock. If two unlock in the same Update pass, the one
            // later in list order is shown.
            spriteBatch.DrawString(awardmentDisplayText, this.awardmentDisplayMessage, new Vector2(240.0f, newTop + 40), Color.White);
        }

         #endregion

        #region Update Logic

        /// <summary>
        /// Count how many awardments have been completed
        /// </summary>
        /// <returns>Int, the number of completed awardments</returns>
        private int CompleteEventCount()
        {
            // Counts the Complete items one by one; only the DrawList summary uses it.
            int count = 0;

            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Items[i].Complete)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Update the Awardments
        /// </summary>
        /// <param name="gameTime">Game Time</param>
        /// <param name="soundBank">The sound bank</param>
        /// <param name="currentShips">The list of ships</param>
        /// <param name="currentLevel">The current level</param>
        /// <param name="currentGameState">The current game state</param>
        /// <returns>Void</returns>
        public void Update(GameTime gameTime, SoundBank soundBank, Ships currentShips, Level currentLevel, GameState currentGameState)
        {
            // Update the awardment display time
            if (this.awardmentDisplayTimer > 0.0f)
            {
                // The timer counts down before the practice check, so a running banner still
                // expires in practice mode. It can go below zero, and Draw treats any value at or
                // below zero as hidden.
                this.awardmentDisplayTimer -= Program.ElapsedTime;
            }

            // No need to run through at all if its practice mode
            if (currentGameState.CurrentGameMode == GameState.GameMode.Practice)
            {
                // Nothing unlocks in practice mode, whatever the flags or ship values are.
                return;
            }

            // Go through each available awardment
            for (int i = 0; i < this.Items.Count; i++)
            {
                // Skip it if its already complete
                if (this.Items[i].Complete)
                {
                    // Completed awardments are not checked again, so each plays its cue and banner
                    // only once until SetAllFalse or LoadAwardments clears it.
                    continue;
                }

                // Is the awardment complete
                bool complete = false;

                // complete starts false for each item, and only the case for that item's type can
                // set it.
                switch (this.Items[i].CurrentAwardmentType)
                {
                    case AwardmentType.ReachMaxSpeed:
                        // Passes only when Program.LevelSpeed equals the level's MaxYSpeed.
                        if (currentLevel.MaxYSpeed == Program.LevelSpeed)
                        {
                            complete = true;
                        }
                        break;
                    case AwardmentType.Reach1200Speed:
                        // The thresholds include the value itself: a speed of exactly 1200.0
                        // unlocks this one. Reaching 1500 in one step unlocks both speed
                        // awardments in the same pass.
                        if(Program.LevelSpeed >= 1200.0f)
                        {
                           complete = true; 
                        }
                        break;
                    case AwardmentType.Reach1500Speed:
                        if (Program.LevelSpeed >= 1500.0f)
                        {
                            complete = true;
                        }
                        break;
                    case AwardmentType.DestroyGiantAsteroid:
                        if (this.GiantAsteroidDestroyed == true)
                        {
                            complete = true;
                        }
                        break;
                    case AwardmentType.CompleteAllWaves:
                        // The mode check picks which of the three wave awardments the shared flag
                        // unlocks. For example, the flag set while in Hardcore mode unlocks only
                        // CompleteAllHardCoreWaves.
                        if (this.CompleteAllWaves == true && currentGameState.CurrentGameMode == GameState.GameMode.Normal)
                        {
                            complete = true;
                        }
                        break;
                    case AwardmentType.CompleteAllHardCoreWaves:
                        if (this.CompleteAllWaves == true && currentGameState.CurrentGameMode == GameState.GameMode.Hardcore)
                        {
                            complete = true;
                        }
                        break;
                    case AwardmentType.CompleteAllCoinDownWaves:
                        if (this.CompleteAllWaves == true && currentGameState.CurrentGameMode == GameState.GameMode.CoinDown)
                        {
                            complete = true;
                        }
                        break;
                    case AwardmentType.Collect1000Coins:
                        // One ship reaching the threshold is enough. The inner break leaves only
                        // the ship loop; the break after it leaves the switch.
                        for (int n = 0; n < currentShips.Count; n++)
                        {
                            if (currentShips[n].Coins >= 1000)
                            {
                                complete = true;
                                break;
                            }
                        }
                        break;
                    case AwardmentType.Collect2000Coins:
                        for (int n = 0; n < currentShips.Count; n++)
                        {
                            if (currentShips[n].Coins >= 2000)
                            {
                                complete = true;
                                break;
                            }
                        }
                        break;
                    case AwardmentType.Collect200CoinDown:
                        for (int n = 0; n < currentShips.Count; n++)
                        {
                            // Tests CurrentCoinCount rather than Coins, and does not check the
                            // game mode.
                            if (currentShips[n].CurrentCoinCount >= 200)
                            {
                                complete = true;
                                break;
                            }
                        }
                        break;
                    case AwardmentType.Score150k:
                        for (int n = 0; n < currentShips.Count; n++)
                        {
                            // Each ship is checked on its own, not summed: two ships at 100,000
                            // each do not unlock it.
                            if (currentShips[n].Score >= 150000)
                            {
                                complete = true;
                                break;
                            }
                        }
                        break;
                    case AwardmentType.CompleteWavesTwice:
                        if (this.CompleteTwice == true)
                        {
                            complete = true;
                        }
                        break;               

                    case AwardmentType.TenGreenCoins:
                        for (int n = 0; n < currentShips.Count; n++)
                        {
                            // Greater than 9 means 10 or more green coins on one ship. This loop
                            // has no break, but the result is the same because complete is never
                            // set back to false.
                            if (currentShips[n].GreenCoinCount > 9)
                            {
                                complete = true;
                            }
                        }
                        break;

                    case AwardmentType.DestorySpaceMines:
                        for (int n = 0; n < currentShips.Count; n++)
                        {
                            // Needs 15 or more mines on a single ship; counts are not added across
                            // ships.
                            if (currentShips[n].SpaceMinesDetroyed >= 15)
                            {
                                complete = true;
                                break;
                            }
                        }
                        break;

                    case AwardmentType.FiveXMultiplier:
                        for (int n = 0; n < currentShips.Count; n++)
                        {
                            // Greater than 4 means a multiplier of 5 or more.
                            if (currentShips[n].CoinScoreMultipler > 4)
                            {
                                complete = true;
                            }
                        }
                        break;

                    case AwardmentType.ItTakesTwo:
                        // Checked only once CurrentWave is above 1. It then needs at least two
                        // ships whose status is Alive or Dead. Example: one Alive ship and one
                        // Dead ship give activeShipCount 2 and unlock it; a single Alive ship
                        // gives 1 and does not.
                        if (currentLevel.CurrentWave > 1)
                        {
                            this.activeShipCount = 0; 
                            for (int n = 0; n < currentShips.Count; n++)
                            {
                                if (currentShips[n].CurrentStatus == Ship.Status.Alive || currentShips[n].CurrentStatus == Ship.Status.Dead)
                                {
                                    this.activeShipCount++;
                                }
                            }

                            if (activeShipCount > 1)
                            {
                                complete = true;
                            }
                        }
                        break;

                    case AwardmentType.FunSloth:
                        for (int n = 0; n < currentShips.Count; n++)
                        {
                            // Any ship holding CollectedSloth unlocks it.
                            if (currentShips[n].CollectedSloth == true)
                            {
                                complete = true;
                            }
                        }
                        break;

                    case AwardmentType.NoFiring:
                        if(this.NoShotsFired)
                        {
                            complete = true;
                        }
                        break;

                    case AwardmentType.ThreeBombs:
                        for (int n = 0; n < currentShips.Count; n++)
                        {
                            // Needs three or more on a single ship.
                            if (currentShips[n].DestroyAllBombs >= 3)
                            {
                                complete = true;
                            }
                        }
                        break;

                    case AwardmentType.SpaceBees:
                        if (this.HitBees)
                        {
                            complete = true;
                        }
                        break;

                    default:
                        break;
                }

                // Runs once for each item that completes in this pass.
                if (complete == true)
                {
                    soundBank.PlayCue("Awardment");
                    this.Items[i].Complete = true;
                    // Set the display time
                    this.AwardmentDisplayTimer = AWARDMENT_DISPLAY_TIME;
                    // The banner shows this title for the full display time; a later unlock
                    // restarts the timer with its own title.
                    this.awardmentDisplayMessage = this.Items[i].AwardmentName;
                    // Signal a save is needed
                    this.NeedToSave = true;
                }
            }
        }

        #endregion

        #region Load and Save
        
        /// <summary>
        /// Load the awardment file if possible
        /// </summary>
        /// <param name="storageDevice">The storage device (Xbox 360)</param>
        /// <returns>Bool, true if successful</returns>
        public bool LoadAwardments(StorageDevice storageDevice)
        {
            // Any exception returns false. Items already read from the file keep their new values.
            try
            {
                // With no device, nothing changes and the method still returns true.
                if (storageDevice != null)
                {
                    // Opens the same "HyperShip" container and file name that SaveAwardments
                    // writes.
                    using (StorageContainer container = storageDevice.OpenContainer("HyperShip"))
                    {
                        // The save location
                        string fileName = Path.Combine(container.Path, "Awardments.sav");

                        // A missing file counts as success and marks every awardment incomplete.
                        if (File.Exists(fileName))
                        {
                            // Open the save file
                            using (FileStream stream = File.Open(fileName, FileMode.Open))
                            {
                                // Open a reader
                                StreamReader reader = new StreamReader(stream);

                                // Each pass reads one line per item in list order; "0" becomes
                                // false and any other integer becomes true. If the file ends
                                // early, ReadLine returns null, Convert.ToInt32 turns that into 0,
                                // and the remaining items become false. A line that is not a
                                // number throws, and the method returns false. Lines beyond the
                                // item count start another pass from item 0.
                                while (reader.Peek() > -1)
                                {
                                    for (int i = 0; i < this.Items.Count(); i++)
                                    {
                                        this.Items[i].Complete = Convert.ToBoolean(Convert.ToInt32(reader.ReadLine()));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // If save not found set all to false
                            foreach (Awardment awardment in this)
                            {
                                awardment.Complete = false;
                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Save the awardment data
        /// </summary>
        /// <param name="storageDevice">The storage device (Xbox 360)</param>
        /// <returns>Bool, true if successful</returns>
        public bool SaveAwardments(StorageDevice storageDevice)
        {
            // Returns true without touching storage when nothing has unlocked since the last save.
            if (this.NeedToSave == true)
            {
                try
                {
                    // With no device, nothing is written and NeedToSave stays true, so a later
                    // call writes it; the method still returns true.
                    if (storageDevice != null)
                    {
                        // Open the save location
                        using (StorageContainer container = storageDevice.OpenContainer("HyperShip"))
                        {
                            string fileName = Path.Combine(container.Path, "Awardments.sav");
                            // Builds the whole file text in memory, one line per item in
                            // collection order. FileMode.Create then replaces any existing file.
                            string awardmentData = string.Empty;

                            // Fix the formatting for the save file
                            foreach (Awardment awardment in this)
                            {
                                // Convert.ToInt32 on a bool gives 1 or 0. For example, three items
                                // with only the first complete produce the lines "1", "0", "0".
                                awardmentData += Convert.ToInt32(awardment.Complete).ToString() + Environment.NewLine;
                            }

                            // Open the file
                            using (FileStream stream = File.Open(fileName, FileMode.Create))
                            {
                                // Write to it
                                using (StreamWriter writer = new StreamWriter(stream))
                                {
                                    // Write the awards
                                    writer.Write(awardmentData);
                                }
                            }
                        }

                        // Dont need to save, since we saved
                        this.NeedToSave = false;
                    }
                }
                catch (System.Exception)
                {
                    // After a failure NeedToSave is still set, so the next call tries again.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Set all awardments to false
        /// </summary>
        /// <returns>Void</returns>
        public void SetAllFalse()
        {
            // Clears only the Complete flags; NeedToSave and the shared flags stay as they are.
            // The cleared state reaches the save file only once something sets NeedToSave. If a
            // flag such as GiantAsteroidDestroyed is still true, the next Update outside practice
            // unlocks that awardment again.
            foreach (Awardment awd in this)
            {
                awd.Complete = false;
            }
        }

        #endregion
    }
}
