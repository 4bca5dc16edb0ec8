/*
 * Draws the main menu, the game-mode selection screen, the game-over menu and the in-game HUD for
 * Game1, and writes the highest reached wave to a save file. Each draw method issues SpriteBatch
 * calls, so it must run between spriteBatch Begin and End. The draw methods read shared state such
 * as currentMenu, currentGameState, currentLevel, the timers and Guide.IsTrialMode, and a switch
 * on the selected option decides which row is drawn white. DrawNormalGameUI calls DrawGameOverMenu
 * when isGameOver is set, so that menu sits between a dimming black quad and the gameOver overlay.
 * SaveHighLevelToFile clears saveHighLevel when it succeeds; when it fails it sets fileSaveMessage
 * and fileSaveErrorTimer, which the draw methods read.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;
using System;
using System.IO;
using System.Xml.Serialization;
using EvlaRix;

namespace HyperShip
{
	/// <summary>
	/// This is the main type for your game.
	/// </summary>
	public partial class Game1 : Game
	{
		/// <summary>
		/// Draws in painter's order: stars, then the full-screen 1280x720 menu image over them,
		/// then the highlight, labels, trial buttons, title ships and coin on top. Labels sit in
		/// rows 50 pixels apart from y 200 to 500. The selected option is drawn white and the
		/// others gray. An option value with no matching case draws no labels at all.
		/// </summary>
		private void DrawMainMenu()
		{
			// draw cool star background
			currentStars.Draw( spriteBatch );

			// draw menu
			spriteBatch.Draw( menu, new Rectangle( 0, 0, 1280, 720 ), Color.White );

			// draw menu highlight
			spriteBatch.Draw( menuHighlight, menuHighlightPosition, Color.White );

			// draw different menu items based on which option is selected
			switch ( currentMenu.CurrentMenuOption )
			{
				// Every case repeats the whole list and changes only which label is white. Adding
				// or renaming an option means editing every case and adding a new one, or that
				// option's row is missing from some states.
				case MenuOption.NewGame:
					Utilities.DrawCentered( menuSpriteFont, "New Game", 200, Color.White, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Awardments", 250, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "High Scores", 300, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Options", 350, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Help", 400, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Credits", 450, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Exit", 500, Color.Gray, spriteBatch );
					break;
				case MenuOption.Awardments:
					Utilities.DrawCentered( menuSpriteFont, "New Game", 200, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Awardments", 250, Color.White, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "High Scores", 300, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Options", 350, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Help", 400, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Credits", 450, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Exit", 500, Color.Gray, spriteBatch );
					break;
				case MenuOption.HighScores:
					Utilities.DrawCentered( menuSpriteFont, "New Game", 200, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Awardments", 250, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "High Scores", 300, Color.White, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Options", 350, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Help", 400, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Credits", 450, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Exit", 500, Color.Gray, spriteBatch );
					break;
				case MenuOption.Options:
					Utilities.DrawCentered( menuSpriteFont, "New Game", 200, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Awardments", 250, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "High Scores", 300, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Options", 350, Color.White, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Help", 400, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Credits", 450, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Exit", 500, Color.Gray, spriteBatch );
					break;
				case MenuOption.Help:
					Utilities.DrawCentered( menuSpriteFont, "New Game", 200, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Awardments", 250, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "High Scores", 300, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Options", 350, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Help", 400, Color.White, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Credits", 450, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Exit", 500, Color.Gray, spriteBatch );
					break;
				case MenuOption.Credits:
					Utilities.DrawCentered( menuSpriteFont, "New Game", 200, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Awardments", 250, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "High Scores", 300, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Options", 350, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Help", 400, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Credits", 450, Color.White, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Exit", 500, Color.Gray, spriteBatch );
					break;
				case MenuOption.Exit:
					Utilities.DrawCentered( menuSpriteFont, "New Game", 200, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Awardments", 250, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "High Scores", 300, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Options", 350, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Help", 400, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Credits", 450, Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Exit", 500, Color.White, spriteBatch );
					break;
			}// end switch

			// draw upgrade / 3 more games images if needed
			if ( Guide.IsTrialMode )
			{
				// Trial mode shows two buttons, at x 150 and 780. The full version shows only
				// moreGames, moved to x 680. Each rectangle uses the texture's own width and
				// height, so the images draw unscaled.
				spriteBatch.Draw( moreGames, new Rectangle( 150, 580, moreGames.Width, moreGames.Height ), Color.White );
				spriteBatch.Draw( buyNow, new Rectangle( 780, 580, buyNow.Width, buyNow.Height ), Color.White );
			}
			else
			{
				spriteBatch.Draw( moreGames, new Rectangle( 680, 580, moreGames.Width, moreGames.Height ), Color.White );
			}

			// draw title ships
			for ( int i = 0; i < titleShips.Count; i++ )
			{
				// Title ships are drawn after the labels, so they appear above the text. Each is
				// given fakeLevel.
				titleShips[i].Draw( spriteBatch, fakeLevel );
			}

			// draw menu coin
			menuCoin.Draw( spriteBatch, false );

		}// end method DrawMainMenu

		/// <summary>
		/// Draws the mode selection screen. While fileSaveErrorTimer is positive, the background
		/// image is drawn with alpha LOAD_SCREEN_FRAME_TIME instead of opaque white. After the mode
		/// list it draws the shoulder-button toggles for fun stars and reverse mode, then the trial
		/// locks and the coin.
		/// </summary>
		private void DrawGameMode()
		{
			// draw cool star background
			currentStars.Draw( spriteBatch );

			// draw menu & text
			if ( fileSaveErrorTimer <= 0.0f )
				spriteBatch.Draw( gameMode, new Rectangle( 0, 0, 1280, 720 ), Color.White );
			else
				spriteBatch.Draw( gameMode, new Rectangle( 0, 0, 1280, 720 ), new Color( 1.0f, 1.0f, 1.0f, LOAD_SCREEN_FRAME_TIME ) );

			// draw menu highlight
			spriteBatch.Draw( menuHighlight, gameModeHighlightPosition, Color.White );

			// draw different menu items and stuff based on which option is selected
			float modeItemOffSet = 50;

			// Mode labels are placed at base rows plus modeItemOffSet. With the offset of 50,
			// Normal lands at y 250, Hardcore 300, Super Speed 350, Coin Down 400 and Practice
			// 450. The two red description lines sit at fixed y 500 and 550 and ignore the offset.
			switch ( currentGameState.CurrentGameMode )
			{
				case GameState.GameMode.Normal:
					Utilities.DrawCentered( menuSpriteFont, "Normal", (int)(200 + modeItemOffSet), Color.White, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Hardcore", (int)(250 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Super Speed", (int)(300 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Coin Down", (int)(350 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Practice", (int)(400 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "your standard game", 500, Color.Red, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "but much more awesome", 550, Color.Red, spriteBatch );
					break;
				case GameState.GameMode.Hardcore:
					Utilities.DrawCentered( menuSpriteFont, "Normal", (int)(200 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Hardcore", (int)(250 + modeItemOffSet), Color.White, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Super Speed", (int)(300 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Coin Down", (int)(350 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Practice", (int)(400 + modeItemOffSet), Color.Gray, spriteBatch );
					// In trial mode, Hardcore, Coin Down and Practice replace their description
					// with "Not available in trial". Normal and Super Speed show their description
					// in both versions.
					if ( !Guide.IsTrialMode )
					{
						Utilities.DrawCentered( menuSpriteFont, "One life to live", 500, Color.Red, spriteBatch );
						Utilities.DrawCentered( menuSpriteFont, "you better be good", 550, Color.Red, spriteBatch );
					}
					else
					{
						Utilities.DrawCentered( menuSpriteFont, "Not available in trial", 500, Color.Red, spriteBatch );
						Utilities.DrawCentered( menuSpriteFont, "i could play this great mode all day", 550, Color.Red, spriteBatch );						
					}
					break;
				case GameState.GameMode.SuperSpeed:
					Utilities.DrawCentered( menuSpriteFont, "Normal", (int)(200 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Hardcore", (int)(250 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Super Speed", (int)(300 + modeItemOffSet), Color.White, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Coin Down", (int)(350 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Practice", (int)(400 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "No max speed limit", 500, Color.Red, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "go fast you will", 550, Color.Red, spriteBatch );
					break;
				case GameState.GameMode.CoinDown:
					Utilities.DrawCentered( menuSpriteFont, "Normal", (int)(200 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Hardcore", (int)(250 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Super Speed", (int)(300 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Coin Down", (int)(350 + modeItemOffSet), Color.White, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Practice", (int)(400 + modeItemOffSet), Color.Gray, spriteBatch );
					if ( !Guide.IsTrialMode )
					{
						Utilities.DrawCentered( menuSpriteFont, "Coins Count Down", 500, Color.Red, spriteBatch );
						Utilities.DrawCentered( menuSpriteFont, "Zero Coins Is Game Over", 550, Color.Red, spriteBatch );
					}
					else
					{
						Utilities.DrawCentered( menuSpriteFont, "Not available in trial", 500, Color.Red, spriteBatch );
						Utilities.DrawCentered( menuSpriteFont, "this mode is too scary for you anyway", 550, Color.Red, spriteBatch );
					}
					break;
				case GameState.GameMode.Practice:
					Utilities.DrawCentered( menuSpriteFont, "Normal", (int)(200 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Hardcore", (int)(250 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Super Speed", (int)(300 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Coin Down", (int)(350 + modeItemOffSet), Color.Gray, spriteBatch );
					Utilities.DrawCentered( menuSpriteFont, "Practice", (int)(400 + modeItemOffSet), Color.White, spriteBatch );
					if ( !Guide.IsTrialMode )
					{
						Utilities.DrawCentered( menuSpriteFont, "Practice a wave over and over", 500, Color.Red, spriteBatch );
						Utilities.DrawCentered( menuSpriteFont, "no high scores saved for this mode", 550, Color.Red, spriteBatch );
					}
					else
					{
						Utilities.DrawCentered( menuSpriteFont, "Not available in trial", 500, Color.Red, spriteBatch );
						Utilities.DrawCentered( menuSpriteFont, "this mode would really help you", 550, Color.Red, spriteBatch );
					}

					// draw wave text
					if ( !Guide.IsTrialMode )
					{
						// The wave selector appears only in the full version. The label is drawn
						// at y 400, and the arrows at 404 + 50 = 454, which lines them up with the
						// Practice row. The number is drawn between the arrows at x 885 to 950.
						spriteBatch.DrawString( menuSpriteFont, "Wave", new Vector2( 856.0f, (int)(350 + modeItemOffSet) ), Color.Gray );

						// draw arrow left
						spriteBatch.Draw( arrowLeft, new Rectangle( 835, Convert.ToInt32( 404 + modeItemOffSet ), arrowLeft.Width, arrowLeft.Height ), Color.White );

						// draw arrow right
						spriteBatch.Draw( arrowRight, new Rectangle( 950, Convert.ToInt32( 404 + modeItemOffSet ), arrowRight.Width, arrowRight.Height ), Color.White );

						// draw wave number
						Color waveNumberColor;
						// The wave number is drawn in a gray of level LOAD_SCREEN_FRAME_TIME
						// whenever CurrentWave is above HighestWave, and in white otherwise.
						if ( currentLevel.HighestWave < currentLevel.CurrentWave )
							waveNumberColor = new Color( LOAD_SCREEN_FRAME_TIME, LOAD_SCREEN_FRAME_TIME, LOAD_SCREEN_FRAME_TIME );
						else
							waveNumberColor = Color.White;

						// CurrentWave is shown plus one. When it is 9 the display reads 10, which
						// has two digits, so the x position moves 15 pixels left, from 900 to 885.
						if ( currentLevel.CurrentWave != 9 )
							spriteBatch.DrawInt32( menuSpriteFont, currentLevel.CurrentWave + 1, new Vector2( 900, (int)(400 + modeItemOffSet) ), waveNumberColor );
						else
							spriteBatch.DrawInt32( menuSpriteFont, currentLevel.CurrentWave + 1, new Vector2( 885, (int)(400 + modeItemOffSet) ), waveNumberColor );
					}

					break;
			}// end switch

			// draw fun stars text
			spriteBatch.Draw( leftShoulder, new Rectangle( 128, 210, leftShoulder.Width, leftShoulder.Height ), Color.White );
			// The left-shoulder label reflects currentStars.EnableFunMode and the right-shoulder
			// label reflects reverseMode. Each label has two lines, at y 200 and 230, beside its
			// button image.
			if ( currentStars.EnableFunMode )
			{
				spriteBatch.DrawString( menuSpriteFont, "Fun", new Vector2( 280.0f, 200.0f ), Color.White );
				spriteBatch.DrawString( menuSpriteFont, "Stars", new Vector2( 280.0f, 230.0f ), Color.White );
			}
			else
			{
				spriteBatch.DrawString( menuSpriteFont, "Normal", new Vector2( 280.0f, 200.0f ), Color.White );
				spriteBatch.DrawString( menuSpriteFont, "Stars", new Vector2( 280.0f, 230.0f ), Color.White );
			}

			// draw mode text
			spriteBatch.Draw( rightShoulder, new Rectangle( 800, 210, rightShoulder.Width, rightShoulder.Height ), Color.White );
			if ( reverseMode )
			{
				spriteBatch.DrawString( menuSpriteFont, "Reverse", new Vector2( 965.0f, 200.0f ), Color.White );
				spriteBatch.DrawString( menuSpriteFont, "Mode", new Vector2( 965.0f, 230.0f ), Color.White );
			}
			else
			{
				spriteBatch.DrawString( menuSpriteFont, "Normal", new Vector2( 965.0f, 200.0f ), Color.White );
				spriteBatch.DrawString( menuSpriteFont, "Mode", new Vector2( 965.0f, 230.0f ), Color.White );
			}

			// draw locks in trial mode
			if ( Guide.IsTrialMode )
			{
				// Locks are placed beside the Hardcore row (y 304), the Coin Down row (404) and
				// the Practice row (454). The fourth lock is right-aligned to x 780 at y 180, just
				// left of the right-shoulder image at x 800.
				spriteBatch.Draw( lockImage, new Rectangle( 770, 254 + (int)modeItemOffSet, lockImage.Width, lockImage.Height ), Color.White );
				spriteBatch.Draw( lockImage, new Rectangle( 774, 354 + (int)modeItemOffSet, lockImage.Width, lockImage.Height ), Color.White );
				spriteBatch.Draw( lockImage, new Rectangle( 771, 404 + (int)modeItemOffSet, lockImage.Width, lockImage.Height ), Color.White );
				spriteBatch.Draw( lockImage, new Rectangle( 780 - lockImage.Width, 180, lockImage.Width, lockImage.Height ), Color.White );
			}

			// draw menu coin
			gameModeCoin.Draw( spriteBatch, false );

		}// end method DrawGameMode

		/// <summary>
		/// Skull particles are always drawn. The menu itself appears only after
		/// gameOverSaveComplete is set. The coin's Position is reassigned every frame before it is
		/// drawn, so it follows the selected row.
		/// </summary>
		private void DrawGameOverMenu()
		{
			// draw skull particles
			skullParticles.Draw( spriteBatch );

			// draw different menu items and stuff based on which option is selected
			if ( gameOverSaveComplete )
			{
				switch ( currentMenu.CurrentGameOverMenuOption )
				{
					case GameOverMenuOption.TryAgain:
						// The coin at (456, 510) and the highlight at (450, 502) sit beside the
						// Try Again row at y 500. The Quit case moves both down 50 pixels, to the
						// row at 550.
						gameOverCoin.Position = new Vector2( 456.0f, 510.0f );
						spriteBatch.Draw( menuHighlight, new Rectangle( 450, 502, menuHighlight.Width, menuHighlight.Height ), Color.White );
						gameOverCoin.Draw( spriteBatch, false );
						Utilities.DrawCentered( menuSpriteFont, "Try Again", 500, Color.White, spriteBatch );
						Utilities.DrawCentered( menuSpriteFont, "Quit", 550, Color.Gray, spriteBatch );
						break;
					case GameOverMenuOption.Quit:
						gameOverCoin.Position = new Vector2( 456.0f, 560.0f );
						spriteBatch.Draw( menuHighlight, new Rectangle( 450, 552, menuHighlight.Width, menuHighlight.Height ), Color.White );
						gameOverCoin.Draw( spriteBatch, false );
						Utilities.DrawCentered( menuSpriteFont, "Try Again", 500, Color.Gray, spriteBatch );
						Utilities.DrawCentered( menuSpriteFont, "Quit", 550, Color.White, spriteBatch );
						break;
				}
			}

		}// end method DrawGameOverMenu

		/// <summary>
		/// The currentGameState parameter hides the member of the same name that DrawGameMode
		/// reads. The speed meter and speed text are drawn only while the game is not over. Game
		/// over draws the dimmed overlay and menu; otherwise the end-of-game buy messages are drawn
		/// while their timers run.
		/// </summary>
		private void DrawNormalGameUI( GameState currentGameState )
		{
			// draw border ui
			spriteBatch.Draw( leftBorder, new Rectangle( 0, 0, leftBorder.Width, leftBorder.Height ), Color.White );
			spriteBatch.Draw( rightBorder, new Rectangle( 1152, 0, rightBorder.Width, rightBorder.Height ), Color.White );

			// draw speed meter and speed text
			if ( !isGameOver )
			{
				// set up speed values - adjust for stellar speedup
				if ( Program.LevelSpeed > 99.0f && Program.LevelSpeed <= 999.0f )
				{
					// The x position of the speed text moves left as the number gets wider. Above
					// 999 it is 997, from 100 to 999 it is 1016, below MAX_SPEED_INCREASE it is
					// 1055, and for anything else it is 1040.
					speedPosition = 1016;
				}
				else if ( Program.LevelSpeed > 999.0f )
				{
					speedPosition = 997;
				}
				else if ( Program.LevelSpeed < MAX_SPEED_INCREASE )
				{
					speedPosition = 1055;
				}
				else
				{
					speedPosition = 1040;
				}

				// set up amount per
				amountPer = currentLevel.MaxYSpeed / 11.0f;

				// draw meter
				tally = 0.0f;
				// The meter has 11 segments, each worth MaxYSpeed / 11. For example, with
				// MaxYSpeed 110, amountPer is 10. A speed of 45 is above 30 but not above 60, so
				// it is colored yellow. The loop then runs for tally 0, 10, 20, 30 and 40, drawing
				// 5 segments before tally reaches 50.
				itemCount = 0;

				// The thresholds at 6/11 and 3/11 of max choose red, yellow or green for both the
				// text color and the border texture. The segment loop uses the same split by
				// switching textures at indices 3 and 6.
				if ( Program.LevelSpeed > amountPer * 6 )
				{
					speedColor = new Color( 1.0f, 0.0f, 0.0f, 0.5f );
					spriteBatch.Draw( speedBorder3, speedBorderRectangle, Color.White );
				}
				else if ( Program.LevelSpeed > amountPer * 3 )
				{
					speedColor = new Color( 1.0f, 1.0f, 0.0f, 0.5f );
					spriteBatch.Draw( speedBorder2, speedBorderRectangle, Color.White );
				}
				else
				{
					speedColor = new Color( 0.0f, 1.0f, 0.0f, 0.5f );
					spriteBatch.Draw( speedBorder1, speedBorderRectangle, Color.White );
				}

				// A zero or negative speed draws no segments. The itemCount < 11 guard caps the
				// meter at 11 segments even when LevelSpeed goes past MaxYSpeed. Each segment is 8
				// pixels wide on a 10-pixel stride, leaving a 2-pixel gap.
				while ( tally < Program.LevelSpeed && Program.LevelSpeed > 0.0f && itemCount < 11 )
				{
					if ( itemCount < 3 )
					{
						spriteBatch.Draw( speedMeter1, new Rectangle( 1012 + itemCount * 10, 90, 8, 12 ), Color.White );
					}
					else if ( itemCount < 6 )
					{
						spriteBatch.Draw( speedMeter2, new Rectangle( 1012 + itemCount * 10, 90, 8, 12 ), Color.White );
					}
					else
					{
						spriteBatch.Draw( speedMeter3, new Rectangle( 1012 + itemCount * 10, 90, 8, 12 ), Color.White );
					}

					// iterate values
					tally += amountPer;
					++itemCount;
				}// end while

				// The comparison is exact float equality, so the max image replaces the number
				// only when LevelSpeed equals MaxYSpeed exactly. Any other speed shows the numeric
				// value.
				if ( Program.LevelSpeed == currentLevel.MaxYSpeed )
				{
					// draw speed value
					AButtonSmallSource = new Rectangle( 0, 0, max.Width, max.Height );

					// calculate image width and height
					int imageWidth = Convert.ToInt32( maxImageScale * max.Width / 2.0f );
					// imageWidth and imageHeight are half the scaled size. The origin is zero, so
					// subtracting them from (1073, 132) centers the scaled image on that point.
					int imageHeight = Convert.ToInt32( maxImageScale * max.Height / 2.0f );

					// draw with new depth and origin
					spriteBatch.Draw( max, new Vector2( 1073.0f - imageWidth, 132.0f - imageHeight ), AButtonSmallSource, Color.White,
						0.0f, Vector2.Zero, maxImageScale, SpriteEffects.None, 0.0f );
				}
				else
				{
					// Speeds of 1 or less are shown as the literal "0". Larger speeds pass through
					// Convert.ToInt32, which rounds to the nearest integer, with halves going to
					// the even integer.
					if ( Program.LevelSpeed > 1.0f )
					{
						spriteBatch.DrawInt32( speedSpriteFont, Convert.ToInt32( Program.LevelSpeed ), new Vector2( speedPosition, 93 ), speedColor );
					}
					else
					{
						spriteBatch.DrawString( speedSpriteFont, "0", new Vector2( speedPosition, 93 ), speedColor );
					}
				}

			}// end if not game over

			// draw ship uis - if not currently displaying an awardment
			if ( currentAwardments.AwardmentDisplayTimer <= 0.0f && !isGameOver )
			{
				// Ship UI is hidden while an awardment is on screen and throughout game over.
				currentShips.DrawUI( spriteBatch, currentLevel, currentGameState.CurrentGameMode );
			}

			// draw game over info - if game over
			if ( isGameOver )
			{
				// draw black rectangle backing
				spriteBatch.Draw( black, new Rectangle( 0, 0, 1280, 720 ), new Color( 1.0f, 1.0f, 1.0f, 0.75f ) );

				// draw menu
				DrawGameOverMenu();

				// The gameOver overlay is drawn after the menu, so it layers over it. The ships'
				// game-over UI is skipped while a file save error is being shown.
				spriteBatch.Draw( gameOver, new Rectangle( 0, 0, 1280, 720 ), Color.White );

				if ( fileSaveErrorTimer <= 0.0f )
				{
					currentShips.DrawGameOverUI( spriteBatch );
				}

			}
			else // draw urge-to-buy message
			{
				// While endMessageTimer runs, endMessage is shown when maxWaves is above 2, and
				// trialEndMessage otherwise.
				if ( endMessageTimer > 0.0f )
				{
					if ( maxWaves > 2 )
					{
						spriteBatch.Draw( endMessage, new Rectangle( 0, 0, 1280, 720 ), Color.White );
					}
					else
					{
						spriteBatch.Draw( trialEndMessage, new Rectangle( 0, 0, 1280, 720 ), Color.White );
					}
				}
			}// end if else

			// draw paying customer ui
			if ( !Guide.IsTrialMode && maxWaves == 2 )
			{
				// These lines show when Guide reports the full version but maxWaves is still 2.
				// Otherwise, while upsellTimer runs, the trial sales text is shown instead; the
				// two cases never appear together.
				Utilities.DrawCentered( menuSpriteFont, "Start a new game to exit trial mode", 180, Color.Red, spriteBatch );
				Utilities.DrawCentered( menuSpriteFont, "High scores are not saved in trial mode", 210, Color.Red, spriteBatch );
				Utilities.DrawCentered( menuSpriteFont, "Restart game to enable online scores", 240, Color.Red, spriteBatch );
			}
			else if ( upsellTimer > 0.0f )
			{
				Utilities.DrawCentered( menuSpriteFont, "Trial version of Hypership includes 3 waves.", 180, Color.Red, spriteBatch );
				Utilities.DrawCentered( menuSpriteFont, "Full version contains 10 and online scores.", 215, Color.Red, spriteBatch );
				Utilities.DrawCentered( menuSpriteFont, "You should buy the full version right now.", 250, Color.Red, spriteBatch );
				Utilities.DrawCentered( menuSpriteFont, "Only 80 Microsoft Points!", 285, Color.Red, spriteBatch );
			}

		}// end method DrawNormalGameUI

		/// <summary>
		/// Writes currentLevel.HighestWave to HighLevel.sav in the "Hypership" storage container.
		/// When Program.Device is null nothing is written and saveHighLevel stays set. Any
		/// exception is caught, and it also leaves saveHighLevel set.
		/// </summary>
		private void SaveHighLevelToFile()
		{
			try
			{
				if ( Program.Device != null )
				{
					// Open a storage container
					using ( StorageContainer container = Program.Device.OpenContainer( "Hypership" ) )
					{
						// Get the path of the save game
						string filename = Path.Combine( container.Path, "HighLevel.sav" );

						// set up file save data
						string fileSaveData = string.Empty;
						// The file holds a single line. For example, a HighestWave of 4 is written
						// as "4" followed by Environment.NewLine.
						fileSaveData = currentLevel.HighestWave + Environment.NewLine;

						// Open the file, creating it if necessary
						using ( FileStream stream = File.Open( filename, FileMode.Create ) )
						{
							// Write the text data to the stream
							using ( StreamWriter outputFile = new StreamWriter( stream ) )
							{
								outputFile.Write( fileSaveData );
							}
						}

						// This line is reached only after the writer and stream have been disposed
						// without an exception. FileMode.Create overwrites any earlier file.
						saveHighLevel = false;

					}// end using
				}// end if
			}
			catch ( Exception )
			{
				// Every exception type ends up here. The message and the FILE_SAVE_INITIAL_TIME
				// countdown are read elsewhere. While the timer is positive, DrawGameMode fades
				// its background and DrawNormalGameUI skips DrawGameOverUI.
				fileSaveMessage = "Unable to save high level";
				fileSaveErrorTimer = FILE_SAVE_INITIAL_TIME;
			}
		}// end method SaveHighLevelToFile

	}// end class
}// end namespace
