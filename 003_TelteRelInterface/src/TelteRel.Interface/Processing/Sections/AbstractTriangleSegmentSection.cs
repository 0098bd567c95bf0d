/*
 * Shared base for sections that form a segment between two vertex values, with a contract for
 * reporting whether two such segments touch and at which ends.
 */
using TelteRel.Interface.Data;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Processing.Sections
{
    public abstract class AbstractTriangleSegmentSection<TVertex> : AbstractTriangleSection where TVertex : struct
    {
        public TVertex Point1;
        public TVertex Point2;

        [MethodImpl (MethodImplOptions.NoInlining)]
        protected AbstractTriangleSegmentSection (TriangleSectionType type)
            : base(type)
        { }

        /// <summary>
        /// When two sections of the same kind are compared, the first word names this section's end
        /// and the second names the other's end. For example, RightLeft means this section's second
        /// end meets the other's first end.
        /// </summary>
        public enum TriangleSegmentAdjacencyType
        {
            No, LeftLeft, LeftRight, RightLeft, RightRight
        }

        public abstract TriangleSegmentAdjacencyType GetAdjacency (AbstractTriangleSegmentSection<TVertex> oth);
    }
}
