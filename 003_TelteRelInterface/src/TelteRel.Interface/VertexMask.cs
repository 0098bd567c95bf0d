/*
 * Per-vertex flags in one byte; IsNan | NegativeInfinity gives 5, and Default is 0.
 */
using System;

namespace TelteRel.Interface
{
	[Flags]
	public enum VertexMask : byte
	{
		Default = 0,
		IsNan = 1 << 0,
		PositiveInfinity = 1 << 1,
		NegativeInfinity = 1 << 2,
	}
}
