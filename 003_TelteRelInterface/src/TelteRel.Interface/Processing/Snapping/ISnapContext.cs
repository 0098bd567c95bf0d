/*
 * Snapping context that collects submitted points into an optional Result; it also transforms
 * points, resets the origin, measures distances and creates proxies, and raises Change and
 * PropertyChanged.
 */
using System;
using System.ComponentModel;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.Processing.Snapping
{
  public interface ISnapContext : INotifyPropertyChanged
  {
    event EventHandler Change;

    bool ExtendedExtractingRequired { get; }

    /// <summary>
    /// Threadsafe when ExtendedExtractingRequired == false
    /// Not tread safe else.
    /// </summary>
    /// <param name="data"></param>
    void SubmitPoint( SnapData data );

    SnapData? Result { get; }

    Vector3F TransformPoint( Vector3F point );

    void ResetOrigin( Vector3F origin );

    float MeasureDistance( Vector3F point0, Vector3F point1 );

    ISnapContext CreateProxy();
  }
}
