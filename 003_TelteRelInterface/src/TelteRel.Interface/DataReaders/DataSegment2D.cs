/*
 * DataSegment2D is an immutable rectangle given by edges, whose constructor enforces non-negative
 * left and top edges and edges that do not cross.
 */
using System;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface.DataReaders
{
    public struct DataSegment2D
    {
        public readonly int Left;

        public readonly int Top;

        public readonly int Right;

        public readonly int Bottom;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DataSegment2D(int left, int top, int right, int bottom)
        {
            if (left < 0)
                throw new ArgumentException("Left must not be negative.");
            if (top < 0)
                throw new ArgumentException("Top must not be negative.");
            // An equal pair of edges is accepted, so empty spans are valid. default(DataSegment2D)
            // skips these checks but, being all zeros, still satisfies them.
            if (right < left)
                throw new ArgumentException("Right must not be lower than left.");
            if (bottom < top)
                throw new ArgumentException("Bottom must not be lower than top.");

            this.Left = left;
            this.Top = top;
            this.Right = right;
            this.Bottom = bottom;
        }
    }
}
