using System;
using System.Runtime.InteropServices;

namespace TelteRel.Interface.Data
{
    [StructLayout(LayoutKind.Sequential)]
    public struct Color4 : IEquatable<Color4>
    {
        public byte Red;

        public byte Green;

        public byte Blue;

        public byte Alpha;

        public Color4(byte red, byte green, byte blue)
            : this(red, green, blue, 255)
        {
        }

        public Color4(byte red, byte green, byte blue, byte alpha)
        {
            Red = red;
            Green = green;
            Blue = blue;
            Alpha = alpha;
        }

        public Color4(Color4 color, byte alpha)
            : this(color.Red, color.Green, color.Blue, alpha)
        {
        }

        public bool IsOpaque => Alpha == 255;

        public float GetOpacity()
        {
            return Alpha / 255f;
        }

        public Color4 GetTrimmedAlpha()
        {
            return new Color4(this, 255);
        }

        public static Color4 Lerp(Color4 from, Color4 to, float amount)
        {
            return new Color4(
                LerpByte(from.Red, to.Red, amount),
                LerpByte(from.Green, to.Green, amount),
                LerpByte(from.Blue, to.Blue, amount),
                LerpByte(from.Alpha, to.Alpha, amount));
        }

        private static byte LerpByte(byte from, byte to, float amount)
        {
            return (byte)Math.Max(0, Math.Min(255, (int)Math.Round(from + (to - from) * amount)));
        }

        public bool Equals(Color4 color)
        {
            return Red == color.Red && Green == color.Green && Blue == color.Blue && Alpha == color.Alpha;
        }

        public override bool Equals(object obj)
        {
            return obj is Color4 color && Equals(color);
        }

        public override int GetHashCode()
        {
            return (Alpha << 24) | (Red << 16) | (Green << 8) | Blue;
        }

        public override string ToString()
        {
            return string.Format("R:{0} G:{1} B:{2} A:{3}", Red, Green, Blue, Alpha);
        }

        public static bool operator ==(Color4 c1, Color4 c2)
        {
            return c1.Equals(c2);
        }

        public static bool operator !=(Color4 c1, Color4 c2)
        {
            return !c1.Equals(c2);
        }
    }
}
