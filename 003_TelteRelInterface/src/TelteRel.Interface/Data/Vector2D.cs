using System.Runtime.InteropServices;

namespace TelteRel.Interface.Data
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Vector2D
    {
        public double X;

        public double Y;

        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
