/*
 * Reads saved data from the storage device in Program.Device and draws the game's mostly static
 * screens. The three loaders each open the "Hypership" container and, if their .sav file exists,
 * read it line by line. The result goes into currentLevel or into the Highscores2.Storage
 * component at Components[0]. Any exception instead sets fileSaveMessage and starts
 * fileSaveErrorTimer, which DrawTitle reads to change how the title is drawn. Every draw method
 * except DrawOtherGames paints the star field first and then layers images and text onto
 * spriteBatch in call order. Timers and page indexes such as elnoRiaIntroTimer, introTimer,
 * creditsPage and HelpScreen choose what appears; nothing here changes them.
 */
#region Using Statements
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;

using Highscores2;

using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.Storage;
using EvlaRix;
#endregion

namespace HyperShip
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Loads the highest wave reached into currentLevel.HighestWave from HighLevel.sav.
        /// </summary>
        private void LoadHighLevel()
        {
            // Reset first so that with no device or no file the wave stays 0.
            currentLevel.HighestWave = 0;
            try
            {
                if (Program.Device != null)
                {
                    using (StorageContainer container = Program.Device.OpenContainer("Hypership"))
                    {
                        string filePath = System.IO.Path.Combine(container.Path, "HighLevel.sav");

                        if (System.IO.File.Exists(filePath))
                        {
                            using (FileStream fs = System.IO.File.Open(filePath, FileMode.Open))
                            {
                                System.IO.StreamReader sr = new System.IO.StreamReader(fs);
                                // Peek returns -1 at the end of the stream, so every line is read.
                                // Each line overwrites the last, so the last line wins: lines "4"
                                // then "7" give 7. A non-numeric line throws and jumps to the
                                // catch, leaving whatever value was set before it.
                                while (sr.Peek() > -1)
                                {
                                    string line = sr.ReadLine();
                                    currentLevel.HighestWave = Convert.ToInt32(line);
                                }
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
                // Shared with the other loaders; DrawTitle draws the title differently while
                // fileSaveErrorTimer is above zero.
                fileSaveMessage = "Unable to load data from storage device";
                fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
            }
        }
        /// <summary>
        /// Reads AllLocalGamerList.sav, one name per line, into a new list. The list is handed to
        /// the Highscores2.Storage component at Components[0] only when the file exists; otherwise
        /// the component's list is left untouched. If the first component is not a Storage, the
        /// cast throws and the catch reports a load failure.
        /// </summary>
        void LoadAllGamersOnThisXbox()
        {
            List<string> allGamersOnXbox = new List<string>();
            try
            {
                if (Program.Device != null)
                {
                    using (StorageContainer container = Program.Device.OpenContainer("Hypership"))
                    {
                        string filePath = System.IO.Path.Combine(container.Path, "AllLocalGamerList.sav");

                        if (System.IO.File.Exists(filePath))
                        {
                            using (FileStream fs = System.IO.File.Open(filePath, FileMode.Open))
                            {
                                // Lines are added in file order, and blank lines are kept as empty
                                // names.
                                System.IO.StreamReader sr = new System.IO.StreamReader(fs);
                                while (sr.Peek() > -1)
                                {
                                    string line = sr.ReadLine();
                                    allGamersOnXbox.Add(line);
                                }
                            }
                            ((Highscores2.Storage)Components[0]).AllGamersOnThisXbox = allGamersOnXbox;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("LoadAllGamersOnThisXbox(): {0}", e.ToString()));
                fileSaveMessage = "Unable to load data from storage device";
                fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
            }
        }
        /// <summary>
        /// Same steps as LoadAllGamersOnThisXbox, but reads LocalLocalGamerList.sav and sets
        /// LocalGamersOnThisXbox on the same component.
        /// </summary>
        void LoadLocalGamersOnThisXbox()
        {
            List<string> allGamersOnXbox = new List<string>();
            try
            {
                if (Program.Device != null)
                {
                    using (StorageContainer container = Program.Device.OpenContainer("Hypership"))
                    {
                        string filePath = System.IO.Path.Combine(container.Path, "LocalLocalGamerList.sav");

                        if (System.IO.File.Exists(filePath))
                        {
                            using (FileStream fs = System.IO.File.Open(filePath, FileMode.Open))
                            {
                                System.IO.StreamReader sr = new System.IO.StreamReader(fs);
                                while (sr.Peek() > -1)
                                {
                                    string line = sr.ReadLine();
                                    allGamersOnXbox.Add(line);
                                }
                            }
                            ((Highscores2.Storage)Components[0]).LocalGamersOnThisXbox = allGamersOnXbox;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(string.Format("LoadAllGamersOnThisXbox(): {0}", e.ToString()));
                fileSaveMessage = "Unable to load data from storage device";
                fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
            }
        }
        /// <summary>
        /// Fades the studio logo in, then out, over the intro blocks and ship.
        /// </summary>
        void DrawElnoRiaIntro()
        {
            // The float Color constructor takes channels from 0 to 1, so 255f saturates to full
            // white. Only the alpha varies: timer / FILE_SAVE_INITIAL_TIME, which rises as the
            // timer grows.
            if (elnoRiaIntroTimer <= 3.5f)
            {
                logoColor = new Color(255f, 255f, 255f, elnoRiaIntroTimer / FILE_SAVE_INITIAL_TIME);
            }
            else if (elnoRiaIntroTimer <= ELNORIA_INTRO_TIME)
            {
                // This is 2 minus the ratio, so alpha falls as the timer grows. A timer equal to
                // FILE_SAVE_INITIAL_TIME gives 1, and one and a half times it gives 0.5; values
                // below 0 are clamped by Color.
                float secondPart = 1 - ((elnoRiaIntroTimer / FILE_SAVE_INITIAL_TIME) - 1);
                logoColor = new Color(255f, 255f, 255f, secondPart);
            }
            else
            {
                logoColor = Color.White;
            }

            currentStars.Draw(spriteBatch);
            // The background is drawn only until ELNORIA_INTRO_TIME; after that only the blocks
            // and ship remain over the stars.
            if (elnoRiaIntroTimer < ELNORIA_INTRO_TIME)
            {
                spriteBatch.Draw(elnoRiaBackground,
                new Rectangle(0, 0, elnoRiaBackground.Width, elnoRiaBackground.Height), logoColor);
            }
            introBlocks.Draw(spriteBatch,false, currentCamera);
            // Shots are drawn before the ship so the ship is layered above them.
            introShip.CurrentShots.Draw(spriteBatch);
            introShip.Draw(spriteBatch, currentLevel);
        }
        /// <summary>
        /// Shows four intro stages of four seconds each over the star field, sized for a 1280x720
        /// screen.
        /// </summary>
        void DrawIntro()
        {
            currentStars.Draw(spriteBatch);
            if (introTimer < 4f)
            {
                // For the first LOAD_SCREEN_FRAME_TIME seconds only the stars show.
                if (introTimer > LOAD_SCREEN_FRAME_TIME)
                {
                    spriteBatch.Draw(intro1, new Rectangle(0, 0, 1280, 720), Color.White);
                }
            }
            else if (introTimer < 8f)
            {
                spriteBatch.Draw(intro2, new Rectangle(0, 0, 1280, 720), Color.White);
            }
            else if (introTimer < 12f)
            {
                spriteBatch.Draw(intro3, new Rectangle(0, 0, 1280, 720), Color.White);
            }
            else
            {
                // From 12 seconds on, intro4 is scaled by ohNoScale and centred on 640,360. For
                // example, a 400x200 image at scale 0.5 gives offsets 100 and 50, so it is drawn
                // from 540,310 to 740,410.
                Rectangle imageRectangle = new Rectangle(0, 0, intro4.Width, intro4.Height);
                int xAdjust = Convert.ToInt32((ohNoScale * intro4.Width) / 2);
                int yAdjust = Convert.ToInt32((ohNoScale * intro4.Height) / 2);
                spriteBatch.Draw(intro4, new Vector2(640 - xAdjust, 360 - yAdjust), imageRectangle,
                    Color.White, 0f, Vector2.Zero, ohNoScale, SpriteEffects.None, 0);
            }

        }
        void DrawTitle()
        {
            currentStars.Draw(spriteBatch);
            // While a load error is being reported, the title uses LOAD_SCREEN_FRAME_TIME as its
            // alpha instead of full white.
            if (fileSaveErrorTimer <= 0)
            {
                spriteBatch.Draw(title,
                new Rectangle(0, 0, title.Width, title.Height), Color.White);
            }
            else
            {
                spriteBatch.Draw(title,
                new Rectangle(0, 0, title.Width, title.Height), new Color(1f, 1f, 1f, LOAD_SCREEN_FRAME_TIME));
            }

            // The start prompt names the keyboard on the PC build and the gamepad elsewhere.
            if (Program.PCVersion)
            {
                Utilities.DrawCentered(menuSpriteFont, "Press Space Bar to Start", 510, pressStartColor, spriteBatch);
            }
            else
            {
                Utilities.DrawCentered(menuSpriteFont, "Press Start or A", 510, pressStartColor, spriteBatch);
            }
            Utilities.DrawCentered(scoreSpriteFont, "Copyright 2010 ElnoRia Games", 560, Color.White, spriteBatch);
            spriteBatch.DrawString(scoreSpriteFont, "v1.2", new Vector2(1000f, 560f), Color.White);
            // The title ships are drawn with fakeLevel, not currentLevel.
            for (int i = 0; i < titleShips.Count; i++)
            {
                titleShips[i].Draw(spriteBatch, fakeLevel);
            }

        }

        void DrawCredits()
        {
            currentStars.Draw(spriteBatch);
            // Any creditsPage other than 1 shows the second page.
            if (creditsPage == 1)
            {
                spriteBatch.Draw(credits1,
                    new Rectangle(0, 0, credits1.Width, credits1.Height), Color.White);
            }
            else
            {
                spriteBatch.Draw(credits2,
                    new Rectangle(0, 0, credits2.Width, credits2.Height), Color.White);
            }
        }
        void DrawHelp()
        {
            currentStars.Draw(spriteBatch);
            // HelpScreen values 1 to 4 pick a page; any other value draws only the stars.
            switch (currentMenu.HelpScreen)
            {
                case 1:
                    spriteBatch.Draw(help1,
                    new Rectangle(0, 0, help1.Width, help1.Height), Color.White);
                    break;
                case 2:
                    spriteBatch.Draw(help2,
                    new Rectangle(0, 0, help2.Width, help2.Height), Color.White);
                    break;
                case 3:
                    spriteBatch.Draw(help3,
                    new Rectangle(0, 0, help3.Width, help3.Height), Color.White);
                    break;
                case 4:
                    spriteBatch.Draw(help4,
                    new Rectangle(0, 0, help4.Width, help4.Height), Color.White);
                    break;
            }

        }
        void DrawAwardments()
        {
            currentStars.Draw(spriteBatch);
            spriteBatch.Draw(awardments,
                    new Rectangle(0, 0, awardments.Width, awardments.Height), Color.White);
            // The list is drawn over the awardments background, offset by awardmentScrollPosition.
            currentAwardments.DrawList(spriteBatch, awardmentScrollPosition);
            spriteBatch.DrawString(scoreSpriteFont, "UP / DOWN - SCROLL AWARDMENTS", new Vector2(600f, 620f), Color.Red);
        }
        void DrawOptions()
        {
            currentStars.Draw(spriteBatch);
            spriteBatch.Draw(options,
                    new Rectangle(0, 0, options.Width, options.Height), Color.White);

            // UpdateOptions puts the highlight and coin on the chosen row; the rows are 50 pixels
            // apart from 270, 10 pixels above the coin, and only the chosen one is white.
            spriteBatch.Draw(menuHighlight, menuHighlightPosition, Color.White);
            // All three labels start gray, and only the selected option turns white. An option
            // value not listed below leaves all three gray.
            Color soundEffectColor = Color.Gray;
            Color musicColor = Color.Gray;
            Color rumbleColor = Color.Gray;
            switch (currentGameState.CurrentOptionMenuOption)
            {
                case GameState.OptionsMenuOption.SoundEffectVolume:
                    soundEffectColor = Color.White;
                    break;
                case GameState.OptionsMenuOption.MusicVolume:
                    musicColor = Color.White;
                    break;
                case GameState.OptionsMenuOption.Rumble:
                    rumbleColor = Color.White;
                    break;
            }

            // Each volume shows its level, 0 (Off) to 5, between the left and right arrows that
            // change it.
            Utilities.DrawFontWithShadow(menuSpriteFont, "Sound Effects", new Vector2(216f, 270f), soundEffectColor, spriteBatch);
            spriteBatch.Draw(arrowLeft, new Rectangle(835, 274, arrowLeft.Width, arrowLeft.Height), Color.White);
            // The level is cast to int for DrawInt32 and drawn between the arrows at x 900.
            spriteBatch.DrawInt32(menuSpriteFont, (int)currentMusic.CurrentSoundEffectVolumeLevel, new Vector2(900f, 270f), soundEffectColor);
            spriteBatch.Draw(arrowRight, new Rectangle(950, 274, arrowRight.Width, arrowRight.Height), Color.White);

            Utilities.DrawFontWithShadow(menuSpriteFont, "Music", new Vector2(216f, 320f), musicColor, spriteBatch);
            spriteBatch.Draw(arrowLeft, new Rectangle(835, 324, arrowLeft.Width, arrowLeft.Height), Color.White);
            spriteBatch.DrawInt32(menuSpriteFont, (int)currentMusic.CurrentMusicVolumeLevel, new Vector2(900f, 320f), musicColor);
            spriteBatch.Draw(arrowRight, new Rectangle(950, 324, arrowRight.Width, arrowRight.Height), Color.White);

            Utilities.DrawFontWithShadow(menuSpriteFont, "Rumble", new Vector2(216f, 370f), rumbleColor, spriteBatch);
            // Rumble shows an on or off toggle rather than a number.
            if (currentGameState.EnableRumble)
            {
                spriteBatch.Draw(toggleOn, new Rectangle(870, 374, toggleOn.Width, toggleOn.Height), Color.White);
            }
            else
            {
                spriteBatch.Draw(toggleOff, new Rectangle(870, 374, toggleOff.Width, toggleOff.Height), Color.White);
            }

            // The coin is drawn last so it sits on top of the rows.
            menuCoin.Draw(spriteBatch, false);
        }

        /// <summary>
        /// Draws the score table for the game mode chosen by gameTypeFilter, with arrows for
        /// switching mode.
        /// </summary>
        void DrawHighScores(GameTime gameTime)
        {
            currentStars.Draw(spriteBatch);
            spriteBatch.Draw(highScores,
                new Rectangle(0, 0, highScores.Width, highScores.Height), Color.White);

            spriteBatch.Draw(arrowLeft, new Rectangle(200, 198, arrowLeft.Width, arrowLeft.Height), Color.White);
            spriteBatch.Draw(arrowRight, new Rectangle(1040, 198, arrowRight.Width, arrowRight.Height), Color.White);

            // Runs every frame, before hiscoreText is read below.
            BuildHighscoreTexts();

            spriteBatch.DrawString(scoreSpriteFont, "Name", new Vector2(200, 245), Color.White);
            spriteBatch.DrawString(scoreSpriteFont, "Score", new Vector2(450, 245), Color.White);
            spriteBatch.DrawString(scoreSpriteFont, "Max Speed", new Vector2(600, 245), Color.White);
            spriteBatch.DrawString(scoreSpriteFont, "Waves", new Vector2(800, 245), Color.White);
            spriteBatch.DrawString(scoreSpriteFont, "Date", new Vector2(950, 245), Color.White);
            foreach (Text text in hiscoreText)
            {
                // Each entry is recoloured yellow before drawing, whatever colour it already had.
                text.Color = Color.Yellow;
                spriteBatch.DrawString(scoreSpriteFont, text.Str, text.Pos, text.Color);
            }
            spriteBatch.DrawString(scoreSpriteFont, "UP / DOWN - SCROLL SCORES", new Vector2(600f, 560f), Color.Red);
            spriteBatch.DrawString(scoreSpriteFont, "Left / Right - toggle Game Mode", new Vector2(600f, 590f), Color.Red);
            // The mode name comes from gametypes[gameTypeFilter]. The four reverse modes get a
            // space for display, for example "HardcoreReverse" becomes "Hardcore Reverse"; other
            // names are shown as stored.
            highScoreName = gametypes[gameTypeFilter];
            if (highScoreName == "NormalReverse")
            {
                highScoreName = "Normal Reverse";
            }
            else if (highScoreName == "HardcoreReverse")
            {
                highScoreName = "Hardcore Reverse";
            }
            else if (highScoreName == "SuperSpeedReverse")
            {
                highScoreName = "SuperSpeed Reverse";
            }
            else if (highScoreName == "CoinDownReverse")
            {
                highScoreName = "CoinDown Reverse";
            }
            // The heading and the X prompt both follow showOwnScores, and the prompt names the
            // other view.
            if (showOwnScores)
            {
                Utilities.DrawCentered(menuSpriteFont, highScoreName + " - My Scores", 194, Color.Red, spriteBatch);
                spriteBatch.DrawString(scoreSpriteFont, "Press X to view All Scores", new Vector2(600f, 620f), Color.Red);
            }
            else
            {
                Utilities.DrawCentered(menuSpriteFont, highScoreName + " - All Scores", 194, Color.Red, spriteBatch);
                spriteBatch.DrawString(scoreSpriteFont, "Press X to view Your Scores", new Vector2(600f, 620f), Color.Red);
            }
            // In trial mode the notice is drawn over the table rather than replacing it.
            if (Guide.IsTrialMode)
            {
                Utilities.DrawCentered(menuSpriteFont, "No High scores in trial mode", 300, Color.Yellow, spriteBatch);
                Utilities.DrawCentered(menuSpriteFont, "bragging rights will cost you", 360, Color.Yellow, spriteBatch);
                Utilities.DrawCentered(menuSpriteFont, "80 MS points and your soul", 400, Color.Yellow, spriteBatch);
                Utilities.DrawCentered(scoreSpriteFont, "does not actually cost your soul", 450, Color.Red, spriteBatch);
            }
        }

        /// <summary>
        /// Shows one promotional page chosen by currentOtherGame, from 1 to 3, and draws the
        /// otherGames image over it. There is no star field here, so any other value shows only the
        /// overlay.
        /// </summary>
        void DrawOtherGames()
        {
            switch (currentOtherGame)
            {
                case 1:
                    spriteBatch.Draw(abductionAction,
                        new Rectangle(0, 0, abductionAction.Width, abductionAction.Height), Color.White);
                    break;
                case 2:
                    spriteBatch.Draw(nasty,
                        new Rectangle(0, 0, nasty.Width, nasty.Height), Color.White);
                    break;
                case 3:
                    spriteBatch.Draw(nastier,
                        new Rectangle(0, 0, nastier.Width, nastier.Height), Color.White);
                    break;
            }

            spriteBatch.Draw(otherGames,
            new Rectangle(0, 0, otherGames.Width, otherGames.Height), Color.White);
        }
    }
}
