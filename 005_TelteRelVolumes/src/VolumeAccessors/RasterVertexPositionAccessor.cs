/*
 * Extracts only the Position part of RasterVertex3 values, for single vertices, triangles and
 * array ranges, so plane tests see geometry and ignore texture coordinates. The class holds no
 * state, so the one shared Instance serves every caller, and the explicit interface members
 * forward to the public methods.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;
using TelteRel.Volumes.Data;

namespace VolumeAccessors {
    internal class RasterVertexPositionAccessor : IVertexPositionAccessor<RasterVertex3, Vector3F> {
        public static readonly RasterVertexPositionAccessor Instance = new RasterVertexPositionAccessor();
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IVertexPositionAccessor<RasterVertex3, Vector3F>.GetPosition(in RasterVertex3 vertex, out Vector3F position) {
            ReadPosition(in vertex, out position);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IVertexPositionAccessor<RasterVertex3, Vector3F>.GetPositions(in VertexTriangle<RasterVertex3> vertexTriangle, out VertexTriangle<Vector3F> positions) {
            // Builds a triangle of bare positions with the same vertex order, so winding is
            // preserved.
            ReadTrianglePositions(in vertexTriangle, out positions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadPosition(in RasterVertex3 vertex, out Vector3F position) {
            position = vertex.Position;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadTrianglePositions(in VertexTriangle<RasterVertex3> vertexTriangle, out VertexTriangle<Vector3F> positions) {
            positions = new VertexTriangle<Vector3F>(vertexTriangle.Vertex0.Position, vertexTriangle.Vertex1.Position, vertexTriangle.Vertex2.Position);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetPositions(RasterVertex3[] vertices, int start, int count, Vector3F[] positions, int outputStart) {
            for (int i = 0; i < count; ++i) {
                positions[outputStart + i] = vertices[start + i].Position;
            }
        }
    }
}
