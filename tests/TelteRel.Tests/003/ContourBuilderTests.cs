using System.Collections.Generic;
using System.Linq;
using TelteRel.Interface.Data;
using TelteRel.Interface.Processing.Sections;
using Xunit;

namespace TelteRel.Tests
{
	public class ContourBuilderTests
	{
		[Fact]
		public void GetContourVertices_ByCoordinate_FollowsTheLevelAcrossTheMesh()
		{
			// The unit square tilted so that z = y; the level z = 0.5 is the line y = 0.5 from x = 0 to x = 1
			Vector3F[] positions = TestGeometry.Square.Select(p => new Vector3F(p.X, p.Y, p.Y)).ToArray();

			List<Vector3F>[] lines = ContourBuilder.GetContourVertices(positions, TestGeometry.SquareIndices, new[] { 0.5f, 2f }, 2);

			Assert.Equal(4, lines[0].Count);
			Assert.Equal(new[] { 0f, 0.5f, 0.5f, 1f }, lines[0].Select(p => p.X).OrderBy(x => x));
			Assert.All(lines[0], p => TestGeometry.Near(new Vector3F(p.X, 0.5f, 0.5f), p));
			Assert.Empty(lines[1]);
		}

		[Fact]
		public void GetContourVertices_ByValues_PassesThroughVerticesOnTheLevel()
		{
			// Values 0, 1, 2, 1 at the square's corners: level 1 runs along the diagonal from (1, 0) to (0, 1)
			float[] values = { 0f, 1f, 2f, 1f };

			List<Vector3F>[] lines = ContourBuilder.GetContourVertices(TestGeometry.Square, values, TestGeometry.SquareIndices, new[] { 1f, 1.5f }, new OneAxisBounds(0f, 1.2f, 0f, 0f));

			Assert.Equal(4, lines[0].Count);
			Assert.Equal(2, lines[0].Count(p => (p - new Vector3F(0.5f, 0.5f, 0f)).GetLength() < 1e-6f));
			Assert.Contains(lines[0], p => p == new Vector3F(1f, 0f, 0f));
			Assert.Contains(lines[0], p => p == new Vector3F(0f, 1f, 0f));
			// 1.5 is outside the bounds and left out
			Assert.Empty(lines[1]);
		}

		[Theory]
		[InlineData(1f, 1f, 1f, typeof(TriangleSectionEntireTriangle<Vector3F>))]
		[InlineData(1f, 0f, 1f, typeof(TriangleSectionTriangleSide<Vector3F>))]
		[InlineData(2f, 1f, 3f, typeof(TriangleSectionTriangleVertex<Vector3F>))]
		[InlineData(2f, 3f, 4f, null)]
		public void GetContour_ClassifiesTrianglesTouchingTheLevel(float value0, float value1, float value2, System.Type expected)
		{
			Vector3F[] positions = { TestGeometry.Square[0], TestGeometry.Square[1], TestGeometry.Square[2] };

			List<AbstractTriangleSection> sections = ContourBuilder.GetContour(positions, new[] { value0, value1, value2 }, new[] { 0, 1, 2 }, new[] { 1f })[0];

			if (expected == null)
			{
				Assert.Empty(sections);
				return;
			}
			Assert.IsType(expected, Assert.Single(sections));
			if (sections[0] is TriangleSectionTriangleSide<Vector3F> side)
			{
				Assert.Equal((0, 2), (side.Index1, side.Index2));
				Assert.Equal((positions[0], positions[2]), (side.Point1, side.Point2));
			}
			if (sections[0] is TriangleSectionTriangleVertex<Vector3F> vertex)
			{
				Assert.Equal(1, vertex.Index);
			}
		}
	}
}
