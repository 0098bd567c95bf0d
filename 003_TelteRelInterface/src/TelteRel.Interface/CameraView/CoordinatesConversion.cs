using System;

namespace TelteRel.Interface.CameraView
{
	public static class CoordinatesConversion
	{
		private const double ScreenHeight = 0.3;
		private const double ViewDistance = 0.6;

		public static double CalculateVerticalAngleOfView()
		{
			return 2 * Math.Atan(ScreenHeight / 2 / ViewDistance);
		}
	}
}
