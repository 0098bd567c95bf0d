using System;

namespace TelteRel.Volumes.PresentationData
{
    public abstract class VolumeRayCastingBase : VolumeRenderData
    {
        private int samplingStepCount;

        private bool isDepthTestEnabled;

        protected VolumeRayCastingBase()
        {
            samplingStepCount = 256;
            isDepthTestEnabled = true;
        }

        public int SamplingStepCount
        {
            get => samplingStepCount;
            set
            {
                if (value <= 0)
                    throw new ArgumentException(nameof(SamplingStepCount));
                if (samplingStepCount == value)
                    return;
                samplingStepCount = value;
                OnPropertyChanged(nameof(SamplingStepCount));
            }
        }

        public bool IsDepthTestEnabled
        {
            get => isDepthTestEnabled;
            set
            {
                if (isDepthTestEnabled == value)
                    return;
                isDepthTestEnabled = value;
                OnPropertyChanged(nameof(IsDepthTestEnabled));
            }
        }
    }
}
