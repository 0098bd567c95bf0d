using System.Linq;
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;
using TelteRel.Interface.Processing;
using TelteRel.Interface.Processing.Sections;
using TelteRel.Interface.Processing.Traits;
using Xunit;

namespace TelteRel.Tests
{
	public class TriangleClippingHelperTests
	{
		[Fact]
		public void GetClippedGeometry_KeepsThePartBehindThePlane()
		{
			// x <= 0.25 is kept: a triangle of area 1/32 from the first triangle, the rest of the strip from the second
			ClippingResult<Vector3F> result = TriangleClippingHelperBase.GetClippedGeometry(TestGeometry.Square, TestGeometry.SquareIndices, new Plane(new Vector3F(0.25f, 0f, 0f), Vector3F.UnitX));

			Assert.Equal(0.25f, TestGeometry.Area(result.ShapeVertices, result.ShapeIndices), 5);
			Assert.All(result.ShapeVertices, v => Assert.True(v.X <= 0.25f + 1e-6f));
			// The winding of the source triangles is kept
			for (int t = 0; t < result.ShapeIndices.Count; t += 3)
			{
				Assert.True(TestGeometry.TriangleNormal(result.ShapeVertices, result.ShapeIndices, t).Z >= 0f);
			}
			Assert.Equal(2, result.Sections.Count);
			var cut = result.Sections.Cast<TriangleSectionRegular<Vector3F>>().SelectMany(s => new[] { s.Point1, s.Point2 }).OrderBy(p => p.Y).ToArray();
			TestGeometry.Near(new Vector3F(0.25f, 0f, 0f), cut[0]);
			TestGeometry.Near(new Vector3F(0.25f, 1f, 0f), cut[3]);
		}

		[Fact]
		public void GetClippedGeometry_ThenTriangulateConvexSections_ClosesTheCutCube()
		{
			var cube = CubeMeshFactory.GenerateCube();
			var plane = new Plane(Vector3F.Zero, Vector3F.UnitZ);

			// As the volume clipping does: clip, cap the cut with the triangulated section, merge duplicates
			var clipped = TriangleClippingHelperBase.GetClippedGeometry(cube.GetClonedPositions(), cube.GetClonedIndices(), plane);
			var cap = TriangleClippingHelperBase.TriangulateConvexSections(clipped.Sections, DefaultVertexPositionAccessor<Vector3F>.Instance, plane.Normal);
			var vertices = clipped.ShapeVertices.Concat(cap.vertices).ToArray();
			var indices = clipped.ShapeIndices.Concat(cap.indices.Select(i => i + clipped.ShapeVertices.Count)).ToArray();
			var optimized = TriangleClippingHelperBase.OptimizeGeometry(vertices, indices);

			// Lower half of the unit cube: bottom 1 + four half sides 2 + cap 1
			Assert.Equal(1f, TestGeometry.Area(cap.vertices, cap.indices), 5);
			Assert.Equal(4f, TestGeometry.Area(optimized.vertices, optimized.indices), 5);
			Assert.All(optimized.vertices, v => Assert.True(v.Z <= 1e-6f));
		}

		[Theory]
		[InlineData(0.5f, 0.5f, 0.5f, 1f, 1f, 1f, 6f)]      // through a corner, keeping the whole cube
		[InlineData(0.5f, 0.5f, 0.5f, -1f, -1f, -1f, 0f)]   // through a corner, keeping nothing
		[InlineData(0f, 0f, 2f, 0f, 0f, 1f, 6f)]            // plane beyond the cube
		[InlineData(0f, 0f, 2f, 0f, 0f, -1f, 0f)]
		[InlineData(0f, 0f, 0f, 1f, 1f, 0f, 3f)]            // diagonal plane through two edges
		public void GetClippedGeometry_HandlesPlanesTouchingVerticesOrMissingTheMesh(float ox, float oy, float oz, float nx, float ny, float nz, float expectedArea)
		{
			var cube = CubeMeshFactory.GenerateCube();

			var result = TriangleClippingHelperBase.GetClippedGeometry(cube.GetClonedPositions(), cube.GetClonedIndices(), new Plane(new Vector3F(ox, oy, oz), new Vector3F(nx, ny, nz)));

			Assert.Equal(expectedArea, TestGeometry.Area(result.ShapeVertices, result.ShapeIndices), 5);
		}

		[Fact]
		public void GetClippedGeometry_LargeMeshIsSplitAndJoined()
		{
			// 60 x 60 grid over [0, 1]^2 (6962 triangles, processed in ranges), cut at x = 0.5
			Vector3F[] grid = GridHelper.GetStructuredParametricGridPositions((u, v) => new Vector3F(u * 60f / 59f, v * 60f / 59f, 0f), new Vector2F(0f, 0f), new Vector2F(1f, 1f), 60, 60);
			int[] indices = GridHelper.GetStructuredTriangleListIndices(0, 60, 60, 1);

			var result = TriangleClippingHelperBase.GetClippedGeometry(grid, indices, new Plane(new Vector3F(0.5f, 0f, 0f), Vector3F.UnitX));

			Assert.Equal(0.5f, TestGeometry.Area(result.ShapeVertices, result.ShapeIndices), 3);
			Assert.Equal(Enumerable.Range(0, result.ShapeVertices.Count), result.ShapeIndices);
			Assert.Equal(2 * 59, result.Sections.Count);
		}
	}
}
