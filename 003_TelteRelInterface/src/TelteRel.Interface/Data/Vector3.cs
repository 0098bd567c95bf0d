using System;
using System.Collections.Generic;

namespace TelteRel.Interface.Data
{
    public struct Vector3<T> : IEquatable<Vector3<T>>
    {
        private static readonly IEqualityComparer<T> Comparer = EqualityComparer<T>.Default;

        public readonly T X;

        public readonly T Y;

        public readonly T Z;

        public Vector3(T x, T y, T z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public T this[int index]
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
        }

        public bool Equals(Vector3<T> other)
        {
            return Comparer.Equals(X, other.X) && Comparer.Equals(Y, other.Y) && Comparer.Equals(Z, other.Z);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3<T> other && Equals(other);
        }

        public override int GetHashCode()
        {
            return Comparer.GetHashCode(X) ^ (Comparer.GetHashCode(Y) * 397) ^ (Comparer.GetHashCode(Z) * 7919);
        }
    }
}
