using System;
using System.Collections.Generic;
using System.Linq;
using TelteRel.Interface.CameraView;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Interface.PresentationData.Collections;
using TelteRel.Interface.PresentationData.Primitives;
using Xunit;

namespace TelteRel.Tests
{
	public class RenderDataTests
	{
		private static void Include(Mesh mesh, Matrix4F transform, ref Vector3F min, ref Vector3F max)
		{
			foreach (var position in mesh.GetClonedPositions())
			{
				var world = position * transform;
				min.PullMinValues(ref world);
				max.PullMaxValues(ref world);
			}
		}

		private static object[] Row(SingleColorPrimitive primitive, Vector3F min, Vector3F max) => new object[] { primitive.GetType().Name, primitive, min, max };

		public static IEnumerable<object[]> Primitives()
		{
			float s2 = (float)Math.Sqrt(2) / 3, s6 = (float)Math.Sqrt(6) / 3;
			var triangle = new[] { new Vector2F(0, 0), new Vector2F(0, 1), new Vector2F(1, 0) };
			yield return Row(new Cube { Size = new Vector3F(2, 4, 6), Position = new Vector3F(1) }, new Vector3F(0, -1, -2), new Vector3F(2, 3, 4));
			yield return Row(new Sphere { Radius = 2, Position = new Vector3F(1, 2, 3) }, new Vector3F(-1, 0, 1), new Vector3F(3, 4, 5));
			yield return Row(new SemiSphere { Radius = 1, Position = new Vector3F(0, 0, 1) }, new Vector3F(-1, -1, 1), new Vector3F(1, 1, 2));
			yield return Row(new Cylinder { Radius = 1, Height = 4, Direction = Vector3F.UnitX }, new Vector3F(-2, -1, -1), new Vector3F(2, 1, 1));
			yield return Row(new Disk { Radius = 2, Height = 0.5f }, new Vector3F(-2, -2, -0.25f), new Vector3F(2, 2, 0.25f));
			yield return Row(new Cone { Radius = 1, Height = 3, Position = new Vector3F(0, 0, 1) }, new Vector3F(-1, -1, 1), new Vector3F(1, 1, 4));
			yield return Row(new Arrow { Radius = 1, Height = 2, Direction = -Vector3F.UnitZ }, new Vector3F(-1, -1, -2), new Vector3F(1, 1, 0));
			yield return Row(new Torus { Radius = 1, RadiusSmall = 0.25f, Position = new Vector3F(0, 0, 2) }, new Vector3F(-1.25f, -1.25f, 1.75f), new Vector3F(1.25f, 1.25f, 2.25f));
			yield return Row(new Pyramid(), new Vector3F(-0.5f, -0.5f, 0), new Vector3F(0.5f, 0.5f, 1));
			yield return Row(new Prism { Side = triangle, BottomToTopVector = new Vector3F(0, 0, 2) }, Vector3F.Zero, new Vector3F(1, 1, 2));
			yield return Row(new Tetrahedron { Scale = new Vector3F(2) }, new Vector3F(-s2, -s6, -1f / 3), new Vector3F(2 * s2, s6, 1));
		}

		[Theory]
		[MemberData(nameof(Primitives))]
		public void Primitive_PlacesItsMeshWithinItsBounds(string name, SingleColorPrimitive primitive, Vector3F min, Vector3F max)
		{
			var low = new Vector3F(float.MaxValue);
			var high = new Vector3F(float.MinValue);
			primitive.GetGeometryTransforms(out var transform);
			Include(primitive.GetMesh(), transform, ref low, ref high);
			for (int i = 0; i < 3; i++)
			{
				Assert.True(Math.Abs(low[i] - min[i]) < 0.01f, $"{name} min[{i}] = {low[i]}, expected {min[i]}");
				Assert.True(Math.Abs(high[i] - max[i]) < 0.01f, $"{name} max[{i}] = {high[i]}, expected {max[i]}");
			}
		}

		[Fact]
		public void Collections_PlaceTheirMeshAtEachTransform()
		{
			var spheres = new SphereCollection(new[] { Matrix4F.Identity, Matrix4F.Translation(3, 0, 0) }, 1f, 20);
			var low = new Vector3F(float.MaxValue);
			var high = new Vector3F(float.MinValue);
			foreach (var transform in spheres.Transforms)
			{
				Include(spheres.GetMesh(), transform, ref low, ref high);
			}
			Assert.True((low - new Vector3F(-1, -1, -1)).GetLength() < 0.01f && (high - new Vector3F(4, 1, 1)).GetLength() < 0.01f);

			var arrows = new MultiColorPrimitiveCollection(new[] { Matrix4F.Identity, Matrix4F.Identity });
			Assert.Equal(2, arrows.Colors.Length);
			Assert.True(arrows.IsOpaque);
			arrows.SetTransformsAndColor(new[] { Matrix4F.Identity }, new[] { new Color4(255, 0, 0, 128) });
			Assert.Single(arrows.Transforms);
			Assert.False(arrows.IsOpaque);
		}

