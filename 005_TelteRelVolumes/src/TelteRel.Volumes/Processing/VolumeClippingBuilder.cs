using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Interface.Processing.Traits;
using TelteRel.Volumes.Data;
using VolumeAccessors;
using VolumeInterpolators;
using VolumeReaders;

namespace TelteRel.Volumes.Processing
{
    /// <summary>
    /// Used for cutting the volumes. Be aware that these routines are general-purpose while performance optimized.
    /// </summary>
    public static class VolumeClippingBuilder
    {
        /// <summary>
        /// Cuts the triangles with the plane, then closes the open cut with cap triangles built
        /// from the resulting sections, and merges both into one optimized mesh.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ClippingResult<RasterVertex3> GetClippedGeometry(IVertexReader<RasterVertex3> vertexReader, int[] indices, Plane plane)
        {
            //cut tringles by plane without closing the resulted shape. 
            var clippingResult = 
                TriangleClippingHelperBase.GetClippedGeometry(vertexReader, indices, 
                    new Plane(plane.Origin, plane.Normal),
                    RasterVertexPositionAccessor.Instance,
                    RasterVertexInterpolator.Instance);

            // No sections means the plane crossed no triangle, so there is no cut to close and the
            // result is returned as it is.
            if (clippingResult.Sections.Count == 0)
            {
                return clippingResult;
            }

            //closes the resulted shape
            var vertices = TriangleClippingHelperBase.TriangulateConvexSections(clippingResult.Sections,
                RasterVertexPositionAccessor.Instance, plane.Normal);

            // Built as a new list so clippingResult keeps its own vertices and its count stays the
            // pre-merge offset used below.
            var resultShapeVertices = new List<RasterVertex3>(clippingResult.ShapeVertices);
            resultShapeVertices.AddRange(vertices.Item1);

            var resultShapeIndices = new List<int>(clippingResult.ShapeIndices);
            foreach (var index in vertices.Item2)
            {
                // Cap vertices are appended after the shape vertices, so cap indices shift by that
                // count: with 10 shape vertices, cap index 2 becomes 12.
                resultShapeIndices.Add(clippingResult.ShapeVertices.Count + index);
            }

            var optimizedGeometry = TriangleClippingHelperBase.OptimizeGeometry(resultShapeVertices.ToArray(), resultShapeIndices.ToArray());
            
            // Sections are passed through unchanged; only the merged vertices and indices are
            // optimized.
            return new ClippingResult<RasterVertex3>(optimizedGeometry.Item1, optimizedGeometry.Item2, clippingResult.Sections);
        }

        /// <summary>
        /// Returns clipped geometry.
        /// </summary>
        /// <param name="vertices">Geometry to be processed.</param>
        /// <param name="indices">Geometry to be processed.</param>
        /// <param name="plane">A cutting plane. Vertices inside this plane will not be involved.</param>
        /// <returns>Clipped geometry.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ClippingResult<RasterVertex3> GetClippedGeometry(RasterVertex3[] vertices, int[] indices, Plane plane)
        {
            return GetClippedGeometry(new ArrayVertexReader<RasterVertex3>(vertices), indices, plane);
        }

        /// <summary>
        /// Returns clipped geometry.
        /// </summary>
        /// <param name="positions">Positions are used for cutting triangles. Must be correlated with text coordinates.</param>
        /// <param name="textureCoordinates">Texture coordinates. Must be correlated with positions.</param>
        /// <param name="indices">Geometry to be processed.</param>
        /// <param name="plane">A cutting plane. Vertices inside this plane will not be involved.</param>
        /// <returns>Clipped geometry.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ClippingResult<RasterVertex3> GetClippedGeometry(Vector3F[] positions, Vector3F[] textureCoordinates, int[] indices, Plane plane)
        {
            // Positions and texture coordinates are paired by array index.
            return GetClippedGeometry(new ArrayRasterVertexReader(positions, textureCoordinates), indices, plane);
        }
    }
}
