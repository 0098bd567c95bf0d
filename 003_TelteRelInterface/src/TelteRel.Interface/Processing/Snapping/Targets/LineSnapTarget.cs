/*
 * Snaps a position to a polyline, or to separate line segments, built from a point array. For each
 * segment it projects the query onto the segment's line. When vertex snapping is enabled and the
 * projection lies within the distance threshold of an endpoint, measured after the context's
 * transform, it prefers that endpoint. Otherwise it clamps the projection into the segment's
 * bounding box. Each candidate is submitted with an InternalSnapData tag naming the vertex or the
 * segment's two indices, and changing any setting raises SnapChange so owners can recompute.
 */
namespace TelteRel.Interface.Processing.Snapping.Targets {
    using System;
    using TelteRel.Interface.Data;
    using System.Runtime.CompilerServices;

    public class LineSnapTarget : BaseNotifyProperty, ISnapTarget {
        public event EventHandler SnapChange;
        /// <summary>
        /// Null disables the endpoint preference and leaves only clamping.
        /// </summary>
        private float? vertexSnapDistance;
        private bool isStrip;
        private Vector3F[] points;

        public float? VertexSnapDistance {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => vertexSnapDistance;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (vertexSnapDistance.Equals(value)) { return; }
                OnPropertyChanging(nameof(VertexSnapDistance));
                vertexSnapDistance = value;
                // SnapChange is raised with null event args, before the property-changed
                // notification.
                SnapChange?.Invoke(this, null);
                OnPropertyChanged(nameof(VertexSnapDistance));
            }
        }

        public bool IsStrip {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isStrip;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (isStrip == value) { return; }
                OnPropertyChanging(nameof(IsStrip));
                isStrip = value;
                SnapChange?.Invoke(this, null);
                OnPropertyChanged(nameof(IsStrip));
            }
        }

        public Vector3F[] Points {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => points;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                if (points == value) { return; }
                OnPropertyChanging(nameof(Points));
                points = value;
                SnapChange?.Invoke(this, null);
                OnPropertyChanged(nameof(Points));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LineSnapTarget() {
            // Points default to being treated as one connected strip.
            isStrip = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LineSnapTarget(Vector3F[] points) : this(points, true) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LineSnapTarget(Vector3F[] points, bool isStrip) {
            // Points and IsStrip go through their setters. Because the field starts as true,
            // SnapChange fires for IsStrip only when false is passed.
            this.isStrip = true;
            Points = points;
            IsStrip = isStrip;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExtractSnapPoints(Vector3F point, ISnapContext context) {
            if (points != null) {
                if (isStrip) {
                    // Arrays with fewer than two points yield no segments and submit nothing.
                    ProcessStrip(point, 0, points.Length, context);
                } else {
                    ProcessList(point, 0, points.Length, context);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private float Clamp(float value, float min, float max) {
            if (value < min) { return min; }
            if (value > max) { return max; }
            return value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Vector3F ClampAxis(Vector3F vector, Vector3F a, Vector3F b) {
            IntersectionHelper.GetMinMax(a.X, b.X, out float lowX, out float highX);
            IntersectionHelper.GetMinMax(a.Y, b.Y, out float lowY, out float highY);
            IntersectionHelper.GetMinMax(a.Z, b.Z, out float lowZ, out float highZ);
            return new Vector3F(Clamp(vector.X, lowX, highX), Clamp(vector.Y, lowY, highY), Clamp(vector.Z, lowZ, highZ));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessLine(Vector3F local, int index, int next, ISnapContext context) {
            var projected = IntersectionHelper.ProjectPointOnLine(local, points[index], points[next]);
            if (VertexSnapDistance.HasValue) {
                // The vertex preference applies only when CheckBounding accepts the projection for
                // this segment; otherwise control drops to clamping.
                if (IntersectionHelper.CheckBounding(projected, points[index], points[next])) {
                    var transformedProjected = context.TransformPoint(projected);
                    var indexLength = (transformedProjected - context.TransformPoint(points[index])).GetLength();
                    var nextLength = (transformedProjected - context.TransformPoint(points[next])).GetLength();
                    // With threshold 5, indexLength 3 and nextLength 4 both qualify, and the
                    // nearer start vertex wins. On a tie the end vertex is chosen because the
                    // comparison is strict.
                    if (indexLength < VertexSnapDistance.Value) {
                        if (nextLength < VertexSnapDistance.Value) {
                            if (indexLength < nextLength) {
                                context.SubmitPoint(new SnapData(points[index], this, new InternalSnapData(index)));
                            } else {
                                context.SubmitPoint(new SnapData(points[next], this, new InternalSnapData(next)));
                            }
                            return;
                        }
                    }

                    // Reached when at most one endpoint is in range; for example, indexLength 3
                    // and nextLength 7 snaps to the start vertex.
                    if (indexLength < VertexSnapDistance.Value) {
                        context.SubmitPoint(new SnapData(points[index], this, new InternalSnapData(index)));
                        return;
                    }

                    if (nextLength < VertexSnapDistance.Value) {
                        context.SubmitPoint(new SnapData(points[next], this, new InternalSnapData(next)));
                        return;
                    }
                }
            }

            // Clamping each axis between the endpoints keeps the result inside the segment's box.
            // For endpoints (0,0,0) and (10,0,0), a projection at (12,0,0) becomes (10,0,0), which
            // equals the end vertex.
            var clampResult = ClampAxis(projected, points[index], points[next]);
            if (clampResult == points[index]) {
                context.SubmitPoint(new SnapData(points[index], this, new InternalSnapData(index)));
            } else if (clampResult == points[next]) {
                context.SubmitPoint(new SnapData(points[next], this, new InternalSnapData(next)));
            } else {
                // A clamped point that equals neither endpoint is tagged with both indices as a
                // segment hit.
                context.SubmitPoint(new SnapData(clampResult, this, new InternalSnapData(index, next)));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessStrip(Vector3F local, int index, int count, ISnapContext context) {
            // A strip pairs every neighbour: 5 points give segments 0-1, 1-2, 2-3 and 3-4.
            for (var i = index + 1; i < index + count; ++i) {
                ProcessLine(local, i - 1, i, context);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessList(Vector3F local, int index, int count, ISnapContext context) {
            // A list takes disjoint pairs: 5 points give 0-1 and 2-3, and the unpaired last point
            // is ignored.
            for (var i = index + 1; i < index + count; i += 2) {
                ProcessLine(local, i - 1, i, context);
            }
        }

        /// <summary>
        /// Identifies what was hit: either a single vertex, with LowIndex equal to HighIndex and
        /// IsVertex true, or a segment whose LowIndex is always the earlier endpoint.
        /// </summary>
        public struct InternalSnapData {
            public readonly int LowIndex;
            public readonly int HighIndex;
            public readonly bool IsVertex;

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal InternalSnapData(int lowIndex) {
                LowIndex = lowIndex;
                HighIndex = lowIndex;
                IsVertex = true;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal InternalSnapData(int lowIndex, int highIndex) {
                LowIndex = lowIndex;
                HighIndex = highIndex;
                IsVertex = false;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public override string ToString() {
                return $"{{ LowIndex = {LowIndex}, HighIndex = {HighIndex}, IsVertex = {IsVertex} }}";
            }
        }
    }
}
