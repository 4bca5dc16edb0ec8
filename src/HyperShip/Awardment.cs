/*
 * Represents one awardment. The constructor fixes its type, starts it incomplete at the origin,
 * loads a lit icon, an unlit icon and a list font, and picks a title and description for that
 * type. The owning Awardments collection later sets Complete when its Update sees the goal met,
 * and sets Position for each visible row before calling Draw. Draw renders the icon and two text
 * lines, in full color when complete and dimmed when not. The texts are display only; the tests
 * that unlock each type are in Awardments.Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace HyperShip
{
    /// <summary>
    /// This is one Awardment
    /// </summary>
    public class Awardment
    {
        #region Constructors and Deconstructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="initialAwardmentType">The inital type</param>
        /// <param name="content">The Content Manager</param>
        public Awardment(AwardmentType initialAwardmentType, ContentManager content)
        {
            // Only a starting value; Awardments.DrawList overwrites Position each time the row is
            // drawn.
            this.Position = Vector2.Zero;
            this.CurrentAwardmentType = initialAwardmentType;
            this.Complete = false;
            // A 25 percent grey, used for both text lines of an awardment not yet complete.
            this.inactiveColor = new Color(0.25f, 0.25f, 0.25f);
            // Awardments builds 20 of these, so each asset is requested 20 times; the XNA
            // ContentManager returns its already loaded copy for a repeated asset name.
            this.awardmentSmallIconOn = content.Load<Texture2D>("UI\\AwardmentIconSmallOn");
            this.awardmentSmallIconOff = content.Load<Texture2D>("UI\\AwardmentIconSmallOff");
            this.awardmentListText = content.Load<SpriteFont>("Fonts\\AwardmentFont");
            // Every AwardmentType value has a case here, so only a value cast from outside the
            // enum reaches default. Changing a description does not change its goal: "Reach 1200
            // Speed" is tested separately in Awardments.Update as LevelSpeed >= 1200.
            switch (this.CurrentAwardmentType)
            {
                case AwardmentType.ReachMaxSpeed:
                    this.Description = "Max Speed Attained";
                    this.AwardmentName = "All She's Got";                    
                    break;
                case AwardmentType.Reach1200Speed:
                    this.Description = "Reach 1200 Speed";
                    this.AwardmentName = "Quick as a Fox";                    
                    break;
                case AwardmentType.Reach1500Speed:
                    this.Description = "Reach 1500 Speed";
                    this.AwardmentName = "Quick as a Super Fox";                    
                    break;
                case AwardmentType.DestroyGiantAsteroid:
                    this.Description = "Destroy Giant Asteroid";
                    this.AwardmentName = "The Bigger They Are";                    
                    break;
                case AwardmentType.CompleteAllWaves:
                    this.Description = "Complete All Normal Waves";
                    this.AwardmentName = "Not Bad, Do It Again";                    
                    break;
                case AwardmentType.CompleteAllHardCoreWaves:
                    this.Description = "Complete All Hardcore Waves";
                    this.AwardmentName = "Ace of Space";                    
                    break;
                case AwardmentType.CompleteAllCoinDownWaves:
                    this.Description = "Complete All Coin Down Waves";
                    this.AwardmentName = "math wiz you is";
                    break;
                case AwardmentType.Collect1000Coins:
                    this.Description = "Collect 1000 Coins";
                    this.AwardmentName = "What Nice Coins";                    
                    break;
                case AwardmentType.Collect2000Coins:
                    this.Description = "Collect 2000 Coins";
                    this.AwardmentName = "The Better To Spend";                    
                    break;
                case AwardmentType.Collect200CoinDown:
                    this.Description = "Reach 200 Coins In Coin Down";
                    this.AwardmentName = "Coins keep Ticking Away";
                    break;
                case AwardmentType.Score150k:
                    this.Description = "Score 150,000 Points";
                    this.AwardmentName = "Points Aren't Money";
                    break;
                case AwardmentType.CompleteWavesTwice:
                    this.Description = "Complete All Waves Twice";
                    this.AwardmentName = "Twice As Nice";
                    break;
                case AwardmentType.TenGreenCoins:
                    this.Description = "Collect 10 Green Coins";
                    this.AwardmentName = "Gotta Catch Some of Them";
                    break;
                // The 15 in this text matches the SpaceMinesDetroyed >= 15 test in
                // Awardments.Update, so the two need to change together.
                case AwardmentType.DestorySpaceMines:
                    this.Description = "Destroy 15 Space Mines";
                    this.AwardmentName = "Space Mine Sweeper";
                    break;
                case AwardmentType.FiveXMultiplier:
                    this.Description = "Get 5x Score Multiplier";
                    this.AwardmentName = "The Points Will Flow";
                    break;
                case AwardmentType.ItTakesTwo:
                    this.Description = "Complete Wave 2 With 2 Players";
                    this.AwardmentName = "It Takes Two";
                    break;
                case AwardmentType.FunSloth:
                    this.Description = "Find and capture the fun Sloth";
                    this.AwardmentName = "sloths are fun";
                    break;
                case AwardmentType.NoFiring:
                    this.Description = "Complete a Wave without firing";
                    this.AwardmentName = "Man of peace";
                    break;
                case AwardmentType.ThreeBombs:
                    this.Description = "hold three bombs at once";
                    this.AwardmentName = "Pack rat";
                    break;
                case AwardmentType.SpaceBees:
                    this.Description = "Kill some space bees";
                    this.AwardmentName = "Space Bee Death";
                    break;
                // An out-of-range type leaves Description and AwardmentName null. Draw still works
                // because string concatenation treats null as empty, so the row shows only "n - "
                // and the indent.
                default:
                    break;
            }
        }        

        #endregion

        #region Properties

        /// <summary>
        /// Shown on the second line of the row, after a four-space indent added in Draw.
        /// </summary>
        private string description;
        public string Description
        {
            get { return this.description; }
            set { this.description = value; }
        }

        /// <summary>
        /// Shown after the row number, and copied into the banner message by Awardments.Update when
        /// this awardment unlocks.
        /// </summary>
        private string awardmentName;
        public string AwardmentName
        {
            get { return this.awardmentName; }
            set { this.awardmentName = value; }
        }

        /// <summary>
        /// Setting this after construction does not refresh Description or AwardmentName, which the
        /// constructor chose from the initial type.
        /// </summary>
        private AwardmentType currentAwardmentType;
        public AwardmentType CurrentAwardmentType
        {
            get { return this.currentAwardmentType; }
            set { this.currentAwardmentType = value; }
        }

        /// <summary>
        /// Top-left of the row in screen pixels. Draw moves the icon 15 down and the text 40 right
        /// of it.
        /// </summary>
        private Vector2 position;
        public Vector2 Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        /// <summary>
        /// Awardments sets this in Update, reads it from the save file in LoadAwardments and clears
        /// it in SetAllFalse. It is saved as a "1" or "0" line.
        /// </summary>
        private bool complete;
        public bool Complete
        {
            get { return this.complete; }
            set { this.complete = value; }
        }

        #endregion

        #region Variables

        // Resources
        private Texture2D awardmentSmallIconOn;
        private Texture2D awardmentSmallIconOff;
        private SpriteFont awardmentListText;
        private Color inactiveColor;

        #endregion       

        #region Drawing

        /// <summary>
        /// Draw the awardment
        /// </summary>
        /// <param name="spriteBatch">The batch to draw to</param>
        /// <param name="number">The number under</param>
        /// <returns>Void</returns>
        public void Draw(SpriteBatch spriteBatch, int number)
        {
            // Both branches use the same layout; only the icon and the text colors differ.
            if (this.Complete)
            {
                // Convert.ToInt32 rounds the float position to a whole pixel. Example: Position
                // (310, 200) puts the icon at (310, 215) at the on texture's own size, the title
                // at (350, 205) and the description at (350, 230).
                spriteBatch.Draw(this.awardmentSmallIconOn, new Rectangle(Convert.ToInt32(this.Position.X), Convert.ToInt32(this.Position.Y + 15), awardmentSmallIconOn.Width, awardmentSmallIconOn.Height), Color.White);
                // number is the 1-based list index passed by DrawList, giving text such as "3 -
                // Quick as a Super Fox", drawn in red once complete.
                Utilities.DrawFontWithShadow(this.awardmentListText, number.ToString() + " - " + this.AwardmentName, new Vector2(this.Position.X + 40, this.Position.Y + 5), Color.Red, spriteBatch);
                Utilities.DrawFontWithShadow(this.awardmentListText, "    " + this.Description, new Vector2(this.Position.X + 40, this.Position.Y + 30), Color.White, spriteBatch);
            }
            else
            {
                // The unlit icon and the two grey text lines mark an awardment that has not been
                // earned yet.
                spriteBatch.Draw(this.awardmentSmallIconOff, new Rectangle(Convert.ToInt32(this.Position.X), Convert.ToInt32(this.Position.Y + 15), awardmentSmallIconOn.Width, awardmentSmallIconOn.Height), Color.White);
                Utilities.DrawFontWithShadow(this.awardmentListText, number.ToString() + " - " + this.AwardmentName, new Vector2(this.Position.X + 40, this.Position.Y + 5), this.inactiveColor, spriteBatch);
                Utilities.DrawFontWithShadow(this.awardmentListText, "    " + this.Description, new Vector2(this.Position.X + 40, this.Position.Y + 30), this.inactiveColor, spriteBatch);
            }
        }

        #endregion
    }
}
