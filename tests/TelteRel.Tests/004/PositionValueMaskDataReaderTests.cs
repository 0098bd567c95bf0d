using System;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.ValueData.DataReaders;
using Xunit;

namespace TelteRel.Tests
{
	public class PositionValueMaskDataReaderTests
	{
		[Fact]
		public void DefaultReader_WritesPositionsValuesAndMasks()
		{
			var reader = new DefaultPositionValueMaskDataReader(
				new[] { new Vector3F(1, 2, 3), new Vector3F(4, 5, 6) }, new[] { 0.5f, 7f }, new[] { VertexMask.Default, VertexMask.IsNan });
			var positions = new ValueDataBuffer(12, 2);
			var values = new ValueDataBuffer(4, 2);
			var masks = new ValueDataBuffer(1, 2);

			reader.InitializeResources(positions, values, masks);

			Assert.Equal(2, reader.VertexCount);
			Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6 }, positions.Floats());
			Assert.Equal(new[] { 0.5f, 7f }, values.Floats());
			Assert.Equal(new byte[] { 0, 1 }, masks.Bytes);

			var noMasks = new ValueDataBuffer(1, 1);
			new DefaultPositionValueMaskDataReader(new[] { new Vector3F(1) }, new[] { 1f }).InitializeResources(new ValueDataBuffer(12, 1), new ValueDataBuffer(4, 1), noMasks);
			Assert.False(noMasks.Written);
		}

		[Fact]
		public void DynamicReader_SendsUpdatedRangesToTheWriters()
		{
			var reader = new DynamicPositionValueMaskDataReader(3);
			var positions = new ValueDataBuffer(12, 3);
			var values = new ValueDataBuffer(4, 3);
			var masks = new ValueDataBuffer(1, 3);
			reader.InitializeResources(positions, values, masks);
			Assert.False(masks.Written);
			reader.DataChanged += (sender, writer) => writer.Write(positions, values, masks);

			reader.UpdateValues(new[] { 9f, 8f }, 0, 1, 2);
			reader.UpdatePositions(new Vector3F(1, 2, 3), 2);
			reader.UpdateMasks(new[] { VertexMask.PositiveInfinity }, 0, 0, 1);

			Assert.Equal(new[] { 0f, 9f, 8f }, values.Floats());
			Assert.Equal(new float[] { 0, 0, 0, 0, 0, 0, 1, 2, 3 }, positions.Floats());
			Assert.Equal(new byte[] { 2, 0, 0 }, masks.Bytes);
			Assert.Throws<ArgumentOutOfRangeException>(() => reader.UpdateValues(new[] { 1f }, 0, 3, 1));

			var mirror = new[] { new ValueDataBuffer(12, 3), new ValueDataBuffer(4, 3), new ValueDataBuffer(1, 3) };
			reader.InitializeResources(mirror[0], mirror[1], mirror[2]);
			Assert.Equal(positions.Bytes, mirror[0].Bytes);
			Assert.Equal(values.Bytes, mirror[1].Bytes);
			Assert.Equal(masks.Bytes, mirror[2].Bytes);
		}
	}
}
