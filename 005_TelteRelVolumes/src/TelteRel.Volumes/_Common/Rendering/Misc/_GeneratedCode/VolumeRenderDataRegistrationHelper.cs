using System.Collections.Generic;
using TelteRel.Core.Presenters;
using TelteRel.Volumes.Rendering.Misc;

internal class RenderDataRegistrationHelper : 
  VolumeRenderDataRegistrationHelper
{
  public static readonly HashSet<string> RenderDataRedrawPropNames = BaseRegistrationHelper.MergeWithBase(
      VolumeRenderDataRegistrationHelper.PropNamesForRedraw,
      new[] {"Multiplicator", "ValueScale"});

  public RenderDataRegistrationHelper()
  {
  }
}
