using System;

namespace TelteRel.Interface.PresentationData.Widget
{
	[Flags]
	public enum ScalingKeepingType
	{
		Free = 0,
		XY = 1 | 2,
		XYZ = 1 | 2 | 4
	}
}
