/*
 * Segment section whose two ends are each tied to a pair of source indices. It reports adjacency
 * to other regular sections and to triangle sides by comparing those pairs, and it sorts by its
 * first pair.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Processing.Sections
{
    public class TriangleSectionRegular<TVertex> : AbstractTriangleSegmentSection<TVertex>, IComparable
        where TVertex : struct
    {
        /// <summary>
        /// IndexOrigin11/12 identify the left end and IndexOrigin21/22 the right end, and the
        /// adjacency checks compare them in exactly that grouping.
        /// </summary>
        public int IndexOrigin11;
        public int IndexOrigin12;
        public int IndexOrigin21;
        public int IndexOrigin22;

        public int CommonVertexIndex;

        public TriangleSectionRegular ()
            : base (TriangleSectionType.Regular)
        { }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public override TriangleSegmentAdjacencyType GetAdjacency (AbstractTriangleSegmentSection<TVertex> oth) {
            // Dispatches on the runtime type. Any segment that is neither regular nor a triangle
            // side yields No.
            var reg = oth as TriangleSectionRegular<TVertex>;
            if (reg != null)
                return GetAdjacency (reg);
            var triSide = oth as TriangleSectionTriangleSide<TVertex>;
            if (triSide != null)
                return GetAdjacency (triSide);
            return TriangleSegmentAdjacencyType.No;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private TriangleSegmentAdjacencyType GetAdjacency (TriangleSectionRegular<TVertex> oth) {
            // Pairs are compared in order, so (3,5) against (5,3) does not match. The checks run
            // in a fixed order and the first hit wins, so LeftLeft takes precedence when several
            // ends coincide.
            if (IndexOrigin11 == oth.IndexOrigin11 && IndexOrigin12 == oth.IndexOrigin12)
                return TriangleSegmentAdjacencyType.LeftLeft;
            if (IndexOrigin11 == oth.IndexOrigin21 && IndexOrigin12 == oth.IndexOrigin22)
                return TriangleSegmentAdjacencyType.LeftRight;
            if (IndexOrigin21 == oth.IndexOrigin11 && IndexOrigin22 == oth.IndexOrigin12)
                return TriangleSegmentAdjacencyType.RightLeft;
            if (IndexOrigin21 == oth.IndexOrigin21 && IndexOrigin22 == oth.IndexOrigin22)
                return TriangleSegmentAdjacencyType.RightRight;
            return TriangleSegmentAdjacencyType.No;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private TriangleSegmentAdjacencyType GetAdjacency (TriangleSectionTriangleSide<TVertex> oth) {
            // One shared index is enough here: an end matches when either index of its pair equals
            // a side endpoint. For example, left pair (2,8) and side (8,5) give LeftLeft.
            if (IndexOrigin11 == oth.Index1 || IndexOrigin12 == oth.Index1)
                return TriangleSegmentAdjacencyType.LeftLeft;
            if (IndexOrigin11 == oth.Index2 || IndexOrigin12 == oth.Index2)
                return TriangleSegmentAdjacencyType.LeftRight;
            if (IndexOrigin21 == oth.Index1 || IndexOrigin22 == oth.Index1)
                return TriangleSegmentAdjacencyType.RightLeft;
            if (IndexOrigin21 == oth.Index2 || IndexOrigin22 == oth.Index2)
                return TriangleSegmentAdjacencyType.RightRight;
            return TriangleSegmentAdjacencyType.No;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public int CompareTo (object obj) {
            // Null and any object that is not a regular section return -1, so they sort after this
            // instance.
            var other = obj as TriangleSectionRegular<TVertex>;
            if (other == null) return -1;
            // Orders by IndexOrigin11, then by IndexOrigin12. The right-end pair is ignored, so
            // two sections that share a left pair compare as equal.
            var res = IndexOrigin11 - other.IndexOrigin11;
            return res == 0 ? IndexOrigin12 - other.IndexOrigin12 : res;
        }
    }
}
