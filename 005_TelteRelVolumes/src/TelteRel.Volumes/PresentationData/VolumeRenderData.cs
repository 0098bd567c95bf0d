using TelteRel.Core;
using TelteRel.Interface.Data;
using TelteRel.Interface.PresentationData.BaseTypes;
using TelteRel.Volumes.DataReaders;
using TelteRel.Volumes.Geometry;

namespace TelteRel.Volumes.PresentationData
{
    public abstract class VolumeRenderData : RenderData, IColorMapOwner
    {
        private IntensityImage3DReader reader;

        private VolumeGeometry geometry;

        private VolumeInterpolationType interpolationType;

        private Color4? highlightColor;

        private ColorMapContainer colorMapContainer;

        protected VolumeRenderData()
        {
            interpolationType = VolumeInterpolationType.Linear;
            colorMapContainer = new ColorMapContainer();
        }

        public IntensityImage3DReader Reader
        {
            get => reader;
            set
            {
                if (ReferenceEquals(reader, value))
                    return;
                OnPropertyChanging(nameof(Reader));
                reader = value;
                OnPropertyChanged(nameof(Reader));
            }
        }

        public VolumeGeometry Geometry
        {
            get => geometry;
            set
            {
                if (ReferenceEquals(geometry, value))
                    return;
                OnPropertyChanging(nameof(Geometry));
                geometry = value;
                OnPropertyChanged(nameof(Geometry));
            }
        }

        public VolumeInterpolationType InterpolationType
        {
            get => interpolationType;
            set
            {
                if (interpolationType == value)
                    return;
                interpolationType = value;
                OnPropertyChanged(nameof(InterpolationType));
            }
        }

        public Color4? HighlightColor
        {
            get => highlightColor;
            set
            {
                if (highlightColor == value)
                    return;
                highlightColor = value;
                OnPropertyChanged(nameof(HighlightColor));
            }
        }

        public ColorMapContainer ColorMapContainer
        {
            get => colorMapContainer;
            set
            {
                if (ReferenceEquals(colorMapContainer, value))
                    return;
                OnPropertyChanging(nameof(ColorMapContainer));
                colorMapContainer = value;
                OnPropertyChanged(nameof(ColorMapContainer));
            }
        }
    }
}
