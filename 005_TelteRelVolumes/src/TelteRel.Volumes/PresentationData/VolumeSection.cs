using System;

namespace TelteRel.Volumes.PresentationData
{
    public class VolumeSection : VolumeRenderData
    {
        private float opacity;

        public VolumeSection()
        {
            opacity = 1f;
        }

        public float Opacity
        {
            get => opacity;
            set
            {
                if (value < 0f || value > 1f)
                    throw new ArgumentException(nameof(Opacity));
                if (opacity == value)
                    return;
                opacity = value;
                OnPropertyChanged(nameof(Opacity));
            }
        }
    }
}
