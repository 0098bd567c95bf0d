/*
 * Presents two parallel arrays, positions and texture coordinates, as a source of RasterVertex3
 * values, building each vertex on demand from the entries at the same index. Callers read single
 * vertices, index-addressed triangles or contiguous ranges, and the explicit interface member
 * forwards to FillVertexTriangle.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;
using TelteRel.Volumes.Data;

namespace VolumeReaders {
    internal class ArrayRasterVertexReader : IVertexReader<RasterVertex3> {
        private readonly Vector3F[] positions;
        private readonly Vector3F[] textureCoordinates;
        
        public int Count {
            // Counts vertices from positions alone, so textureCoordinates must be at least as long
            // or reads near the end throw IndexOutOfRangeException.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.positions.Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ArrayRasterVertexReader(Vector3F[] positions, Vector3F[] textureCoordinates) {
            this.positions = positions;
            this.textureCoordinates = textureCoordinates;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetVertex(out RasterVertex3 vertex, int index) {
            vertex = new RasterVertex3(this.positions[index], this.textureCoordinates[index]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillVertexTriangle(out VertexTriangle<RasterVertex3> vertexTriangle, in IndexedTriangle indexedTriangle) {
            // Each corner pairs the position and texture coordinate at the same triangle index,
            // keeping the order Index0, Index1, Index2.
            vertexTriangle = new VertexTriangle<RasterVertex3>(new RasterVertex3(this.positions[indexedTriangle.Index0], this.textureCoordinates[indexedTriangle.Index0]), new RasterVertex3(this.positions[indexedTriangle.Index1], this.textureCoordinates[indexedTriangle.Index1]), new RasterVertex3(this.positions[indexedTriangle.Index2], this.textureCoordinates[indexedTriangle.Index2]));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetVertices(int start, int count, RasterVertex3[] vertices, int outputStart) {
            for (int i = 0; i < count; ++i) {
                vertices[outputStart + i] = new RasterVertex3(this.positions[start + i], this.textureCoordinates[start + i]);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IVertexReader<RasterVertex3>.GetVertexTriangle(out VertexTriangle<RasterVertex3> vertexTriangle, in IndexedTriangle indexedTriangle) {
            FillVertexTriangle(out vertexTriangle, in indexedTriangle);
        }
    }
}
