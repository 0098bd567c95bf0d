/*
 * Holds the fixed size and pixel format of a 2D image. The constructor rejects a zero or negative
 * width or height and leaves the format unchecked, and ToString prints all three values.
 */
using System;

namespace TelteRel.Interface.DataReaders
{
    public struct Image2DDescription
    {
        public readonly int Width;
        public readonly int Height;
        public readonly Image2DPixelFormat Format;

        public Image2DDescription(int width, int height, Image2DPixelFormat format)
        {
            if(width <= 0) throw new ArgumentException(nameof(width));
            if(height <= 0) throw new ArgumentException(nameof(height));
            Width = width;
            Height = height;
            Format = format;
        }

        public override string ToString()
            => $"Width: {Width}, Height: {Height}, format: {Format}";
    }
}
