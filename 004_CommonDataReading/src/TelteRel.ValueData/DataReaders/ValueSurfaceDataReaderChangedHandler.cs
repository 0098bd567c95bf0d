/*
 * Event handler signature that hands the sender and an IValueSurfaceDataWriter to subscribers.
 */
namespace TelteRel.ValueData.DataReaders
{
    public delegate void ValueSurfaceDataReaderChangedHandler(object sender, IValueSurfaceDataWriter dataWriter);
}
