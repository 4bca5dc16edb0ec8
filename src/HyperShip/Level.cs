/*
 * Holds the eleven waves of a run and drives the shared scroll speed in Program.LevelSpeed.
 * LoadWaves fills Waves and reports progress through a caller's StringBuilder and an out value.
 * ResetLevel later restores the speed and every wave's blocks and items for a fresh run.
 * ReverseLevel and UnReverseLevel flip the order and vertical layout of every block and item in
 * place, and calling either one twice in a row gives back the starting layout. Update runs each
 * frame: it speeds up or zeroes LevelSpeed, caps it at MaxYSpeed outside SuperSpeed mode, and
 * copies it to every star.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace HyperShip
{
    public class Level
    {
        const float LOW_Y_SPEED = 0.0f;

        /// <summary>
        /// Base acceleration in speed units per second. Update scales it by ElapsedTime and by 2, 1
        /// or 0.4, depending on the current speed band.
        /// </summary>
        const float SPEED_ACCELERATOR = 25;
        /// <summary>
        /// Starting value of the speed cap MaxYSpeed, restored by the constructor, LoadWaves and
        /// ResetLevel.
        /// </summary>
        const float INITIAL_LOW_SPEED = 750;

        /// <summary>
        /// Set to true on the first frame the cap is hit, so the cue plays once. It is cleared only
        /// when LevelSpeed falls below MaxYSpeed.
        /// </summary>
        bool maxSpeedReached;
        bool reversedBlocks;

        public int CurrentWave { get; set; }
        public int HighestWave { get; set; }
        public List<Wave> Waves { get; set; }

        public float MaxYSpeed { get; set; }
        public float MaxSpeedIncreaseTimer { get; set; }

        public Level()
        {
            Waves = new List<Wave>();

            CurrentWave = 0;
            HighestWave = 0;

            // StopLevel writes the shared static Program.LevelSpeed, so constructing a Level also
            // halts any scrolling already under way.
            StopLevel();

            MaxYSpeed = INITIAL_LOW_SPEED;
            maxSpeedReached = false;

            MaxSpeedIncreaseTimer = 0.0f;

            reversedBlocks = false;
        }

        public void StopLevel()
        {
            Program.LevelSpeed = 0.0f;
        }

        /// <summary>
        /// Creates waves numbered 1 to 11 and loads them from Wave0.txt to Wave10.txt, so Waves[n]
        /// holds the wave from file Wave{n}.txt. Waves are appended, not replaced, so a second call
        /// leaves 22 entries. loadingLength is an out parameter written by reference, rising from
        /// 35 to 85 in steps of 5 after each load; the caller ends up with 85.
        /// </summary>
        public void LoadWaves(ContentManager content, StringBuilder percentComplete, out int loadingLength)
        {
            MaxYSpeed = INITIAL_LOW_SPEED;

            Wave wave1 = new Wave(content, 1);
            Wave wave2 = new Wave(content, 2);
            Wave wave3 = new Wave(content, 3);
            Wave wave4 = new Wave(content, 4);
            Wave wave5 = new Wave(content, 5);
            Wave wave6 = new Wave(content, 6);
            Wave wave7 = new Wave(content, 7);
            Wave wave8 = new Wave(content, 8);
            Wave wave9 = new Wave(content, 9);
            Wave wave10 = new Wave(content, 10);
            Wave wave11 = new Wave(content, 11);

            // Setting Length to zero before Append reuses the caller's StringBuilder, so whoever
            // reads it sees only the current step's text.
            percentComplete.Length = 0; percentComplete.Append("Loading Wave 1 of 10");
            wave1.Load(content, "Wave0.txt");
            loadingLength = 35;

            percentComplete.Length = 0; percentComplete.Append("Loading Wave 2 of 10");
            wave2.Load(content, "Wave1.txt");
            loadingLength = 40;

            percentComplete.Length = 0; percentComplete.Append("Loading Wave 3 of 10");
            wave3.Load(content, "Wave2.txt");
            loadingLength = 45;

            percentComplete.Length = 0; percentComplete.Append("Loading Wave 4 of 10");
            wave4.Load(content, "Wave3.txt");
            loadingLength = 50;

            percentComplete.Length = 0; percentComplete.Append("Loading Wave 5 of 10");
            wave5.Load(content, "Wave4.txt");
            loadingLength = 55;

            percentComplete.Length = 0; percentComplete.Append("Loading Wave 6 of 10");
            wave6.Load(content, "Wave5.txt");
            loadingLength = 60;

            percentComplete.Length = 0; percentComplete.Append("Loading Wave 7 of 10");
            wave7.Load(content, "Wave6.txt");
            loadingLength = 65;

            percentComplete.Length = 0; percentComplete.Append("Loading Wave 8 of 10");
            wave8.Load(content, "Wave7.txt");
            loadingLength = 70;

            percentComplete.Length = 0; percentComplete.Append("Loading Wave 9 of 10");
            wave9.Load(content, "Wave8.txt");
            loadingLength = 75;

            percentComplete.Length = 0; percentComplete.Append("Loading Wave 10 of 10");
            wave10.Load(content, "Wave9.txt");
            loadingLength = 80;

            percentComplete.Length = 0; percentComplete.Append("Almost done");
            // The eleventh wave is loaded under the text "Almost done" rather than a numbered
            // step.
            wave11.Load(content, "Wave10.txt");
            loadingLength = 85;

            // Waves are added only after all eleven have loaded, so the list is unchanged while
            // loading runs.
            Waves.Add(wave1);
            Waves.Add(wave2);
            Waves.Add(wave3);
            Waves.Add(wave4);
            Waves.Add(wave5);
            Waves.Add(wave6);
            Waves.Add(wave7);
            Waves.Add(wave8);
            Waves.Add(wave9);
            Waves.Add(wave10);
            Waves.Add(wave11);
        }

        /// <summary>
        /// Brings the level back to a standing start: speed zero, cap back to its start value and
        /// timer cleared. Each wave then has its blocks and items reset and its positions returned
        /// to the fixed starting offsets below.
        /// </summary>
        public void ResetLevel()
        {
            StopLevel();

            MaxYSpeed = INITIAL_LOW_SPEED;
            maxSpeedReached = false;

            MaxSpeedIncreaseTimer = 0.0f;

            //reset each wave
            for (int waveNumber = 0; waveNumber < Waves.Count(); waveNumber++)
            {
                Waves[waveNumber].CurrentBlocks.Reset();
                Waves[waveNumber].CurrentItems.Reset();

                Waves[waveNumber].WaveTexturePosition = new Vector2(0.0f, -162);
                Waves[waveNumber].Position = Vector2.Zero;

                // Each item also gets its own Reset, after the collection-level Reset above.
                for (int iCounter = 0; iCounter < Waves[waveNumber].CurrentItems.ListOfItems.Count(); iCounter++)
                { Waves[waveNumber].CurrentItems.ListOfItems[iCounter].Reset(); }
            }
        }

        /// <summary>
        /// Reverses each list's order first, then mirrors each Y with newY = -LevelSize - oldY -
        /// Height. An object covering Y to Y+Height therefore ends up covering -LevelSize-Y-Height
        /// to -LevelSize-Y. Example: with LevelSize 1000, Y -200 and Height 50, the new Y is -1000
        /// + 200 - 50 = -850. The mapping is its own inverse, so applying it again turns -850 back
        /// into -200.
        /// </summary>
        public void ReverseLevel()
        {
            //reverse each collection of blocks
            for (int waveNumber = 0; waveNumber < Waves.Count(); waveNumber++)
            {
                Waves[waveNumber].CurrentBlocks.ListOfBlocks.Reverse();
                Waves[waveNumber].CurrentItems.ListOfItems.Reverse();
            }

            //change each blocks position to match the opposite end of the array
            for (int waveNumber = 0; waveNumber < Waves.Count(); waveNumber++)
            {
                for (int blockCounter = 0; blockCounter < Waves[waveNumber].CurrentBlocks.ListOfBlocks.Count; blockCounter++)
                {
                    Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].Position = new Vector2(
                        Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].Position.X,
                        (-1.0f * Waves[waveNumber].LevelSize) - Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].Position.Y - Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].Height);

                    // InitialPosition is overwritten with the mirrored value so that it matches
                    // the new Position.
                    Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].InitialPosition = Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].Position;
                }

                for (int itemCounter = 0; itemCounter < Waves[waveNumber].CurrentItems.ListOfItems.Count; itemCounter++)
                {
                    Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].Position = new Vector2(
                        Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].Position.X,
                        (-1.0f * Waves[waveNumber].LevelSize) - Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].Position.Y - Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].Height);

                    Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].InitialPosition = Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].Position;
                }
            }
        }

        /// <summary>
        /// Runs exactly the same reversal and mirroring as ReverseLevel. It therefore restores the
        /// original layout only when the level is currently reversed; on an unreversed level it
        /// reverses it.
        /// </summary>
        public void UnReverseLevel()
        {
            //reverse each collection of blocks back to the original order
            for (int waveNumber = 0; waveNumber < Waves.Count(); waveNumber++)
            {
                Waves[waveNumber].CurrentBlocks.ListOfBlocks.Reverse();
                Waves[waveNumber].CurrentItems.ListOfItems.Reverse();
            }

            //change each blocks position to match their original end of the array
            for (int waveNumber = 0; waveNumber < Waves.Count(); waveNumber++)
            {
                for (int blockCounter = 0; blockCounter < Waves[waveNumber].CurrentBlocks.ListOfBlocks.Count; blockCounter++)
                {
                    Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].Position = new Vector2(
                        Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].Position.X,
                        (-1.0f * Waves[waveNumber].LevelSize) - Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].Position.Y - Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].Height);

                    Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].InitialPosition = Waves[waveNumber].CurrentBlocks.ListOfBlocks[blockCounter].Position;
                }

                for (int itemCounter = 0; itemCounter < Waves[waveNumber].CurrentItems.ListOfItems.Count; itemCounter++)
                {
                    Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].Position = new Vector2(
                        Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].Position.X,
                        (-1.0f * Waves[waveNumber].LevelSize) - Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].Position.Y - Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].Height);

                    Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].InitialPosition = Waves[waveNumber].CurrentItems.ListOfItems[itemCounter].Position;
                }
            }
        }

        /// <summary>
        /// Called once per frame. It counts down the timer, changes LevelSpeed by speed band or
        /// zeroes it on death, caps it, then pushes the result to the stars.
        /// </summary>
        public void Update(Blocks currentBlocks, Stars currentStars, bool shipAlive, SoundBank soundBank, GameState.GameMode currentGameMode)
        {
            // The timer counts down only while positive. It can therefore end just below zero, by
            // at most one frame's elapsed time, and it stays there.
            if (MaxSpeedIncreaseTimer > 0.0f)
            { MaxSpeedIncreaseTimer -= Program.ElapsedTime; }

            if (shipAlive)
            {
                // Acceleration is 50 per second below 300, 25 per second below 700, and 10 per
                // second above that. For example, at speed 100 with ElapsedTime 0.02, the speed
                // rises by 1.0.
                if (Program.LevelSpeed < 300)
                    Program.LevelSpeed += Program.ElapsedTime * (SPEED_ACCELERATOR * 2);
                else if (Program.LevelSpeed < 700)
                    Program.LevelSpeed += Program.ElapsedTime * (SPEED_ACCELERATOR);
                else
                    Program.LevelSpeed += Program.ElapsedTime * (SPEED_ACCELERATOR * 0.4f);
            }
            else
            { //ship died
                // Death drops the speed to zero at once rather than slowing it down.
                Program.LevelSpeed = 0.0f;
            }

            // SuperSpeed mode skips the cap, so there LevelSpeed may pass MaxYSpeed and the cue
            // does not play. A speed exactly equal to MaxYSpeed falls through both branches and
            // leaves maxSpeedReached as it was.
            if (Program.LevelSpeed > MaxYSpeed && currentGameMode != GameState.GameMode.SuperSpeed)
            {
                // Capped every frame the speed goes over; the cue fires only on the first such
                // frame, while the flag is still false.
                Program.LevelSpeed = MaxYSpeed;

                //new Max Speed reached
                if (maxSpeedReached == false)
                { soundBank.PlayCue("HighSpeedReached"); }

                maxSpeedReached = true;
            }
            else if (Program.LevelSpeed < MaxYSpeed)
            { maxSpeedReached = false; }

            // Stars get a purely vertical speed equal to LevelSpeed, so they scroll with the
            // level, including standing still after death.
            for (int iCounter = 0; iCounter < currentStars.ListOfStars.Count(); iCounter++)
                currentStars.ListOfStars[iCounter].Speed = new Vector2(0.0f, Program.LevelSpeed);
        }
    }
}
