// Stand-in for the FarseerGames.FarseerPhysics API, handing the work to Aether.Physics2D.
namespace FarseerGames.FarseerPhysics.Mathematics
{
    /// <summary>
    /// Unlike the library's Vector2, only addition and scaling by a float are defined here.
    /// </summary>
    public struct Vector2
    {
        public float X;
        public float Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 Zero => new Vector2(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);

        public static Vector2 operator *(Vector2 v, float s) => new Vector2(v.X * s, v.Y * s);
    }
}
