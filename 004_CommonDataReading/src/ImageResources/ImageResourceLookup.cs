using System.Drawing;
using System.Drawing.Drawing2D;

namespace ImageResources
{
	internal static class ImageResourceLookup
	{
		public static Bitmap rasterdata { get; } = DrawRasterData();

		public static Bitmap surface { get; } = DrawSurface();

		public static Bitmap points { get; } = DrawPoints();

		private static Bitmap DrawRasterData()
		{
			Bitmap bitmap = new Bitmap(24, 24);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				for (int y = 0; y < 4; y++)
				{
					for (int x = 0; x < 4; x++)
					{
						int level = (x + y) * 255 / 6;
						using (SolidBrush brush = new SolidBrush(Color.FromArgb(level, 64, 255 - level)))
						{
							g.FillRectangle(brush, x * 6, y * 6, 6, 6);
						}
					}
				}
			}
			return bitmap;
		}

		private static Bitmap DrawSurface()
		{
			Bitmap bitmap = new Bitmap(24, 24);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				Point[] outline = { new Point(1, 14), new Point(7, 6), new Point(13, 11), new Point(23, 3), new Point(23, 13), new Point(13, 21), new Point(7, 16), new Point(1, 22) };
				g.FillPolygon(Brushes.White, outline);
			}
			return bitmap;
		}

		private static Bitmap DrawPoints()
		{
			Bitmap bitmap = new Bitmap(24, 24);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.SmoothingMode = SmoothingMode.AntiAlias;
				foreach (Point center in new[] { new Point(5, 17), new Point(10, 8), new Point(15, 15), new Point(19, 5) })
				{
					g.FillEllipse(Brushes.White, center.X - 3, center.Y - 3, 7, 7);
				}
			}
			return bitmap;
		}
	}
}
