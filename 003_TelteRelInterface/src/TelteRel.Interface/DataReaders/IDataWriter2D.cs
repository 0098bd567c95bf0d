namespace TelteRel.Interface.DataReaders
{
  /// <summary>
  /// Class that updates content of IResourceWriter2D instance directly.
  /// </summary>
  public interface IDataWriter2D
  {
    /// <summary>
    /// Data goes out through the given writer rather than being returned.
    /// </summary>
    void Write( IResourceWriter2D dataWriter );
  }
}
