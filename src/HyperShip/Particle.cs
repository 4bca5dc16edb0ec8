/*
 * Builds one particle whose speed, lifetime start value, spread and size are preset from its type,
 * scaling the caller's base width and height. The constructor first sets neutral defaults, then a
 * switch on the type fills in that type's values, and finally the single spread distance on each
 * axis is split into a symmetric pair of bounds centred on zero. A new particle starts inactive.
 * Position, timer and alpha values are not set here.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace HyperShip
{
    public class Particle
    {
        /// <summary>
        /// Numbering starts at 1, so the values run from 1 to 17 and 0 is not a named member. A
        /// ParticleType of 0, or any number outside this range, matches no case in the
        /// constructor's switch.
        /// </summary>
        public enum ParticleType
        {
            Orange = 1,
            RedLaser,
            SmallAsteroid,
            BlueLaser,
            GreenLaser,
            YellowLaser,
            LargeAsteroid,
            GreenSand,
            Engine, 
            Gray,
            Blue,
            Green,
            Red,
            Yellow,
            Purple,
            White,
            Skull1
        }

        public Vector2 Position { get; set; }
        public Vector2 Direction {get; set; }
        public Vector2 Speed { get; set; }
        /// <summary>
        /// Full spread on the X axis. The constructor halves it into SpreadXDistance1 and
        /// SpreadXDistance2.
        /// </summary>
        public int SpreadXDistance { get; set; }
        public int SpreadYDistance { get; set; }
        /// <summary>
        /// Lower X bound, equal to minus half of SpreadXDistance after integer division.
        /// SpreadXDistance2 is the matching upper bound. Both bounds are 0 when the spread is zero
        /// or negative.
        /// </summary>
        public int SpreadXDistance1 { get; set; }
        public int SpreadXDistance2 { get; set; }
        public int SpreadYDistance1 { get; set; }
        public int SpreadYDistance2 { get; set; }
        public ParticleType currentParticleType { get; set; }
        public float MaxAlphaAmount { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Active { get; set; }
        /// <summary>
        /// The start value for the particle's timer, chosen per type. The switch uses values from
        /// 0.1 for Engine up to 3.0 for Skull1.
        /// </summary>
        public float ParticleTimerStartValue { get; set; }
        public float ParticleTimer { get; set; }
        /// <summary>
        /// Only the Engine case sets this to true. Every other type keeps the false value assigned
        /// before the switch.
        /// </summary>
        public bool UseIndividualParticleTimer { get; set; }
        /// <summary>
        /// Only the Engine case assigns this. Random.Next(2, 10) excludes its upper limit, so the
        /// value lies between 2 and 9 inclusive.
        /// </summary>
        public int RandomSpreadDistance { get; set; }

        /// <summary>
        /// The width and height arguments are base sizes. Each type multiplies them by 1, 2 or 4.
        /// The Random instance is read only for Engine particles.
        /// </summary>
        public Particle(ParticleType initialParticleType, ContentManager contentManager, Random newRandom, int width, int height)
        {
            currentParticleType = initialParticleType;
            // These defaults remain in effect for any type value that matches no case. Such a
            // particle keeps zero spread, zero size, zero Speed and a zero timer start value.
            SpreadXDistance = 0;
            SpreadYDistance = 0;
            Active = false;
            UseIndividualParticleTimer = false;

            // Direction is set to the zero vector in every case. The types differ only in speed,
            // timer start value, spread and size factor.
            switch (currentParticleType)
            {
                // Orange and the colour cases Gray through White all use the same values: speed
                // 650, start value 0.75, spread 15 on each axis and double size.
                case ParticleType.Orange:
                    Speed = new Vector2(650,650);
                    Direction = new Vector2(0,0);
                    ParticleTimerStartValue = 0.75f;
                    SpreadXDistance = 15;
                    SpreadYDistance = 15;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                // RedLaser, BlueLaser, GreenLaser and YellowLaser share identical values: speed
                // 450, start value 0.25, spread 3 by 4 and unscaled size. With integer halving, 3
                // gives X bounds of -1 to 1 and 4 gives Y bounds of -2 to 2.
                case ParticleType.RedLaser:
                    Speed = new Vector2(450, 450);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.25f;
                    SpreadXDistance = 3;
                    SpreadYDistance = 4;
                    Width = width;
                    Height = height;
                    break;

                case ParticleType.BlueLaser:
                    Speed = new Vector2(450, 450);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.25f;
                    SpreadXDistance = 3;
                    SpreadYDistance = 4;
                    Width = width;
                    Height = height;
                    break;

                case ParticleType.GreenLaser:
                    Speed = new Vector2(450, 450);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.25f;
                    SpreadXDistance = 3;
                    SpreadYDistance = 4;
                    Width = width;
                    Height = height;
                    break;

                case ParticleType.YellowLaser:
                    Speed = new Vector2(450, 450);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.25f;
                    SpreadXDistance = 3;
                    SpreadYDistance = 4;
                    Width = width;
                    Height = height;
                    break;

                // A spread of 20 gives bounds of -10 to 10 on each axis.
                case ParticleType.SmallAsteroid:
                    Speed = new Vector2(650, 650);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.75f;
                    SpreadXDistance = 20;
                    SpreadYDistance = 20;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                // This type has the highest speed of all the cases. A spread of 150 gives bounds
                // of -75 to 75.
                case ParticleType.LargeAsteroid:
                    Speed = new Vector2(850, 850);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 2.00f;
                    SpreadXDistance = 150;
                    SpreadYDistance = 150;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                // Uses the laser spread of 3 by 4 but with speed 650, start value 0.5 and double
                // size.
                case ParticleType.GreenSand:
                    Speed = new Vector2(650, 650);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.50f;
                    SpreadXDistance = 3;
                    SpreadYDistance = 4;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                // Speed and spread are zero, so the bound calculation below collapses to 0 on both
                // axes. This is the only case that sets a per-particle timer and draws a random
                // spread distance.
                case ParticleType.Engine:
                    Speed = new Vector2(0, 0);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.1f;
                    SpreadXDistance = 0;
                    SpreadYDistance = 0;
                    UseIndividualParticleTimer = true;
                    RandomSpreadDistance = newRandom.Next(2, 10);
                    Width = width;
                    Height = height;
                    break;

                case ParticleType.Gray:
                    Speed = new Vector2(650, 650);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.75f;
                    SpreadXDistance = 15;
                    SpreadYDistance = 15;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                case ParticleType.Blue:
                    Speed = new Vector2(650, 650);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.75f;
                    SpreadXDistance = 15;
                    SpreadYDistance = 15;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                case ParticleType.Green:
                    Speed = new Vector2(650, 650);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.75f;
                    SpreadXDistance = 15;
                    SpreadYDistance = 15;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                case ParticleType.Red:
                    Speed = new Vector2(650, 650);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.75f;
                    SpreadXDistance = 15;
                    SpreadYDistance = 15;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                case ParticleType.Yellow:
                    Speed = new Vector2(650, 650);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.75f;
                    SpreadXDistance = 15;
                    SpreadYDistance = 15;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                case ParticleType.Purple:
                    Speed = new Vector2(650, 650);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.75f;
                    SpreadXDistance = 15;
                    SpreadYDistance = 15;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                case ParticleType.White:
                    Speed = new Vector2(650, 650);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 0.75f;
                    SpreadXDistance = 15;
                    SpreadYDistance = 15;
                    Width = width * 2;
                    Height = height * 2;
                    break;

                // The only type drawn at four times the base size, and the one with the longest
                // timer start value. A spread of 250 gives bounds of -125 to 125.
                case ParticleType.Skull1:
                    Speed = new Vector2(750, 750);
                    Direction = new Vector2(0, 0);
                    ParticleTimerStartValue = 3.0f;
                    SpreadXDistance = 250;
                    SpreadYDistance = 250;
                    Width = width * 4;
                    Height = height * 4;
                    break;
            }

            // This guard covers Engine and any unmatched type, whose spread is 0. It keeps both
            // bounds at 0.
            if(SpreadXDistance <= 0)
            { 
                SpreadXDistance1 = 0;
                SpreadXDistance2 = 0;
            } 
            else 
            {
                // Integer division drops odd remainders, so the range is always even-sized. For
                // example, 15 yields -7 and 7, which covers 14 units rather than 15.
                SpreadXDistance1 = ((SpreadXDistance / 2) * -1);
                SpreadXDistance2 = (SpreadXDistance / 2);
            }

            // The Y axis is handled like X. For example, a spread of 4 yields -2 and 2, and a
            // spread of 15 yields -7 and 7.
            if(SpreadYDistance <= 0)
            {
                SpreadYDistance1 = 0;
                SpreadYDistance2 = 0;
            }
            else
            {
                SpreadYDistance1 = ((SpreadYDistance / 2) * -1);
                SpreadYDistance2 = (SpreadYDistance / 2);
            }
        }
	}
}
