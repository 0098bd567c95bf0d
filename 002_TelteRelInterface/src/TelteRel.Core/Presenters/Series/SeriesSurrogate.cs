using System;
using System.Collections.Generic;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.CommonInfrastructure;
using TelteRel.Core.DirectX.Utils;
using SharpDX.Direct3D11;
using SeriesData = TelteRel.Interface.PresentationData.Series;

namespace TelteRel.Core.Presenters.Series
{
	public class SeriesSurrogate : BaseDataSurrogate<SeriesData>
	{
		private (bool, VertexBufferBinding) colorBinding;

		private (bool, VertexBufferBinding) markerColorBinding;

		public SeriesSurrogate(SeriesData data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
			colorBinding = SharpdxExt.CreateVbbColorValid(Device, Data.Color);
			markerColorBinding = SharpdxExt.CreateVbbColorValid(Device, Data.MarkerColor);
		}

		public void ResetColor()
		{
			colorBinding.Item1 = false;
		}

		public void ResetMarkerColor()
		{
			markerColorBinding.Item1 = false;
		}

		public VertexBufferBinding GetColorBinding()
		{
			if (!colorBinding.Item1)
			{
				SharpdxExt.UpdateVbbColor(Context, ref colorBinding, Data.Color);
			}

			return colorBinding.Item2;
		}

		public VertexBufferBinding GetMarkerColorBinding()
		{
			if (!markerColorBinding.Item1)
			{
				SharpdxExt.UpdateVbbColor(Context, ref markerColorBinding, Data.MarkerColor);
			}

			return markerColorBinding.Item2;
		}

		protected override IDisposable CreateTracker(SeriesData renderData)
		{
			return new SurrogateTracker<SeriesSurrogate, SeriesData>(this, Presets.SeriesStyling.SeriesPresenterRegistration.ResetHandlers);
		}

		protected override void OnDisposing()
		{
			colorBinding.Item2.Buffer.Dispose();
			markerColorBinding.Item2.Buffer.Dispose();
		}
	}
}
