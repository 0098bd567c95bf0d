using System.Collections.Generic;
using TelteRel.Volumes.PresentationData;

namespace TelteRel.Volumes.Rendering.Misc
{
    public class VolumeRayCastingBaseRegistrationHelper : VolumeRenderDataRegistrationHelper
    {
        public static new readonly HashSet<string> PropNamesForRedraw = MergeWithBase(
            VolumeRenderDataRegistrationHelper.PropNamesForRedraw,
            nameof(VolumeRayCastingBase.SamplingStepCount),
            nameof(VolumeRayCastingBase.IsDepthTestEnabled));
    }
}
