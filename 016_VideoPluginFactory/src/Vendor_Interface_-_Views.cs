/*
 * Declares delegate types for camera lists, connection results, sensor image updates and image
 * export; ExportImageHandler types FilePluginManager's ExportImage event.
 */
using System.Collections.Generic;
using BaseVideoPlugin;

namespace VideoPluginFactory
{
    // ReSharper disable UnusedMember.Global

    public delegate void CameraListReadyHandler(List<SensorInfo> SensorList);
    public delegate void Connection_MadeHandler(bool Success);
    public delegate void UpdateSensorImageHandler(string SourceStreamInfo, byte[] image);
    public delegate void ExportImageHandler(object sender, ExportImageArgs args);
    // ReSharper restore UnusedMember.Global
}
