using TelteRel.Interface.UtilityTypes;

namespace TelteRel.Volumes.PresentationData
{
    public class VolumeShadedRayCasting : VolumeRayCasting
    {
        private RenderMaterial material;

        public VolumeShadedRayCasting()
        {
            material = RenderMaterial.DefaultRenderMaterial;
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
