/*
 * Records a volume's element counts along width, height and depth together with its
 * Intensity3DFormat; the constructor rejects any count at or below zero, so a constructed
 * description has no empty axis.
 */
using TelteRel.Interface.DataReaders;
using System;

namespace TelteRel.Volumes.DataReaders
{
    public struct IntensityImage3DDescription
    {
        public readonly int Width;

        public readonly int Height;

        public readonly int Depth;

        public readonly Intensity3DFormat Format;

        public IntensityImage3DDescription(int width, int height, int depth, Intensity3DFormat format)
        {
            if (width <= 0)
            {
                throw new ArgumentException(AppConstants.NegativeArgumentValueMessage);
            }

            if (height <= 0)
            {
                throw new ArgumentException(AppConstants.NegativeArgumentValueMessage);
            }

            if (depth <= 0)
            {
                throw new ArgumentException(AppConstants.NegativeArgumentValueMessage);
            }

            Width = width;
            Height = height;
            Depth = depth;
            Format = format;
        }

        public override string ToString()
        {
            // Puts every field on one line, e.g. width 4, height 2, depth 3 and Float give "Width:
            // 4, Height: 2, Depth: 3, Format: Float".
            return $"Width: {Width}, Height: {Height}, Depth: {Depth}, Format: {Format}";
        }
    }
}
