using System.Drawing;
using System.Drawing.Imaging;

namespace TelteRel.Core.Legend.Previews.Drawers
{
	public static class BitmapExt
	{
		public static Bitmap AsLightMap(this Bitmap source, Color color)
		{
			Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
			for (int y = 0; y < source.Height; y++)
			{
				for (int x = 0; x < source.Width; x++)
				{
					Color pixel = source.GetPixel(x, y);
					result.SetPixel(x, y, Color.FromArgb(pixel.A, pixel.R * color.R / 255, pixel.G * color.G / 255, pixel.B * color.B / 255));
				}
			}
			return result;
		}

		public static Bitmap AsMask(this Bitmap source, Color color)
		{
			Bitmap result = new Bitmap(source.Width, source.Height, PixelFormat.Format32bppArgb);
			for (int y = 0; y < source.Height; y++)
			{
				for (int x = 0; x < source.Width; x++)
				{
					Color pixel = source.GetPixel(x, y);
					result.SetPixel(x, y, Color.FromArgb(pixel.A * color.A / 255, color.R, color.G, color.B));
				}
			}
			return result;
		}
	}
}
