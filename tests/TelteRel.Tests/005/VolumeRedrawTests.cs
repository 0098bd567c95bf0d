using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Interface.Data;
using TelteRel.Volumes.PresentationData;
using Xunit;

namespace TelteRel.Tests
{
	public class VolumeRedrawTests
	{
		private class RedrawCounter : IPresentationTracker
		{
			public int Count;

			public void PresentationChanged() => Count++;
		}

		[Fact]
		public void ReplacingTheTransferFunctionOfARayCastVolumeRequestsARedraw()
		{
			var volume = new VolumeRayCasting();
			var chart = new RedrawCounter();
			// the ray-casting trackers request their redraws through a BaseRedrawTracker on this set
			new BaseRedrawTracker(volume, RayCastingRegistrationHelper.RayCastingRedrawPropNames, chart);

			volume.TransferFunction1D = new TransferFunction1D(new[] { 0f, 1f }, new[] { 1f, 0f });

			Assert.Equal(1, chart.Count);
		}
	}
}