		private static object[] Change<T>(T data, Action<T> change, params string[] names) where T : RenderData
			=> new object[] { typeof(T).Name + ":" + names.Last(), data, (Action<RenderData>)(d => change((T)d)), names };

		public static IEnumerable<object[]> Changes()
		{
			var points = new[] { Vector3F.UnitX };
			var reader = new DefaultPositionMaskDataReader(points);
			var mesh = new Mesh(points, points, new int[0], new int[0]);
			var coloredMesh = new ColoredMesh(points, points, new int[0], new int[0]);
			var image = new ByteArrayBGRA32RasterImageReader(new byte[4], 1, 1);
			var transforms = new[] { Matrix4F.Identity };
			var colors = new[] { new Color4(0, 0, 255) };
			var errors = new[] { new ErrorPoint(Vector3F.Zero, 1, 2) };
			var values = new[] { 1f, 2f };
			yield return Change(new Series(), d => d.Reader = reader, "Reader");
			yield return Change(new Series(), d => d.MarkerStyle = MarkerStyle.Circle, "MarkerStyle");
			yield return Change(new Line(), d => d.Points = points, "Points");
			yield return Change(new SingleColorPoints(), d => d.Reader = reader, "Reader");
			yield return Change(new Label(), d => d.Text = "text", "Text");
			yield return Change(new Marker(new Label()), d => d.PixelSize = 5, "PixelSize");
			yield return Change(new ErrorBars(), d => d.Data = errors, "Data");
			yield return Change(new FixedStepLine2D(), d => d.ArgumentStart = 2, "ArgumentStart");
			yield return Change(new FixedStepLine3D(), d => d.Values = values, "Values");
			yield return Change(new RasterData(), d => d.Reader = image, "Reader");
			yield return Change(new Surface(), d => d.SurfaceMesh = mesh, "SurfaceMesh");
			yield return Change(new MultiColorSurface(), d => d.SurfaceMesh = coloredMesh, "SurfaceMesh");
			yield return Change(new Cube(), d => d.Size = new Vector3F(2), "Size");
			yield return Change(new Sphere(), d => d.Resolution = 10, "Resolution");
			yield return Change(new SphereCollection(transforms), d => d.Radius = 2, "Radius");
			yield return Change(new SingleColorPrimitiveCollection(transforms), d => d.Mesh = mesh, "Mesh");
			yield return Change(new SingleColorPrimitiveCollection(transforms), d => d.Color = colors[0], "Color");
			yield return Change(new MultiColorPrimitiveCollection(), d => d.SetTransformsAndColor(transforms, colors), "Transforms", "Colors");
		}

		[Theory]
		[MemberData(nameof(Changes))]
		public void RenderData_RaisesItsChangesOnce(string name, RenderData data, Action<RenderData> change, string[] expected)
		{
			var raised = new List<string>();
			data.PropertyChanged += (sender, args) => raised.Add(args.PropertyName);
			change(data);
			change(data);
			Assert.True(expected.SequenceEqual(raised.Where(expected.Contains)), $"{name}: raised {string.Join(",", raised)}");
		}

		[Fact]
		public void Prism_SideAndExtrusionChangesRaiseMeshChanged()
		{
			var prism = new Prism();
			int changes = 0;
			prism.MeshChanged += () => changes++;
			prism.Side = new[] { new Vector2F(0, 0), new Vector2F(0, 1), new Vector2F(1, 0) };
			prism.BottomToTopVector = new Vector3F(0, 0, 2);
			Assert.Equal(2, changes);
		}

		[Fact]
		public void Series_RefusesANegativeMarkerSize()
		{
			var series = new Series();
			Assert.Throws<ArgumentOutOfRangeException>(() => series.MarkerSize = -5);
			series.MarkerSize = 3;
			Assert.Equal(3, series.MarkerSize);
		}

		[Fact]
		public void FixedStepLine2D_PlacesItsAxesByProjection()
		{
			var line = new FixedStepLine2D { Projection = Projection2DTypes.YZ, ArgumentStart = 2, ArgumentStep = 0.5f };
			Assert.Equal(new Vector3F(0, 2, 0), line.GetOrigin());
			Assert.Equal(new Vector3F(0, 0.5f, 0), line.GetArgumentAxisUnit());
			Assert.Equal(Vector3F.UnitZ, line.GetValueAxisUnit());
			line.Projection = Projection2DTypes.XY;
			Assert.Equal(new Vector3F(2, 0, 0), line.GetOrigin());
			Assert.Equal(Vector3F.UnitY, line.GetValueAxisUnit());
		}
	}
}
