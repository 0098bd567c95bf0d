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
		private static readonly Dictionary<string, Action<SeriesSurrogate>> ResetHandlers = new Dictionary<string, Action<SeriesSurrogate>>
		{
			{ nameof(SeriesData.Color), surrogate => surrogate.colorBinding.Item1 = false },
			{ nameof(SeriesData.MarkerColor), surrogate => surrogate.markerColorBinding.Item1 = false },
		};

		private (bool, VertexBufferBinding) colorBinding;

		private (bool, VertexBufferBinding) markerColorBinding;

		public SeriesSurrogate(SeriesData data, SurrogateCreationArg surrogateCreationArg)
			: base(data, surrogateCreationArg)
		{
			colorBinding = SharpdxExt.CreateVbbColorValid(Device, Data.Color);
			markerColorBinding = SharpdxExt.CreateVbbColorValid(Device, Data.MarkerColor);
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
			return new SurrogateTracker<SeriesSurrogate, SeriesData>(this, ResetHandlers);
		}

		protected override void OnDisposing()
		{
			colorBinding.Item2.Buffer.Dispose();
			markerColorBinding.Item2.Buffer.Dispose();
		}
	}
}
