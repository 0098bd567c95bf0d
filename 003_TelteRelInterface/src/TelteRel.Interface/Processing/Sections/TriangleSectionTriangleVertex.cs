/*
 * Section for a single triangle vertex, holding the vertex value and its index.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.Processing.Sections
{
    public class TriangleSectionTriangleVertex<TVertex> : AbstractTriangleSection where TVertex : struct
    {
        public TVertex Point;
        public int Index;

        public TriangleSectionTriangleVertex ()
            : base (TriangleSectionType.TriangleVertex)
        { }
    }
}
