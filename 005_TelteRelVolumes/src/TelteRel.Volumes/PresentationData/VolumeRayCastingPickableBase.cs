using System;

namespace TelteRel.Volumes.PresentationData
{
    public abstract class VolumeRayCastingPickableBase : VolumeRayCastingBase
    {
        private float highlightThreshold;

        private float hitTestThreshold;

        public float HighlightThreshold
        {
            get => highlightThreshold;
            set
            {
                if (value < 0f || value > 1f)
                    throw new ArgumentException(nameof(HighlightThreshold));
                if (highlightThreshold == value)
                    return;
                highlightThreshold = value;
                OnPropertyChanged(nameof(HighlightThreshold));
            }
        }

        public float HitTestThreshold
        {
            get => hitTestThreshold;
            set
            {
                if (value < 0f || value > 1f)
                    throw new ArgumentException(nameof(HitTestThreshold));
                if (hitTestThreshold == value)
                    return;
                hitTestThreshold = value;
                OnPropertyChanged(nameof(HitTestThreshold));
            }
        }
    }
}
