using TelteRel.Volumes.PresentationData;
using IPRayCastingPresenters;
using TelteRel.Core.DataManagement;
using TelteRel.Volumes.Rendering.Sorting;
using TelteRel.Volumes.Rendering.Misc;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Interface.Utilities;
using TelteRel.Core;
using TelteRel.Core.BaseTypes;
using TelteRel.Core.LicenseStorage;
using TelteRel.Volumes.Shaders;
using TelteRel.Volumes.Rendering.Presenters;
using TelteRel.Volumes.Rendering.Surrogates;
using TelteRel.Interface.Data;

namespace IPRayCastingPresenters
{
    internal class VolumeIPRayCastingPresenterTracker : 
      VolumeRayCastingTrackerBase<VolumeIPRayCasting>
    {
        private readonly ColorMapContainerSurrogateTracker m_colorMapTracker;

        static VolumeIPRayCastingPresenterTracker()
        {
            if (!(TelteRel.Core.LicenseStorage.LicenseStorage.Check(TelteRel.Core.LicenseStorage.Types.Attention)))
            {
                throw new System.ComponentModel.LicenseException(typeof(VolumeIPRayCastingPresenterTracker), "    Yfn hptbn_aagx cp ,tHzi   Fo_nmn_ atloiesemR Fehib hcl      t,bo fp,h ltn ;" + 
               "i,9ili hapn na63hla48 ne c caor oalxpmulatt  m");
            }
        }

      public override void Dispose()
      {
        base.Dispose();
        this.m_colorMapTracker.Dispose();
      }

        protected override bool IsOpaque()
        {
            return true;
        }
    }
}
