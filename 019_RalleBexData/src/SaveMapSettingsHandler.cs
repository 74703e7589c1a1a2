/*
 * Declares the callback signature for saving map settings from MapSettingsEventArgs.
 */
namespace RalleBex.Data
{
    public delegate void SaveMapSettingsHandler(MapSettingsEventArgs e);
}
