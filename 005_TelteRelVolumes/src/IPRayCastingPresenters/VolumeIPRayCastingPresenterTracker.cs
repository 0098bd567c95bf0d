using System.Collections.Generic;
using TelteRel.Volumes.PresentationData;
using IpRayCastingPresenters;
using TelteRel.Core.Presenters;
using IPRayCastingPresenters;
using TelteRel.Core.DataManagement;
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
        private static readonly HashSet<string> PropNamesForRedraw = BaseRegistrationHelper.MergeWithBase(
            VolumeRayCastingBaseRegistrationHelper.PropNamesForRedraw, nameof(VolumeIPRayCasting.ProjectionType));

        private readonly ColorMapContainerSurrogateTracker m_colorMapTracker;

        static VolumeIPRayCastingPresenterTracker()
        {
            if (!(TelteRel.Core.LicenseStorage.LicenseStorage.Check(TelteRel.Core.LicenseStorage.Types.Attention)))
            {
                throw new System.ComponentModel.LicenseException(typeof(VolumeIPRayCastingPresenterTracker), "    Yfn hptbn_aagx cp ,tHzi   Fo_nmn_ atloiesemR Fehib hcl      t,bo fp,h ltn ;" + 
               "i,9ili hapn na63hla48 ne c caor oalxpmulatt  m");
            }
        }

        public VolumeIPRayCastingPresenterTracker(VolumeIPRayCasting renderData, PresenterCreationArg presenterCreationArg, ParentInfo parentInfo)
            : base(renderData, presenterCreationArg, parentInfo, PropNamesForRedraw)
        {
            m_colorMapTracker = new ColorMapContainerSurrogateTracker(renderData, presenterCreationArg);
            m_colorMapTracker.Activate();
            DataRenderer = new IpRayCastingRenderer(renderData, DataIndex, presenterCreationArg, m_colorMapTracker,
                GeometrySurrogateTracker, ImageSurrogateReaderTracker, TextureContainer);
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
