using System.Runtime.CompilerServices;
using TelteRel.Core;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData;
using TelteRel.ValueData.DataReaders;

namespace TelteRel.ValueData.PresentationData
{
    public class ValueRasterData : RasterDataBase, IColorMapOwner
    {
        private ColorMapContainer colorMapContainer;

        private IntensityImage2DReader reader;

        public ValueRasterData()
        {
            colorMapContainer = new ColorMapContainer();
        }

        public ColorMapContainer ColorMapContainer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => colorMapContainer;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (ReferenceEquals(colorMapContainer, value)) return;

                OnPropertyChanging();
                colorMapContainer = value;
                OnPropertyChanged();
            }
        }

        public IntensityImage2DReader Reader
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => reader;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (ReferenceEquals(reader, value)) return;

                OnPropertyChanging();
                reader = value;
                OnPropertyChanged();
            }
        }
    }
}
