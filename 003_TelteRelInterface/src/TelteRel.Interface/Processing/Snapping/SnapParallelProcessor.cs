/*
 * Processes one index range of a part using a snap context.
 */
namespace TelteRel.Interface.Processing.Snapping
{
  public delegate void SnapParallelProcessor( int partIndex, int index, int length, ISnapContext context );
}
