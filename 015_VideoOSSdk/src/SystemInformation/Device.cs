using System;
using System.Security;
using System.Xml;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// The part every device of a system shares (camera, microphone, speaker, output, matrix
    /// monitor): it is read either from its element in systeminfo.xml (enterprise) or from its
    /// DeviceInfo in the server configuration (corporate).
    /// </summary>
    public abstract class Device
    {
        internal SystemInfo _systemInfo;
        /// <summary>
        /// The device element; its name is the "name" attribute and its id the "guid" child, like
        /// the recorder ("engine") element that holds it.
        /// </summary>
        internal XmlElement _node;
        internal DeviceInfo _info;
        internal RecorderInfo _recorderInfo;

        internal Device(SystemInfo systemInfo, XmlElement node)
        {
            _systemInfo = systemInfo;
            _node = node;
        }

        internal Device(SystemInfo systemInfo, DeviceInfo info, RecorderInfo recorderInfo)
        {
            _systemInfo = systemInfo;
            _info = info;
            _recorderInfo = recorderInfo;
        }

        /// <summary>
        /// Unique identifier of the device (a Guid in its default string form).
        /// </summary>
        public string Id
        {
            get
            {
                if (_node != null)
                    return _node["guid"].InnerText;
                return _info.DeviceId.ToString();
            }
        }

        /// <summary>
        /// The name of the device.
        /// </summary>
        public string Name
        {
            get
            {
                if (_node != null)
                    return _node.GetAttribute("name");
                return _info.Name;
            }
        }

        /// <summary>
        /// The full name of the device: [hostname].[device kind].[device name].
        /// </summary>
        public string FullName
        {
            get { return HostName + "." + GetType().Name + "." + Name; }
        }

        /// <summary>
        /// The recorder the device belongs to: the enclosing "engine" element, or the recorder
        /// the configuration lists it under; null for a device outside any recorder.
        /// </summary>
        public Recorder Recorder
        {
            get
            {
                if (_node != null)
                {
                    for (XmlNode node = _node.ParentNode; node != null; node = node.ParentNode)
                        if (node.Name == "engine")
                            return new Recorder(_systemInfo, (XmlElement)node);
                    return null;
                }
                if (_recorderInfo != null)
                    return new Recorder(_systemInfo, _recorderInfo);
                return null;
            }
        }

        /// <summary>
        /// Host name of the recorder serving the device, or of the system for a device outside
        /// any recorder.
        /// </summary>
        public string HostName
        {
            get
            {
                Recorder recorder = Recorder;
                if (recorder != null)
                    return recorder.HostName;
                return new Uri(_systemInfo.Url).Host;
            }
        }

        /// <summary>
        /// Port of the recorder serving the device, or of the system.
        /// </summary>
        public int Port
        {
            get
            {
                Recorder recorder = Recorder;
                if (recorder != null)
                    return recorder.Port;
                return _systemInfo.Port;
            }
        }

        /// <summary>
        /// The configuration XML the viewer and audio player connect with: the device id and name
        /// and the recorder's host and port.
        /// </summary>
        internal string ConnectionXml
        {
            get
            {
                return string.Format("<device><guid>{0}</guid><name>{1}</name><hostname>{2}</hostname><port>{3}</port></device>",
                    Id, SecurityElement.Escape(Name), SecurityElement.Escape(HostName), Port);
            }
        }
    }
}
