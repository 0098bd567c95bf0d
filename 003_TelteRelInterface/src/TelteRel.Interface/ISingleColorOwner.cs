using System.ComponentModel;
using TelteRel.Interface.Data;

namespace TelteRel.Interface
{
  /// <summary>
  /// An implementation of this has probably to ignore the alpha value of passed colors completely.
  /// </summary>
  public interface ISingleColorOwner : INotifyPropertyChanged
  {
    Color4 Color { get; set; }
  }
}
