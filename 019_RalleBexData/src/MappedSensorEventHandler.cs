/*
 * Declares the callback signature for events that carry MappedSensorEventArgs.
 */
namespace RalleBex.Data
{
    public delegate void MappedSensorEventHandler(MappedSensorEventArgs e);
}
