using System;
using System.Runtime.InteropServices;
using TelteRel.Interface.Internal;

namespace TelteRel.Interface.Data
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector3F
    {
        public static readonly Vector3F Zero = new Vector3F(0f);

        public static readonly Vector3F UnitX = new Vector3F(1f, 0f, 0f);

        public static readonly Vector3F UnitY = new Vector3F(0f, 1f, 0f);

        public static readonly Vector3F UnitZ = new Vector3F(0f, 0f, 1f);

        public float X;

        public float Y;

        public float Z;

        public Vector3F(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public Vector3F(float all)
        {
            X = Y = Z = all;
        }

        public float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return X;
                    case 1:
                        return Y;
                    case 2:
                        return Z;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(index));
                }
            }
            set
            {
                switch (index)
                {
                    case 0:
                        X = value;
                        break;
                    case 1:
                        Y = value;
                        break;
                    case 2:
                        Z = value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(index));
                }
            }
        }

        public bool IsZero => X == 0f && Y == 0f && Z == 0f;

        public static Vector3F Cross(Vector3F v1, Vector3F v2)
        {
            return new Vector3F(
                v1.Y * v2.Z - v1.Z * v2.Y,
                v1.Z * v2.X - v1.X * v2.Z,
                v1.X * v2.Y - v1.Y * v2.X);
        }

        public Vector3F Cross(Vector3F v)
        {
            return Cross(this, v);
        }

        public static float Dot(Vector3F v1, Vector3F v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
        }

        public float Dot(Vector3F v)
        {
            return Dot(this, v);
        }

        public float GetLength()
        {
            return (float)Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        public Vector3F GetNormalized()
        {
            float length = GetLength();
            return length > 0f ? this / length : this;
        }

        public Vector3F GetAbs()
        {
            return new Vector3F(Math.Abs(X), Math.Abs(Y), Math.Abs(Z));
        }

        public Matrix4F GetRotation()
        {
            return VectorHelpers.GetRotationTo(this);
        }

        public void PullMinValues(ref Vector3F v)
        {
            X = Math.Min(X, v.X);
            Y = Math.Min(Y, v.Y);
            Z = Math.Min(Z, v.Z);
        }

        public void PullMaxValues(ref Vector3F v)
        {
            X = Math.Max(X, v.X);
            Y = Math.Max(Y, v.Y);
            Z = Math.Max(Z, v.Z);
        }

        public static void FillMinMax(ref Vector3F v1, ref Vector3F v2, out Vector3F min, out Vector3F max)
        {
            min = new Vector3F(Math.Min(v1.X, v2.X), Math.Min(v1.Y, v2.Y), Math.Min(v1.Z, v2.Z));
            max = new Vector3F(Math.Max(v1.X, v2.X), Math.Max(v1.Y, v2.Y), Math.Max(v1.Z, v2.Z));
        }

        public static bool IsCollinear(Vector3F v1, Vector3F v2)
        {
            return Cross(v1, v2).GetLength() <= 1e-6f * v1.GetLength() * v2.GetLength();
        }

        public static Vector3F Lerp(Vector3F from, Vector3F to, float amount)
        {
            return new Vector3F(
                from.X + (to.X - from.X) * amount,
                from.Y + (to.Y - from.Y) * amount,
                from.Z + (to.Z - from.Z) * amount);
        }

        public Vector3D ToVector3D()
        {
            return new Vector3D(X, Y, Z);
        }

        public bool Equals(Vector3F v)
        {
            return X == v.X && Y == v.Y && Z == v.Z;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3F v && Equals(v);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        }

        public override string ToString()
        {
            return string.Format("{0},{1},{2}", X, Y, Z);
        }

        public static bool operator ==(Vector3F v1, Vector3F v2)
        {
            return v1.Equals(v2);
        }

        public static bool operator !=(Vector3F v1, Vector3F v2)
        {
            return !v1.Equals(v2);
        }

        public static Vector3F operator +(Vector3F v1, Vector3F v2)
        {
            return new Vector3F(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
        }

        public static Vector3F operator -(Vector3F v1, Vector3F v2)
        {
            return new Vector3F(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
        }

        public static Vector3F operator -(Vector3F v)
        {
            return new Vector3F(-v.X, -v.Y, -v.Z);
        }

        public static Vector3F operator *(Vector3F v1, Vector3F v2)
        {
            return new Vector3F(v1.X * v2.X, v1.Y * v2.Y, v1.Z * v2.Z);
        }

        public static Vector3F operator *(float val, Vector3F v)
        {
            return new Vector3F(v.X * val, v.Y * val, v.Z * val);
        }

        public static Vector3F operator *(Vector3F v, float val)
        {
            return new Vector3F(v.X * val, v.Y * val, v.Z * val);
        }

        public static Vector3F operator /(Vector3F v, float val)
        {
            return new Vector3F(v.X / val, v.Y / val, v.Z / val);
        }

        public static Vector3F operator *(Vector3F v, Matrix4F m)
        {
            float x = v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41;
            float y = v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42;
            float z = v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43;
            float w = v.X * m.M14 + v.Y * m.M24 + v.Z * m.M34 + m.M44;
            return new Vector3F(x / w, y / w, z / w);
        }
    }
}
