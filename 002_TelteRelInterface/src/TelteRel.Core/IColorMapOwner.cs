/*
 * Exposes a nullable color map container and raises property-change notifications when values
 * change.
 */
using System.ComponentModel;

namespace TelteRel.Core;

public interface IColorMapOwner : INotifyPropertyChanged
{
	TelteRel.Interface.Data.ColorMapContainer? ColorMapContainer { get; }
}
