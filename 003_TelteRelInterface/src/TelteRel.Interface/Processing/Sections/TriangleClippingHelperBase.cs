using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;
using TelteRel.Interface.Processing.Triangulation;

using static TelteRel.Interface.Utilities.TaskProcessingExt;

namespace TelteRel.Interface.Processing.Sections
{
    /// <summary>
    /// Helps with static triangle clipping.
    /// </summary>
    public static class TriangleClippingHelperBase
    {
        /// <summary>
        /// Clips the triangle geometry represented by the given <see cref="Vector3F"/> vertices and indices
        /// along the plane and returns the shape triangle as well as cut surface polygons.
        /// </summary>
        /// <param name="vertices">The vertices.</param>
        /// <param name="indices">The indices.</param>
        /// <param name="sectionPlane">The section plane.</param>
        /// <returns>ClippingResult.</returns>
        /// <exception cref="NullReferenceException">
        /// The <paramref name="vertices"/> must not be null.
        /// or
        /// The <paramref name="indices"/> must not be null.
        /// or
        /// The <paramref name="indices"/> length must be a multiple of 3 - there must be at least one valid triangle. 
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ClippingResult<Vector3F> GetClippedGeometry(
            Vector3F[] vertices,
            int[] indices,
            Plane sectionPlane)
        {
            if (vertices == null)
                throw new NullReferenceException(nameof(vertices) + " must not be null.");
            if (indices == null)
                throw new NullReferenceException(nameof(indices) + " must not be null.");
            if (indices.Length % 3 != 0)
                throw new NullReferenceException(nameof(indices) + " length must be a multiple of 3 - there must be at least one valid triangle.");

            return GetClippedGeometry(new ArrayVertexReader<Vector3F>(vertices), indices, sectionPlane,
                DefaultVertexPositionAccessor<Vector3F>.Instance, Vector3FVertexLinearInterpolator.Instance);
        }

        /// <summary>
        /// Clips the triangle geometry represented by given vertices and indices along the plane and
        /// returns the shape triangle as well as cut surface polygons.
        /// </summary>
        /// <typeparam name="TVertex">The type of the vertex.</typeparam>
        /// <param name="vertexReader">The vertex reader.</param>
        /// <param name="indices">The indices.</param>
        /// <param name="sectionPlane">The section plane.</param>
        /// <param name="positionAccessor">The position accessor.</param>
        /// <param name="linearInterpolator">The linear interpolator.</param>
        /// <returns>ClippingResult.</returns>
        /// <exception cref="NullReferenceException">
        /// The <paramref name="vertexReader"/> must not be null.
        /// or
        /// The <paramref name="indices"/> must not be null.
        /// or
        /// The <paramref name="indices" /> length must be a multiple of 3 - there must be at least one valid triangle. 
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ClippingResult<TVertex> GetClippedGeometry<TVertex>(
            IVertexReader<TVertex> vertexReader,
            int[] indices,
            Plane sectionPlane,
            IVertexPositionAccessor<TVertex, Vector3F> positionAccessor,
            IVertexLinearInterpolator<TVertex> linearInterpolator)
            where TVertex : struct
        {
            if (vertexReader == null)
                throw new NullReferenceException(nameof(vertexReader) + " must not be null.");
            if (indices == null)
                throw new NullReferenceException(nameof(indices) + " must not be null.");
            if (indices.Length % 3 != 0)
                throw new NullReferenceException(nameof(indices) + " length must be a multiple of 3 - there must be at least one valid triangle.");

            return GetClippedGeometryInternal(vertexReader, indices, sectionPlane,
                positionAccessor, linearInterpolator);
        }

        /// <summary>
        /// Optimizes the geometry by combining duplicate points.
        /// </summary>
        /// <typeparam name="TVertex">The type of the vertex.</typeparam>
        /// <param name="vertices">The vertices.</param>
        /// <param name="indices">The indices.</param>
        /// <returns>(vertices: vertex list, indices: index list)</returns>
        /// <exception cref="NullReferenceException">
        /// The <paramref name="vertices"/>  must not be null.
        /// or
        /// The <paramref name="indices"/> must not be null.
        /// or
        /// The <paramref name="indices" /> length must be a multiple of 3 - there must be at least one valid triangle. 
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static (List<TVertex> vertices, List<int> indices) OptimizeGeometry<TVertex>(TVertex[] vertices, int[] indices)
            where TVertex : struct
        {
            if (vertices == null)
                throw new NullReferenceException(nameof(vertices) + " must not be null.");
            if (indices == null)
                throw new NullReferenceException(nameof(indices) + " must not be null.");
            if (indices.Length % 3 != 0)
                throw new NullReferenceException(nameof(indices) + " length must be a multiple of 3 - there must be at least one valid triangle.");
            return OptimizeGeometryInternal(vertices, indices);
        }

