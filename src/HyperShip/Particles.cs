/*
 * Runs a pool of sprite particles that all share one texture, used either as an explosion burst or
 * as a stream fed one particle at a time for a tractor beam. The constructor picks the texture
 * from the particle type and fills the pool with particles that have random directions and speeds.
 * StartExplosion scatters the pool around a point and starts a shared countdown, or StartParticle
 * revives one idle particle when each particle keeps its own timer. Update then moves particles
 * each frame and counts the timers down, and Draw fades them by the remaining time. The three
 * methods share one rule: with more than two players, only the first half of the pool is used.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;

namespace HyperShip
{
    public class Particles
    {
        // Particles variables...
        private const float BEAM_PARTICLE_INITIAL_SPEED = -300f;
        /// <summary>
        /// Shared countdown in seconds. StartExplosion sets it, Update subtracts the elapsed time,
        /// and while individual timers are off it decides whether Update and Draw do anything and
        /// how transparent the particles are.
        /// </summary>
        private float particleTimer;
        private Random newRandom;
        private int randomX;
        private int randomY;
        private float alphaAmount;
        private Vector2 startLocation;
        private int randomOffset;
        private int randomSpeed;
        private int particleCount;
        private List<Particle> listOfParticles;

        /// <summary>
        /// This stores all particles defined as a particle with their position.
        /// </summary>
        public List<Particle> ListOfParticles
        { get { return listOfParticles; } set { listOfParticles = value; } }
        /// <summary>
        /// When true, Update and Draw ignore the shared countdown and use each particle's own
        /// ParticleTimer, which StartParticle sets when it revives a particle.
        /// </summary>
        private bool useIndividualParticleTimer;
        /// <summary>
        /// This setting determines whether all particles use the main timer for drawing (false), or 
        /// whether the particle timer is used on an individual basis (true).
        /// </summary>
        public bool UseIndividualParticleTimer
        { get { return useIndividualParticleTimer; } set { useIndividualParticleTimer = value; } }
        private Color defaultColor;

        /// <summary>
        /// Default color for all particles.
        /// </summary>
        public Color DefaultColor
        { get { return defaultColor; } set { defaultColor = value; } }
        private Texture2D particleTexture;

        /// <summary>
        /// Texture for all particles that will be created.
        /// </summary>
        public Texture2D ParticleTexture
        { get { return particleTexture; } set { particleTexture = value; } }
        private int width;

        /// <summary>
        /// Texture width for individual particle. This equals the width of the particle texture.
        /// </summary>
        public int Width
        { get { return width; } set { width = value; } }
        private int height;

        /// <summary>
        /// Texture height for individual particle. This equals the height of the particle texture.
        /// </summary>
        public int Height
        { get { return height; } set { height = value; } }
        /// <summary>
        /// Initialize particles.
        /// </summary>
        public Particles(int numberToCreate, ContentManager contentManager, Particle.ParticleType initialParticleType)
        {
            ListOfParticles = new List<Particle>();
            // One generator is kept for the object's lifetime and also passed to every Particle,
            // so all random values in a pool come from the same sequence.
            newRandom = new Random();
            particleTimer = 0f;
            UseIndividualParticleTimer = false;
            switch (initialParticleType)
            {
                case Particle.ParticleType.Blue:
                    {
                        // Each laser type loads the same texture as its plain colour, so Blue and
                        // BlueLaser look alike and differ only in what Particle does with the
                        // type.
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Blue");
                        break;
                    }
                case Particle.ParticleType.BlueLaser:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Blue");
                        break;
                    }
                case Particle.ParticleType.Engine:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Engine");
                        break;
                    }
                case Particle.ParticleType.Gray:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Gray");
                        break;
                    }
                case Particle.ParticleType.Green:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Green");
                        break;
                    }
                case Particle.ParticleType.GreenLaser:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Green");
                        break;
                    }
                case Particle.ParticleType.GreenSand:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\GreenSand");
                        break;
                    }
                case Particle.ParticleType.LargeAsteroid:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\BrownLarge");
                        break;
                    }
                case Particle.ParticleType.Orange:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Orange");
                        break;
                    }
                case Particle.ParticleType.Purple:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Purple");
                        break;
                    }
                case Particle.ParticleType.Red:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Red");
                        break;
                    }
                case Particle.ParticleType.RedLaser:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Red");
                        break;
                    }
                case Particle.ParticleType.Skull1:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Skull1");
                        break;
                    }
                case Particle.ParticleType.SmallAsteroid:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Brown");
                        break;
                    }
                case Particle.ParticleType.White:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\White");
                        break;
                    }
                case Particle.ParticleType.Yellow:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Yellow");
                        break;
                    }
                case Particle.ParticleType.YellowLaser:
                    {
                        ParticleTexture = contentManager.Load<Texture2D>("Particles\\Yellow");
                        break;
                    }
                default:
                    // A type with no case here fails construction instead of leaving
                    // ParticleTexture null, which Width and Height below would need.
                    throw new ApplicationException();
            }
            // The sprite size is taken from the texture, so Draw stretches nothing unless these
            // properties are changed later.
            Width = ParticleTexture.Width;
            Height = ParticleTexture.Height;
            // For each number of particle that needs to be created...
            for (int numberOfParticlesCreated = 0; numberOfParticlesCreated < numberToCreate; numberOfParticlesCreated++)
            {
                float randy1;
                // Random direction variables...
                double randomNumber1 = newRandom.NextDouble();
                double randomNumber2 = newRandom.NextDouble();
                double randomVelocity = newRandom.NextDouble();
                // Two coin flips pick the sign of each axis on their own, so the direction lands
                // anywhere in the square from -1 to 1 on both axes, not on a unit circle. For
                // example, 0.4 with flip 1 and 0.7 with flip 0 gives (-0.4, 0.7).
                int randomPosZeroOne = newRandom.Next(2);
                int randomNegZeroOne = newRandom.Next(2);
                if (randomPosZeroOne == 0)
                {
                    randy1 = (float)randomNumber1;
                }
                else
                {
                    randy1 = (float)randomNumber1 * -1f;
                }
                float randy2;
                if (randomNegZeroOne == 0)
                {
                    randy2 = (float)randomNumber2;
                }
                else
                {
                    randy2 = (float)randomNumber2 * -1f;
                }
                // Create the particle variables...
                Particle particle = new Particle(initialParticleType, contentManager, newRandom, Width, Height);
                particle.Direction = new Vector2(randy1, randy2);
                // Scales whatever speed the Particle constructor set by a factor from 0 up to but
                // not including 1, so some particles barely move.
                particle.Speed *= (float)randomVelocity;
                // Caps the opacity Draw uses, so even a fresh particle is at most 75% opaque.
                particle.MaxAlphaAmount = 0.75f;

                ListOfParticles.Add(particle);
            }// Go back for next particle...
        }

        public void Update()
        {
            // If explosion timer not exceeded...
            if ((particleTimer) > 0 || (UseIndividualParticleTimer == true))
            {
                // With more than two players, only the first half of the pool is handled, rounded
                // down; 7 particles gives 3. Draw and StartExplosion apply the same rule, so the
                // particles that get moved are the ones that get drawn.
                if (Program.PlayerCount > 2)
                {
                    particleCount = ListOfParticles.Count() / 2;
                }
                else
                {
                    particleCount = ListOfParticles.Count();
                }
                for (int particleCounter = 0; particleCounter < particleCount; particleCounter++)
                {
                    if (UseIndividualParticleTimer == true)
                    {
                        // A particle whose own timer has reached zero or less is marked inactive,
                        // which lets StartParticle reuse it. It is still moved below.
                        if (ListOfParticles[particleCounter].ParticleTimer > 0)
                        {
                            // Update individual particle timer separately...
                            ListOfParticles[particleCounter].ParticleTimer -= Program.ElapsedTime;
                        }
                        else
                        {
                            // This flag is not checked by Update or Draw. A run-out particle
                            // disappears because its alpha in Draw is zero or less.
                            ListOfParticles[particleCounter].Active = false;
                        }
                    }
                    // Move each particle outward...
                    ListOfParticles[particleCounter].Position = new Vector2(ListOfParticles[particleCounter].Position.X + (ListOfParticles[particleCounter].Speed.X *
                        ListOfParticles[particleCounter].Direction.X * Program.ElapsedTime), ListOfParticles[particleCounter].Position.Y + (ListOfParticles[particleCounter].Speed.Y *
                        ListOfParticles[particleCounter].Direction.Y * Program.ElapsedTime));
                }// Next particle
                // Reduce explosion time...
                particleTimer -= Program.ElapsedTime;
            }
        }

        /// <summary>
        /// Opacity is remaining time divided by the particle's start value. With a start of 2 and 1
        /// second left, alpha is 0.5. With 1.8 left it would be 0.9, which is then capped at
        /// MaxAlphaAmount of 0.75.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            // If explosion timer not exceeded...
            if ((particleTimer > 0f) || (UseIndividualParticleTimer == true))
            {
                if (Program.PlayerCount > 2)
                {
                    particleCount = ListOfParticles.Count() / 2;
                }
                else
                {
                    particleCount = ListOfParticles.Count();
                }
                for (int particleCounter = 0; particleCounter < particleCount; particleCounter++)
                {
                    if (UseIndividualParticleTimer == false)
                    {
                        alphaAmount = particleTimer / ListOfParticles[particleCounter].ParticleTimerStartValue;
                    }
                    else
                    {
                        alphaAmount = ListOfParticles[particleCounter].ParticleTimer / ListOfParticles[particleCounter].ParticleTimerStartValue;
                    }
                    // Zero or negative alpha skips drawing, which hides particles whose time is up
                    // without removing them from the list.
                    if (alphaAmount > 0)
                    {
                        // Set alpha amount...
                        if (alphaAmount > ListOfParticles[particleCounter].MaxAlphaAmount)
                        {
                            alphaAmount = ListOfParticles[particleCounter].MaxAlphaAmount;
                        }
                        // Four numeric arguments give a white tint whose alpha is alphaAmount. The
                        // colour is stored in DefaultColor and replaced for each particle drawn.
                        DefaultColor = new Color(1, 1, 1, alphaAmount);

                        // Draw this particle...
                        spriteBatch.Draw(ParticleTexture, new Rectangle(Convert.ToInt32(ListOfParticles[particleCounter].Position.X), Convert.ToInt32(ListOfParticles[particleCounter].Position.Y), Width, Height), DefaultColor);
                    }
                }// Next particle
            }
        }

        /// <summary>
        /// StartExplosion particles (main timer). Use overloaded constructor to StartExplosion individual particle.
        /// </summary>
        public void StartExplosion(Vector2 collissionLocation)
        {
            // An empty pool leaves everything untouched, including the shared timer.
            if (ListOfParticles.Count > 0)
            {
                if (Program.PlayerCount > 2)
                {
                    particleCount = ListOfParticles.Count() / 2;
                }
                else
                {
                    particleCount = ListOfParticles.Count();
                }
                // Set particle timer on first object...
                particleTimer = ListOfParticles[0].ParticleTimerStartValue;

                // Only positions are reset. Directions and speeds from the constructor carry over,
                // so repeated explosions from one object reuse the same spread pattern.
                for (int particleCounter = 0; particleCounter < particleCount; particleCounter++)
                {
                    // Get a random spread for the explosion debris....
                    randomX = newRandom.Next(ListOfParticles[particleCounter].SpreadXDistance1, ListOfParticles[particleCounter].SpreadXDistance2);
                    randomY = newRandom.Next(ListOfParticles[particleCounter].SpreadYDistance1, ListOfParticles[particleCounter].SpreadYDistance2);

                    // Set position to collision location plus random distance...
                    ListOfParticles[particleCounter].Position = new Vector2(collissionLocation.X + randomX, collissionLocation.Y + randomY);
                }// Next particle
            }
        }

        /// <summary>
        /// Stop explosion.
        /// </summary>
        public void StopExplosion()
        {
            // Clears the Active flag on the whole pool, ignoring the player-count halving. The
            // shared countdown is not changed.
            for (int particleCounter = 0; particleCounter < ListOfParticles.Count(); particleCounter++)
            {
                ListOfParticles[particleCounter].Active = false;
            }
        }

        /// <summary>
        /// Revives the first idle particle it finds, at most one per call. When every particle is
        /// active, the call does nothing.
        /// </summary>
        public void StartParticle(Vector2 currentLocation, float tractorBeamHeight)
        {
            for (int particleCounter = 0; particleCounter < ListOfParticles.Count(); particleCounter++)
            {
                if (ListOfParticles[particleCounter].Active == false)
                {
                    // Generate random spread for tractor beam...
                    randomOffset = newRandom.Next(0, 40);
                    randomSpeed = newRandom.Next(0, 150);
                    startLocation = new Vector2(currentLocation.X + 55 + randomOffset, currentLocation.Y + tractorBeamHeight + 65);
                    ListOfParticles[particleCounter].Active = true;
                    ListOfParticles[particleCounter].ParticleTimer = ListOfParticles[particleCounter].ParticleTimerStartValue;
                    // Vertical speed ranges from -300 to -151; randomSpeed 100 gives -200. Update
                    // multiplies it by the particle's constructor direction on the Y axis, so the
                    // sign and strength of that direction decide which way and how fast the
                    // particle moves, and the zero X speed keeps it on a vertical line.
                    ListOfParticles[particleCounter].Speed = new Vector2(0, BEAM_PARTICLE_INITIAL_SPEED + randomSpeed);
                    ListOfParticles[particleCounter].Position = startLocation;
                    // Returning here ensures a single particle starts per call, even when several
                    // are idle.
                    return;
                }
            }// Next particle
        }
    }
}
