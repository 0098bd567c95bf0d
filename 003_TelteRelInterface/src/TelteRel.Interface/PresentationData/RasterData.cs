/*
 * Raster render data whose image comes from a replaceable 2D reader, with the styling settings
 * inherited from RasterDataBase.
 */
using System.Runtime.CompilerServices;
using TelteRel.Interface.DataReaders;

namespace TelteRel.Interface.PresentationData
{
    public class RasterData : RasterDataBase
    {
        RasterImage2DReader reader;

        public RasterImage2DReader Reader
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => reader;

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                // Reference check, so only a different reader instance raises the changing and
                // changed notifications around the swap.
                if (ReferenceEquals(reader, value)) return;

                OnPropertyChanging();
                reader = value;
                OnPropertyChanged();
            }
        }
    }
}
