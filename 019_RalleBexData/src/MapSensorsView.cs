using MiraTia.Data.Contracts;

namespace RalleBex.Data
{
    /// <summary>
    /// Chooses whether sensors are shown as a list or on maps.
    /// </summary>
    public enum MapSensorsView
    {
        SensorsView,
        MapsView,
        SingleSensor,
        SingleSensorMap,
        Off,

        // Names used by the search control.
        SensorView = SensorsView,
        MapView = MapsView
    }
}
