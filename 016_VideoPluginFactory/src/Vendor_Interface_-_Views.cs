using System.Collections.Generic;
using BaseVideoPlugin;

namespace VideoPluginFactory
{
    // ReSharper disable UnusedMember.Global

    public delegate void CameraListReadyHandler(List<SensorInfo> SensorList);
    public delegate void Connection_MadeHandler(bool Success);
    public delegate void UpdateSensorImageHandler(string SourceStreamInfo, byte[] image);
    public delegate void ExportImageHandler(object sender, ExportImageArgs args);
    /// <summary>
    /// Must match the plugin's own event signature, since FilePluginManager re-raises its
    /// VideoReady arguments unchanged.
    /// </summary>
    public delegate void VideoReadyEventHandler(object sender, FileVideoPlugin.VideoReadyEventArgs args);
    // ReSharper restore UnusedMember.Global
}
