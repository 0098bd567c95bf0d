/*
 * Cuts triangles with planes and selects the planes worth testing. GetSections runs a
 * SectionBuilderContext through TriangleSectionHelperBase. GetSection intersects the plane with
 * each of a triangle's three edges, converts each hit into an interpolated vertex, and returns a
 * segment when two edges remain hit. FilterPlanes and IsInBounds keep the positions of planes that
 * split a box by sorting its eight corners into two side counters. Both paths pass their working
 * values through small by-ref argument bundles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Traits;

#region Using Directives

using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

#endregion

namespace TelteRel.Interface.Processing.Sections
{
    public static class TriangleSectionHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<AbstractTriangleSection>[] GetSections<TVertex>(
            IVertexReader<TVertex> vertexReader,
            int[] indices,
            IVertexLinearInterpolator<TVertex> interpolator,
            IVertexPositionAccessor<TVertex, Vector3F> positionAcessor,
            IEnumerable<Plane> planes) where TVertex : struct {
            return TriangleSectionHelperBase.GetSections<Plane>(
                planes,
                new SectionBuilderContext<TVertex>(vertexReader, positionAcessor, interpolator, indices));

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<int> FilterPlanes(IEnumerable<Plane> planes, CameraView.Bounds range)
        {
            // Records zero-based positions of the planes that split the box; a null sequence makes
            // foreach throw NullReferenceException.
            int count = 0;
            var result = new List<int>();
            foreach (var plane in planes)
            {
                if (IsInBounds(plane.Origin, plane.Normal, range))
                {
                    result.Add(count);
                }
                count++;
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInBounds(Vector3F planeOrigin, Vector3F planeNormal, CameraView.Bounds range)
        {
            Aguments arguments;
            arguments.Origin = planeOrigin;
            arguments.Normal = planeNormal;
            arguments.Positive = 0;
            arguments.Negative = 0;
            // All eight Min/Max combinations per axis, i.e. every box corner. Each corner lands in
            // exactly one counter, so the counters sum to 8.
            ProcessMainPoint(new Vector3F(range.Min.X, range.Min.Y, range.Min.Z), ref arguments);
            ProcessMainPoint(new Vector3F(range.Max.X, range.Min.Y, range.Min.Z), ref arguments);
            ProcessMainPoint(new Vector3F(range.Min.X, range.Max.Y, range.Min.Z), ref arguments);
            ProcessMainPoint(new Vector3F(range.Max.X, range.Max.Y, range.Min.Z), ref arguments);
            ProcessMainPoint(new Vector3F(range.Min.X, range.Min.Y, range.Max.Z), ref arguments);
            ProcessMainPoint(new Vector3F(range.Max.X, range.Min.Y, range.Max.Z), ref arguments);
            ProcessMainPoint(new Vector3F(range.Min.X, range.Max.Y, range.Max.Z), ref arguments);
            ProcessMainPoint(new Vector3F(range.Max.X, range.Max.Y, range.Max.Z), ref arguments);
            // True only when both counters are non-zero: 4 and 4 returns true, while 8 and 0, with
            // every corner reported on one side, returns false.
            if (HasPositiveAndNegative(ref arguments))
            {
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AbstractTriangleSection GetSection<TVertex>(
                in VertexTriangle<TVertex> vertexTriangle,
                in VertexTriangle<Vector3F> positionTriangle,
                in IndexedTriangle indexTriangle,
                IVertexLinearInterpolator<TVertex> vertexInterpolator,
                int triangleIndex,
                Plane plane) where TVertex : struct {

            (Plane plane, IVertexLinearInterpolator<TVertex> vertexInterpolator, int triangleIndex) arguments = (plane, vertexInterpolator, triangleIndex);

            int i0 = indexTriangle.Index0;
            int i1 = indexTriangle.Index1;
            int i2 = indexTriangle.Index2;

            TVertex v0 = vertexTriangle.Vertex0;
            TVertex v1 = vertexTriangle.Vertex1;
            TVertex v2 = vertexTriangle.Vertex2;

            // Edges are tested in the order 0-1, 1-2, 2-0, so ins1, ins2 and ins3 belong to those
            // edges.
            TVertex? ins1 = IsectSegmentPlane(
                v0, positionTriangle.Vertex0,
                v1, positionTriangle.Vertex1,
                ref arguments);

            TVertex? ins2 = IsectSegmentPlane(
                v1, positionTriangle.Vertex1,
                v2, positionTriangle.Vertex2,
                ref arguments);

            TVertex? ins3 = IsectSegmentPlane(
                v2, positionTriangle.Vertex2,
                v0, positionTriangle.Vertex0,
                ref arguments);

            // a plane through a vertex is found by both edges of that vertex: count it once
            if (ins1.HasValue && ins2.HasValue && ins3.HasValue)
            {
                // Distance along the normal, scaled by its length; the closest vertex is treated
                // as the one lying on the plane.
                var d0 = Math.Abs((positionTriangle.Vertex0 - plane.Origin).Dot(plane.Normal));
                var d1 = Math.Abs((positionTriangle.Vertex1 - plane.Origin).Dot(plane.Normal));
                var d2 = Math.Abs((positionTriangle.Vertex2 - plane.Origin).Dot(plane.Normal));
                // Ties favour vertex 0, then vertex 1; e.g. distances 0, 0.4, 0.4 drop ins1,
                // leaving the hits on edges 1-2 and 2-0.
                if (d0 <= d1 && d0 <= d2) ins1 = null;
                else if (d1 <= d2) ins2 = null;
                else ins3 = null;
            }
            // The edge pairs meet at vertex 1, 2 and 0 respectively, and that vertex becomes the
            // common vertex index. When no edge or only one edge reports a hit, null is returned.
            if (ins1.HasValue && ins2.HasValue)
            {
                return MakeRegular(ins1.Value, ins2.Value, i1, i0, i1, i1, i2, ref arguments);
            }
            else if (ins2.HasValue && ins3.HasValue)
            {
                return MakeRegular(ins2.Value, ins3.Value, i2, i1, i2, i2, i0, ref arguments);
            }
            else if (ins3.HasValue && ins1.HasValue)
            {
                return MakeRegular(ins3.Value, ins1.Value, i0, i2, i0, i0, i1, ref arguments);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ProcessMainPoint(Vector3F point, ref Aguments arguments)
        {
            // Every corner counts once: true from CheckVertexSide goes to Positive, anything else
            // to Negative.
            if (IntersectionHelper.CheckVertexSide(point, arguments.Origin, arguments.Normal))
            {
                arguments.Positive++;
            }
            else
            {
                arguments.Negative++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool HasPositiveAndNegative(ref Aguments arguments)
        {
            return arguments.Positive != 0 && arguments.Negative != 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TVertex? IsectSegmentPlane<TVertex>(
                in TVertex v1, Vector3F p1,
                in TVertex v2, Vector3F p2,
                ref (Plane plane, IVertexLinearInterpolator<TVertex> vertexInterpolator, int triangleIndex) arguments)
                where TVertex : struct
        {

            // A null position means this edge yields no point.
            Vector3F? position = IntersectionHelper.IntersectPlaneAndEdge(p1, p2, arguments.plane.Origin, arguments.plane.Normal);

            if (!position.HasValue)
            {
                return null;
            }

            // Length ratio measured from p1: p1 = (0,0,0), p2 = (4,0,0) and a hit at (1,0,0) give
            // 0.25, used to interpolate from v1 toward v2.
            float linearPositionDistance = (position.Value - p1).GetLength() / (p2 - p1).GetLength();

            return arguments.vertexInterpolator.InterpolateVertex(v1, v2, linearPositionDistance);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static TriangleSectionRegular<T> MakeRegular<T>(
                T p1, T p2,
                in int commonVertIndex,
                in int o11, in int o12,
                in int o21, in int o22,
                ref (Plane plane, IVertexLinearInterpolator<T> vertexInterpolator, int triangleIndex) arguments) where T : struct {
            // Index pairs are stored smallest first, as in TriangleContourHelper.MakeRegular: (2,
            // 0) becomes IndexOrigin11 0 and IndexOrigin12 2.
            return new TriangleSectionRegular<T> {
                TriangleIndex = arguments.triangleIndex,
                CommonVertexIndex = commonVertIndex,
                Point1 = p1,
                Point2 = p2,
                IndexOrigin11 = Math.Min(o11, o12),
                IndexOrigin12 = Math.Max(o11, o12),
                IndexOrigin21 = Math.Min(o21, o22),
                IndexOrigin22 = Math.Max(o21, o22)
            };
        }

        /// <summary>
        /// Plane and running side counters for the eight-corner test; both counters must be zeroed
        /// before use, as IsInBounds does.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct Aguments
        {           
            public Vector3F Origin;
            public Vector3F Normal;

            public int Positive;
            public int Negative;
        }
    }
}
