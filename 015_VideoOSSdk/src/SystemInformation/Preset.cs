using System.Xml;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// A PTZ preset position of a camera.
    /// </summary>
    public class Preset : ComInterfaces.IPreset
    {
        private Camera _camera;
        private string _name;
        private string _number;

        /// <summary>
        /// From a "preset" element (attributes "number" and "name") under the camera's "presets".
        /// </summary>
        internal Preset(SystemInfo systemInfo, XmlElement node)
        {
            _camera = new Camera(systemInfo, (XmlElement)node.ParentNode.ParentNode);
            _name = node.GetAttribute("name");
            _number = node.GetAttribute("number");
        }

        internal Preset(SystemInfo systemInfo, PresetInfo presetInfo, CameraInfo cameraInfo, RecorderInfo recorderInfo)
        {
            _camera = new Camera(systemInfo, cameraInfo, recorderInfo);
            _name = presetInfo.Name;
            _number = presetInfo.Number.ToString();
        }

        /// <summary>
        /// [recorder name].[camera name].[preset number].[preset name]
        /// </summary>
        public string FullName
        {
            get { return Recorder.Name + "." + _camera.Name + "." + _number + "." + _name; }
        }

        /// <summary>
        /// The name of the preset.
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// The camera the preset belongs to.
        /// </summary>
        public Camera Camera
        {
            get { return _camera; }
        }

        /// <summary>
        /// The recorder of the camera.
        /// </summary>
        public Recorder Recorder
        {
            get { return _camera.Recorder; }
        }

        /// <summary>
        /// Moves the camera to this preset.
        /// </summary>
        public void MoveTo()
        {
            Recorder.MoveToPreset(_camera.Id, _name);
        }
    }
}
