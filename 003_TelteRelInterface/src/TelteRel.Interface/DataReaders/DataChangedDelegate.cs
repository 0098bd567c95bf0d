/*
 * Hands subscribers a writer; contravariant in TWriter, which must be a reference type.
 */
namespace TelteRel.Interface.DataReaders
{
  public delegate void DataChangedDelegate<in TWriter>( object sender, TWriter dataWriter ) where TWriter : class;
}
