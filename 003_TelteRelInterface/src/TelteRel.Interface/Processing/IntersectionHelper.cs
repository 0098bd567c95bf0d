/*
 * Provides geometric tests and constructions on Vector3F: whether a point lies inside the box
 * spanned by two corners (exactly or within a tolerance), which side of a plane a vertex is on,
 * where a line or segment meets a plane, and projections onto vectors and lines. The box tests
 * normalise each axis with GetMinMax, so corners may be passed in any order. IntersectPlaneAndEdge
 * builds on IntersectPlaneAndLine and the box test.
 */
using System;
using System.Runtime.CompilerServices;
using TelteRel.Interface.Data;
using JetBrains.Annotations;


namespace TelteRel.Interface.Processing {

    [PublicAPI]
    public static class IntersectionHelper {
        /// <summary>
        /// The threshold below which a line's direction counts as parallel to a plane.
        /// </summary>
        static readonly float Epsilon = 0.0000001f;

        /// <remarks>Not supports negative volumes</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckBounding(Vector3F point, Vector3F point1, Vector3F point2) {
            // Ordering each axis first lets the two corners be any opposite pair of the box.
            GetMinMax(point1.X, point2.X, out var minX, out var maxX);
            GetMinMax(point1.Y, point2.Y, out var minY, out var maxY);
            GetMinMax(point1.Z, point2.Z, out var minZ, out var maxZ);

            return point.X >= minX && point.X <= maxX &&
                   point.Y >= minY && point.Y <= maxY &&
                   point.Z >= minZ && point.Z <= maxZ;
        }

        /// <remarks>Not supports negative volumes</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckBounding(Vector3F point, Vector3F point1, Vector3F point2, float epsilon) {
            GetMinMax(point1.X, point2.X, out var minX, out var maxX);
            GetMinMax(point1.Y, point2.Y, out var minY, out var maxY);
            GetMinMax(point1.Z, point2.Z, out var minZ, out var maxZ);

            // Comparing differences against -epsilon widens every face of the box by epsilon. A
            // point just outside by less than epsilon still counts as inside.
            return point.X - minX >= -epsilon && maxX - point.X >= -epsilon &&
                   point.Y - minY >= -epsilon && maxY - point.Y >= -epsilon &&
                   point.Z - minZ >= -epsilon && maxZ - point.Z >= -epsilon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckVertexSide(Vector3F vertex, Vector3F planePosition, Vector3F planeNormal) {
            // True when the vertex is on the plane, or on the side opposite to where the normal
            // points.
            return (vertex - planePosition).Dot(planeNormal) <= 0;
        }

        /// <remarks>
        /// https://www.scratchapixel.com/lessons/3d-basic-rendering/minimal-ray-tracer-rendering-simple-shapes/ray-plane-and-ray-disk-intersection
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3F? IntersectPlaneAndLine(Vector3F linePoint, Vector3F lineDirection, Vector3F planeOrigin, Vector3F planeNormal) {
            // Solves for t in linePoint + t * lineDirection on the plane, with t = a / b. For line
            // point (0,0,0), direction (0,0,1) and plane origin (0,0,5) with normal (0,0,1), a = 5
            // and b = 1, giving (0,0,5).
            var a = (planeOrigin - linePoint).Dot(planeNormal);
            var b = lineDirection.Dot(planeNormal);

            // A direction nearly perpendicular to the normal means the line runs parallel to the
            // plane, so there is no single hit point and null is returned.
            if (AreValuesClose(b, 0)) {
                return null;
            }
            return a / b * lineDirection + linePoint;
        }

        /// <remarks>
        /// https://www.scratchapixel.com/lessons/3d-basic-rendering/minimal-ray-tracer-rendering-simple-shapes/ray-plane-and-ray-disk-intersection
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3F? IntersectPlaneAndEdge(Vector3F edgePoint0, Vector3F edgePoint1, Vector3F planeOrigin, Vector3F planeNormal) {
            // The normalised direction only changes the scale of t; the hit point comes out the
            // same.
            var edgeDirection = (edgePoint1 - edgePoint0).GetNormalized();

            var intersection = IntersectPlaneAndLine(edgePoint0, edgeDirection, planeOrigin, planeNormal);
            if (!intersection.HasValue) {
                return null;
            }

            // A point known to lie on the line is between the endpoints exactly when it is inside
            // their box. This turns the infinite-line hit into a segment hit.
            if (IsInBounds(intersection.Value, edgePoint0, edgePoint1)) {
                return intersection.Value;
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3F GetProjection(Vector3F from, Vector3F to) {
            // Scales to by (from·to)/(to·to), which is the component of from along to.
            return from.Dot(to) / to.Dot(to) * to;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Vector3F ProjectPointOnLine(Vector3F point, Vector3F p1, Vector3F p2)
        {
            // Working relative to p1 reduces the problem to projecting onto the direction u.
            var v = point - p1;
            var u = p2 - p1;

            // Removing the perpendicular part of v from point leaves p1 plus the projection. For
            // p1 (0,0,0), p2 (2,0,0) and point (1,3,0), the result is (1,0,0).
            return point - (v - GetProjection(v, u));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetMinMax(float value1, float value2, out float min, out float max) {
            // When the values are equal, both outputs get value2, which is the same number.
            if (value1 < value2) {
                min = value1;
                max = value2;
            } else {
                min = value2;
                max = value1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInBounds(float value, float border1, float border2) {
            GetMinMax(border1, border2, out var minBorder, out var maxBorder);

            return value >= minBorder && value <= maxBorder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInBounds(float value, float border1, float border2, float epsilon) {
            GetMinMax(border1, border2, out var minBorder, out var maxBorder);

            // This is the same widened comparison as the epsilon box test, applied to one axis.
            return value - minBorder >= -epsilon && maxBorder - value >= -epsilon;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInBounds(Vector3F point, Vector3F point1, Vector3F point2) {
            return IsInBounds(point.X, point1.X, point2.X) &&
                   IsInBounds(point.Y, point1.Y, point2.Y) &&
                   IsInBounds(point.Z, point1.Z, point2.Z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInBounds(Vector3F point, Vector3F point1, Vector3F point2, float epsilon) {
            return IsInBounds(point.X, point1.X, point2.X, epsilon) &&
                   IsInBounds(point.Y, point1.Y, point2.Y, epsilon) &&
                   IsInBounds(point.Z, point1.Z, point2.Z, epsilon);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool AreValuesClose(float a, float b) {
            return Math.Abs(a - b) < Epsilon;
        }
    }
}
