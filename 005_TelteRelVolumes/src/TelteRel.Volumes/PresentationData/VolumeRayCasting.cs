using TelteRel.Interface.Data;

namespace TelteRel.Volumes.PresentationData
{
    public class VolumeRayCasting : VolumeRayCastingPickableBase, ITransferFunction1DOwner
    {
        private float valueScale;

        private TransferFunction1D transferFunction1D;

        public VolumeRayCasting()
        {
            valueScale = 1f;
            transferFunction1D = new TransferFunction1D(new[] { 0f, 1f }, new[] { 0f, 1f });
        }

        public float ValueScale
        {
            get => valueScale;
            set
            {
                if (valueScale == value)
                    return;
                valueScale = value;
                OnPropertyChanged(nameof(ValueScale));
            }
        }

        public TransferFunction1D TransferFunction1D
        {
            get => transferFunction1D;
            set
            {
                if (ReferenceEquals(transferFunction1D, value))
                    return;
                OnPropertyChanging(nameof(TransferFunction1D));
                transferFunction1D = value;
                OnPropertyChanged(nameof(TransferFunction1D));
            }
        }
    }
}
