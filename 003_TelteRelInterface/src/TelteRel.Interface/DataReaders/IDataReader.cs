namespace TelteRel.Interface.DataReaders
{
  /// <summary>
  /// Supplies delegate, that supplies dataWriter for content update.
  /// </summary>
  public interface IDataReader<TWriter> where TWriter : class
  {
    /// <summary>
    /// Handlers receive the writer they use to update the content.
    /// </summary>
    event DataChangedDelegate<TWriter> DataChanged;
  }
}
