/*
 * Names the mapping applied to axis data: Linear, Sqrt, Log or Custom.
 */
namespace TelteRel.Interface.AxesData.Common
{
  public enum DataScale
  {
    Linear,
    Sqrt,
    Log,
    Custom
  }
}
