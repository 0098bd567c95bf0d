/*
 * Vector3D is a mutable double-precision 3D vector: three public fields, component-wise
 * arithmetic, length, dot and cross products, and normalization. Every operator and helper builds
 * a new Vector3D through the three-argument constructor, so operands are never modified. Equality
 * compares components exactly, and the == and != operators and Equals(object) all route through
 * Equals(Vector3D).
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TelteRel.Interface.Data
{
    /// <summary>
    /// The explicit layout fixes the struct at 24 bytes, with X, Y and Z at offsets 0, 8 and 16. An
    /// array of vectors is therefore a packed run of doubles that can be passed as raw memory
    /// through the pointer-based UpdateResource extensions.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size=24)]
    public struct Vector3D
    {
        [FieldOffset(0)]
        public double X;

        [FieldOffset(8)]
        public double Y;

        [FieldOffset(16)]
        public double Z;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector3F ToVector3F()
        {
            // Each component is narrowed to float, so precision is lost, and magnitudes beyond
            // float range become infinity.
            return new Vector3F((float)this.X, (float)this.Y, (float)this.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Vector3D oth)
        {
            // The comparison uses exact double equality, so a vector holding NaN is not equal even
            // to itself, while 0.0 and -0.0 compare equal.
            return oth.X == X && oth.Y == Y && oth.Z == Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // The exact type check accepts only a boxed Vector3D and rejects null or any other
            // type before the unboxing cast.
            return obj != null && obj.GetType() == typeof(Vector3D) && this.Equals((Vector3D)obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return this.X.GetHashCode() ^ this.Y.GetHashCode() ^ this.Z.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format("{0},{1},{2}", X, Y, Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(Vector3D v1, Vector3D v2)
        {
            return v1.Equals(v2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(Vector3D v1, Vector3D v2)
        {
            return !v1.Equals(v2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3D operator +(Vector3D v1, Vector3D v2)
        {
            return new Vector3D(v1.X + v2.X, v1.Y + v2.Y, v1.Z + v2.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3D operator -(Vector3D v1, Vector3D v2)
        {
            return new Vector3D(v1.X - v2.X, v1.Y - v2.Y, v1.Z - v2.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3D operator -(Vector3D v)
        {
            return new Vector3D(-v.X, -v.Y, -v.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3D operator *(double val, Vector3D v)
        {
            // The scalar goes on the left: 2 * (1,2,3) gives (2,4,6).
            return new Vector3D(v.X * val, v.Y * val, v.Z * val);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3D operator /(Vector3D v, double val)
        {
            // The method takes the reciprocal once and multiplies, so (2,4,6) / 2 becomes (2,4,6)
            // * 0.5 = (1,2,3). Dividing by zero gives a reciprocal of infinity, which turns
            // nonzero components into infinities and zero components into NaN.
            val = 1 / val;
            return new Vector3D(v.X * val, v.Y * val, v.Z * val);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double GetLength(Vector3D v)
        {
            // For example, (3,4,0) has length sqrt(9+16+0) = 5.
            return Math.Sqrt(v.X * v.X + v.Y * v.Y + v.Z * v.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetLength()
        {
            return GetLength(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3D Cross(Vector3D v1, Vector3D v2)
        {
            // The middle component is the negated form of Z1*X2 - X1*Z2. For example,
            // Cross((1,0,0),(0,1,0)) gives (0, 0, 1).
            return new Vector3D(
                v1.Y * v2.Z - v1.Z * v2.Y,
                -(v1.X * v2.Z - v1.Z * v2.X),
                v1.X * v2.Y - v1.Y * v2.X
            );
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Dot(Vector3D v1, Vector3D v2)
        {
            return v1.X * v2.X + v1.Y * v2.Y + v1.Z * v2.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double Dot(Vector3D v2)
        {
            return this.X * v2.X + this.Y * v2.Y + this.Z * v2.Z;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double GetInverseLengt()
        {
            return 1 / Math.Sqrt(X * X + Y * Y + Z * Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3D Normalize(Vector3D v)
        {
            // For (3,4,0), invMag is 0.2, giving (0.6, 0.8, 0). A zero vector makes
            // GetInverseLengt return infinity, so every component becomes 0 * infinity = NaN.
            double invMag = v.GetInverseLengt();
            return new Vector3D(v.X * invMag, v.Y * invMag, v.Z * invMag);
        }
    }
}
