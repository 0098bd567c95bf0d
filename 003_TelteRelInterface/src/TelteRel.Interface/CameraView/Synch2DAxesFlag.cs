using System;

namespace TelteRel.Interface.CameraView
{
	[Flags]
	public enum Synch2DAxesFlag
	{
		None = 0,
		X = 1,
		Y = 2,
		Z = 4,
		XYZ = X | Y | Z
	}
}
