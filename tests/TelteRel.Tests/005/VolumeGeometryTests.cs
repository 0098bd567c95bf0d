using System;
using System.Linq;
using TelteRel.Interface.Data;
using TelteRel.Volumes.Data;
using TelteRel.Volumes.Geometry;
using Xunit;

namespace TelteRel.Tests
{
	public class VolumeGeometryTests
	{
		[Fact]
		public void BoxVolumeGeometry_BuildsAClosedBoxWithTextureCoordinatesAtItsCorners()
		{
			var box = new BoxVolumeGeometry { Origin = new Vector3F(1f, 2f, 3f), Size = new Vector3F(2f, 3f, 4f) };

			VolumeMesh mesh = box.GetMesh();

			Assert.Equal(8, mesh.Positions.Length);
			Assert.Equal(36, mesh.Indices.Length);
			for (int i = 0; i < 8; i++)
			{
				Vector3F t = mesh.TextureCoordinates[i];
				Assert.Equal(new Vector3F(1f + 2f * t.X, 2f + 3f * t.Y, 3f + 4f * t.Z), mesh.Positions[i]);
			}
			Assert.Equal(24f, Math.Abs(VolumeTestGeometry.SignedVolume(mesh.Positions, mesh.Indices)), 4);
		}

		[Fact]
		public void BoxVolumeGeometry_KeepsTheWindingOutwardWhenTheBoxIsMirrored()
		{
			var box = new BoxVolumeGeometry();
			var mirrored = new BoxVolumeGeometry { Size = new Vector3F(-1f, 1f, 1f) };

			float volume = VolumeTestGeometry.SignedVolume(box.GetMesh().Positions, box.GetMesh().Indices);
			float mirroredVolume = VolumeTestGeometry.SignedVolume(mirrored.GetMesh().Positions, mirrored.GetMesh().Indices);

			Assert.Equal(1f, Math.Abs(volume), 5);
			Assert.Equal(volume, mirroredVolume, 5);
		}

		[Fact]
		public void TriVectorVolumeGeometry_SpansTheBoxAlongItsNormalizedDirections()
		{
			var geometry = new TriVectorVolumeGeometry
			{
				DirectionX = new Vector3F(0f, 3f, 0f),
				DirectionY = new Vector3F(-1f, 0f, 0f),
				Size = new Vector3F(2f, 1f, 1f)
			};
			int changes = 0;
			geometry.MeshChanged += (s, e) => changes++;
			geometry.Origin = new Vector3F(1f, 0f, 0f);

			VolumeMesh mesh = geometry.GetMesh();

			Assert.Equal(1, changes);
			Assert.Equal(new Vector3F(1f, 2f, 0f), mesh.Positions[1]);
			Assert.Equal(new Vector3F(0f, 2f, 1f), mesh.Positions[7]);
			Assert.Equal(2f, Math.Abs(VolumeTestGeometry.SignedVolume(mesh.Positions, mesh.Indices)), 4);
		}
	}

	internal static class VolumeTestGeometry
	{
		public static float SignedVolume(Vector3F[] positions, int[] indices)
		{
			float volume = 0f;
			for (int i = 0; i < indices.Length; i += 3)
			{
				volume += positions[indices[i]].Dot(positions[indices[i + 1]].Cross(positions[indices[i + 2]])) / 6f;
			}
			return volume;
		}
	}
}
