/*
 * Finds where a scalar level crosses a triangle whose three vertices each carry one float value.
 * GetContours pairs a ContourTriangleSectionBuilder with TriangleSectionHelperBase to process the
 * levels. FilterBounds reports which positions in a level sequence pass a range test. GetSection
 * classifies a single triangle as no contact, whole triangle on the level, one edge on it, a
 * single touching vertex, or a segment between two points interpolated on two edges. The private
 * helpers share one argument struct holding the triangle number, level and interpolator.
 */
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace TelteRel.Interface.Processing.Sections
{
    public class TriangleContourHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<AbstractTriangleSection>[] GetContours<TVertex>(
            IVertexValueReader<TVertex> vertexReader,
            int[] indices,
            IVertexLinearInterpolator<TVertex> interpolator,
            IEnumerable<float> levels) where TVertex : struct
        {
            return TriangleSectionHelperBase.GetSections<float>(
                    levels,
                    new ContourTriangleSectionBuilder<TVertex>(vertexReader, interpolator, indices));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<int> FilterBounds(IEnumerable<float> levels, OneAxisBounds range)
        {
            // Null levels throw NullReferenceException carrying the parameter name as its message.
            if (levels is null)
            {
                throw new NullReferenceException(nameof(levels));
            }
            int count = 0;
            var result = new List<int>();
            // Records zero-based positions, not values: if only the second and third levels pass
            // range.Contains, the result is [1, 2]. An empty sequence gives an empty list.
            foreach (var plane in levels)
            {
                if (range.Contains(plane))
                {
                    result.Add(count);
                }
                count++;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AbstractTriangleSection GetSection<TVertex>(
            in VertexTriangle<TVertex> vertexTriangle,
            in VertexTriangle<float> valueTriangle,
            in IndexedTriangle indexTriangle,
            IVertexLinearInterpolator<TVertex> vertexInterpolator,
            int triangleIndex,
            float level)
            where TVertex : struct
        {
            // Filled once here and passed by ref, so every helper reads the same triangle number,
            // level and interpolator.
            Aguments<TVertex> arguments;
            arguments.TriangleIndex = triangleIndex;
            arguments.Level = level;
            arguments.VertexInterpolator = vertexInterpolator;

            var v0 = vertexTriangle.Vertex0;
            var v1 = vertexTriangle.Vertex1;
            var v2 = vertexTriangle.Vertex2;

            var val0 = valueTriangle.Vertex0;
            var val1 = valueTriangle.Vertex1;
            var val2 = valueTriangle.Vertex2;

            var i0 = indexTriangle.Index0;
            var i1 = indexTriangle.Index1;
            var i2 = indexTriangle.Index2;

            // Strict comparisons: values 1, 2, 3 at level 5 return null here, while a vertex
            // exactly on the level always falls through to the tests below.
            if (((val0 < level) && (val1 < level) && (val2 < level)) || ((val0 > level) && (val1 > level) && (val2 > level)))
            {
                return null;
            }

            // Equality uses the 1e-7 tolerance of SameValue, whereas the crossing tests further
            // down compare exactly.
            bool equal0 = SameValue<TVertex>(val0, level);
            bool equal1 = SameValue<TVertex>(val1, level);
            bool equal2 = SameValue<TVertex>(val2, level);

            if (equal0 && equal1 && equal2)
            {
                // Array.Sort with a key array sorts the indices ascending and moves the vertices
                // in step. Indices 7, 2, 5 give IndexA 2, IndexB 5, IndexC 7, each with its
                // matching vertex.
                int[] indices = new[] { i0, i1, i2 };
                TVertex[] vertices = new[] { v0, v1, v2 };

                Array.Sort(indices, vertices);

                return new TriangleSectionEntireTriangle<TVertex>
                {
                    TriangleIndex = triangleIndex,
                    PointA = vertices[0],
                    PointB = vertices[1],
                    PointC = vertices[2],

                    IndexA = indices[0],
                    IndexB = indices[1],
                    IndexC = indices[2]
                };
            }

            // Two vertices are on the level and the third is not, or the previous branch would
            // have returned, so the section is their shared edge.
            if (equal0 && equal1)
            {
                return MakeSide(v0, v1, i0, i1, ref arguments);
            }

            if (equal0 && equal2)
            {
                return MakeSide(v0, v2, i0, i2, ref arguments);
            }

            if (equal1 && equal2)
            {
                return MakeSide(v1, v2, i1, i2, ref arguments);
            }

            bool between01, between12, between20;

            // A crossing needs one value strictly off the level, so the two values always differ
            // and the divisions below never divide by zero.
            between01 = AreEdgeVerticesCross(val0, val1, ref arguments);
            between12 = AreEdgeVerticesCross(val1, val2, ref arguments);

            // Edges 0-1 and 1-2 cross, so vertex 1 is the common vertex. Distances are fractions
            // from the first endpoint: val0 = 0, val1 = 4, level 1 gives 0.25; val0 exactly on the
            // level gives 0, which is v0 itself.
            if (between01 && between12)
            {
                float distance1 = (level - val0) / (val1 - val0);
                float distance2 = (level - val1) / (val2 - val1);

                return MakeRegular(
                        InterpolateVertex(v0, v1, distance1, ref arguments),
                        InterpolateVertex(v1, v2, distance2, ref arguments),
                        i1, i0, i1, i1, i2,
                        ref arguments);
            }

            // Computed only when the first pair fails; the remaining two pairs rotate the same
            // pattern to vertices 2 and 0.
            between20 = AreEdgeVerticesCross(val2, val0, ref arguments);

            if (between12 && between20)
            {
                float distance1 = (level - val1) / (val2 - val1);
                float distance2 = (level - val2) / (val0 - val2);

                return MakeRegular(
                        InterpolateVertex(v1, v2, distance1, ref arguments),
                        InterpolateVertex(v2, v0, distance2, ref arguments),
                        i2, i1, i2, i2, i0,
                        ref arguments);
            }

            if (between20 && between01)
            {
                float distance1 = (level - val2) / (val0 - val2);
                float distance2 = (level - val0) / (val1 - val0);

                return MakeRegular(
                        InterpolateVertex(v2, v0, distance1, ref arguments),
                        InterpolateVertex(v0, v1, distance2, ref arguments),
                        i0, i2, i0, i0, i1, ref arguments);
            }

            // Only one edge crosses, so one vertex sits on the level and the other two lie on the
            // same side. E.g. values L, L+1, L+2 make only edge 0-1 cross, and equal0 picks i0.
            if (between01)
            {
                return new TriangleSectionTriangleVertex<TVertex>() { TriangleIndex = triangleIndex, Index = equal0 ? i0 : i1 };
            }

            if (between12)
            {
                return new TriangleSectionTriangleVertex<TVertex>() { TriangleIndex = triangleIndex, Index = equal1 ? i1 : i2 };
            }

            if (between20)
            {
                return new TriangleSectionTriangleVertex<TVertex>() { TriangleIndex = triangleIndex, Index = equal2 ? i2 : i0 };
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool SameValue<T>(float a, float b) where T : struct
        {
            // Absolute tolerance that does not scale with magnitude: 0 and 0.00000005 count as
            // equal.
            return Math.Abs(a - b) < 1e-07f;
        }

        [StructLayout(LayoutKind.Auto)]
        private struct Aguments<T> where T : struct
        {
            public int TriangleIndex;
            public float Level;

            public IVertexLinearInterpolator<T> VertexInterpolator;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TriangleSectionTriangleSide<T> MakeSide<T>(in T p1, in T p2, in int i1, in int i2, ref Aguments<T> arguments) where T : struct
        {
            // Puts the lower vertex index first and swaps the points with it: i1 = 8, i2 = 3
            // yields Index1 3 with Point1 p2. Equal indices keep the given order.
            if (i1 > i2)
            {
                return new TriangleSectionTriangleSide<T>
                {
                    TriangleIndex = arguments.TriangleIndex,
                    Index1 = i2,
                    Index2 = i1,
                    Point1 = p2,
                    Point2 = p1
                };
            }
            else
            {
                return new TriangleSectionTriangleSide<T>
                {
                    TriangleIndex = arguments.TriangleIndex,
                    Index1 = i1,
                    Index2 = i2,
                    Point1 = p1,
                    Point2 = p2
                };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool AreEdgeVerticesCross<T>(in float a, in float b, ref Aguments<T> arguments)
            where T : struct
        {
            // && binds tighter than ||. A value exactly on the level counts as crossing when the
            // other is strictly off it; two values on one side, or both on the level, do not.
            return a >= arguments.Level && b < arguments.Level || a <= arguments.Level && b > arguments.Level;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TriangleSectionRegular<T> MakeRegular<T>(
                in T p1, in T p2,
                in int commonVertIndex,
                in int o11, in int o12,
                in int o21, in int o22,
                ref Aguments<T> arguments)
            where T : struct
        {
            // Each edge's index pair is stored smallest first, so (5, 2) becomes IndexOrigin11 2
            // and IndexOrigin12 5. Point1 lies on the first edge, Point2 on the second.
            return new TriangleSectionRegular<T>
            {
                TriangleIndex = arguments.TriangleIndex,
                CommonVertexIndex = commonVertIndex,
                Point1 = p1,
                Point2 = p2,
                IndexOrigin11 = Math.Min(o11, o12),
                IndexOrigin12 = Math.Max(o11, o12),
                IndexOrigin21 = Math.Min(o21, o22),
                IndexOrigin22 = Math.Max(o21, o22)
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TVertex2 InterpolateVertex<TVertex2>(
                in TVertex2 v1, in TVertex2 v2,
                in float mod,
                ref Aguments<TVertex2> arguments)
            where TVertex2 : struct
        {
            return arguments.VertexInterpolator.InterpolateVertex(v1, v2, mod);
        }
    }
}
