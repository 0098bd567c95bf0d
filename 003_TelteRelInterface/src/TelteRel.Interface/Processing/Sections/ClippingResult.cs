using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;

namespace TelteRel.Interface.Processing.Sections
{
    /// <summary>
    /// Holds the output of a clipping pass. The fields hold only list references, so copies of this
    /// struct share the same lists. A default instance has all three fields null.
    /// </summary>
    public struct ClippingResult<TVertex> where TVertex : struct
    {
        /// <summary>
        /// Construct a new data object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ClippingResult(List<TVertex> shapeVertices, List<int> shapeIndices, List<AbstractTriangleSection> sections)
        {
            this.ShapeVertices = shapeVertices;
            this.ShapeIndices = shapeIndices;
            this.Sections = sections;
        }

        /// <summary>
        /// The computed vertices.
        /// </summary>
        public readonly List<TVertex> ShapeVertices;

        /// <summary>
        /// The computed triangle shape indices.
        /// </summary>
        public readonly List<int> ShapeIndices;

        /// <summary>
        /// The created sections.
        /// </summary>
        public readonly List<AbstractTriangleSection> Sections;

    }
}