        /// <summary>
        /// Triangulates the convex sections.
        /// </summary>
        /// <typeparam name="TVertex">The type of the vertex.</typeparam>
        /// <param name="sections">The sections.</param>
        /// <param name="positionAccessor">The position accessor.</param>
        /// <param name="planeNormal">The plane normal.</param>
        /// <returns>Tuple&lt;TVertex[], int[]&gt;.</returns>
        /// <exception cref="NullReferenceException">
        /// <paramref name="sections"/> must not be null.
        /// or
        /// <paramref name="positionAccessor"/> must not be null.
        /// </exception>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static (TVertex[] vertices, int[] indices) TriangulateConvexSections<TVertex>(List<AbstractTriangleSection> sections,
            IVertexPositionAccessor<TVertex, Vector3F> positionAccessor, Vector3F planeNormal)
            where TVertex : struct
        {
            if (sections == null)
                throw new NullReferenceException(nameof(sections) + " must not be null.");
            if (positionAccessor == null)
                throw new NullReferenceException(nameof(positionAccessor) + " must not be null.");

            HashSet<TVertex> vertices = new HashSet<TVertex>();

            foreach (var section in sections)
            {
                if (section is TriangleSectionRegular<TVertex> regularSection)
                {
                    vertices.Add(regularSection.Point1);
                    vertices.Add(regularSection.Point2);
                }
            }

            // there must be at least 3 vertices
            var vertexArray = vertices.ToArray();
            if (vertexArray.Length >= 3)
            {
                var reader = new VertexArrayPositionReader<TVertex>(vertexArray, positionAccessor);
                var triangulator = new InPlaneOrderedTriangulator(reader, planeNormal);
                var indexArray = triangulator.ExtractIndices();
                return (vertexArray, indexArray);
            }
            else
            {
                return (null, null);
            }
        }

        #region internal logic

        private static (List<TVertex> vertices, List<int> indices) OptimizeGeometryInternal
            <TVertex>(TVertex[] vertices, int[] indices) where TVertex : struct
        {
            List<TVertex> nVertices = new List<TVertex>();

            for (int i = 0; i < vertices.Length; i++)
            {
                if (!nVertices.Contains(vertices[i]))
                {
                    nVertices.Add(vertices[i]);
                }
            }

            // remove duplicate triangles

            HashSet<IndexedTriangle> indexedTriangles = new HashSet<IndexedTriangle>(new IndexedTriangleEqualityComparer());

            // list the processed indices
            List<int> indexList = new List<int>();

            // fix the indices
            for (int i = 0; i < indices.Length; i++)
            {
                var tmp = indices[i];
                var index = nVertices.IndexOf(vertices[tmp]);
                indexList.Add(index);
            }

            // rewrap
            int triangles = indices.Length / 3;
            for (int i = 0; i < triangles; i++)
            {
                indexedTriangles.Add(new IndexedTriangle(indexList[i * 3], indexList[i * 3 + 1], indexList[i * 3 + 2]));
            }

            // list of filtered indices
            List<int> finalIndexList = new List<int>();
            foreach (IndexedTriangle triangle in indexedTriangles)
            {
                finalIndexList.AddRange(new int[] { triangle.Index0, triangle.Index1, triangle.Index2 });
            }

            return (nVertices, finalIndexList);
        }

        private class IndexedTriangleEqualityComparer : IEqualityComparer<IndexedTriangle>
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool Equals(IndexedTriangle x, IndexedTriangle y)
            {
                if (x.Index0 == y.Index0 || x.Index0 == y.Index1 || x.Index0 == y.Index2)
                {
                    if (x.Index1 == y.Index0 || x.Index1 == y.Index1 || x.Index1 == y.Index2)
                    {
                        if (x.Index2 == y.Index0 || x.Index2 == y.Index1 || x.Index2 == y.Index2)
                            return true;
                    }
                }
                return false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public int GetHashCode(IndexedTriangle obj) =>
                obj.GetHashCode();
        }

