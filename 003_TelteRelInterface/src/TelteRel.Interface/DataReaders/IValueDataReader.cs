namespace TelteRel.Interface.DataReaders
{
	public interface IValueDataReader<TWriter> : IDataReader<TWriter>
		where TWriter : class
	{
	}
}
