/*
 * Gives line points for one contour and raises ContoursChanged.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData
{
  public interface IContoursLinePositionsProvider
  {
    Vector3F[] GetContourLinePoints( Contour contour );
    event ContoursChangedDelegate ContoursChanged;
  }
}
