using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TelteRel.Core.Presenters.Raster;
using TelteRel.Interface.Geometry;
using TelteRel.Interface.PresentationData;

namespace TelteRel.Core.Presenters.Raster
{
    public class RasterDataBaseRegistrationHelper : BaseRegistrationHelper
    {
        public static readonly HashSet<string> PropNamesForRedraw = MergeWithBase(
            BaseRegistrationHelper.PropNamesForRedraw,
            nameof(RasterData.HighlightColor),
            nameof(RasterData.IsGrayScale),
            nameof(RasterData.Opacity),
            nameof(RasterData.Material),
            nameof(RasterData.InterpolationType),
            nameof(RasterData.BumpReader)
        );

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RasterDataBaseRegistrationHelper()
        {
        }
    }
}

namespace RasterRegistration
{
    internal class RasterDataRegistrationHelper : RasterDataBaseRegistrationHelper
    {
        public static readonly HashSet<string> RegistrationPropNamesForRedraw = MergeWithBase(RasterDataBaseRegistrationHelper.PropNamesForRedraw, nameof(RasterData.Reader), nameof(RasterData.Geometry));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RasterDataRegistrationHelper()
        {
        }
    }
}
