using System;
using System.Runtime.InteropServices;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using Xunit;

namespace TelteRel.Tests
{
	public class DataReaderTests
	{
		// GPU-side stand-in: a byte buffer per resource
		private sealed class Buffer1D : IResourceWriter1D
		{
			private readonly int elementSize;
			public byte[] Bytes = new byte[0];

			public Buffer1D(int elementSize)
			{
				this.elementSize = elementSize;
			}

			public void SetCapacity(int capacity) => Array.Resize(ref Bytes, capacity * elementSize);

			public void UpdateResource(IntPtr data) => Marshal.Copy(data, Bytes, 0, Bytes.Length);

			public void UpdateResource(IntPtr data, int destinationByteOffset, int byteLength) => Marshal.Copy(data, Bytes, destinationByteOffset, byteLength);

			public float[] Floats()
			{
				var result = new float[Bytes.Length / 4];
				System.Buffer.BlockCopy(Bytes, 0, result, 0, Bytes.Length);
				return result;
			}
		}

		private sealed class Updater : IPositionMaskDataReaderUpdater
		{
			public readonly Buffer1D Masks = new Buffer1D(1);
			public readonly Buffer1D Positions = new Buffer1D(12);
			public DrawRegion Region;

			public IResourceWriter1D PositionsWriter => Positions;
			public IResourceWriter1D VertexMaskWriter => Masks;
			public void SetDrawRegion(DrawRegion drawRegion) => Region = drawRegion;
		}

		// 2-D texture stand-in of width x height pixels of pixelSize bytes; a segment write copies [Left, Right) x [Top, Bottom) from a full-size source
		private sealed class Texture2D : IResourceWriter2D
		{
			private readonly int height;
			private readonly int pixelSize;
			public readonly byte[] Bytes;

			public Texture2D(int width, int height, int pixelSize)
			{
				this.height = height;
				this.pixelSize = pixelSize;
				Bytes = new byte[width * height * pixelSize];
			}

			public void UpdateResource(IntPtr array, int stride) => Marshal.Copy(array, Bytes, 0, stride * height);

			public void UpdateResource(IntPtr array, DataSegment2D segment, int stride)
			{
				for (int row = segment.Top; row < segment.Bottom; row++)
				{
					int offset = row * stride + segment.Left * pixelSize;
					Marshal.Copy(IntPtr.Add(array, offset), Bytes, offset, (segment.Right - segment.Left) * pixelSize);
				}
			}
		}

		private sealed class GrayImageReader : RasterImage2DReader
		{
			private readonly byte[] pixels;

			public GrayImageReader(byte[] pixels, int width, int height)
				: base(width, height, RasterImage2DFormat.Byte, false)
			{
				this.pixels = pixels;
			}

			public override void InitializeResource(IResourceWriter2D resourceWriter) => resourceWriter.UpdateResource(pixels, Description.Width);

			public void Update(DataSegment2D segment, byte value)
			{
				for (int row = segment.Top; row < segment.Bottom; row++)
				{
					for (int column = segment.Left; column < segment.Right; column++)
					{
						pixels[row * Description.Width + column] = value;
					}
				}
				OnDataChanged(new DelegateWriter2D(writer =>
				{
					var handle = GCHandle.Alloc(pixels, GCHandleType.Pinned);
					writer.UpdateResource(handle.AddrOfPinnedObject(), segment, Description.Width);
					handle.Free();
				}));
			}
		}

		[Fact]
		public void PositionMaskReaders_WriteArraysAndRegions()
		{
			var fixedReader = new DefaultPositionMaskDataReader(
				new[] { new Vector3F(1, 2, 3), new Vector3F(4, 5, 6) }, new[] { VertexMask.Default, VertexMask.IsNan });
			var fixedTarget = new Updater();
			fixedReader.InitializeResources(fixedTarget);
			fixedReader.DataChanged += (sender, writer) => writer.Write(fixedTarget);
			Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6 }, fixedTarget.Positions.Floats());
			Assert.Equal(new byte[] { 0, 1 }, fixedTarget.Masks.Bytes);
			Assert.Equal(2, fixedTarget.Region.Count);
			fixedReader.SetDrawRegion(new DrawRegion(1, 1));
			Assert.Equal(1, fixedTarget.Region.Offset);

