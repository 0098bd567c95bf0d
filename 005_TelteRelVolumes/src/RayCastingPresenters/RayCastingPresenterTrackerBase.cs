using TelteRel.Core.DataManagement;
using TelteRel.Interface.Data;
using TelteRel.Volumes.PresentationData;
using TelteRel.Volumes.Rendering.Misc;
using TelteRel.Volumes.Rendering.Presenters;
using TelteRel.Volumes.Shaders;
using System.Collections.Generic;
using TelteRel.Interface.Utilities;
using TelteRel.Core.BaseTypes.BaseDataTypes.BoundsManagement;
using TelteRel.Core.Presenters.Misc;
using TelteRel.Volumes.Rendering.Surrogates;
using TelteRel.Volumes.Geometry;
using PresentationSettings;

namespace RayCastingPresenters
{
    internal abstract class RayCastingPresenterTrackerBase<TRenderData> : 
      VolumeRayCastingTrackerBase<TRenderData>
      where TRenderData : VolumeRayCasting
    {
      protected readonly PresentationOptions transferFunctionTracker;

      protected RayCastingPresenterTrackerBase(
          TRenderData renderData,
          PresenterCreationArg creationArg,
          ParentInfo parentInfo,
          HashSet<string> propNamesForRedraw)
        : base(renderData, creationArg, parentInfo, propNamesForRedraw)
      {
        this.transferFunctionTracker = new PresentationOptions(renderData,
            creationArg);
        this.transferFunctionTracker.Activate();
      }

      public override void Dispose()
      {
        base.Dispose();
        this.transferFunctionTracker.Dispose();
      }

        protected override bool IsOpaque()
        {
            return false;
        }
    }
}
