using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Triangulation;
using Xunit;

namespace TelteRel.Tests
{
	public class DelaunayTriangulation2DTests
	{
		[Fact]
		public void Triangulate_GivesDelaunayTriangles()
		{
			// Corners of a 4 x 4 square and 6 inner points in the XZ plane; Y is the ignored axis
			float[,] xz =
			{
				{ 0f, 0f }, { 4f, 0f }, { 4f, 4f }, { 0f, 4f },
				{ 1f, 1.2f }, { 2.9f, 0.8f }, { 2.1f, 2.3f }, { 0.7f, 3.1f }, { 3.3f, 3.4f }, { 1.6f, 0.4f }
			};
			Vector3F[] points = new Vector3F[xz.GetLength(0)];
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = new Vector3F(xz[i, 0], 10f * i, xz[i, 1]);
			}

			int[] indices = DelaunayTriangulation2D.Triangulate(points, 1);

			// 2n - 2 - hull triangles, counterclockwise, covering the square, each with no other point inside its circumcircle
			Assert.Equal((2 * points.Length - 2 - 4) * 3, indices.Length);
			double area = 0.0;
			for (int t = 0; t < indices.Length; t += 3)
			{
				double ax = xz[indices[t], 0], ay = xz[indices[t], 1];
				double bx = xz[indices[t + 1], 0], by = xz[indices[t + 1], 1];
				double cx = xz[indices[t + 2], 0], cy = xz[indices[t + 2], 1];
				double doubleArea = (bx - ax) * (cy - ay) - (by - ay) * (cx - ax);
				Assert.True(doubleArea > 0.0);
				area += doubleArea / 2.0;
				for (int p = 0; p < points.Length; p++)
				{
					double pax = ax - xz[p, 0], pay = ay - xz[p, 1];
					double pbx = bx - xz[p, 0], pby = by - xz[p, 1];
					double pcx = cx - xz[p, 0], pcy = cy - xz[p, 1];
					double inCircle = (pax * pax + pay * pay) * (pbx * pcy - pcx * pby) +
					                  (pbx * pbx + pby * pby) * (pcx * pay - pax * pcy) +
					                  (pcx * pcx + pcy * pcy) * (pax * pby - pbx * pay);
					Assert.True(inCircle <= 1e-9, "point " + p + " is inside the circumcircle of triangle " + t / 3);
				}
			}
			Assert.Equal(16.0, area, 6);
		}
	}
}
