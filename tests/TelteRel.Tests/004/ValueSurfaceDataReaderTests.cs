using System.Linq;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.ValueData.DataReaders;
using Xunit;

namespace TelteRel.Tests
{
	public class ValueSurfaceDataReaderTests
	{
		// 3 x 2 grid in the plane z = 0, x = column, y = row; values = x
		private static readonly Vector3F[] Grid =
		{
			new Vector3F(0, 0, 0), new Vector3F(1, 0, 0), new Vector3F(2, 0, 0),
			new Vector3F(0, 1, 0), new Vector3F(1, 1, 0), new Vector3F(2, 1, 0),
		};

		private static readonly float[] GridValues = { 0, 1, 2, 0, 1, 2 };

		[Fact]
		public void StructuredReader_BuildsGridTrianglesNormalsAndContours()
		{
			var reader = new StructuredValueSurfaceDataReader(Grid, (float[])GridValues.Clone(), 3, 2, null);
			var buffers = new ValueSurfaceBuffers(reader.VertexCount, reader.IndexCount, reader.WireframeIndexCount);
			buffers.Fill(reader);

			Assert.Equal((6, 12, 14), (reader.VertexCount, reader.IndexCount, reader.WireframeIndexCount));
			Assert.Equal(new[] { 0, 3, 1, 1, 3, 4, 1, 4, 2, 2, 4, 5 }, buffers.Indices.Ints());
			// smooth normals are area-weighted sums along the grid's normal, all on one side
			Assert.All(buffers.Normals.Vectors(), n => Assert.True(n.X == 0 && n.Y == 0 && n.Z * buffers.Normals.Vectors()[0].Z > 0, n.ToString()));
			Assert.Equal(GridValues, buffers.Values.Floats());
			// the level x = 1.5 crosses the two triangles of the right-hand cell
			Assert.Equal(2, reader.GetSections(new[] { 1.5f })[0].Count);

			bool contoursChanged = false;
			reader.ContoursChanged += (sender, bounds) => contoursChanged = true;
			reader.DataChanged += (sender, writer) => buffers.Apply(writer);
			reader.UpdateValues(new[] { 5f }, 0, 1, 4);
			Assert.Equal(5f, buffers.Values.Floats()[4]);
			Assert.True(contoursChanged);
		}

		[Fact]
		public void UniformReader_PlacesNodesFromOriginStepsAndValues()
		{
			var reader = new UniformValueSurfaceDataReader(new float[] { 0, 1, 2, 3 }, new Vector2Int(2, 2), null);
			var buffers = new ValueSurfaceBuffers(4, reader.IndexCount, reader.WireframeIndexCount);
			reader.DataChanged += (sender, writer) => buffers.Apply(writer);

			reader.Step = new Vector2F(1, 2);

			Assert.Equal(new[] { new Vector3F(0, 0, 0), new Vector3F(1, 0, 1), new Vector3F(0, 2, 2), new Vector3F(1, 2, 3) }, buffers.Positions.Vectors());

			reader.Origin = new Vector3F(10, 0, 0);
			reader.UpdateValues(new[] { 5f }, 0, 1, 0);
			Assert.Equal(new Vector3F(10, 0, 5), buffers.Positions.Vectors()[0]);
			Assert.Equal(5f, buffers.Values.Floats()[0]);
			Assert.Equal(new Vector3F(11, 2, 3), buffers.Positions.Vectors()[3]);
			// the normals after the update are those of a reader built on the updated values
			var fresh = new ValueSurfaceBuffers(4, reader.IndexCount, reader.WireframeIndexCount);
			fresh.Fill(new UniformValueSurfaceDataReader(new float[] { 5, 1, 2, 3 }, new Vector2Int(2, 2), null) { Step = new Vector2F(1, 2), Origin = new Vector3F(10, 0, 0) });
			Assert.Equal(fresh.Normals.Vectors()[0], buffers.Normals.Vectors()[0]);
		}

		[Fact]
		public void IrregularReader_TriangulatesScatteredPoints()
		{
			var points = new[] { new Vector3F(0, 0, 0), new Vector3F(1, 0, 0), new Vector3F(1, 1, 0), new Vector3F(0, 1, 0) };
			var reader = new IrregularValueSurfaceDataReader(points, new float[] { 0, 1, 2, 1 }, 2, null);
			var buffers = new ValueSurfaceBuffers(4, reader.IndexCount, reader.WireframeIndexCount);
			buffers.Fill(reader);

			Assert.Equal(6, reader.IndexCount);
			Assert.Equal(new[] { 0, 1, 2, 3 }, buffers.Indices.Ints().Distinct().OrderBy(i => i));
			float side = buffers.Normals.Vectors()[0].Z;
			Assert.All(buffers.Normals.Vectors(), n => Assert.True(n.X == 0 && n.Y == 0 && n.Z * side > 0, n.ToString()));
			Assert.NotEmpty(reader.GetSections(new[] { 1.5f })[0]);
		}

		[Fact]
		public void DefaultReader_WritesItsArraysAndClipsContoursToItsValueRange()
		{
			int[] indices = { 0, 1, 2, 0, 2, 3 };
			var positions = new[] { new Vector3F(0, 0, 0), new Vector3F(1, 0, 0), new Vector3F(1, 1, 0), new Vector3F(0, 1, 0) };
			var normals = Enumerable.Repeat(Vector3F.UnitZ, 4).ToArray();
			float[] values = { 0, 1, 2, 1 };
			int[] wireframe = { 0, 1, 1, 2, 2, 3, 3, 0 };
			var reader = new DefaultValueSurfaceDataReader(positions, normals, values, indices, wireframe, null, new OneAxisBounds(0f, 1.2f, 0f, 0f));
			var buffers = new ValueSurfaceBuffers(4, 6, reader.WireframeIndexCount);
			buffers.Fill(reader);

			Assert.Equal(indices, buffers.Indices.Ints());
			Assert.Equal(values, buffers.Values.Floats());
			Assert.Equal(wireframe, buffers.Wireframe.Ints());
			Assert.NotEmpty(reader.GetSections(new[] { 1f })[0]);
			// 1.5 lies outside the value range 0..1.2
			Assert.Empty(reader.GetSections(new[] { 1.5f })[0]);
		}
	}
}
