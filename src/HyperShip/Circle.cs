/*
 * Circle used for overlap tests against axis-aligned rectangles, comparing the squared distance
 * from the center to the rectangle's nearest point.
 */
using Microsoft.Xna.Framework;

namespace HyperShip
{
    public struct Circle
    {
        private Vector2 v;
        private Vector2 direction;
        private float distanceSquared;

        public Vector2 Center;
        public float Radius;

        public Circle(Vector2 position, float radius)
        {
            distanceSquared = 0.0f;
            direction = Vector2.Zero;
            v = Vector2.Zero;

            Center = position;
            Radius = radius;
        }
        // Determines if a circle intersects a rectangle 
        public bool Intersects(Rectangle rectangle)
        {
            // Clamping gives the nearest rectangle point: center (15,5) against sides 0..10 gives
            // (10,5).
            v.X = MathHelper.Clamp(Center.X, rectangle.Left, rectangle.Right);
            v.Y = MathHelper.Clamp(Center.Y, rectangle.Top, rectangle.Bottom);

            direction = Center - v;
            distanceSquared = direction.LengthSquared();

            // Strict test, so with radius 5 that distance squared of 25 is a miss.
            return (distanceSquared < Radius * Radius);
        }
    }
}
