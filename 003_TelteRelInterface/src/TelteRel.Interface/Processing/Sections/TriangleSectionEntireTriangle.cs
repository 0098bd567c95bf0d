/*
 * Section that covers a whole triangle, holding its three vertex values and their indices. Its
 * checks decide adjacency by shared vertex indices, never by comparing vertex values.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Processing.Sections
{
    public class TriangleSectionEntireTriangle<TVertex> : AbstractTriangleSection where TVertex : struct
    {
        public TVertex PointA;
        public TVertex PointB;
        public TVertex PointC;

        /// <summary>
        /// The indices are what the adjacency checks compare, so they must be set for IsAdjacent to
        /// mean anything.
        /// </summary>
        public int IndexA;
        public int IndexB;
        public int IndexC;

        public TriangleSectionEntireTriangle ()
            : base(TriangleSectionType.EntireTriangle)
        { }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public bool IsAdjacent (TriangleSectionEntireTriangle<TVertex> oth) {
            // The 18 clauses cover every unordered pair of this triangle's corners against every
            // unordered pair of the other's, so the result is true when the two triangles share
            // two indices in any order. For example, (1,2,3) and (3,5,2) share 2 and 3, which
            // matches C==oth.A and B==oth.C, so the result is true. Sharing only index 3 gives
            // false.
            return IndexA == oth.IndexA && IndexB == oth.IndexB ||
                   IndexB == oth.IndexA && IndexA == oth.IndexB ||
                   IndexA == oth.IndexB && IndexB == oth.IndexC ||
                   IndexB == oth.IndexB && IndexA == oth.IndexC ||
                   IndexA == oth.IndexA && IndexB == oth.IndexC ||
                   IndexB == oth.IndexA && IndexA == oth.IndexC ||
                   IndexC == oth.IndexA && IndexB == oth.IndexB ||
                   IndexB == oth.IndexA && IndexC == oth.IndexB ||
                   IndexC == oth.IndexB && IndexB == oth.IndexC ||
                   IndexB == oth.IndexB && IndexC == oth.IndexC ||
                   IndexC == oth.IndexA && IndexB == oth.IndexC ||
                   IndexB == oth.IndexA && IndexC == oth.IndexC ||
                   IndexA == oth.IndexA && IndexC == oth.IndexB ||
                   IndexC == oth.IndexA && IndexA == oth.IndexB ||
                   IndexA == oth.IndexB && IndexC == oth.IndexC ||
                   IndexC == oth.IndexB && IndexA == oth.IndexC ||
                   IndexA == oth.IndexA && IndexC == oth.IndexC ||
                   IndexC == oth.IndexA && IndexA == oth.IndexC;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public bool IsAdjacent (TriangleSectionTriangleSide<TVertex> oth) {
            // True when the side's two indices equal some two corners of this triangle, in either
            // order. For example, triangle (4,7,9) and side (9,4) match on C==Index1 and
            // A==Index2.
            return IndexA == oth.Index1 && IndexB == oth.Index2 ||
                   IndexB == oth.Index1 && IndexA == oth.Index2 ||
                   IndexC == oth.Index1 && IndexB == oth.Index2 ||
                   IndexB == oth.Index1 && IndexC == oth.Index2 ||
                   IndexA == oth.Index1 && IndexC == oth.Index2 ||
                   IndexC == oth.Index1 && IndexA == oth.Index2;
        }
    }
}
