/*
 * Holds an immutable box of coordinates whose bounds are inclusive on all three axes. The
 * constructor rejects a negative start and any end that lies before its start, so a constructed
 * segment spans at least one element per axis.
 */
using System;
using TelteRel.Interface.DataReaders;

namespace TelteRel.Volumes.DataReaders
{
    /// <summary>
    /// Describes a rectangular 3D segment. Coordinates are inclusive.
    /// </summary>
    public struct DataSegment3D
    {
        public readonly int Left;

        public readonly int Top;

        public readonly int Right;

        public readonly int Bottom;

        public readonly int Front;

        public readonly int Back;

        public DataSegment3D(int left, int top, int right, int bottom, int front, int back)
        {
            // Only the starts are checked for sign; each end must be at least its start, so an end
            // cannot be negative either.
            if (left < 0) throw new ArgumentException(AppConstants.NegativeArgumentValueMessage);
            if (top < 0) throw new ArgumentException(AppConstants.NegativeArgumentValueMessage);
            if (front < 0) throw new ArgumentException(AppConstants.NegativeArgumentValueMessage);

            // Equal ends pass the check: left 3 and right 3 cover index 3 alone.
            if (right < left) throw new ArgumentException(AppConstants.LeftAfterRigthMessage);
            if (bottom < top) throw new ArgumentException(AppConstants.TopAfterBottomMessage);
            if (back < front) throw new ArgumentException(AppConstants.FrontAfterBackMessage);

            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
            Front = front;
            Back = back;
        }
    }
}
