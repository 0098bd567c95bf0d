using System.Collections.Generic;
using TelteRel.Core.Presenters;
using TelteRel.Volumes.PresentationData;

namespace TelteRel.Volumes.Rendering.Misc
{
    public class VolumeRenderDataRegistrationHelper : BaseRegistrationHelper
    {
        public static new readonly HashSet<string> PropNamesForRedraw = MergeWithBase(
            BaseRegistrationHelper.PropNamesForRedraw,
            nameof(VolumeRenderData.InterpolationType),
            nameof(VolumeRenderData.HighlightColor));
    }
}
