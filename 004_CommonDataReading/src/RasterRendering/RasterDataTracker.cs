/*
 * Builds the per-object drawing state for a ValueRasterData. A surrogate tracker over its 2D image
 * reader and a color map tracker are created and activated. Both are then handed to a
 * ValueRasterRenderer, together with the base class's geometry and bump trackers. Type
 * initialization throws LicenseException when the ValueData license check fails, so no instance
 * can be created in that case.
 */
using TelteRel.ValueData.PresentationData;
using System.ComponentModel;
using TelteRel.Core.DataManagement;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Presenters.Raster;
using TelteRel.Interface.DataReaders;
using System.Runtime.CompilerServices;
using ResourceStrings;
using ValueRendering.Raster;

namespace RasterRendering
{
	internal class RasterDataTracker : RasterDataTrackerBase<ValueRasterData>
	{
		private readonly ValueBaseSurrogateReaderTracker<ValueRasterData, Image2DReaderSurrogate, IDataWriter2D, IValueDataReader<IDataWriter2D>> surrogateTracker;
		private readonly ColorMapContainerSurrogateTracker colorMapTracker;

		[MethodImpl(MethodImplOptions.NoInlining)]
		static RasterDataTracker()
		{
			if (!LicenseStorage.Check(Types.ValueData))
				throw new LicenseException(typeof(RasterDataTracker), StringLookup.GetString(964));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RasterDataTracker(ValueRasterData renderData, PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
			: base(renderData, presenterCreationArg, parentInfo, RasterDataBaseRegistrationHelper.PropNamesForRedraw)
		{
			// The selector x => x.Reader tells the tracker which reader of the raster data to
			// wrap.
			surrogateTracker = new ValueBaseSurrogateReaderTracker<ValueRasterData, Image2DReaderSurrogate, IDataWriter2D, IValueDataReader<IDataWriter2D>>(
				renderData, presenterCreationArg, x => x.Reader);
			surrogateTracker.Activate();

			colorMapTracker = new ColorMapContainerSurrogateTracker(renderData, presenterCreationArg);
			colorMapTracker.Activate();

			// Created last because the renderer receives both trackers that were activated above.
			DataRenderer = new ValueRasterRenderer(renderData, DataIndex, presenterCreationArg,
				GeometrySurrogateTracker, BumpReaderSurrogateTracker, surrogateTracker, colorMapTracker);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Dispose()
		{
			base.Dispose();

			// Its own trackers are disposed only after the base class has released its state.
			surrogateTracker.Dispose();
			colorMapTracker.Dispose();
		}

		//--------------------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool IsOpaque()
		{
			// The comparison is exact, so an opacity of 0.999 already counts as not opaque.
			return RenderData.Opacity == 1.0f;
		}
	}
}
