/*
 * A camera device whose PTZ presets come from the same source the camera was built from: its
 * systeminfo.xml element or its server configuration info.
 */
using System.Xml;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// A camera of the system.
    /// </summary>
    public class Camera : Device
    {
        internal Camera(SystemInfo systemInfo, XmlElement node)
            : base(systemInfo, node)
        {
        }

        internal Camera(SystemInfo systemInfo, CameraInfo cameraInfo, RecorderInfo recorderInfo)
            : base(systemInfo, cameraInfo, recorderInfo)
        {
        }

        /// <summary>
        /// The PTZ preset positions of the camera.
        /// </summary>
        public PresetCollection Presets
        {
            get
            {
                // Each read builds a new PresetCollection; a null _node means the camera came from
                // the CameraInfo constructor, so the cast below holds.
                if (_node != null)
                    return new PresetCollection(_systemInfo, _node);
                return new PresetCollection(_systemInfo, (CameraInfo)_info, _recorderInfo);
            }
        }
    }
}
