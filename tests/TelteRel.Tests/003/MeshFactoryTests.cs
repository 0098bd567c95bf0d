using System;
using TelteRel.Interface.Data;
using TelteRel.Interface.GeometryFactory;
using TelteRel.Interface.PresentationData;
using Xunit;

namespace TelteRel.Tests
{
	public class MeshFactoryTests
	{
		private static Mesh Create(string factory)
		{
			switch (factory)
			{
				case "Arrow": return ArrowMeshFactory.GenerateArrow(16, 0.5f, 0.3f);
				case "Cone": return ConeMeshFactory.GetCone(16);
				case "Cube": return CubeMeshFactory.GenerateCube();
				case "Cylinder": return CylinderMeshFactory.CreateCylinder(16);
				case "Disk": return DiskMeshFactory.CreateDisk(16);
				case "Sphere": return SphereMeshFactory.GetSphere(SphereMeshFactory.ResolutionToIterations(100));
				case "Semisphere": return SemisphereMeshFactory.GetSemisphere(4, true);
				case "Tube": return TubeMeshFactory.GetTube(64);
				case "ColoredTube": return TubeMeshFactory.GetTube(64, 0.3f, new Color4(255, 0, 0), new Color4(0, 0, 255));
				case "Torus": return TorusMeshFactory.GenerateTorus(64, 32, 0.5f, 0.1f);
				case "Tetrahedron": return TetrahedronMeshFactory.CreateTetrahedron();
				case "Pyramid": return PyramidMeshFactory.CreateFourSidePyramid();
				// L-shaped polygon of area 3, given clockwise, extruded by a slanted vector of height 0.5
				default: return PrismMeshFactory.GetPrismGeometry(new[]
				{
					new Vector2F(0f, 0f), new Vector2F(0f, 2f), new Vector2F(1f, 2f), new Vector2F(1f, 1f), new Vector2F(2f, 1f), new Vector2F(2f, 0f)
				}, new Vector3F(0.3f, 0f, 0.5f));
			}
		}

		// expectedVolume 0: only the index and normal checks (the older factories wind their faces either way)
		[Theory]
		[InlineData("Arrow", 0.0)]
		[InlineData("Cone", 0.0)]
		[InlineData("Cube", 0.0)]
		[InlineData("Cylinder", 0.0)]
		[InlineData("Disk", 0.0)]
		[InlineData("Sphere", 4.0 / 3.0 * Math.PI * 0.125)]
		[InlineData("Semisphere", 2.0 / 3.0 * Math.PI * 0.125)]
		[InlineData("Tube", Math.PI * 0.25)]
		[InlineData("ColoredTube", Math.PI * 0.25)]
		[InlineData("Torus", 2.0 * Math.PI * Math.PI * 0.5 * 0.01)]
		[InlineData("Tetrahedron", 0.0641500299)]
		[InlineData("Pyramid", 1.0 / 3.0)]
		[InlineData("Prism", 1.5)]
		public void Factory_GivesConsistentMesh(string factory, double expectedVolume)
		{
			Mesh mesh = Create(factory);
			Vector3F[] positions = mesh.GetClonedPositions();
			Vector3F[] normals = mesh.GetClonedNormals();
			int[] indices = mesh.GetClonedIndices();
			int[] lines = mesh.GetClonedAlternateIndices();

			Assert.True(indices.Length > 0 && indices.Length % 3 == 0);
			Assert.True(lines.Length % 2 == 0);
			Assert.All(indices, i => Assert.InRange(i, 0, positions.Length - 1));
			Assert.All(lines, i => Assert.InRange(i, 0, positions.Length - 1));
			Assert.All(normals, n => Assert.InRange(n.GetLength(), 0.999f, 1.001f));
			if (expectedVolume == 0.0)
			{
				return;
			}

			// Faces wind counterclockwise seen from the side the normals point to, and enclose the expected volume
			double volume = 0.0;
			for (int i = 0; i < indices.Length; i += 3)
			{
				Vector3F a = positions[indices[i]], b = positions[indices[i + 1]], c = positions[indices[i + 2]];
				Vector3F faceNormal = Vector3F.Cross(b - a, c - a);
				Assert.True(Vector3F.Dot(faceNormal, normals[indices[i]] + normals[indices[i + 1]] + normals[indices[i + 2]]) > 0f);
				volume += Vector3F.Dot(a, Vector3F.Cross(b, c)) / 6.0;
				if (mesh is ColoredMesh colored)
				{
					// Red up to the ratio 0.3, blue above it
					float red = (a.Z + b.Z + c.Z) / 3f < 0.3f ? 1f : 0f;
					Assert.All(new[] { indices[i], indices[i + 1], indices[i + 2] }, v => Assert.Equal(red, colored.Colors[v].X));
				}
			}
			Assert.InRange(volume, expectedVolume * 0.98, expectedVolume * 1.001);
		}

		[Fact]
		public void MeshWithoutNormals_IsTransformedAndConcatenated()
		{
			var mesh = new Mesh(new[] { Vector3F.Zero, Vector3F.UnitX, Vector3F.UnitY }, new[] { 0, 1, 2 }, new[] { 0, 1 });

			Mesh moved = mesh.GetTransformed(Matrix4F.Translation(1f, 0f, 0f));
			Assert.Equal(new Vector3F(2f, 0f, 0f), moved.GetClonedPositions()[1]);

			Mesh both = Mesh.Concat(mesh, moved);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, both.GetClonedIndices());
			Assert.Null(both.GetClonedNormals());
		}
	}
}
