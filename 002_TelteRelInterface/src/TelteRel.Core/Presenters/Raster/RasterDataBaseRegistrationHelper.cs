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
            nameof(RasterData.BrightAddColor),
            nameof(RasterData.ColorImage),
            nameof(RasterData.HalfDarkAddColor),
            nameof(RasterData.OpacityImage),
            nameof(RasterData.ReflectionReader),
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
        public static readonly HashSet<string> RegistrationPropNamesForRedraw = MergeWithBase(RasterDataBaseRegistrationHelper.PropNamesForRedraw, nameof(TextureGeometry.Stretch));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RasterDataRegistrationHelper()
        {
        }
    }
}
