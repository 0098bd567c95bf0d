using TelteRel.ValueData.PresentationData;
using System.ComponentModel;
using TelteRel.Core.LicenseStorage;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Core.Presenters.Raster;
using TelteRel.Interface.DataReaders;
using System.Runtime.CompilerServices;
using ResourceStrings;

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
		public override void Dispose()
		{
			base.Dispose();

			surrogateTracker.Dispose();
			colorMapTracker.Dispose();
		}

		//--------------------------------------------------------------------------------------
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool IsOpaque()
		{
			return RenderData.Opacity == 1.0f;
		}
	}
}
