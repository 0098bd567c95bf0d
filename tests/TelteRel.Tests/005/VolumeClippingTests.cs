using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.Widget;
using TelteRel.Volumes.Data;
using TelteRel.Volumes.Geometry;
using TelteRel.Volumes.Processing;
using Xunit;

namespace TelteRel.Tests
{
	public class VolumeClippingTests
	{
		[Fact]
		public void Clip_KeepsThePartBehindThePlaneAndClosesTheCut()
		{
			VolumeMesh box = new BoxVolumeGeometry().GetMesh();

			VolumeMesh clipped = box.Clip(new Plane(new Vector3F(0.25f, 0f, 0f), Vector3F.UnitX));

			Assert.All(clipped.Positions, p => Assert.True(p.X <= 0.25f + 1e-6f));
			// In the unit box the texture coordinates are the positions
			for (int i = 0; i < clipped.Positions.Length; i++)
			{
				Assert.True((clipped.Positions[i] - clipped.TextureCoordinates[i]).GetLength() < 1e-5f);
			}
			// A closed, consistently wound quarter of the box: the cap at x = 0.25 is there
			Assert.Equal(0.25f, Math.Abs(VolumeTestGeometry.SignedVolume(clipped.Positions, clipped.Indices)), 4);
		}

		[Fact]
		public void ClippedVolumeGeometry_ClipsByEachPlaneInTurn()
		{
			var geometry = new ClippedVolumeGeometry { Geometry = new BoxVolumeGeometry { Size = new Vector3F(2f) } };
			int changes = 0;
			geometry.MeshChanged += (s, e) => changes++;
			var top = new TestPlaneSection(new Vector3F(1f, 1f, 1.5f), Vector3F.UnitZ);
			var side = new TestPlaneSection(new Vector3F(0.75f, 1f, 1f), -Vector3F.UnitX);

			geometry.ClippingPlanes.Add(top);
			geometry.ClippingPlanes.Add(side);
			VolumeMesh mesh = geometry.GetMesh();

			Assert.Equal(2, changes);
			// 2 x 2 x 2 box, keep z <= 1.5 and x >= 0.75: 1.25 x 2 x 1.5
			Assert.Equal(3.75f, Math.Abs(VolumeTestGeometry.SignedVolume(mesh.Positions, mesh.Indices)), 3);
			Assert.All(mesh.Positions, p => Assert.True(p.Z <= 1.5f + 1e-5f && p.X >= 0.75f - 1e-5f));
			Assert.NotNull(geometry.GetDataForPlane(top));
			Assert.NotEmpty(geometry.GetDataForPlane(side).Value.Sections);

			// Removing or inserting a plane ahead of another recomputes the planes after it
			geometry.ClippingPlanes.Remove(top);
			Assert.Equal(5f, Math.Abs(VolumeTestGeometry.SignedVolume(geometry.GetMesh().Positions, geometry.GetMesh().Indices)), 3);
			geometry.ClippingPlanes.Insert(0, top);
			Assert.Equal(3.75f, Math.Abs(VolumeTestGeometry.SignedVolume(geometry.GetMesh().Positions, geometry.GetMesh().Indices)), 3);
		}

		private class TestPlaneSection : IReadOnlyPlaneSection
		{
			public TestPlaneSection(Vector3F origin, Vector3F normal)
			{
				Origin = origin;
				Normal = normal;
			}

			public event PropertyChangedEventHandler PropertyChanged;

			public Vector3F Origin { get; }

			public Vector3F Normal { get; }
		}
	}
}
