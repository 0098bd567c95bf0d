/*
 * Modifier key flags in one byte; Ctrl | Shift gives 3.
 */
using System;

namespace TelteRel.Interface.Interaction
{
	[Flags]
	public enum KeyboardMask : byte
	{
		None = 0,
		Ctrl = 1 << 0,
		Shift = 1 << 1,
		Alt = 1 << 2
	}
}
