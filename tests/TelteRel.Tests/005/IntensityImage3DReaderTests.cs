using System;
using System.Runtime.InteropServices;
using TelteRel.Interface.DataReaders;
using TelteRel.Volumes.DataReaders;
using Xunit;

namespace TelteRel.Tests
{
	public class IntensityImage3DReaderTests
	{
		[Fact]
		public void InitializeResource_WritesTheWholeVolumeWithItsPitches()
		{
			var data = new short[2 * 3 * 4];
			for (int i = 0; i < data.Length; i++)
			{
				data[i] = (short)(i * 100);
			}
			var reader = new ShortIntensityImage3DReader(data, 2, 3, new DenormalizationRange(2f, 1f));
			var writer = new CopyingWriter();

			reader.InitializeResource(writer);

			Assert.Equal(4, reader.Description.Depth);
			Assert.Equal(Intensity3DFormat.CompressedShort, reader.Description.Format);
			Assert.Equal(2f, reader.DenormalizationRange.Value.Multiplier);
			Assert.Equal(4, writer.RowPitch);
			Assert.Equal(12, writer.DepthSlice);
			Assert.Equal(data, writer.Data);
		}

		private class CopyingWriter : IResourceWriter3D
		{
			public int RowPitch;
			public int DepthSlice;
			public short[] Data;

			public void UpdateResource(IntPtr data, int rowPitch, int depthSlice)
			{
				RowPitch = rowPitch;
				DepthSlice = depthSlice;
				Data = new short[depthSlice / sizeof(short) * 4];
				Marshal.Copy(data, Data, 0, Data.Length);
			}

			public void UpdateResource(IntPtr data, DataSegment3D segment, int rowPitch, int depthSlice)
			{
				throw new NotSupportedException();
			}
		}
	}
}
