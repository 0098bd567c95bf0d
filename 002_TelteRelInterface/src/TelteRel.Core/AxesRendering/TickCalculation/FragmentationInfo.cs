/*
 * Carries one step choice built by CountTicksCalculator: the major step length, the minor step
 * length, and how many minor segments split each major step.
 */
using System.Runtime.CompilerServices;

namespace TelteRel.Core.AxesRendering.TickCalculation
{
	public struct FragmentationInfo
	{
		public readonly double MajorStepLength;

		public readonly double MinorStepLength;

		public readonly int MinorSegmentsCountOnMajor;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FragmentationInfo(double majorStepLength, double minorStepLength, int minorSegmentsCountOnMajor)
		{
			MajorStepLength = majorStepLength;
			MinorStepLength = minorStepLength;
			MinorSegmentsCountOnMajor = minorSegmentsCountOnMajor;
		}
	}
}