			var reader = new DynamicPositionMaskDataReader();
			var target = new Updater();
			// the reader sizes only the positions; the core's PositionSurrogate sizes its masks with them (see below)
			target.Masks.SetCapacity(4);
			object sender = null;
			reader.DataChanged += (s, writer) =>
			{
				sender = s;
				writer.Write(target);
			};
			reader.SetCapacity(4);
			Assert.Same(reader, sender);
			Assert.Equal(48, target.Positions.Bytes.Length);

			var source = new[] { new Vector3F(9), new Vector3F(1, 2, 3), new Vector3F(4, 5, 6) };
			reader.UpdatePositions(source, 1, 2, 2);
			Assert.Equal(new float[] { 0, 0, 0, 0, 0, 0, 1, 2, 3, 4, 5, 6 }, target.Positions.Floats());

			reader.UpdateMask(VertexMask.PositiveInfinity, 3);
			Assert.Equal(new byte[] { 0, 0, 0, 2 }, target.Masks.Bytes);

			reader.Move(2, 2, -2);
			Assert.Equal(new float[] { 1, 2, 3, 4, 5, 6, 1, 2, 3, 4, 5, 6 }, target.Positions.Floats());
			Assert.Equal(new byte[] { 0, 2, 0, 2 }, target.Masks.Bytes);

			reader.UpdatePosition(new Vector3F(7, 8, 9), 0);
			Assert.Equal(new float[] { 7, 8, 9, 4, 5, 6, 1, 2, 3, 4, 5, 6 }, target.Positions.Floats());

			reader.SetDrawRegion(new DrawRegion(1, 3));
			Assert.Equal(3, target.Region.Count);
			Assert.Throws<ArgumentOutOfRangeException>(() => reader.SetDrawRegion(new DrawRegion(2, 3)));

			var mirror = new Updater();
			mirror.Masks.SetCapacity(4);
			reader.InitializeResources(mirror);
			Assert.Equal(target.Positions.Floats(), mirror.Positions.Floats());
			Assert.Equal(target.Masks.Bytes, mirror.Masks.Bytes);
		}

		[Fact]
		public void CoreWriters_AsPositionSurrogateJoinsThem_SizeTheMasksWithThePositions()
		{
			// a dynamic reader sizes only the positions, then writes masks at the same indices; without a device only the sizing runs here
			var masks = new VertexMasksBufferWriter(null, null, 0);
			var positions = new PositionsBufferWriter(null, null, 0) { LinkedWriter = masks };

			positions.SetCapacity(4);

			Assert.Equal((0, 4), masks.ResetChanges());
		}

		[Fact]
		public void ImageReaders_DescribeAndWriteTheirPixels()
		{
			var bgra = new byte[2 * 3 * 4];
			for (int i = 0; i < bgra.Length; i++) bgra[i] = (byte)i;
			var colorReader = new ByteArrayBGRA32RasterImageReader(bgra, 2, 3);
			Assert.Equal(Image2DPixelFormat.Bgra32, colorReader.Description.Format);
			Assert.True(colorReader.IsTransparent);
			var colorTexture = new Texture2D(2, 3, 4);
			colorReader.InitializeResource(colorTexture);
			Assert.Equal(bgra, colorTexture.Bytes);

			var grayReader = new GrayImageReader(new byte[4 * 3], 4, 3);
			Assert.Equal(Image2DPixelFormat.Byte, grayReader.Description.Format);
			Assert.False(grayReader.IsTransparent);
			var grayTexture = new Texture2D(4, 3, 1);
			grayReader.InitializeResource(grayTexture);
			grayReader.DataChanged += (sender, writer) => writer.Write(grayTexture);
			grayReader.Update(new DataSegment2D(1, 1, 3, 3), 7);
			Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 7, 7, 0, 0, 7, 7, 0 }, grayTexture.Bytes);
		}
	}
}
