namespace TelteRel.Interface.DataReaders
{
	/// <summary>
	/// Describes data reader content update action, that can be delayed if required.
	/// </summary>
	public delegate void DataReaderContentUpdateAction<in T>( T[] storage );
}
