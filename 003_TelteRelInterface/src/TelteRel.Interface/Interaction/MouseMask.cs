/*
 * Mouse button flags in one byte; Left | Middle gives 5.
 */
using System;

namespace TelteRel.Interface.Interaction
{
	[Flags]
	public enum MouseMask : byte
	{
		None = 0,
		Left = 1 << 0,
		Right = 1 << 1,
		Middle = 1 << 2
	}
}
