using System.ComponentModel;

namespace TelteRel.Interface.Data
{
	/// <summary>
	/// Interface of classes, that contain TransferFunction1D and need to be notified with properties change.
	/// </summary>
	public interface ITransferFunction1DOwner : INotifyPropertyChanged, INotifyPropertyChanging
	{
		/// <summary>
		/// Per the two inherited interfaces, the setter raises PropertyChanging before the change
		/// and PropertyChanged after it.
		/// </summary>
		TransferFunction1D TransferFunction1D { get; set; }
	}
}
