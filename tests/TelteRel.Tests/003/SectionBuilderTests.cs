using System;
using System.Collections.Generic;
using System.Linq;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;
using TelteRel.Interface.Processing;
using TelteRel.Interface.Processing.Sections;
using Xunit;

namespace TelteRel.Tests
{
	public class SectionBuilderTests
	{
		private static Bounds Box(float min, float max)
		{
			var bounds = new Bounds(new Vector3F(min));
			var corner = new Bounds(new Vector3F(max));
			bounds.Merge(ref corner);
			return bounds;
		}

		private static float Length(List<Vector3F> lines)
		{
			float length = 0f;
			for (int i = 0; i < lines.Count; i += 2)
			{
				length += (lines[i + 1] - lines[i]).GetLength();
			}
			return length;
		}

		[Fact]
		public void GetSectionVertices_CutsTheCubeIntoSquareOutlines()
		{
			var cube = CubeMeshFactory.GenerateCube();
			Plane[] planes = { new Plane(Vector3F.Zero, Vector3F.UnitZ), new Plane(new Vector3F(0.25f, 0f, 0f), Vector3F.UnitX), new Plane(new Vector3F(0f, 0f, 2f), Vector3F.UnitZ), new Plane(Vector3F.Zero, new Vector3F(1f, -1f, 0f)) };

			// The third plane lies outside the bounds and is filtered out; the fourth leaves the box's min and max corners on one side and still cuts it
			List<Vector3F>[] lines = SectionBuilder.GetSectionVertices(cube.GetClonedPositions(), cube.GetClonedIndices(), planes, Box(-0.5f, 0.5f));

			Assert.Equal(4, lines.Length);
			// Each of the four side faces gives one segment per triangle; together the 1 x 1 square's perimeter
			Assert.Equal(16, lines[0].Count);
			Assert.Equal(4f, Length(lines[0]), 5);
			Assert.All(lines[0], p => Assert.True(Math.Abs(p.Z) < 1e-6f && Math.Abs(Math.Max(Math.Abs(p.X), Math.Abs(p.Y)) - 0.5f) < 1e-6f));
			Assert.Equal(16, lines[1].Count);
			Assert.Equal(4f, Length(lines[1]), 5);
			Assert.All(lines[1], p => Assert.Equal(0.25f, p.X, 5));
			Assert.Empty(lines[2]);
			Assert.NotEmpty(lines[3]);
		}

		[Fact]
		public void GetSectionVertices_CountsAVertexOnThePlaneOnce()
		{
			// The plane x = z passes through the octahedron's vertices (0, +-1, 0): a rhombus of side sqrt(1.5)
			Vector3F[] octahedron = { Vector3F.UnitX, Vector3F.UnitY, Vector3F.UnitZ, -Vector3F.UnitX, -Vector3F.UnitY, -Vector3F.UnitZ };
			int[] faces = { 0, 1, 2, 1, 3, 2, 3, 4, 2, 4, 0, 2, 1, 0, 5, 3, 1, 5, 4, 3, 5, 0, 4, 5 };
			var lines = SectionBuilder.GetSectionVertices(octahedron, faces, new[] { new Plane(Vector3F.Zero, new Vector3F(1f, 0f, -1f)) });
			Assert.Equal(4f * (float)Math.Sqrt(1.5), Length(lines[0]), 4);

			// A 5 x 5 grid cut along the cell diagonals that its triangles don't share: x = y
			var grid = GridHelper.GetStructuredParametricGridMesh((u, v) => new Vector3F(u, v, 0f), new Vector2F(0f, 0f), new Vector2F(5f, 5f), 5, 5);
			lines = SectionBuilder.GetSectionVertices(grid.GetClonedPositions(), grid.GetClonedIndices(), new[] { new Plane(Vector3F.Zero, new Vector3F(1f, -1f, 0f)) });
			Assert.Equal(4f * (float)Math.Sqrt(2), Length(lines[0]), 4);
		}

		[Fact]
		public void BoundsSectionBuilder_GetSection_TriangulatesTheCutPolygon()
		{
			// The plane through the center with normal (1, 1, 1) cuts the 2 x 2 x 2 box in a regular hexagon of side sqrt(2)
			var normal = new Vector3F(1f, 1f, 1f);
			var (vertexes, indexes) = BoundsSectionBuilder.GetSection(Box(-1f, 1f), new Plane(Vector3F.Zero, normal));

			Assert.Equal(6, vertexes.Length);
			Assert.All(vertexes, v => Assert.Equal(0f, v.Dot(normal), 5));
			Assert.Equal(12, indexes.Length);
			Assert.Equal(3f * (float)Math.Sqrt(3.0), TestGeometry.Area(vertexes, indexes), 4);
			// All four fan triangles face the same way (none folded over)
			for (int t = 0; t < indexes.Length; t += 3)
			{
				Assert.True(TestGeometry.TriangleNormal(vertexes, indexes, t).Dot(normal) < 0f);
			}

			var outside = BoundsSectionBuilder.GetSection(Box(-1f, 1f), new Plane(new Vector3F(0f, 0f, 3f), Vector3F.UnitZ));
			Assert.Empty(outside.vertexes);
			Assert.Null(outside.indexes);
		}
	}
}
