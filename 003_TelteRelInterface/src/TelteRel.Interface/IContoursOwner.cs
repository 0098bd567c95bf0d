/*
 * Get-only observable Contours collection: callers change its items instead of replacing it, with
 * property change notifications.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using TelteRel.Interface.Data;

namespace TelteRel.Interface
{
	public interface IContoursOwner : INotifyPropertyChanged, INotifyPropertyChanging
	{
		ObservableCollection<Contour> Contours { get;}
	}
}
