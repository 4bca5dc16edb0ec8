/*
 * Drives gamepad vibration for one player through a single countdown timer. The Rumble_* methods
 * start vibration at a set strength and load the timer; Update must then run each frame,
 * subtracting Program.ElapsedTime until the timer runs out and the motors are switched off. A new
 * rumble replaces any running one, since all share the timer.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;

namespace HyperShip
{
    public class Rumble
    {
        private float rumbleTimer;
        /// <summary>
        /// Set by the Rumble_* methods and cleared by Update once the timer has run out.
        /// </summary>
        private bool enableRumble;

        public float RumbleTimer
        {
            get { return rumbleTimer; }
        }

        public Rumble()
        {
        }

        public void StopRumble(PlayerIndex playerIndex)
        {
            rumbleTimer = 0.0f;
            GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
        }

        public void Update(PlayerIndex playerIndex, bool rumbleOptionEnabled)
        {
            if(enableRumble && rumbleOptionEnabled)
            {
                if(rumbleTimer > 0.0f)
                {
                    rumbleTimer -= HyperShip.Program.ElapsedTime;
                }
                else
                {
                    enableRumble = false;
                    rumbleTimer = 0.0f;
                    GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                }
            }
            else
            {
                // Reached when the game option is off or no rumble is active, so the motors are
                // zeroed on every call.
                rumbleTimer = 0.0f;
                GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
            }
        }

        public void Rumble_Killed(PlayerIndex? playerIndex)
        {
            // A null index starts nothing, leaving any current rumble running.
            if (playerIndex != null)
            {
                // Rumble for 1 second, for a player being killed.
                rumbleTimer = 1.0f;
                enableRumble = true;
                GamePad.SetVibration((PlayerIndex)playerIndex, 1.0f, 1.0f);
            }
        }

        public void Rumble_FireShot(PlayerIndex? playerIndex)
        {
            if (playerIndex != null)
            {
                // Rumble for 0.25 seconds, when firing.
                rumbleTimer = 0.25f;
                enableRumble = true;
                GamePad.SetVibration((PlayerIndex)playerIndex, 0.25f, 0.25f);
            }
        }

        public void Rumble_Item(PlayerIndex? playerIndex)
        {
            if (playerIndex != null)
            {
                // Rumble for 0.25 seconds, when obtaining an item.
                rumbleTimer = 0.25f;
                enableRumble = true;
                // Item pickup uses double the firing strength for the same duration.
                GamePad.SetVibration((PlayerIndex)playerIndex, 0.5f, 0.5f);
            }
        }
    }
}
