using System;

namespace TelteRel.Interface.DataReaders
{
	/// <summary>
	/// Instance of data writer, that must be disposed before destroying.
	/// </summary>
	public interface IResourceWriter1D
	{
		/// <summary>
		/// data is an unmanaged pointer; the memory behind it must stay valid and pinned during the
		/// call.
		/// </summary>
		void UpdateResource( IntPtr data );

		/// <summary>
		/// Updates data with additional checks
		/// </summary>
		void UpdateResource( IntPtr data, int destinationByteOffset, int byteLength );
		void SetCapacity( int capacity );
	}
}
