/*
 * Describes a run of points to draw as a start offset and a count; the constructor throws when
 * either value is negative.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TelteRel.Interface.DataReaders
{
    public struct DrawRegion
    {
        public readonly int Offset;
        public readonly int Count;

	    public DrawRegion(int offset, int count)
	    {
            if(offset < 0) throw new Exception(nameof(offset));
            if(count < 0) throw new Exception(nameof(count));
			Offset = offset;
			Count = count;
	    }
    }
}
