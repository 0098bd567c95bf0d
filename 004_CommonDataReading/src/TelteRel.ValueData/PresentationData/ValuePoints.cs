using System.Runtime.CompilerServices;
using TelteRel.Core;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.ValueData.DataReaders;

namespace TelteRel.ValueData.PresentationData
{
    public class ValuePoints : RenderData, IColorMapOwner
    {
        private ColorMapContainer colorMapContainer;

        private PositionValueMaskDataReader reader;

        public ValuePoints()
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

        public PositionValueMaskDataReader Reader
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
