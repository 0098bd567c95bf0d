/*
 * VertexTriangle is a mutable triple of vertices of any struct type. It is addressable by fields
 * or by an index from 0 to 2. Equality is order-sensitive and compares each vertex through its
 * type's Equals, while the hash combines the three vertex hashes.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Data
{
    public struct VertexTriangle<TVertex> where TVertex : struct
    {
        public TVertex Vertex0;

        public TVertex Vertex1;

        public TVertex Vertex2;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VertexTriangle(TVertex vertex0, TVertex vertex1, TVertex vertex2)
        {
            this.Vertex0 = vertex0;
            this.Vertex1 = vertex1;
            this.Vertex2 = vertex2;
        }

        public TVertex this[int index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                switch (index)
                {
                    case 0:
                        return this.Vertex0;

                    case 1:
                        return this.Vertex1;

                    case 2:
                        return this.Vertex2;

                    default:
                        // The getter and setter both reject any index outside 0 to 2 with
                        // IndexOutOfRangeException.
                        throw new IndexOutOfRangeException("Index is out of range.");
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                switch (index)
                {
                    case 0:
                        this.Vertex0 = value;
                        return;

                    case 1:
                        this.Vertex1 = value;
                        return;

                    case 2:
                        this.Vertex2 = value;
                        return;

                    default:
                        throw new IndexOutOfRangeException("Index is out of range.");
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(VertexTriangle<TVertex> a1, VertexTriangle<TVertex> a2)
        {
            // The static object.Equals boxes each vertex and calls that vertex type's Equals
            // override. Triangles with the same vertices in a different order compare unequal.
            return
                Equals(a1.Vertex0, a2.Vertex0) &&
                Equals(a1.Vertex1, a2.Vertex1) &&
                Equals(a1.Vertex2, a2.Vertex2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(VertexTriangle<TVertex> a1, VertexTriangle<TVertex> a2)
        {
            return !(a1 == a2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            return obj is VertexTriangle<TVertex> && (VertexTriangle<TVertex>)obj == this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // XOR is order-independent, so reordered triangles share a hash even though == treats
            // them as different; this is allowed, since only equal values must hash alike.
            return this.Vertex0.GetHashCode() ^ this.Vertex1.GetHashCode() ^ this.Vertex2.GetHashCode();
        }
    }
}
