/*
 * Segment section for a triangle edge, identified by the indices of its two endpoints. Its
 * adjacency checks are either answered here by matching single indices or handed to the
 * regular-section or whole-triangle logic.
 */
using TelteRel.Interface.Data;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Processing.Sections
{
    public class TriangleSectionTriangleSide<TVertex> : AbstractTriangleSegmentSection<TVertex> where TVertex : struct
    {
        public int Index1;
        public int Index2;

        public TriangleSectionTriangleSide ()
            : base (TriangleSectionType.TriangleSide)
        { }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public override TriangleSegmentAdjacencyType GetAdjacency (AbstractTriangleSegmentSection<TVertex> oth) {
            var reg = oth as TriangleSectionRegular<TVertex>;
            if (reg != null)
                return GetAdjacency (reg);
            var triSide = oth as TriangleSectionTriangleSide<TVertex>;
            if (triSide != null)
                return GetAdjacency (triSide);
            return TriangleSegmentAdjacencyType.No;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private TriangleSegmentAdjacencyType GetAdjacency (TriangleSectionTriangleSide<TVertex> other) {
            // A single shared endpoint index is enough, and the first match wins. For example,
            // sides (2,6) and (6,9) give RightLeft.
            if (Index1 == other.Index1) return TriangleSegmentAdjacencyType.LeftLeft;
            if (Index1 == other.Index2) return TriangleSegmentAdjacencyType.LeftRight;
            if (Index2 == other.Index1) return TriangleSegmentAdjacencyType.RightLeft;
            if (Index2 == other.Index2) return TriangleSegmentAdjacencyType.RightRight;
            return TriangleSegmentAdjacencyType.No;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        private TriangleSegmentAdjacencyType GetAdjacency (TriangleSectionRegular<TVertex> other) {
            // Delegates without swapping, so Left and Right in the result refer to the regular
            // section's ends, not to this side's.
            return other.GetAdjacency (this);
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public bool IsAdjacent (TriangleSectionEntireTriangle<TVertex> oth) {
            // Delegates to the triangle's check, which requires both indices to match two of its
            // corners.
            return oth.IsAdjacent (this);
        }
    }
}
