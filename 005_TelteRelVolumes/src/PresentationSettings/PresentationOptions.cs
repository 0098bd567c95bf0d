using System;
using TelteRel.Core.DataManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Interface.Data;
using TelteRel.Volumes.PresentationData;
using TransferFunction1DSurrogates;

namespace PresentationSettings
{
    internal class PresentationOptions : BaseSurrogateTracker<VolumeRayCasting, TransferFunction1DSurrogate, TransferFunction1D>
    {
        public PresentationOptions(VolumeRayCasting renderData, PresenterCreationArg presenterCreationArg)
            : base(renderData, presenterCreationArg.ChartCore, presenterCreationArg.PresentationTracker, data => data.TransferFunction1D)
        {
        }

        protected override void EngageInner()
        {
            Instance.Changed += OnTransferFunctionChanged;
        }

        protected override void ResetInner(TransferFunction1D lastObject, TransferFunction1DSurrogate lastSurrogate)
        {
            lastObject.Changed -= OnTransferFunctionChanged;
            Instance.Changed += OnTransferFunctionChanged;
        }

        protected override void ReleaseInner(bool isDisposing)
        {
            Instance.Changed -= OnTransferFunctionChanged;
        }

        private void OnTransferFunctionChanged(object sender, EventArgs e)
        {
            PresentationTracker.PresentationChanged();
        }
    }
}
