/*
 * Tracks a 2D view point for a fixed 1280x720 viewport, scrolls it toward smaller Y each frame at
 * the shared level speed, and turns it into a matrix that puts that point at the screen centre,
 * rotated and zoomed about it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace HyperShip
{
    public class Camera
    {
        #region Fields
        const float MAX_TRACTOR_OFFSET = 200f;
        const float TRACTORBEAM_OFFSET_SPEED = 100.0f;
        #endregion

        #region Properties

        const int ViewportWidth = 1280;
        const int ViewportHeight = 720;

        public Vector2 Position { get; set; }
       
        public int MaxXPosition { get; set; }
        public int MinXPosition { get; set; }

        public int MaxYPosition { get; set; }
        public int MinYPosition { get; set; }

        public Matrix TransformMatrix { get; set; }

        public float Rotation { get; set; }
        public float Zoom { get; set; }

        #endregion

        #region Constructors
        public Camera()
        {
            Rotation = 0.0f;
            Zoom = 1.0f;
            // Starting at the viewport centre (640, 360) makes the transform the identity while
            // Rotation is 0 and Zoom is 1.
            Position = new Vector2(Camera.ViewportWidth / 2, Camera.ViewportHeight / 2);
        }
        #endregion

        #region Methods

        public void Update(Level currentLevel)
        {            
            // The move is LevelSpeed times ElapsedTime, so LevelSpeed 100 with ElapsedTime 0.5
            // moves the camera 50 units toward smaller Y.
            Position -= new Vector2(0, Program.LevelSpeed * Program.ElapsedTime);
        }

        public Matrix GetTransformation(GraphicsDevice graphicsDevice)
        {
            // XNA applies these matrices left to right: move Position to the origin, rotate and
            // zoom about it, then shift the origin to (640, 360).
            TransformMatrix =
                Matrix.CreateTranslation(new Vector3(-Position.X, -Position.Y, 0)) *
                                            Matrix.CreateRotationZ(Rotation) *
                                            Matrix.CreateScale(new Vector3(Zoom, Zoom, 0)) *
                                            Matrix.CreateTranslation(new Vector3(Camera.ViewportWidth * 0.5f, Camera.ViewportHeight * 0.5f, 0));
            return TransformMatrix;
        }

        public void Reset()
        {
            Position = new Vector2(Camera.ViewportWidth / 2, Camera.ViewportHeight / 2);
        }
        #endregion
    }
}
