/*
 * Cuts an axis-aligned box with a plane and returns the cross-section as a small triangle mesh.
 * GetSection builds the box's twelve edges from the Min and Max corners, and SectionEdge
 * intersects each edge with the plane and appends any hit to one shared list. The collected points
 * are then handed, with the plane normal, to an in-plane triangulator. When fewer than three
 * points are found the index array is null, so callers must check it before using the mesh.
 */
namespace TelteRel.Interface.Processing.Sections
{
    using TelteRel.Interface.CameraView;
    using TelteRel.Interface.Data;
    using TelteRel.Interface.Processing.Triangulation;
    using System.Collections.Generic;

    /// <summary>
    /// 包围盒截面生成
    /// </summary>
    public static class BoundsSectionBuilder
    {
        /// <summary>
        /// 提取
        /// </summary>
        public static (Vector3F[] vertexes, int[] indexes) GetSection(
            Bounds bounds,
            Plane plane)
        {
            // Capacity 12 is one slot per box edge, since each SectionEdge call adds at most one
            // point.
            List<Vector3F> vertexes = new List<Vector3F>(12);
            int[] indexes = null;

            // edges on XY-plane
            SectionEdge(new Vector3F(bounds.Min.X, bounds.Min.Y, bounds.Min.Z), new Vector3F(bounds.Max.X, bounds.Min.Y, bounds.Min.Z), plane, vertexes);
            SectionEdge(new Vector3F(bounds.Min.X, bounds.Max.Y, bounds.Min.Z), new Vector3F(bounds.Max.X, bounds.Max.Y, bounds.Min.Z), plane, vertexes);
            SectionEdge(new Vector3F(bounds.Min.X, bounds.Min.Y, bounds.Min.Z), new Vector3F(bounds.Min.X, bounds.Max.Y, bounds.Min.Z), plane, vertexes);
            SectionEdge(new Vector3F(bounds.Max.X, bounds.Min.Y, bounds.Min.Z), new Vector3F(bounds.Max.X, bounds.Max.Y, bounds.Min.Z), plane, vertexes);

            // Four edges running along Z from the Min.Z face to the Max.Z face, one at each corner
            // of the Min.Z face.
            SectionEdge(new Vector3F(bounds.Min.X, bounds.Min.Y, bounds.Min.Z), new Vector3F(bounds.Min.X, bounds.Min.Y, bounds.Max.Z), plane, vertexes);
            SectionEdge(new Vector3F(bounds.Min.X, bounds.Max.Y, bounds.Min.Z), new Vector3F(bounds.Min.X, bounds.Max.Y, bounds.Max.Z), plane, vertexes);
            SectionEdge(new Vector3F(bounds.Max.X, bounds.Max.Y, bounds.Min.Z), new Vector3F(bounds.Max.X, bounds.Max.Y, bounds.Max.Z), plane, vertexes);
            SectionEdge(new Vector3F(bounds.Max.X, bounds.Min.Y, bounds.Min.Z), new Vector3F(bounds.Max.X, bounds.Min.Y, bounds.Max.Z), plane, vertexes);

            // Four edges of the Max.Z face, in the same order as the Min.Z group above.
            SectionEdge(new Vector3F(bounds.Min.X, bounds.Min.Y, bounds.Max.Z), new Vector3F(bounds.Max.X, bounds.Min.Y, bounds.Max.Z), plane, vertexes);
            SectionEdge(new Vector3F(bounds.Min.X, bounds.Max.Y, bounds.Max.Z), new Vector3F(bounds.Max.X, bounds.Max.Y, bounds.Max.Z), plane, vertexes);
            SectionEdge(new Vector3F(bounds.Min.X, bounds.Min.Y, bounds.Max.Z), new Vector3F(bounds.Min.X, bounds.Max.Y, bounds.Max.Z), plane, vertexes);
            SectionEdge(new Vector3F(bounds.Max.X, bounds.Min.Y, bounds.Max.Z), new Vector3F(bounds.Max.X, bounds.Max.Y, bounds.Max.Z), plane, vertexes);

            // Fewer than three hits cannot form a triangle, so the points are still returned but
            // indexes stays null.
            if (vertexes.Count >= 3)
            {
                // Points arrive in the fixed edge order above, not in order around the section
                // outline, and are passed with the plane normal to the triangulator.
                var trianglutor = new InPlaneOrderedTriangulator(vertexes, plane.Normal);
                indexes = trianglutor.ExtractIndices();
            }
            else
            {
                indexes = null;
            }
            return (vertexes.ToArray(), indexes);
        }

        /// <summary>
        /// Intersects segment a–b with the plane given by its origin and normal, and appends a
        /// point only when the helper returns a value, so a missed edge adds nothing.
        /// </summary>
        private static void SectionEdge(Vector3F a, Vector3F b, Plane plane, List<Vector3F> sectionVertexes)
        {
            var result = IntersectionHelper.IntersectPlaneAndEdge(a, b, plane.Origin, plane.Normal);
            if (result.HasValue) { sectionVertexes.Add(result.Value); }
        }
    }
}
