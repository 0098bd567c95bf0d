/*
 * Chooses optional PickData for a pixel using a pick map.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Interaction
{
  public interface IPickingStrategy
  {
    PickData? SelectData( Vector2Int pixelLocation, IPickMap pickMap );
  }
}
