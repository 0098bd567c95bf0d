using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.PresentationData;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using SeriesData = TelteRel.Interface.PresentationData.Series;

namespace TelteRel.Core.Presenters.Series
{
	internal class SeriesRenderer : BaseDataRenderer<SeriesData>
	{
		private readonly SeriesSurrogate surrogate;

		private readonly PositionBaseSurrogateReaderTracker<SeriesData, PositionSurrogate, IPositionMaskDataWriter, IDataReader<IPositionMaskDataWriter>> positionTracker;

		private readonly SeriesShaderAdapter shaderAdapter;

		public SeriesRenderer(SeriesData series, int dataIndex, PresenterCreationArg creationArg, SeriesSurrogate surrogate,
			PositionBaseSurrogateReaderTracker<SeriesData, PositionSurrogate, IPositionMaskDataWriter, IDataReader<IPositionMaskDataWriter>> positionTracker)
			: base(series, dataIndex, creationArg)
		{
			this.surrogate = surrogate;
			this.positionTracker = positionTracker;
			shaderAdapter = ShaderAdaptersManager.SeriesShaderAdapter;
		}

		public override void RenderPickmap(DrawCallInfo drawCallInfo)
		{
			DrawSeries(drawCallInfo, PickIndexVbb, PickIndexVbb);
		}

		public override void RenderOpaque(DrawCallInfo drawCallInfo)
		{
			DrawSeries(drawCallInfo, surrogate.GetColorBinding(), surrogate.GetMarkerColorBinding());
		}

		public override void RenderTranslucent(DrawCallInfo drawCallInfo)
		{
			DrawSeries(drawCallInfo, surrogate.GetColorBinding(), surrogate.GetMarkerColorBinding());
		}

		private void DrawSeries(DrawCallInfo drawCallInfo, VertexBufferBinding lineColor, VertexBufferBinding markerColor)
		{
			var positionSurrogate = positionTracker.Surrogate;
			if (positionSurrogate == null || !positionSurrogate.GetPositionVbb(out VertexBufferBinding positionBinding))
			{
				return;
			}

			var region = positionSurrogate.DrawRegion;
			if (region.Count == 0)
			{
				return;
			}

			InputAssembler.PrimitiveTopology = PrimitiveTopology.LineStrip;
			InputAssembler.SetVertexBuffers(0, positionBinding);
			InputAssembler.SetVertexBuffers(2, positionSurrogate.GetVertexMaskBinding());

			if (RenderData.Thickness > float.Epsilon)
			{
				float thickness = RenderData.Thickness * drawCallInfo.OnTargetObjectScaling;
				if (RenderData.PatternStyle == PatternStyle.Solid)
				{
					shaderAdapter.ConfigureForNoPattern(thickness);
				}
				else
				{
					shaderAdapter.ConfigureForPattern(thickness, RenderData.PatternStyle, new Vector2F(1f, 1f));
				}

				InputAssembler.SetVertexBuffers(1, lineColor);
				Context.Draw(region.Count, region.Offset);
			}

			if (RenderData.MarkerStyle != MarkerStyle.None)
			{
				shaderAdapter.ConfigureForMarkers((int)(RenderData.MarkerSize * drawCallInfo.OnTargetObjectScaling), RenderData.MarkerStyle);
				InputAssembler.SetVertexBuffers(1, markerColor);
				Context.Draw(region.Count, region.Offset);
			}
		}
	}
}
