/*
 * Width by Height pixel map returning optional PickData per pixel, with an in-map flag.
 */
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Interaction
{
  public interface IPickMap
  {
    int Width { get; }
    int Height { get; }

    PickData? TryGetPickData( Vector2Int pixelLocation, out bool isInPickMap );
  }
}
