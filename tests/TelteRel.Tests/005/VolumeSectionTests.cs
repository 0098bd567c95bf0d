using System.Linq;
using TelteRel.Interface.Data;
using TelteRel.Volumes.Data;
using TelteRel.Volumes.Geometry;
using TelteRel.Volumes.Processing;
using Xunit;

namespace TelteRel.Tests
{
	public class VolumeSectionTests
	{
		[Fact]
		public void GetSections_CutsTheSidesOfTheBoxAndInterpolatesTextureCoordinates()
		{
			var box = new BoxVolumeGeometry { Origin = new Vector3F(0f, 0f, 2f), Size = new Vector3F(4f, 2f, 2f) };
			var planes = new[] { new Plane(new Vector3F(0f, 0f, 2.5f), Vector3F.UnitZ), new Plane(new Vector3F(0f, 0f, 10f), Vector3F.UnitZ) };

			var sections = box.GetSections(planes);
			var lines = VolumeSectionBuilder.GetSectionVertices(sections);

			// The 8 side triangles are cut, the plane beyond the box cuts nothing
			Assert.Equal(8, sections[0].Count);
			Assert.Empty(sections[1]);
			Assert.Equal(16, lines[0].Count);
			Assert.All(lines[0], v =>
			{
				Assert.Equal(2.5f, v.Position.Z, 5);
				Assert.Equal(0.25f, v.TextureCoordinates.Z, 5);
				Assert.Equal(v.Position.X / 4f, v.TextureCoordinates.X, 5);
				Assert.Equal(v.Position.Y / 2f, v.TextureCoordinates.Y, 5);
			});
			// Same cut through a custom mesh with the same triangles
			var custom = new CustomVolumeGeometry(new VolumeMesh(box.GetMesh().Positions, box.GetMesh().TextureCoordinates, box.GetMesh().Indices));
			Assert.Equal(8, custom.GetSections(planes.Take(1)).Single().Count);
		}
	}
}
