using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace TelteRel.Interface
{
	public abstract class BaseNotifyProperty : INotifyPropertyChanged, INotifyPropertyChanging
	{
		public event PropertyChangedEventHandler PropertyChanged;

		public event PropertyChangingEventHandler PropertyChanging;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
		{
			PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
		}

		protected bool SetProperty<T>(ref T field, T value, string propertyName)
		{
			return SetProperty(ref field, ref value, propertyName);
		}

		protected bool SetProperty<T>(ref T field, ref T value, string propertyName)
		{
			if (EqualityComparer<T>.Default.Equals(field, value))
			{
				return false;
			}

			OnPropertyChanging(propertyName);
			field = value;
			OnPropertyChanged(propertyName);
			return true;
		}
	}
}
