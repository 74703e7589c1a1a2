/*
 * Declares the callback signature for map events that carry MapsEventArgs.
 */
using MiraTia.Data;

namespace RalleBex.Data
{
    public delegate void MapsEventHandler(MapsEventArgs e);
}
