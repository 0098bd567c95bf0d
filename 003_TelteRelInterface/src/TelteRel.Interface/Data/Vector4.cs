/*
 * Vector4 is an immutable four-component value of any unmanaged type, with a fourth component
 * called Value beside X, Y and Z. It supports positional reads through an indexer. Equality and
 * hashing go through one EqualityComparer cached per closed type T, and both operators and
 * Equals(object) delegate to Equals(Vector4<T>).
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Data
{
    public struct Vector4<T> : IEquatable<Vector4<T>> where T : unmanaged
    {
        private static readonly IEqualityComparer<T> Comparer;

        public readonly T X;

        public readonly T Y;

        public readonly T Z;

        public readonly T Value;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Vector4()
        {
            // The static constructor runs once for each T, so every comparison and hash for that T
            // reuses the same default comparer.
            Comparer = EqualityComparer<T>.Default;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector4(T val)
        {
            // The single-value constructor fills all four components, e.g. new Vector4<int>(7) is
            // <7, 7, 7, 7>.
            X = Y = Z = Value = val;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Vector4(T x, T y, T z, T value)
        {
            X = x;
            Y = y;
            Z = z;
            Value = value;
        }

        public T this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                switch (index)
                {
                    case 0:
                        return this.X;

                    case 1:
                        return this.Y;

                    case 2:
                        return this.Z;

                    case 3:
                        return this.Value;

                    default:
                        // Only indexes 0 to 3 are valid; anything else throws
                        // ArgumentOutOfRangeException.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // For example, components 1, 2, 3 and 4 render as "<1, 2, 3, 4>".
            return "<" + this.X + ", " + this.Y + ", " + this.Z + ", " + this.Value + ">";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(Vector4<T> other)
        {
            // The default comparer uses T's own Equals. For float or double, this makes NaN equal
            // to NaN, unlike the == operator on the raw values.
            return
                Vector4<T>.Comparer.Equals(this.X, other.X) &&
                Vector4<T>.Comparer.Equals(this.Y, other.Y) &&
                Vector4<T>.Comparer.Equals(this.Z, other.Z) &&
                Vector4<T>.Comparer.Equals(this.Value, other.Value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(Vector4<T> left, Vector4<T> right)
        {
            return left.Equals(right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(Vector4<T> a1, Vector4<T> a2)
        {
            return !(a1 == a2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (obj is Vector4<T>)
            {
                Vector4<T> vector = (Vector4<T>)obj;
                return this.Equals(vector);
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            return
                Vector4<T>.Comparer.GetHashCode(this.X) ^
                Vector4<T>.Comparer.GetHashCode(this.Y) ^
                Vector4<T>.Comparer.GetHashCode(this.Z) ^
                Vector4<T>.Comparer.GetHashCode(this.Value);
        }
    }
}
