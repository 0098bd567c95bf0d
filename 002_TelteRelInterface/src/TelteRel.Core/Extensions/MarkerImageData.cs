using System.Drawing;

namespace TelteRel.Core.Extensions
{
	internal static class MarkerImageData
	{
		internal static (byte[] image, int side) rombus => ToImageData(MarkerBitmaps.rombus);

		internal static (byte[] image, int side) circle => ToImageData(MarkerBitmaps.circle);

		internal static (byte[] image, int side) square => ToImageData(MarkerBitmaps.square);

		internal static (byte[] image, int side) triagle => ToImageData(MarkerBitmaps.triagle);

		internal static (byte[] image, int side) cross => ToImageData(MarkerBitmaps.cross);

		private static (byte[] image, int side) ToImageData(Bitmap bitmap)
		{
			int side = bitmap.Width;
			byte[] image = new byte[side * bitmap.Height];
			for (int y = 0; y < bitmap.Height; y++)
			{
				for (int x = 0; x < side; x++)
				{
					image[y * side + x] = bitmap.GetPixel(x, y).A;
				}
			}
			return (image, side);
		}
	}
}
