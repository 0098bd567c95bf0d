/*
 * Optional highlight color, with property change notification.
 */
using System.ComponentModel;
using TelteRel.Interface.Data;

namespace TelteRel.Interface
{
	public interface IColorHighlightable : INotifyPropertyChanged
	{
		Color4? HighlightColor { get; set; }
	}
}
