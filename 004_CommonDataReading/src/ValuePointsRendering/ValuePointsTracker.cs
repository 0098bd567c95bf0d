/*
 * Sets up drawing state for a ValuePoints object. It creates a redraw tracker keyed on the raster
 * redraw property names, a position surrogate tracker over the points' reader, and a color map
 * tracker. The two surrogate trackers are activated, and the bounds tracker is taken from the
 * position surrogate tracker. A ValuePointsRenderer is built last, from both surrogate trackers.
 * As with RasterDataTracker, type initialization throws LicenseException when the ValueData
 * license check fails.
 */
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.BaseTypes.BaseDataTypes;
using TelteRel.Core.DataManagement;
using TelteRel.Interface.DataReaders;
using TelteRel.ValueData.DataReaders;
using TelteRel.ValueData.PresentationData;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PointRendering;
using PositionSurrogates;
using RasterRedrawRegistration;
using ResourceStrings;

namespace ValuePointsRendering
{
	internal class ValuePointsTracker : BaseRenderDataTracker<ValuePoints>
	{
		private readonly PositionBaseSurrogateReaderTracker<ValuePoints, PositionValueMaskSurrogate, IPositionValueMaskDataWriter, IDataReader<IPositionValueMaskDataWriter>> surrogateTracker;
		private readonly ColorMapContainerSurrogateTracker colorMapTracker;
		private readonly BaseRedrawTracker redrawTracker;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ValuePointsTracker()
		{
			if (!LicenseStorage.Check(Types.ValueData))
				throw new LicenseException(typeof(ValuePointsTracker), StringLookup.GetString(964));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ValuePointsTracker(ValuePoints points, PresenterCreationArg arg, ParentInfo parentInfo)
			: base(points, arg)
		{
			// Created first; unlike the surrogate trackers it is not passed to the renderer.
			redrawTracker = new BaseRedrawTracker(points, RasterRedrawRegistrar.RasterRedrawPropertyNames, arg.PresentationTracker);

			surrogateTracker = new PositionBaseSurrogateReaderTracker<ValuePoints, PositionValueMaskSurrogate, IPositionValueMaskDataWriter, IDataReader<IPositionValueMaskDataWriter>>(
				points, arg, p => p.Reader, parentInfo);
			surrogateTracker.Activate();

			colorMapTracker = new ColorMapContainerSurrogateTracker(points, arg);
			colorMapTracker.Activate();

			// The object's bounds are the ones tracked over its position data.
			BoundsTracker = surrogateTracker.BoundsTracker;
			DataRenderer = new ValuePointsRenderer(points, DataIndex, arg, colorMapTracker, surrogateTracker);
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Dispose()
		{
			// After the base, the redraw tracker is released, then the color map tracker, then the
			// surrogate tracker; the last two go in reverse order of their activation.
			base.Dispose();

			redrawTracker.Dispose();
			colorMapTracker.Dispose();
			surrogateTracker.Dispose();
		}

		//----------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool IsOpaque()
		{
			// Unlike RasterDataTracker, no opacity is checked here, so every ValuePoints counts as
			// opaque.
			return true;
		}
	}
}
