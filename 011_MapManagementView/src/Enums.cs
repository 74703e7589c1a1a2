/*
 * Four enumerations naming the states of this namespace: button mode, sensor save action, new
 * versus updated map, and shown tab page.
 */
namespace MapManagementView
{
    public enum MapManageButtonsMode
    {
        MapMode,
        SensorMode
    }

    public enum SaveMode
    {
        SaveSensor,
        CloseSensor,
        NextSensor,
        PrevSensor,
        KeepSensor,
        LoadSensor
    }
    public enum MapMode
    {
        NewMap,
        UpdateMap
    }

    public enum TabPagesStatus
    {
        AllMaps,
        MapSettings
    }
}
