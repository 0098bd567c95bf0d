namespace TelteRel.Volumes.PresentationData
{
    public class VolumeIPRayCasting : VolumeRayCastingBase
    {
        private VolumeIPType projectionType;

        public VolumeIPRayCasting()
        {
            projectionType = VolumeIPType.Max;
        }

        public VolumeIPType ProjectionType
        {
            get => projectionType;
            set
            {
                if (projectionType == value)
                    return;
                projectionType = value;
                OnPropertyChanged(nameof(ProjectionType));
            }
        }
    }
}
