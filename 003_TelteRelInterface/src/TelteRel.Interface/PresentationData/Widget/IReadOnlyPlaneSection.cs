/*
 * Read-only plane given by origin and normal, raising PropertyChanged.
 */
using System.ComponentModel;
using TelteRel.Interface.Data;

namespace TelteRel.Interface.PresentationData.Widget
{
  public interface IReadOnlyPlaneSection : INotifyPropertyChanged
  {
    Vector3F Origin { get; }
    Vector3F Normal { get; }
  }
}
