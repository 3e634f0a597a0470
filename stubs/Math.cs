// Stand-in for XNA Game Studio 3.1 (its value types), written for this game; not the framework.
using System;

namespace Microsoft.Xna.Framework
{
    /// <summary>
    /// Only addition and subtraction are defined, whereas XNA's Vector2 also has scaling, length
    /// and more.
    /// </summary>
    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y) { X = x; Y = y; }

        public static Vector2 Zero { get { return new Vector2(0, 0); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
    }

    public struct Point
    {
        public int X, Y;

        public Point(int x, int y) { X = x; Y = y; }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int Left { get { return X; } }
        public int Right { get { return X + Width; } }
        public int Top { get { return Y; } }
        public int Bottom { get { return Y + Height; } }

        public bool Intersects(Rectangle r)
        {
            return r.Left < Right && Left < r.Right && r.Top < Bottom && Top < r.Bottom;
        }
    }

    public class GameTime
    {
        public TimeSpan ElapsedGameTime { get; private set; }

        public GameTime(TimeSpan elapsed) { ElapsedGameTime = elapsed; }
    }
}
