using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace TelteRel.Core.Legend.Previews.Drawers
{
	internal static class PreviewImages
	{
		private const int Side = 32;

		private static readonly Color Lit = Color.White;

		private static readonly Color Half = Color.FromArgb(190, 190, 190);

		private static readonly Color Dark = Color.FromArgb(130, 130, 130);

		internal static Bitmap line => Draw(graphics =>
		{
			using (Pen pen = new Pen(Lit, 4f) { StartCap = LineCap.Round, EndCap = LineCap.Round })
			{
				graphics.DrawLine(pen, 4f, Side - 6f, Side - 4f, 6f);
			}
		});

		internal static Bitmap cube => Draw(graphics =>
		{
			Fill(graphics, Lit, new PointF(16f, 3f), new PointF(29f, 9f), new PointF(16f, 15f), new PointF(3f, 9f));
			Fill(graphics, Half, new PointF(3f, 9f), new PointF(16f, 15f), new PointF(16f, 29f), new PointF(3f, 23f));
			Fill(graphics, Dark, new PointF(16f, 15f), new PointF(29f, 9f), new PointF(29f, 23f), new PointF(16f, 29f));
		});

		internal static Bitmap cylinder => Draw(graphics =>
		{
			Ellipse(graphics, Half, 6f, 21f, 20f, 8f);
			Fill(graphics, Half, new PointF(6f, 7f), new PointF(26f, 7f), new PointF(26f, 25f), new PointF(6f, 25f));
			Ellipse(graphics, Lit, 6f, 3f, 20f, 8f);
		});

		internal static Bitmap cone => Draw(graphics =>
		{
			Ellipse(graphics, Dark, 5f, 21f, 22f, 8f);
			Fill(graphics, Half, new PointF(16f, 3f), new PointF(27f, 25f), new PointF(5f, 25f));
		});

		internal static Bitmap sphere => Draw(graphics =>
		{
			Ellipse(graphics, Half, 3f, 3f, 26f, 26f);
			Ellipse(graphics, Lit, 8f, 7f, 12f, 12f);
		});

		internal static Bitmap tetrahedron => Draw(graphics =>
		{
			Fill(graphics, Lit, new PointF(14f, 3f), new PointF(3f, 27f), new PointF(20f, 29f));
			Fill(graphics, Dark, new PointF(14f, 3f), new PointF(20f, 29f), new PointF(29f, 20f));
		});

		internal static Bitmap disk => Draw(graphics =>
		{
			Ellipse(graphics, Dark, 3f, 11f, 26f, 13f);
			Ellipse(graphics, Lit, 3f, 8f, 26f, 13f);
		});

		internal static Bitmap arrow => Draw(graphics =>
		{
			Fill(graphics, Half, new PointF(3f, 13f), new PointF(18f, 13f), new PointF(18f, 19f), new PointF(3f, 19f));
			Fill(graphics, Lit, new PointF(17f, 6f), new PointF(29f, 16f), new PointF(17f, 26f));
		});

		internal static Bitmap tube => Draw(graphics =>
		{
			using (Pen pen = new Pen(Half, 5f))
			{
				graphics.DrawEllipse(pen, 5f, 5f, 22f, 22f);
			}
			using (Pen pen = new Pen(Lit, 2f))
			{
				graphics.DrawArc(pen, 5f, 5f, 22f, 22f, 180f, 90f);
			}
		});

		internal static Bitmap prism => Draw(graphics =>
		{
			Fill(graphics, Lit, new PointF(9f, 4f), new PointF(16f, 14f), new PointF(2f, 14f));
			Fill(graphics, Half, new PointF(2f, 14f), new PointF(16f, 14f), new PointF(16f, 29f), new PointF(2f, 29f));
			Fill(graphics, Dark, new PointF(9f, 4f), new PointF(26f, 4f), new PointF(30f, 14f), new PointF(30f, 29f), new PointF(16f, 29f), new PointF(16f, 14f));
		});

		internal static Bitmap points => Draw(graphics =>
		{
			foreach (var point in new[] { new PointF(6f, 22f), new PointF(12f, 10f), new PointF(18f, 19f), new PointF(25f, 7f), new PointF(26f, 25f) })
			{
				Ellipse(graphics, Lit, point.X - 3f, point.Y - 3f, 6f, 6f);
			}
		});

		internal static Bitmap primitive => Draw(graphics =>
		{
			Fill(graphics, Half, new PointF(4f, 12f), new PointF(20f, 12f), new PointF(20f, 28f), new PointF(4f, 28f));
			Ellipse(graphics, Lit, 13f, 3f, 16f, 16f);
		});

		internal static Bitmap surface => Draw(graphics =>
		{
			Fill(graphics, Half, new PointF(2f, 20f), new PointF(12f, 8f), new PointF(30f, 12f), new PointF(20f, 26f));
			using (Pen pen = new Pen(Lit, 1.5f))
			{
				graphics.DrawLine(pen, 7f, 14f, 25f, 19f);
				graphics.DrawLine(pen, 7f, 23f, 21f, 10f);
			}
		});

		internal static Bitmap text => Draw(graphics =>
		{
			using (Font font = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold, GraphicsUnit.Pixel))
			{
				graphics.DrawString("Aa", font, Brushes.Black, 2f, 7f);
			}
		});

		internal static Bitmap rasterdata => Draw(graphics =>
		{
			Color[] colors = { Color.Red, Color.Orange, Color.Yellow, Color.Green, Color.Cyan, Color.Blue, Color.Purple, Color.Magenta };
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					using (Brush brush = new SolidBrush(colors[(row + column) % colors.Length]))
					{
						graphics.FillRectangle(brush, column * 8, row * 8, 8, 8);
					}
				}
			}
		});

		private static void Fill(System.Drawing.Graphics graphics, Color color, params PointF[] polygon)
		{
			using (Brush brush = new SolidBrush(color))
			{
				graphics.FillPolygon(brush, polygon);
			}
		}

		private static void Ellipse(System.Drawing.Graphics graphics, Color color, float x, float y, float width, float height)
		{
			using (Brush brush = new SolidBrush(color))
			{
				graphics.FillEllipse(brush, x, y, width, height);
			}
		}

		private static Bitmap Draw(Action<System.Drawing.Graphics> draw)
		{
			Bitmap bitmap = new Bitmap(Side, Side, PixelFormat.Format32bppArgb);
			using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
			{
				graphics.Clear(Color.Transparent);
				graphics.SmoothingMode = SmoothingMode.AntiAlias;
				draw(graphics);
			}
			return bitmap;
		}
	}
}
