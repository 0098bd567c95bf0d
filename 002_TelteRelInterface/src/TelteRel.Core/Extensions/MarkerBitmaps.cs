using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace TelteRel.Core.Extensions
{
	internal static class MarkerBitmaps
	{
		internal const int Side = 32;

		private const float Rounding = 6f;

		private static Bitmap _rombus;

		private static Bitmap _circle;

		private static Bitmap _square;

		private static Bitmap _triagle;

		private static Bitmap _cross;

		internal static Bitmap rombus => _rombus ?? (_rombus = DrawPolygon(new[] { new PointF(Side / 2f, 3f), new PointF(Side - 3f, Side / 2f), new PointF(Side / 2f, Side - 3f), new PointF(3f, Side / 2f) }));

		internal static Bitmap square => _square ?? (_square = DrawPolygon(new[] { new PointF(4f, 4f), new PointF(Side - 4f, 4f), new PointF(Side - 4f, Side - 4f), new PointF(4f, Side - 4f) }));

		internal static Bitmap triagle => _triagle ?? (_triagle = DrawPolygon(new[] { new PointF(Side / 2f, 4f), new PointF(Side - 3f, Side - 5f), new PointF(3f, Side - 5f) }));

		internal static Bitmap circle
		{
			get
			{
				if (_circle == null)
				{
					_circle = Draw(graphics => graphics.FillEllipse(Brushes.White, 1f, 1f, Side - 2f, Side - 2f));
				}
				return _circle;
			}
		}

		internal static Bitmap cross
		{
			get
			{
				if (_cross == null)
				{
					_cross = Draw(graphics =>
					{
						using (Pen pen = new Pen(Color.White, Side / 4f) { StartCap = LineCap.Round, EndCap = LineCap.Round })
						{
							graphics.DrawLine(pen, Side / 2f, 5f, Side / 2f, Side - 5f);
							graphics.DrawLine(pen, 5f, Side / 2f, Side - 5f, Side / 2f);
						}
					});
				}
				return _cross;
			}
		}

		private static Bitmap DrawPolygon(PointF[] points)
		{
			return Draw(graphics =>
			{
				using (Pen pen = new Pen(Color.White, Rounding) { LineJoin = LineJoin.Round })
				{
					graphics.FillPolygon(Brushes.White, points);
					graphics.DrawPolygon(pen, points);
				}
			});
		}

		private static Bitmap Draw(System.Action<System.Drawing.Graphics> draw)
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
