using System.Collections.Generic;
using TelteRel.Core.Presenters;
using TelteRel.Volumes.Rendering.Misc;

internal class RayCastingRegistrationHelper : 
  VolumeRayCastingBaseRegistrationHelper
{
  public static readonly HashSet<string> RayCastingRedrawPropNames = BaseRegistrationHelper.MergeWithBase(
      VolumeRayCastingBaseRegistrationHelper.PropNamesForRedraw,
      new[] {"Multiplicator", "ValueScale", "TransferFunction1D"});

  public RayCastingRegistrationHelper()
  {
  }
}
