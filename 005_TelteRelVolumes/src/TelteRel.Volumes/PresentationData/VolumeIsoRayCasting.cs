using TelteRel.Interface;
using TelteRel.Interface.Data;
using TelteRel.Interface.UtilityTypes;

namespace TelteRel.Volumes.PresentationData
{
    public class VolumeIsoRayCasting : VolumeRayCastingPickableBase, ISingleColorOwner
    {
        private float isoValue;

        private Color4 color;

        private IsoIntersectionType intersectionType;

        private RenderMaterial material;

        public VolumeIsoRayCasting()
        {
            isoValue = 0.5f;
            color = new Color4(255, 255, 255);
            intersectionType = IsoIntersectionType.MinToMax;
            material = RenderMaterial.DefaultRenderMaterial;
        }

        public float IsoValue
        {
            get => isoValue;
            set
            {
                if (isoValue == value)
                    return;
                isoValue = value;
                OnPropertyChanged(nameof(IsoValue));
            }
        }

        public Color4 Color
        {
            get => color;
            set
            {
                if (color == value)
                    return;
                color = value;
                OnPropertyChanged(nameof(Color));
            }
        }

        public IsoIntersectionType IntersectionType
        {
            get => intersectionType;
            set
            {
                if (intersectionType == value)
                    return;
                intersectionType = value;
                OnPropertyChanged(nameof(IntersectionType));
            }
        }

        public RenderMaterial Material
        {
            get => material;
            set
            {
                if (ReferenceEquals(material, value))
                    return;
                material = value;
                OnPropertyChanged(nameof(Material));
            }
        }
    }
}