        private static ClippingResult<TVertex> GetClippedGeometryInternal<TVertex>(
            IVertexReader<TVertex> vertexReader,
            int[] indices,
            Plane sectionPlane,
            IVertexPositionAccessor<TVertex, Vector3F> positionAccessor,
            IVertexLinearInterpolator<TVertex> linearInterpolator)
            where TVertex : struct
        {
            #region Split task data

            var numTriangles = indices.Length / 3;

            // empty indices?
            if (numTriangles == 0)
                return new ClippingResult<TVertex>(new List<TVertex>(), new List<int>(), new List<AbstractTriangleSection>());

            // not worth parallelization
            if (!NeedsSplit(numTriangles, 500))
                // process the whole triangle array on the current thread
                return GetClippedGeometryInternalTask(0, numTriangles);

            // split the triangle array into ranges
            var ranges = MakeRanges(numTriangles);

            // stores range results
            var rangeResults = new ClippingResult<TVertex>[ranges.Length];

            // start concurrently processing the triangle ranges
            Process(ranges, (rangeIndex, rangeStart, rangeCount) =>
                rangeResults[rangeIndex] = GetClippedGeometryInternalTask(rangeStart, rangeCount));

            #endregion

            #region Combine range results

            var numCombinedVertices = 0;
            var numCombinedSections = 0;
            for (var i = 0; i < rangeResults.Length; i++)
            {
                numCombinedVertices += rangeResults[i].ShapeVertices.Count;
                numCombinedSections += rangeResults[i].Sections.Count;
            }

            var combinedVertices = new List<TVertex>(numCombinedVertices);
            var combinedSections = new List<AbstractTriangleSection>(numCombinedSections);
            for (var i = 0; i < rangeResults.Length; i++)
            {
                combinedVertices.AddRange(rangeResults[i].ShapeVertices);
                combinedSections.AddRange(rangeResults[i].Sections);
            }

            return new ClippingResult<TVertex>(combinedVertices, GenerateIndices(combinedVertices.Count), combinedSections);

            #endregion

            #region Thread logic

            ClippingResult<TVertex> GetClippedGeometryInternalTask(int startIndex, int count)
            {
                #region Thread routine

                // result shape triangle vertices
                var shapeVertices = new List<TVertex>();

                // result section triangle/polygon collection
                var sections = new List<AbstractTriangleSection>();

                // iterate over each triangle by the given start index and
                // number of triangles to iterate
                for (var currentTriangleIndex = startIndex;
                    currentTriangleIndex < startIndex + count;
                    currentTriangleIndex++)
                {
                    // access current triangle values
                    var currentTriangleIndices = new IndexedTriangle(
                        indices[currentTriangleIndex * 3],
                        indices[currentTriangleIndex * 3 + 1],
                        indices[currentTriangleIndex * 3 + 2]);

                    // access the vertices by the given index
                    vertexReader.GetVertexTriangle(out var triangle, currentTriangleIndices);

                    // access the underlying positions
                    positionAccessor.GetPositions(triangle, out var positions);

                    // we now calculate whether a plane intersect is reported
                    TVertex? GetIntersect(TVertex edgePoint1, Vector3F pointVector1,
                        TVertex edgePoint2, Vector3F pointVector2)
                    {
                        var intersectionPoint = IntersectionHelper.IntersectPlaneAndEdge(
                            pointVector1, pointVector2, sectionPlane.Origin, sectionPlane.Normal);

                        if (intersectionPoint == null)
                            return null;

                        var edgeVector = pointVector2 - pointVector1;
                        var pointVectorLen = (intersectionPoint.Value - pointVector1).GetLength();
                        var interpolationFactor = pointVectorLen / edgeVector.GetLength();

                        return linearInterpolator.InterpolateVertex(
                            edgePoint1, edgePoint2, interpolationFactor);
                    }

                    // then we check all possible combinations of edge intersections
                    var tuple12 = GetIntersect(triangle.Vertex0, positions.Vertex0,
                        triangle.Vertex1, positions.Vertex1);

                    var tuple23 = GetIntersect(triangle.Vertex1, positions.Vertex1,
                        triangle.Vertex2, positions.Vertex2);

                    var tuple32 = GetIntersect(triangle.Vertex2, positions.Vertex2,
                        triangle.Vertex0, positions.Vertex0);

                    // a plane through a vertex is found by both edges of that vertex: count it once; a
                    // vertex that only touches the plane goes to the side of the other two vertices
                    var d0 = (positions.Vertex0 - sectionPlane.Origin).Dot(sectionPlane.Normal);
                    var d1 = (positions.Vertex1 - sectionPlane.Origin).Dot(sectionPlane.Normal);
                    var d2 = (positions.Vertex2 - sectionPlane.Origin).Dot(sectionPlane.Normal);
                    if (tuple12 != null && tuple23 != null && tuple32 != null)
                    {
                        if (Math.Abs(d0) <= Math.Abs(d1) && Math.Abs(d0) <= Math.Abs(d2)) tuple12 = null;
                        else if (Math.Abs(d1) <= Math.Abs(d2)) tuple23 = null;
                        else tuple32 = null;
                    }

                    // finally we need to check all possible cases and ensure
                    // the outcoming triangle is always facing outwards of the plane
                    if (tuple12 != null && tuple23 != null)
                    {
                        // 1 and 2 intersected

                        // check the vertex facing; only if the vertex is
                        // facing the plane normal we'll have to drop it and
                        // generate a plane triangle
                        if (d1 != 0 ? d1 < 0 : d0 > 0)
                        {
                            GenerateTriangle(tuple12.Value, triangle.Vertex1, tuple23.Value);
                        }
                        else
                        {
                            GenerateTriangle(triangle.Vertex0, tuple12.Value, triangle.Vertex2);
                            GenerateTriangle(triangle.Vertex2, tuple12.Value, tuple23.Value);
                        }

                        // generate a plane triangle
                        GenerateSection(GenerateRegularSection(
                            tuple12.Value, tuple23.Value,
                            currentTriangleIndices.Index0, currentTriangleIndices.Index1,
                            currentTriangleIndices.Index1, currentTriangleIndices.Index2,
                            currentTriangleIndex));
                    }
                    else if (tuple23 != null && tuple32 != null)
                    {
                        // 2 and 3 intersected
                        if (d2 != 0 ? d2 < 0 : d0 > 0)
                        {
                            GenerateTriangle(triangle.Vertex2, tuple32.Value, tuple23.Value);
                        }
                        else
                        {
                            GenerateTriangle(triangle.Vertex0, triangle.Vertex1, tuple32.Value);
                            GenerateTriangle(triangle.Vertex1, tuple23.Value, tuple32.Value);
                        }

                        // generate a plane triangle
                        GenerateSection(GenerateRegularSection(
                            tuple23.Value, tuple32.Value,
                            currentTriangleIndices.Index1, currentTriangleIndices.Index2,
                            currentTriangleIndices.Index2, currentTriangleIndices.Index0,
                            currentTriangleIndex));
                    }
                    else if (tuple32 != null && tuple12 != null)
                    {
                        // 1 and 3 intersected
                        if (d0 != 0 ? d0 < 0 : d1 > 0)
                        {
                            GenerateTriangle(triangle.Vertex0, tuple12.Value, tuple32.Value);
                        }
                        else
                        {
                            GenerateTriangle(triangle.Vertex2, tuple12.Value, triangle.Vertex1);
                            GenerateTriangle(tuple32.Value, tuple12.Value, triangle.Vertex2);
                        }

                        // generate a plane triangle
                        GenerateSection(GenerateRegularSection(
                            tuple32.Value, tuple12.Value,
                            currentTriangleIndices.Index2, currentTriangleIndices.Index0,
                            currentTriangleIndices.Index0, currentTriangleIndices.Index1,
                            currentTriangleIndex));
                    }
                    else if (IntersectionHelper.CheckVertexSide(
                        positions.Vertex0, sectionPlane.Origin, sectionPlane.Normal))
                    {
                        GenerateTriangle(triangle.Vertex0, triangle.Vertex1, triangle.Vertex2);
                    }
                }

                #endregion

                #region Take back combine

                return new ClippingResult<TVertex>(shapeVertices, GenerateIndices(shapeVertices.Count), sections);

                #endregion

                #region Local functions

                static TriangleSectionRegular<TVertex> GenerateRegularSection(TVertex tuple1, TVertex tuple2,
                    int a, int b, int c, int d, int tri)
                {
                    return new TriangleSectionRegular<TVertex>
                    {
                        Point1 = tuple1,
                        Point2 = tuple2,
                        TriangleIndex = tri,
                        IndexOrigin11 = Math.Min(a, b),
                        IndexOrigin12 = Math.Max(a, b),
                        IndexOrigin21 = Math.Min(c, d),
                        IndexOrigin22 = Math.Max(c, d)
                    };
                }

                #endregion

                #region Shape building and section collection

                void GenerateTriangle(TVertex vertex1, TVertex vertex2, TVertex vertex3)
                {
                    shapeVertices.AddRange(new[] { vertex1, vertex2, vertex3 });
                }

                void GenerateSection(AbstractTriangleSection section)
                {
                    sections.Add(section);
                }

                #endregion
            }

            #endregion

            #region Local functions

            static List<int> GenerateIndices(int shapeVerticesCount)
            {
                var numShapeTriangles = shapeVerticesCount / 3;
                var shapeTriangles = new List<int>(shapeVerticesCount);
                for (var i = 0; i < numShapeTriangles; i++)
                {
                    shapeTriangles.AddRange(new[] { i * 3, i * 3 + 1, i * 3 + 2 });
                }
                return shapeTriangles;
            }

            #endregion
        }
        #endregion
    }
}
