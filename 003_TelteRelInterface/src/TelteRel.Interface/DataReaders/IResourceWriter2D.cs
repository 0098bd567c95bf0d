using System;

namespace TelteRel.Interface.DataReaders
{
	/// <summary>
	/// Instance of data writer, that must be disposed before destroying.
	/// stride - is bytes per entry in data container (8 float value is - (8 * sizeof(float))
	/// </summary>
	public interface IResourceWriter2D
	{
		/// <summary>
		/// Example from the summary: 8 floats per entry give a stride of 8 * 4 = 32 bytes.
		/// </summary>
		void UpdateResource( IntPtr array, int stride );
		void UpdateResource( IntPtr array, DataSegment2D dataSegment, int stride );
	}
}
