/*
 * Draws a ValuePoints series as a non-indexed Direct3D point list. It uses position, value and
 * mask buffers from a position surrogate tracker and color-map settings from a color map tracker,
 * both handed in by ValuePointsTracker. All three render passes go through DrawCallValuePoints and
 * differ only in the shader adapter and the buffer bound at input slot 1. The pick pass binds
 * PickIndexVbb through the series adapter, while the opaque and translucent passes bind the
 * surrogate's values buffer through SeriesShaderAdapter2. Slot 0 always carries positions and slot
 * 2 the per-vertex mask.
 */
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.RenderingCommon;
using TelteRel.Core.Shaders.CommonShaderAdapters;
using TelteRel.Core.DataManagement;
using TelteRel.Interface.Data;
using TelteRel.Interface.DataReaders;
using TelteRel.Interface.PresentationData;
using TelteRel.Interface.Utilities;
using TelteRel.ValueData.DataReaders;
using TelteRel.ValueData.PresentationData;
using SharpDX.Direct3D;
using SharpDX.Direct3D11;
using System.Runtime.CompilerServices;
using PointShaders;
using PositionSurrogates;

namespace PointRendering
{
	internal class ValuePointsRenderer : BaseDataRenderer<ValuePoints>
	{
		/// <summary>
		/// Shared with the owning ValuePointsTracker, which creates, activates and disposes it; its
		/// Surrogate property is read again on every draw.
		/// </summary>
		private readonly PositionBaseSurrogateReaderTracker<ValuePoints, PositionValueMaskSurrogate, IPositionValueMaskDataWriter, IDataReader<IPositionValueMaskDataWriter>> surrogateTracker;
		private readonly ColorMapContainerSurrogateTracker colorMapTracker;
		private readonly SeriesShaderAdapter2 valuePointsShaderAdapter;
		private readonly SeriesShaderAdapter seriesShaderAdapter;
		private readonly CommonShaderAdapter commonShaderAdapter;
		private readonly ColorMapShaderAdapter colorMapShaderAdapter;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ValuePointsRenderer(ValuePoints points, int dataIndex, PresenterCreationArg arg, ColorMapContainerSurrogateTracker colorMap, PositionBaseSurrogateReaderTracker<ValuePoints, PositionValueMaskSurrogate, IPositionValueMaskDataWriter, IDataReader<IPositionValueMaskDataWriter>> tracker)
			: base(points, dataIndex, arg)
		{
			surrogateTracker = tracker;
			colorMapTracker = colorMap;

			// SeriesShaderAdapter2 is looked up by type, while the other three adapters come from
			// named properties of the same manager.
			valuePointsShaderAdapter = ShaderAdaptersManager.GetShaderAdapter<SeriesShaderAdapter2>();
			seriesShaderAdapter = ShaderAdaptersManager.SeriesShaderAdapter;
			commonShaderAdapter = ShaderAdaptersManager.CommonShaderAdapter;
			colorMapShaderAdapter = ShaderAdaptersManager.ColorMapShaderAdapter;
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RenderPickmap(DrawCallInfo dci)
		{
			DrawCallValuePoints(dci, seriesShaderAdapter, PickIndexVbb);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RenderOpaque(DrawCallInfo dci)
		{
			DrawCallValuePoints(dci, valuePointsShaderAdapter, surrogateTracker.Surrogate.ValuesBinding());
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void RenderTranslucent(DrawCallInfo dci)
		{
			DrawCallValuePoints(dci, valuePointsShaderAdapter, surrogateTracker.Surrogate.ValuesBinding());
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DrawCallValuePoints(DrawCallInfo dci, SeriesShaderAdapterBase shaderAdapter, VertexBufferBinding maskVbb)
		{
			commonShaderAdapter.SetupDefaultDenormalizationInfo();

			var colorMap = colorMapTracker;
			// bounds starts as null and is passed by reference to SetupRenderSettings; this method
			// does not read it afterwards.
			OneAxisBounds? bounds = null;
			colorMap.SetupRenderSettings(ref bounds);

			var surrogate = surrogateTracker.Surrogate;

			InputAssembler.PrimitiveTopology = PrimitiveTopology.PointList;

			surrogate.GetPositionVbb(out var polygonsPositions);
			InputAssembler.SetVertexBuffers(0, polygonsPositions);

			InputAssembler.SetVertexBuffers(1, maskVbb);
			InputAssembler.SetVertexBuffers(2, surrogate.GetVertexMaskBinding());

			// A scaling above 1 draws each point as a circle marker whose size is the scaling
			// rounded by MathExt.RoundToInt; a scaling of exactly 1.0 or less takes the else
			// branch and calls ConfigureForNoPattern with 1.0.
			if (dci.OnTargetObjectScaling > 1.0f)
			{
				shaderAdapter.ConfigureForMarkers(MathExt.RoundToInt(dci.OnTargetObjectScaling), MarkerStyle.Circle);
			}
			else
			{
				shaderAdapter.ConfigureForNoPattern(1.0f);
			}

			// Draws every vertex the reader reports, starting at vertex 0, one point per vertex;
			// no index buffer is bound.
			Context.Draw(RenderData.Reader.VertexCount, 0);
		}
	}
}
