/*
 * Turns the four players' gamepad snapshots into menu-style input events by comparing each pad's
 * current state with its previous state. Each Pressed check reports a button or direction that is
 * down now but was not before, and each Held check reports one that is down in both snapshots. A
 * stick counts as a direction once its axis passes 0.25 in magnitude, so the D-pad, the left stick
 * and the right stick all steer, though the right stick is ignored for left and right while
 * isHighScoresMenu is set. Button checks record the pad that fired in lastPlayerIndex, and A, B
 * and Start also call CheckForGoldUser. The file also holds keyboard-style queries that always
 * return false, a helper that empties the current level's waves, and event handlers that log
 * through PrintEvent.
 */
using System;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.GamerServices;

namespace HyperShip
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {

#region GamePad Gui Manual Input

        /// <summary>
        /// Returns true on the first frame any pad moves left: D-pad left newly down, or a stick's
        /// X dropping below -0.25 from at or above it. Pads are tried in order one to four and the
        /// first hit returns, so later pads are not examined. Unlike the face-button checks, this
        /// leaves lastPlayerIndex alone. Example: previous X -0.1 and current -0.4 gives true; on
        /// the next frame, still at -0.4, this gives false and AllLeftButtonHeld gives true.
        /// </summary>
        private bool AllLeftButtonPressed()
        {
            // D-pad tests come before stick tests, but none of them has side effects, so the order
            // only decides which test returns first, never the result.
            if (player1GamePadState.DPad.Left == ButtonState.Pressed &&
                previousPlayer1GamePadState.DPad.Left != ButtonState.Pressed)
                return true;
            if (player2GamePadState.DPad.Left == ButtonState.Pressed &&
                previousPlayer2GamePadState.DPad.Left != ButtonState.Pressed)
                return true;
            if (player3GamePadState.DPad.Left == ButtonState.Pressed &&
                previousPlayer3GamePadState.DPad.Left != ButtonState.Pressed)
                return true;
            if (player4GamePadState.DPad.Left == ButtonState.Pressed &&
                previousPlayer4GamePadState.DPad.Left != ButtonState.Pressed)
                return true;
            // Strict less-than on the current value and greater-or-equal on the previous make the
            // two tests exact complements. An axis resting at exactly -0.25 never counts as left,
            // and a stick pushed past the line fires only once.
            if (player1GamePadState.ThumbSticks.Left.X < -0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Left.X >= -0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Left.X < -0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Left.X >= -0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Left.X < -0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Left.X >= -0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Left.X < -0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Left.X >= -0.25f)
                return true;
            // While the high score menu is showing, the right stick cannot produce a fresh left
            // press; only the D-pad and the left stick do.
            if (!isHighScoresMenu)
            {
                if (player1GamePadState.ThumbSticks.Right.X < -0.25f &&
                    previousPlayer1GamePadState.ThumbSticks.Right.X >= -0.25f)
                    return true;
                if (player2GamePadState.ThumbSticks.Right.X < -0.25f &&
                    previousPlayer2GamePadState.ThumbSticks.Right.X >= -0.25f)
                    return true;
                if (player3GamePadState.ThumbSticks.Right.X < -0.25f &&
                    previousPlayer3GamePadState.ThumbSticks.Right.X >= -0.25f)
                    return true;
                if (player4GamePadState.ThumbSticks.Right.X < -0.25f &&
                    previousPlayer4GamePadState.ThumbSticks.Right.X >= -0.25f)
                    return true;
            }
                
            // Reached when no pad shows a new left press. This is also the result whenever the
            // current and previous snapshots are identical, since no condition can then hold.
            return false;
        }

        /// <summary>
        /// Returns true while any pad keeps left down across both snapshots, through the D-pad or a
        /// stick X below -0.25 in both. A source that only crossed the threshold this frame fails
        /// here and passes AllLeftButtonPressed instead, so the same source never satisfies both
        /// checks in one frame.
        /// </summary>
        private bool AllLeftButtonHeld()
        {
            if (player1GamePadState.DPad.Left == ButtonState.Pressed &&
                previousPlayer1GamePadState.DPad.Left == ButtonState.Pressed)
                return true;
            if (player2GamePadState.DPad.Left == ButtonState.Pressed &&
                previousPlayer2GamePadState.DPad.Left == ButtonState.Pressed)
                return true;
            if (player3GamePadState.DPad.Left == ButtonState.Pressed &&
                previousPlayer3GamePadState.DPad.Left == ButtonState.Pressed)
                return true;
            if (player4GamePadState.DPad.Left == ButtonState.Pressed &&
                previousPlayer4GamePadState.DPad.Left == ButtonState.Pressed)
                return true;
            // Both snapshots must be strictly below -0.25. Example: previous -0.25 and current
            // -0.5 is not held, because -0.25 is not below the threshold; it is reported as a new
            // press instead.
            if (player1GamePadState.ThumbSticks.Left.X < -0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Left.X < -0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Left.X < -0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Left.X < -0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Left.X < -0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Left.X < -0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Left.X < -0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Left.X < -0.25f)
                return true;
            // The same high score exclusion as in AllLeftButtonPressed applies here. While
            // isHighScoresMenu is set, the right stick's X is skipped, so only the D-pad and the
            // left stick count as held left.
            if (!isHighScoresMenu)
            {
                if (player1GamePadState.ThumbSticks.Right.X < -0.25f &&
                    previousPlayer1GamePadState.ThumbSticks.Right.X < -0.25f)
                    return true;
                if (player2GamePadState.ThumbSticks.Right.X < -0.25f &&
                    previousPlayer2GamePadState.ThumbSticks.Right.X < -0.25f)
                    return true;
                if (player3GamePadState.ThumbSticks.Right.X < -0.25f &&
                    previousPlayer3GamePadState.ThumbSticks.Right.X < -0.25f)
                    return true;
                if (player4GamePadState.ThumbSticks.Right.X < -0.25f &&
                    previousPlayer4GamePadState.ThumbSticks.Right.X < -0.25f)
                    return true;
            }
            // False when no pad holds left in both snapshots, including the frame on which a press
            // first appears.
            return false;
        }

        /// <summary>
        /// Mirror of AllLeftButtonPressed for right: D-pad right newly down, or a stick X rising
        /// above 0.25 from at or below it. The right stick is skipped on the high score menu, and
        /// lastPlayerIndex is not changed. Example: previous 0.25 and current 0.3 gives true,
        /// because 0.25 is not above the threshold.
        /// </summary>
        private bool AllRightButtonPressed()
        {
            if (player1GamePadState.DPad.Right == ButtonState.Pressed &&
                previousPlayer1GamePadState.DPad.Right != ButtonState.Pressed)
                return true;
            if (player2GamePadState.DPad.Right == ButtonState.Pressed &&
                previousPlayer2GamePadState.DPad.Right != ButtonState.Pressed)
                return true;
            if (player3GamePadState.DPad.Right == ButtonState.Pressed &&
                previousPlayer3GamePadState.DPad.Right != ButtonState.Pressed)
                return true;
            if (player4GamePadState.DPad.Right == ButtonState.Pressed &&
                previousPlayer4GamePadState.DPad.Right != ButtonState.Pressed)
                return true;
            // Greater-than now and less-or-equal before make an exact complement, so a resting
            // value of exactly 0.25 is neutral and never fires.
            if (player1GamePadState.ThumbSticks.Left.X > 0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Left.X <= 0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Left.X > 0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Left.X <= 0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Left.X > 0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Left.X <= 0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Left.X > 0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Left.X <= 0.25f)
                return true;
            // On the high score menu only the D-pad and the left stick can produce a fresh right
            // press.
            if (!isHighScoresMenu)
            {
                if (player1GamePadState.ThumbSticks.Right.X > 0.25f &&
                    previousPlayer1GamePadState.ThumbSticks.Right.X <= 0.25f)
                    return true;
                if (player2GamePadState.ThumbSticks.Right.X > 0.25f &&
                    previousPlayer2GamePadState.ThumbSticks.Right.X <= 0.25f)
                    return true;
                if (player3GamePadState.ThumbSticks.Right.X > 0.25f &&
                    previousPlayer3GamePadState.ThumbSticks.Right.X <= 0.25f)
                    return true;
                if (player4GamePadState.ThumbSticks.Right.X > 0.25f &&
                    previousPlayer4GamePadState.ThumbSticks.Right.X <= 0.25f)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Held right on any pad: D-pad right, or either stick's X above 0.25 (the right stick not
        /// on the high score menu), on both this frame and the last.
        /// </summary>
        private bool AllRightButtonHeld()
        {
            if (player1GamePadState.DPad.Right == ButtonState.Pressed &&
                previousPlayer1GamePadState.DPad.Right == ButtonState.Pressed)
                return true;
            if (player2GamePadState.DPad.Right == ButtonState.Pressed &&
                previousPlayer2GamePadState.DPad.Right == ButtonState.Pressed)
                return true;
            if (player3GamePadState.DPad.Right == ButtonState.Pressed &&
                previousPlayer3GamePadState.DPad.Right == ButtonState.Pressed)
                return true;
            if (player4GamePadState.DPad.Right == ButtonState.Pressed &&
                previousPlayer4GamePadState.DPad.Right == ButtonState.Pressed)
                return true;
            // Both snapshots must be strictly above 0.25. Example: 0.3 then 0.4 is held, but 0.2
            // then 0.4 is not; that frame goes to AllRightButtonPressed instead.
            if (player1GamePadState.ThumbSticks.Left.X > 0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Left.X > 0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Left.X > 0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Left.X > 0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Left.X > 0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Left.X > 0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Left.X > 0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Left.X > 0.25f)
                return true;
            // While the high score menu is showing, a held right stick does not count as held
            // right; only the D-pad and the left stick repeat there.
            if (!isHighScoresMenu)
            {
                if (player1GamePadState.ThumbSticks.Right.X > 0.25f &&
                    previousPlayer1GamePadState.ThumbSticks.Right.X > 0.25f)
                    return true;
                if (player2GamePadState.ThumbSticks.Right.X > 0.25f &&
                    previousPlayer2GamePadState.ThumbSticks.Right.X > 0.25f)
                    return true;
                if (player3GamePadState.ThumbSticks.Right.X > 0.25f &&
                    previousPlayer3GamePadState.ThumbSticks.Right.X > 0.25f)
                    return true;
                if (player4GamePadState.ThumbSticks.Right.X > 0.25f &&
                    previousPlayer4GamePadState.ThumbSticks.Right.X > 0.25f)
                    return true;
            }
            // Reached when no source is held right on any pad.
            return false;
        }

        /// <summary>
        /// Returns true on the frame any pad's A goes from not pressed to pressed. The first such
        /// pad, in order one to four, is stored in lastPlayerIndex, then CheckForGoldUser runs
        /// before true is returned. If pads one and three both press A in the same frame,
        /// lastPlayerIndex becomes One and pad three's press is not reported separately; on the
        /// next frame pad three's A is no longer new, so it is not reported then either.
        /// </summary>
        private bool AllAButtonPressed()
        {
            if (player1GamePadState.Buttons.A == ButtonState.Pressed &&
                previousPlayer1GamePadState.Buttons.A != ButtonState.Pressed)
            {
                // Assigned before CheckForGoldUser so the field already names this pad when that
                // call runs.
                lastPlayerIndex = PlayerIndex.One;

                CheckForGoldUser();

                return true;
            }
            if (player2GamePadState.Buttons.A == ButtonState.Pressed &&
                previousPlayer2GamePadState.Buttons.A != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Two;

                CheckForGoldUser();

                return true;
            }
            if (player3GamePadState.Buttons.A == ButtonState.Pressed &&
                previousPlayer3GamePadState.Buttons.A != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Three;

                CheckForGoldUser();

                return true;
            }
            if (player4GamePadState.Buttons.A == ButtonState.Pressed &&
                previousPlayer4GamePadState.Buttons.A != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Four;

                CheckForGoldUser();

                return true;
            }
            // When no pad newly pressed A, lastPlayerIndex keeps its earlier value and
            // CheckForGoldUser is not called.
            return false;
        }

        /// <summary>
        /// Same edge test and side effects as AllAButtonPressed, for B. The first pad, in order one
        /// to four, whose B became pressed is recorded in lastPlayerIndex, and CheckForGoldUser
        /// runs before true is returned.
        /// </summary>
        private bool AllBButtonPressed()
        {
            if (player1GamePadState.Buttons.B == ButtonState.Pressed &&
                previousPlayer1GamePadState.Buttons.B != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.One;

                CheckForGoldUser();

                return true;
            }
            if (player2GamePadState.Buttons.B == ButtonState.Pressed &&
                previousPlayer2GamePadState.Buttons.B != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Two;

                CheckForGoldUser();

                return true;
            }
            if (player3GamePadState.Buttons.B == ButtonState.Pressed &&
                previousPlayer3GamePadState.Buttons.B != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Three;

                CheckForGoldUser();

                return true;
            }
            if (player4GamePadState.Buttons.B == ButtonState.Pressed &&
                previousPlayer4GamePadState.Buttons.B != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Four;

                CheckForGoldUser();

                return true;
            }
            // No new B press on any pad leaves lastPlayerIndex untouched.
            return false;
        }

        /// <summary>
        /// Edge test for Back on the four pads. It records the firing pad in lastPlayerIndex like
        /// the A, B and Start checks, but does not call CheckForGoldUser. With no new press it
        /// returns false and lastPlayerIndex keeps the pad that fired last.
        /// </summary>
        private bool AllBackButtonPressed()
        {
            if (player1GamePadState.Buttons.Back == ButtonState.Pressed &&
                previousPlayer1GamePadState.Buttons.Back != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.One;
                return true;
            }
            if (player2GamePadState.Buttons.Back == ButtonState.Pressed &&
                previousPlayer2GamePadState.Buttons.Back != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Two;
                return true;
            }
            if (player3GamePadState.Buttons.Back == ButtonState.Pressed &&
                previousPlayer3GamePadState.Buttons.Back != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Three;
                return true;
            }
            if (player4GamePadState.Buttons.Back == ButtonState.Pressed &&
                previousPlayer4GamePadState.Buttons.Back != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Four;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Edge test for X: the first pad, in order one to four, whose X went from not pressed to
        /// pressed is recorded in lastPlayerIndex. CheckForGoldUser is not called.
        /// </summary>
        private bool AllXButtonPressed()
        {
            if (player1GamePadState.Buttons.X == ButtonState.Pressed &&
                previousPlayer1GamePadState.Buttons.X != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.One;
                return true;
            }
            if (player2GamePadState.Buttons.X == ButtonState.Pressed &&
                previousPlayer2GamePadState.Buttons.X != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Two;
                return true;
            }
            if (player3GamePadState.Buttons.X == ButtonState.Pressed &&
                previousPlayer3GamePadState.Buttons.X != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Three;
                return true;
            }
            if (player4GamePadState.Buttons.X == ButtonState.Pressed &&
                previousPlayer4GamePadState.Buttons.X != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Four;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Edge test for Y, with the same pad order and lastPlayerIndex update as
        /// AllXButtonPressed, and no CheckForGoldUser call.
        /// </summary>
        private bool AllYButtonPressed()
        {
            if (player1GamePadState.Buttons.Y == ButtonState.Pressed &&
                previousPlayer1GamePadState.Buttons.Y != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.One;
                return true;
            }
            if (player2GamePadState.Buttons.Y == ButtonState.Pressed &&
                previousPlayer2GamePadState.Buttons.Y != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Two;
                return true;
            }
            if (player3GamePadState.Buttons.Y == ButtonState.Pressed &&
                previousPlayer3GamePadState.Buttons.Y != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Three;
                return true;
            }
            if (player4GamePadState.Buttons.Y == ButtonState.Pressed &&
                previousPlayer4GamePadState.Buttons.Y != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Four;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Edge test for the right shoulder button on each pad. The first pad to newly press it
        /// sets lastPlayerIndex; holding it across frames returns false.
        /// </summary>
        private bool AllRBPressed()
        {
            if (player1GamePadState.Buttons.RightShoulder == ButtonState.Pressed &&
                previousPlayer1GamePadState.Buttons.RightShoulder != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.One;
                return true;
            }
            if (player2GamePadState.Buttons.RightShoulder == ButtonState.Pressed &&
                previousPlayer2GamePadState.Buttons.RightShoulder != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Two;
                return true;
            }
            if (player3GamePadState.Buttons.RightShoulder == ButtonState.Pressed &&
                previousPlayer3GamePadState.Buttons.RightShoulder != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Three;
                return true;
            }
            if (player4GamePadState.Buttons.RightShoulder == ButtonState.Pressed &&
                previousPlayer4GamePadState.Buttons.RightShoulder != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Four;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Edge test for the left shoulder button. It works like AllRBPressed, including the pad
        /// order and the lastPlayerIndex update.
        /// </summary>
        private bool AllLBPressed()
        {
            if (player1GamePadState.Buttons.LeftShoulder == ButtonState.Pressed &&
                previousPlayer1GamePadState.Buttons.LeftShoulder != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.One;
                return true;
            }
            if (player2GamePadState.Buttons.LeftShoulder == ButtonState.Pressed &&
                previousPlayer2GamePadState.Buttons.LeftShoulder != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Two;
                return true;
            }
            if (player3GamePadState.Buttons.LeftShoulder == ButtonState.Pressed &&
                previousPlayer3GamePadState.Buttons.LeftShoulder != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Three;
                return true;
            }
            if (player4GamePadState.Buttons.LeftShoulder == ButtonState.Pressed &&
                previousPlayer4GamePadState.Buttons.LeftShoulder != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Four;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like AllAButtonPressed, but for Start, including the CheckForGoldUser call. A, B and
        /// Start are the only checks in this file that make that call; the other button checks only
        /// set lastPlayerIndex.
        /// </summary>
        private bool AllStartButtonPressed()
        {
            if (player1GamePadState.Buttons.Start == ButtonState.Pressed &&
                previousPlayer1GamePadState.Buttons.Start != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.One;

                CheckForGoldUser();

                return true;
            }
            if (player2GamePadState.Buttons.Start == ButtonState.Pressed &&
                previousPlayer2GamePadState.Buttons.Start != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Two;

                CheckForGoldUser();

                return true;
            }
            if (player3GamePadState.Buttons.Start == ButtonState.Pressed &&
                previousPlayer3GamePadState.Buttons.Start != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Three;

                CheckForGoldUser();

                return true;
            }
            if (player4GamePadState.Buttons.Start == ButtonState.Pressed &&
                previousPlayer4GamePadState.Buttons.Start != ButtonState.Pressed)
            {
                lastPlayerIndex = PlayerIndex.Four;

                CheckForGoldUser();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true on a fresh up on any pad: D-pad up, or either stick's Y rising above 0.25
        /// from at or below it. Positive Y is treated as up here, and negative Y as down in
        /// AllDownPressed. lastPlayerIndex is not changed.
        /// </summary>
        private bool AllUpPressed()
        {
            if (player1GamePadState.DPad.Up == ButtonState.Pressed &&
                previousPlayer1GamePadState.DPad.Up != ButtonState.Pressed)
                return true;
            if (player2GamePadState.DPad.Up == ButtonState.Pressed &&
                previousPlayer2GamePadState.DPad.Up != ButtonState.Pressed)
                return true;
            if (player3GamePadState.DPad.Up == ButtonState.Pressed &&
                previousPlayer3GamePadState.DPad.Up != ButtonState.Pressed)
                return true;
            if (player4GamePadState.DPad.Up == ButtonState.Pressed &&
                previousPlayer4GamePadState.DPad.Up != ButtonState.Pressed)
                return true;
            // Example: previous Y 0.1 and current 0.6 gives true; 0.6 on both frames gives false
            // here and true from AllUpHeld.
            if (player1GamePadState.ThumbSticks.Left.Y > 0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Left.Y <= 0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Left.Y > 0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Left.Y <= 0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Left.Y > 0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Left.Y <= 0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Left.Y > 0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Left.Y <= 0.25f)
                return true;
            // Unlike the left and right checks, there is no isHighScoresMenu guard here. The right
            // stick's Y steers up on every screen, including the high score menu.
            if (player1GamePadState.ThumbSticks.Right.Y > 0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Right.Y <= 0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Right.Y > 0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Right.Y <= 0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Right.Y > 0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Right.Y <= 0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Right.Y > 0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Right.Y <= 0.25f)
                return true;
            // False when no pad shows a new up press, including when nothing changed between the
            // snapshots.
            return false;
        }

        /// <summary>
        /// Returns true while any pad keeps up down in both snapshots: D-pad up, or either stick's
        /// Y above 0.25 in both. The right stick counts here even on the high score menu.
        /// </summary>
        private bool AllUpHeld()
        {
            if (player1GamePadState.DPad.Up == ButtonState.Pressed &&
                previousPlayer1GamePadState.DPad.Up == ButtonState.Pressed)
                return true;
            if (player2GamePadState.DPad.Up == ButtonState.Pressed &&
                previousPlayer2GamePadState.DPad.Up == ButtonState.Pressed)
                return true;
            if (player3GamePadState.DPad.Up == ButtonState.Pressed &&
                previousPlayer3GamePadState.DPad.Up == ButtonState.Pressed)
                return true;
            if (player4GamePadState.DPad.Up == ButtonState.Pressed &&
                previousPlayer4GamePadState.DPad.Up == ButtonState.Pressed)
                return true;
            if (player1GamePadState.ThumbSticks.Left.Y > 0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Left.Y > 0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Left.Y > 0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Left.Y > 0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Left.Y > 0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Left.Y > 0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Left.Y > 0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Left.Y > 0.25f)
                return true;
            // Right stick up is tested after the left stick; with no side effects in any test,
            // this order does not change the result.
            if (player1GamePadState.ThumbSticks.Right.Y > 0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Right.Y > 0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Right.Y > 0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Right.Y > 0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Right.Y > 0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Right.Y > 0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Right.Y > 0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Right.Y > 0.25f)
                return true;
            // Reached when no pad holds up across both frames, such as on the frame a press first
            // appears.
            return false;
        }

        /// <summary>
        /// Returns true on a fresh down on any pad: D-pad down, or either stick's Y falling below
        /// -0.25 from at or above it. The right stick is included on every screen, and
        /// lastPlayerIndex is not changed.
        /// </summary>
        private bool AllDownPressed()
        {
            if (player1GamePadState.DPad.Down == ButtonState.Pressed &&
                previousPlayer1GamePadState.DPad.Down != ButtonState.Pressed)
                return true;
            if (player2GamePadState.DPad.Down == ButtonState.Pressed &&
                previousPlayer2GamePadState.DPad.Down != ButtonState.Pressed)
                return true;
            if (player3GamePadState.DPad.Down == ButtonState.Pressed &&
                previousPlayer3GamePadState.DPad.Down != ButtonState.Pressed)
                return true;
            if (player4GamePadState.DPad.Down == ButtonState.Pressed &&
                previousPlayer4GamePadState.DPad.Down != ButtonState.Pressed)
                return true;
            // Example: previous -0.25 and current -0.3 gives true, because the previous value is
            // not below the threshold; an axis sitting exactly at -0.25 never counts as down.
            if (player1GamePadState.ThumbSticks.Left.Y < -0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Left.Y >= -0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Left.Y < -0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Left.Y >= -0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Left.Y < -0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Left.Y >= -0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Left.Y < -0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Left.Y >= -0.25f)
                return true;
            if (player1GamePadState.ThumbSticks.Right.Y < -0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Right.Y >= -0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Right.Y < -0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Right.Y >= -0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Right.Y < -0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Right.Y >= -0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Right.Y < -0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Right.Y >= -0.25f)
                return true;
            // False when no pad shows a new down press.
            return false;
        }

        /// <summary>
        /// Returns true while any pad keeps down in both snapshots: D-pad down, or either stick's Y
        /// below -0.25 on both frames. This never overlaps with AllDownPressed for the same source
        /// in the same frame.
        /// </summary>
        private bool AllDownHeld()
        {
            if (player1GamePadState.DPad.Down == ButtonState.Pressed &&
                previousPlayer1GamePadState.DPad.Down == ButtonState.Pressed)
                return true;
            if (player2GamePadState.DPad.Down == ButtonState.Pressed &&
                previousPlayer2GamePadState.DPad.Down == ButtonState.Pressed)
                return true;
            if (player3GamePadState.DPad.Down == ButtonState.Pressed &&
                previousPlayer3GamePadState.DPad.Down == ButtonState.Pressed)
                return true;
            if (player4GamePadState.DPad.Down == ButtonState.Pressed &&
                previousPlayer4GamePadState.DPad.Down == ButtonState.Pressed)
                return true;
            // Both the previous and the current value must be strictly below -0.25 for a stick to
            // count as held down.
            if (player1GamePadState.ThumbSticks.Left.Y < -0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Left.Y < -0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Left.Y < -0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Left.Y < -0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Left.Y < -0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Left.Y < -0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Left.Y < -0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Left.Y < -0.25f)
                return true;
            if (player1GamePadState.ThumbSticks.Right.Y < -0.25f &&
                previousPlayer1GamePadState.ThumbSticks.Right.Y < -0.25f)
                return true;
            if (player2GamePadState.ThumbSticks.Right.Y < -0.25f &&
                previousPlayer2GamePadState.ThumbSticks.Right.Y < -0.25f)
                return true;
            if (player3GamePadState.ThumbSticks.Right.Y < -0.25f &&
                previousPlayer3GamePadState.ThumbSticks.Right.Y < -0.25f)
                return true;
            if (player4GamePadState.ThumbSticks.Right.Y < -0.25f &&
                previousPlayer4GamePadState.ThumbSticks.Right.Y < -0.25f)
                return true;
            // Reached when no pad holds down across both frames.
            return false;
        }

#endregion
                
        /// <summary>
        /// Returns false unconditionally and reads no input state, so any branch that depends on it
        /// is never taken.
        /// </summary>
        public bool SpaceBarPressed()
        {
            return false;
        }

        /// <summary>
        /// Always returns false without reading any input, so the enter key never registers through
        /// this query.
        /// </summary>
        public bool EnterPressed()
        {
            return false;
        }
        
        /// <summary>
        /// Separate from AllAButtonPressed: this one reads no gamepad, leaves lastPlayerIndex alone
        /// and returns false every time.
        /// </summary>
        public bool APressed()
        {
            return false;
        }
        
        /// <summary>
        /// Independent of AllBButtonPressed: it checks no pad, changes no field and always returns
        /// false.
        /// </summary>
        public bool BPressed()
        {
            return false;
        }

        /// <summary>
        /// Empties the current level's wave collection in place. It dereferences currentLevel, so
        /// that field must be set before this runs; a null currentLevel raises a
        /// NullReferenceException.
        /// </summary>
        private void ClearCollections()
        {            
            // Clear the waves           
            currentLevel.Waves.Clear();
        }
        
        /// <summary>
        /// Handler for a high score change notification. It logs the event name through PrintEvent,
        /// then calls BuildHighscoreTexts only when isHighscores is set. The sender and e arguments
        /// are not read.
        /// </summary>
        public void HighscoresChanged(object sender, EventArgs e)
        {
            PrintEvent("HighscoresChanged");

            // we are already showing highscores so go fetch the new list of highscores
            if (isHighscores)
            {
                BuildHighscoreTexts();
            }

        }

        /// <summary>
        /// Completion handler that only logs "LoadComplete" through PrintEvent; it reads neither
        /// argument and changes no state.
        /// </summary>
        private void st_LoadComplete(object sender, EventArgs e)
        {
            PrintEvent("LoadComplete");
        }

        /// <summary>
        /// Completion handler that only logs "SaveComplete" through PrintEvent; like
        /// st_LoadComplete, it ignores its arguments.
        /// </summary>
        private void st_SaveComplete(object sender, EventArgs e)
        {
            PrintEvent("SaveComplete");
        }
        
    }
}
