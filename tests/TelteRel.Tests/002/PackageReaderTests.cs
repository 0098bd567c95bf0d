using System;
using System.IO;
using System.Text;
using PackageTool;
using Xunit;

namespace TelteRel.Tests
{
	public class PackageReaderTests
	{
		private static byte[] BuildPackage(params (string Path, byte[] Data)[] entries)
		{
			var header = new MemoryStream();
			var headerWriter = new BinaryWriter(header, Encoding.Default);
			headerWriter.Write(entries.Length);
			int offset = 0;
			foreach (var entry in entries)
			{
				headerWriter.Write(offset);
				headerWriter.Write(entry.Data.Length);
				headerWriter.Write(entry.Path);
				offset += entry.Data.Length;
			}
			headerWriter.Flush();

			var package = new MemoryStream();
			var writer = new BinaryWriter(package);
			writer.Write((byte)0xAB);
			writer.Write(header.Length);
			writer.Write(header.ToArray());
			foreach (var entry in entries)
			{
				writer.Write(entry.Data);
			}
			writer.Flush();
			return package.ToArray();
		}

		[Fact]
		public void ReaderFindsEachEntryByItsPath()
		{
			var bytes = BuildPackage(("Shaders/LabelPickingVs", new byte[] { 1, 2, 3 }), ("Shaders/LabelPickingPs", new byte[] { 4, 5 }), ("Empty", new byte[0]));
			var stream = new MemoryStream(bytes) { Position = 1 };

			var reader = new PackageReader(stream);

			Assert.Equal(3, reader.NodeCount);
			Assert.Equal(new byte[] { 4, 5 }, reader.GetNodeData("Shaders/LabelPickingPs"));
			Assert.Equal(new byte[] { 1, 2, 3 }, reader.GetNodeData("Shaders/LabelPickingVs"));
			Assert.Empty(reader.GetNodeData("Empty"));
			Assert.Throws<ArgumentException>(() => reader.GetNodeData("Missing"));
			Assert.Throws<InvalidDataException>(() => new PackageReader(new MemoryStream(bytes, 0, 20) { Position = 1 }));
		}
	}
}
