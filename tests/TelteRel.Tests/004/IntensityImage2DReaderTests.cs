using System;
using System.Runtime.InteropServices;
using TelteRel.Interface.DataReaders;
using TelteRel.ValueData.DataReaders;
using Xunit;

namespace TelteRel.Tests
{
	public class IntensityImage2DReaderTests
	{
		// 2-D texture stand-in: keeps the row stride and the stride * height bytes written
		private sealed class Texture : IResourceWriter2D
		{
			private readonly int height;
			public int Stride;
			public byte[] Bytes;

			public Texture(int height)
			{
				this.height = height;
			}

			public void UpdateResource(IntPtr array, int stride)
			{
				Stride = stride;
				Bytes = new byte[stride * height];
				Marshal.Copy(array, Bytes, 0, Bytes.Length);
			}

			public void UpdateResource(IntPtr array, DataSegment2D dataSegment, int stride) => throw new NotSupportedException();
		}

		[Fact]
		public void IntensityReaders_DescribeAndWriteTheirPixels()
		{
			var floats = new Float2IntensityImage2DReader(new float[,] { { 1, 2, 3 }, { 4, 5, 6 } });
			Assert.Equal((3, 2, Image2DPixelFormat.Float), (floats.Description.Width, floats.Description.Height, floats.Description.Format));
			var floatTexture = new Texture(2);
			floats.InitializeResource(floatTexture);
			Assert.Equal(12, floatTexture.Stride);
			var pixels = new float[6];
			Buffer.BlockCopy(floatTexture.Bytes, 0, pixels, 0, 24);
			Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6 }, pixels);

			var bytes = new ByteIntensityImage2DReader(new byte[] { 1, 2, 3, 4, 5, 6 }, 3, new DenormalizationRange(2f, -1f));
			Assert.Equal((3, 2, Image2DPixelFormat.Byte), (bytes.Description.Width, bytes.Description.Height, bytes.Description.Format));
			Assert.Equal(2f, bytes.DenormalizationRange.Value.Multiplier);
			var byteTexture = new Texture(2);
			bytes.InitializeResource(byteTexture);
			Assert.Equal(3, byteTexture.Stride);
			Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, byteTexture.Bytes);

			var shorts = new Short2IntensityImage2DReader(new short[,] { { 1 }, { 2 } });
			Assert.Equal((1, 2, Image2DPixelFormat.Short), (shorts.Description.Width, shorts.Description.Height, shorts.Description.Format));
			Assert.Null(shorts.DenormalizationRange);
		}
	}
}
