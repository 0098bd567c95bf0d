/*
 * Measures the distance between two 3D points.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Snapping
{
  public interface IPointDistanceMeasurer
  {
    float GetDistance( Vector3F point1, Vector3F point2 );
  }
}
