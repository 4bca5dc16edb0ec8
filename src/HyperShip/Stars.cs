using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace HyperShip
{
    /// <summary>
    /// The scrolling star background, drawn in screen space behind every screen. Each star is a
    /// Particle: Speed is the level speed (Level.Update sets it on every star, and the first
    /// star's Speed moves the ships, blocks and items), Direction.Y is its depth, so far stars
    /// scroll slower, and MaxAlphaAmount is its brightness.
    /// </summary>
    public class Stars
    {
        private const int STAR_COUNT = 100;
        private const int SCREEN_WIDTH = 1280;
        private const int SCREEN_HEIGHT = 720;
        /// <summary>
        /// Seconds the max speed streaks take to grow in full, or to shrink back to stars.
        /// </summary>
        private const float STAR_FADE_TIME = 1.0f;
        /// <summary>
        /// At full max speed a star is drawn this many times its height again, as a streak.
        /// </summary>
        private const float MAX_SPEED_STREAK = 8.0f;

        private Texture2D starTexture;
        private Random starRandom;
        /// <summary>
        /// 0 draws round stars and 1 full streaks; UpdateStarFading moves it toward MaxSpeed.
        /// </summary>
        private float maxSpeedFade;
        /// <summary>
        /// Fun mode tints the stars with these colours in turn.
        /// </summary>
        private Color[] funColors = { Color.Red, Color.Orange, Color.Yellow, Color.Lime, Color.Cyan, Color.Magenta };

        public List<Particle> ListOfStars { get; set; }

        /// <summary>
        /// Set by Update during a game; cleared by the callers when a game ends, so the streaks
        /// fade away on the menus.
        /// </summary>
        public bool MaxSpeed { get; set; }

        /// <summary>
        /// The fun stars, switched by ToggleFunMode once the Fun Sloth has unlocked them.
        /// </summary>
        public bool EnableFunMode { get; set; }

        public Stars(ContentManager content)
        {
            starTexture = content.Load<Texture2D>(@"Particles\White");
            starRandom = new Random();
            ListOfStars = new List<Particle>();
            MaxSpeed = false;
            EnableFunMode = false;
            maxSpeedFade = 0.0f;

            // Stars start spread over the whole screen and stand still until the level moves.
            for (int i = 0; i < STAR_COUNT; i++)
            {
                Particle star = new Particle(Particle.ParticleType.White, content, starRandom, 1, 1);
                star.Position = new Vector2(starRandom.Next(SCREEN_WIDTH), starRandom.Next(SCREEN_HEIGHT));
                star.Speed = Vector2.Zero;
                // Depth runs from 0.25 (far, dim, 1 pixel) to 1 (near, bright, 4 pixels, moving
                // as fast as the blocks).
                star.Direction = new Vector2(0.0f, 0.25f + (float)starRandom.NextDouble() * 0.75f);
                star.Width = 1 + (int)(star.Direction.Y * 3);
                star.Height = star.Width;
                star.MaxAlphaAmount = star.Direction.Y;
                ListOfStars.Add(star);
            }
        }

        /// <summary>
        /// Moves every star down by its Speed times its depth. A star that leaves the bottom comes
        /// back in at the top at a new place across.
        /// </summary>
        public void Update(bool isMaxSpeed)
        {
            MaxSpeed = isMaxSpeed;

            for (int i = 0; i < ListOfStars.Count; i++)
            {
                ListOfStars[i].Position = new Vector2(ListOfStars[i].Position.X,
                    ListOfStars[i].Position.Y + ListOfStars[i].Speed.Y * ListOfStars[i].Direction.Y * Program.ElapsedTime);

                if (ListOfStars[i].Position.Y > SCREEN_HEIGHT)
                {
                    ListOfStars[i].Position = new Vector2(starRandom.Next(SCREEN_WIDTH), ListOfStars[i].Position.Y - SCREEN_HEIGHT);
                }
            }
        }

        /// <summary>
        /// Runs every frame on every screen: grows the streaks while MaxSpeed is set and shrinks
        /// them back once it is cleared.
        /// </summary>
        public void UpdateStarFading()
        {
            if (MaxSpeed)
            {
                maxSpeedFade += Program.ElapsedTime / STAR_FADE_TIME;
                if (maxSpeedFade > 1.0f)
                {
                    maxSpeedFade = 1.0f;
                }
            }
            else
            {
                maxSpeedFade -= Program.ElapsedTime / STAR_FADE_TIME;
                if (maxSpeedFade < 0.0f)
                {
                    maxSpeedFade = 0.0f;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < ListOfStars.Count; i++)
            {
                Color starColor = Color.White;
                if (EnableFunMode)
                {
                    starColor = funColors[i % funColors.Length];
                }

                // The streak grows upward, behind a star moving down the screen.
                int streakHeight = ListOfStars[i].Height + (int)(ListOfStars[i].Height * MAX_SPEED_STREAK * maxSpeedFade);
                spriteBatch.Draw(starTexture, new Rectangle((int)ListOfStars[i].Position.X,
                    (int)ListOfStars[i].Position.Y + ListOfStars[i].Height - streakHeight, ListOfStars[i].Width, streakHeight),
                    starColor * ListOfStars[i].MaxAlphaAmount);
            }
        }

        /// <summary>
        /// Switches the fun stars on or off, once the Fun Sloth has unlocked them; before that the
        /// choice is refused with the buzzer.
        /// </summary>
        public void ToggleFunMode(SoundBank soundBank)
        {
            if (Program.FunModeUnlocked)
            {
                EnableFunMode = !EnableFunMode;
                soundBank.PlayCue("Select");
            }
            else
            {
                soundBank.PlayCue("Buzzer");
            }
        }
    }
}
