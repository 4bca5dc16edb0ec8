/*
 * Models one projectile. The constructor picks its texture, particle color, direction, speed and
 * damage from its ShotType. Update moves an active shot, tests it against nearby active blocks,
 * and on contact hands off to ShotHitsBlock. ShotHitsBlock turns the shot off and applies damage,
 * score, awardments and sounds to the block. Draw renders the sprite only while the shot is
 * active, but it draws the particles every call, so an impact explosion stays visible after the
 * shot is gone. UpdateParticles advances those particles separately from Update.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace HyperShip
{

    public class Shot
    {
        /// <summary>
        /// Holds the shot's frames; the constructor adds one, and currentTexture stays 0 in this
        /// class.
        /// </summary>
        private List<Texture2D> textures;
        private int currentTexture;
        private Color shotColor;
        /// <summary>
        /// White at half alpha; Draw tints the sprite with it instead of shotColor while TimerLow
        /// is true.
        /// </summary>
        private Color timerLowShotColor;
        /// <summary>
        /// Rebuilt from position and size on every active Update and used only for the block
        /// intersection tests.
        /// </summary>
        private Rectangle shotRectangle;
        /// <summary>
        /// The shot's centre at the moment of impact, where its own explosion particles start.
        /// </summary>
        private Vector2 explodeFrom;

        /// <summary>
        /// Starts InActive, and only ShotHitsBlock and the off-screen check in Update change it,
        /// both to InActive. A caller must set Active to fire the shot; until then it neither
        /// moves, collides nor draws.
        /// </summary>
        private ShotStatus shotStatus;
        public ShotStatus CurrentShotStatus
        {
            get { return shotStatus; }
            set { shotStatus = value; }
        }

        // [05.02.10] id added
        private int id;
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        private ShotType shotType;
        public ShotType CurrentShotType
        {
            get { return shotType; }
            set { shotType = value; }
        }

        private Vector2 position;
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        private Vector2 speed;
        public Vector2 Speed
        {
            get { return speed; }
            set { speed = value; }
        }

        private Vector2 direction;
        public Vector2 Direction
        {
            get { return direction; }
            set { direction = value; }
        }

        private int width;
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        private int height;
        public int Height
        {
            get { return height; }
            set { height = value; }
        }
        
        private int damage;
        public int Damage
        {
            get { return damage; }
            set { damage = value; }
        }

        /// <summary>
        /// Used in place of Damage when MaxSpeedShot is true; 100 against 25 for every type set up
        /// here.
        /// </summary>
        private int maxSpeedDamage;
        public int MaxSpeedDamage
        {
            get { return maxSpeedDamage; }
            set { maxSpeedDamage = value; }
        }

        /// <summary>
        /// Explosion particles, colored per shot type, started when the shot hits a block.
        /// </summary>
        private Particles shotParticles;
        public Particles ShotParticles
        {
            get { return shotParticles; }
            set { shotParticles = value; }
        }

        private bool maxSpeedShot;
        public bool MaxSpeedShot
        {
            get { return maxSpeedShot; }
            set { maxSpeedShot = value; }
        }

        private bool timerLow;
        public bool TimerLow
        {
            get { return timerLow; }
            set { timerLow = value; }
        }

        /// <summary>
        /// Sets the shot up by type. Every type travels straight up at 1000 and differs in texture,
        /// particle color and damage. A type without a case leaves textures empty, so textures[0]
        /// below throws.
        /// </summary>
        public Shot(ContentManager content, ShotType initialShotType)
        {
            CurrentShotStatus = ShotStatus.InActive;
            CurrentShotType = initialShotType;
            currentTexture = 0;
            textures = new List<Texture2D>();
            shotColor = Color.White;
            timerLowShotColor = new Color(1f, 1f, 1f, 0.5f);
            TimerLow = false;

            Texture2D tempTexture;
            switch ( CurrentShotType )
            {
                case ShotType.Laser1:
                    ShotParticles = new Particles( 5, content, Particle.ParticleType.RedLaser );
                    tempTexture = content.Load<Texture2D>("Units\\Laser1");
                    textures.Add( tempTexture );
                    // Negative Y is up the screen; Update multiplies this component-wise with
                    // Speed.
                    Direction = new Vector2( 0f, -1f );
                    Speed = new Vector2( 0f, 1000f );
                    Damage = 25;
                    MaxSpeedDamage = 100;
                    break;

                case ShotType.Laser2:
                    ShotParticles = new Particles( 5, content, Particle.ParticleType.BlueLaser ); 
                    tempTexture = content.Load<Texture2D>("Units\\Laser2");
                    textures.Add( tempTexture ); 
                    Direction = new Vector2( 0f, -1f ); 
                    Speed = new Vector2( 0f, 1000f ); 
                    Damage = 25; 
                    MaxSpeedDamage = 100; 
                    break;

                case ShotType.Laser3:
                    ShotParticles = new Particles(5, content, Particle.ParticleType.GreenLaser );
                    tempTexture = content.Load<Texture2D>("Units\\Laser3");
                    textures.Add( tempTexture );
                    Direction = new Vector2( 0f, -1f );
                    Speed = new Vector2( 0f, 1000f );
                    Damage = 25;
                    MaxSpeedDamage = 100;
                    break;

                case ShotType.Laser4:
                    ShotParticles = new Particles(5, content, Particle.ParticleType.YellowLaser );
                    tempTexture = content.Load<Texture2D>("Units\\Laser4");
                    textures.Add( tempTexture );
                    Direction = new Vector2( 0f, -1f );
                    Speed = new Vector2( 0f, 1000f );
                    Damage = 25;
                    MaxSpeedDamage = 100;
                    break;

                case ShotType.PowerShot:
                    // PowerShot reuses the yellow laser particles with its own texture.
                    ShotParticles = new Particles(5, content, Particle.ParticleType.YellowLaser );
                    tempTexture = content.Load<Texture2D>("Units\\PowerShot");
                    textures.Add( tempTexture );
                    Direction = new Vector2( 0f, -1f );
                    Speed = new Vector2( 0f, 1000f );
                    // The large damage hardly matters: ShotHitsBlock destroys any block a
                    // PowerShot touches, whatever its health or Destroyable flag.
                    Damage = 10000;
                    MaxSpeedDamage = 100;
                    break;
            }

            // use the first texture to set width and height..
            Width = textures[0].Width;
            Height = textures[0].Height;
        }

        public void Update( Camera currentCamera, Blocks currentBlocks, Ship thisShip, SoundBank soundBank, Awardments currentAwardments )
        {
            if (CurrentShotStatus == ShotStatus.Active)
            {
                // Vector2 times Vector2 is component-wise: (0,1000)·(0,-1) = (0,-1000). With
                // ElapsedTime 0.016 the shot rises 16 units this frame.
                this.position += Speed * this.direction * Program.ElapsedTime;
                // Adds the level's scroll on top, so the shot's speed is relative to the scrolling
                // level rather than fixed on screen.
                Position -= new Vector2( 0f, Program.LevelSpeed * Program.ElapsedTime );

                // update the collissionRectangle
                shotRectangle = new Rectangle( Convert.ToInt32( Position.X ),
                                                   Convert.ToInt32( Position.Y ),
                                                   Width,
                                                   Height );

                // look in blocks and see if any collissionsRect contain me..
                for (int i = currentBlocks.LastInactiveBlock; i < currentBlocks.ListOfBlocks.Count(); i++)
                {
                    // don't test blocks that are way too far away to hit us anyway (passed us by)..
                    if (currentBlocks.ListOfBlocks[i].Position.Y < currentCamera.Position.Y - 360f - 512f)
                        break;

                    // The break above ends the scan at the first block more than 872 units above
                    // the camera Y, so blocks after it in the list are never tested this frame.
                    // The scan starts at LastInactiveBlock to skip the earlier ones.
                    if (currentBlocks.ListOfBlocks[i].CurrentBlockStatus == Block.BlockStatus.Active)
                    {
                        // Each block chooses between a circle test and a rectangle test against
                        // the shot's rectangle.
                        if (currentBlocks.ListOfBlocks[i].UseCircle)
                        {
                            // The loop does not stop after a hit. Every active overlapping block
                            // still in range gets ShotHitsBlock in the same Update, even though
                            // the first call already made the shot inactive.
                            if (currentBlocks.ListOfBlocks[i].CollissionCircle.Intersects(shotRectangle))
                                ShotHitsBlock(thisShip, soundBank, currentBlocks.ListOfBlocks[i], currentAwardments);
                        }
                        else
                        {
                            if (currentBlocks.ListOfBlocks[i].CollissionRectangle.Intersects(shotRectangle))
                                ShotHitsBlock(thisShip, soundBank, currentBlocks.ListOfBlocks[i], currentAwardments);
                        }
                    }
                }

                // blitz any shots that we may have completely screwed up..
                if (Position.Y + Height + 50f < currentCamera.Position.Y - 360)
                    CurrentShotStatus = ShotStatus.InActive;
            }
        }

        /// <summary>
        /// Turns the shot off and starts its explosion at its centre, then applies the hit to the
        /// block. Destroyable blocks and any PowerShot take damage, and may be destroyed for score.
        /// Other blocks only get the hit sound.
        /// </summary>
        private void ShotHitsBlock(Ship thisShip, SoundBank soundBank, Block thisBlock, Awardments currentAwardments)
        {
            CurrentShotStatus = ShotStatus.InActive;
            // Width / 2 is integer division, so a 5-wide shot explodes 2 units right of its X.
            explodeFrom = new Vector2( ( Position.X + Width / 2 ),
                                         ( Position.Y + Height / 2 ) );
            ShotParticles.StartExplosion(explodeFrom);

            if (thisBlock.Destroyable || CurrentShotType == ShotType.PowerShot )
            {
                // The giant-asteroid award is set on any damaging hit, before it is known whether
                // the asteroid is destroyed.
                if ( ( thisBlock.CurrentBlockType == Block.BlockType.BigAsteroid1 ) ||
                     ( thisBlock.CurrentBlockType == Block.BlockType.BigAsteroid2 ) )
                    currentAwardments.GiantAsteroidDestroyed = true;

                // Example: against a block with health 60, a normal laser leaves 35, while a
                // max-speed shot subtracts 100 and destroys it.
                if ( MaxSpeedShot == false )
                    thisBlock.Health -= Damage;
                else
                    thisBlock.Health -= MaxSpeedDamage;

                // PowerShot destroys the block regardless of remaining health, including blocks
                // that are not Destroyable.
                if ( thisBlock.Health <= 0 || CurrentShotType == ShotType.PowerShot )
                {
                    if ( thisBlock.CurrentBlockType == Block.BlockType.SpaceBees )
                        currentAwardments.HitBees = true;

                    if ( thisBlock.CurrentBlockType == Block.BlockType.SpaceMine )
                        thisShip.SpaceMinesDetroyed++;

                    // [25.10.09] pass soundbank so block can play a sound..
                    thisBlock.Destroyed( soundBank ); 

                    // Score is awarded only on destruction, never for a block that survives the
                    // hit.
                    thisShip.Score += thisBlock.Points;   // add block's points to Total.
                    Vector2 explodePoint = new Vector2( thisBlock.Position.X + thisBlock.Width / 2, thisBlock.Position.Y + thisBlock.Height / 2 );
                    // The block's own particles explode at its centre, separate from the shot's
                    // impact explosion.
                    thisBlock.CurrentParticles.StartExplosion( explodePoint );
                }
                else
                {
                    // [10.12.09] kicking rocks away!
                    if ( thisBlock.CauseDeflection && thisBlock.HitTimer <= 0 )
                        thisBlock.Speed = new Vector2( thisBlock.Speed.X * -1f, thisBlock.Speed.Y );

                    // Surviving blocks get the hit sound and Hit(). The X-speed flip above needs
                    // CauseDeflection and a HitTimer at or below zero.
                    soundBank.PlayCue("LaserHit");
                    thisBlock.Hit();
                }
            }
            else
            {
                // [25.10.09] something to play in the indestructible case..
                // [04.07.10] now no longer falls under this case
                soundBank.PlayCue("LaserHit");
            }
        }

        /// <summary>
        /// Runs whatever the shot's status is, so an explosion keeps animating after the shot goes
        /// inactive.
        /// </summary>
        public void UpdateParticles(Level currentLevel)
        {
            ShotParticles.Update();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (CurrentShotStatus == ShotStatus.Active)
            {
                // While TimerLow is set the sprite is drawn half-transparent; otherwise it uses
                // plain white, which leaves the texture's colors as they are.
                if (TimerLow)
                {
                    spriteBatch.Draw(textures[currentTexture],
                        new Rectangle(Convert.ToInt32(Position.X), Convert.ToInt32(Position.Y),
                                       this.Width, this.Height), timerLowShotColor);
                }
                else
                {
                    spriteBatch.Draw(textures[currentTexture],
                        new Rectangle(Convert.ToInt32(Position.X), Convert.ToInt32(Position.Y),
                                       this.Width, this.Height), shotColor);
                }
            }
            // Outside the status check, so the impact explosion is drawn after the shot itself
            // disappears.
            ShotParticles.Draw(spriteBatch);
        }
    }
}
