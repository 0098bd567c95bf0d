using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Triangulation;
using Xunit;

namespace TelteRel.Tests
{
	public class InPlaneOrderedTriangulatorTests
	{
		[Fact]
		public void Triangulate_OrdersPointsAroundTheirCenterIntoFans()
		{
			// Corners of the unit square in scrambled order; sorted clockwise about +Z from point 0: p0, p3, p1, p2
			Vector3F[] points = { new Vector3F(0f, 0f, 0f), new Vector3F(1f, 1f, 0f), new Vector3F(1f, 0f, 0f), new Vector3F(0f, 1f, 0f) };

			var triangulator = new InPlaneOrderedTriangulator(points, Vector3F.UnitZ);

			Assert.Equal(new[] { 0, 3, 1, 0, 1, 2 }, triangulator.ExtractIndices());
			Assert.Equal(new[] { points[0], points[3], points[1], points[2], points[0] }, triangulator.ExtractEdgeVertices());
			// Fan around the center, stored first, then the points in their given order
			Vector3F[] surface = triangulator.ExtractSurfaceVertices();
			Assert.Equal(new[] { new Vector3F(0.5f, 0.5f, 0f), points[0], points[1], points[2], points[3] }, surface);
			int[] surfaceIndices = triangulator.ExtractSurfaceIndices();
			Assert.Equal(new[] { 0, 1, 4, 0, 4, 2, 0, 2, 3, 0, 3, 1 }, surfaceIndices);
			Assert.Equal(1f, TestGeometry.Area(surface, surfaceIndices), 5);
		}

		[Fact]
		public void GetOrderedGridIndices_MakesAFanOverConsecutivePoints()
		{
			Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4 }, InPlaneOrderedTriangulator.GetOrderedGridIndices(5));
			Assert.Empty(InPlaneOrderedTriangulator.GetOrderedGridIndices(2));
		}
	}
}
