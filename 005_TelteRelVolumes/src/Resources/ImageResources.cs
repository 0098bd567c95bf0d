using System.Drawing;
using System.Drawing.Drawing2D;

namespace Resources
{
    internal static class ImageResources
    {
        public static Bitmap surface { get; } = DrawSurface();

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
    }
}
