using System;
using System.Runtime.InteropServices;

namespace TelteRel.Interface.Data
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2F
    {
        public float X;

        public float Y;

        public Vector2F(float x, float y)
        {
            X = x;
            Y = y;
        }

        public Vector2F(float all)
        {
            X = Y = all;
        }

        public float GetLength()
        {
            return (float)Math.Sqrt(X * X + Y * Y);
        }

        public float GetSqueredLength()
        {
            return X * X + Y * Y;
        }

        public void IsAbsGreaterThanOne(out bool x, out bool y)
        {
            x = Math.Abs(X) > 1f;
            y = Math.Abs(Y) > 1f;
        }

        public bool Equals(Vector2F v)
        {
            return X == v.X && Y == v.Y;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2F v && Equals(v);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397);
        }

        public override string ToString()
        {
            return string.Format("{0},{1}", X, Y);
        }

        public static bool operator ==(Vector2F v1, Vector2F v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(Vector2F v1, Vector2F v2)
        {
            return !v1.Equals(v2);
        }

        public static Vector2F operator +(Vector2F v1, Vector2F v2)
        {
            return new Vector2F(v1.X + v2.X, v1.Y + v2.Y);
        }

        public static Vector2F operator -(Vector2F v1, Vector2F v2)
        {
            return new Vector2F(v1.X - v2.X, v1.Y - v2.Y);
        }

        public static Vector2F operator *(float val, Vector2F v)
        {
            return new Vector2F(v.X * val, v.Y * val);
        }

        public static Vector2F operator *(Vector2F v1, Vector2F v2)
        {
            return new Vector2F(v1.X * v2.X, v1.Y * v2.Y);
        }

        public static Vector2F operator /(Vector2F v, float val)
        {
            return new Vector2F(v.X / val, v.Y / val);
        }
    }
}
