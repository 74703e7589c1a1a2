using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// The outputs of a system: the "outputdevice" elements of systeminfo.xml, or the outputs of
    /// the recorders of the server configuration.
    /// </summary>
    public class OutputDeviceCollection : ReadOnlyCollection<OutputDevice>, ComInterfaces.IOutputDeviceCollection
    {
        private Dictionary<string, OutputDevice> _names = new Dictionary<string, OutputDevice>();

        internal OutputDeviceCollection(SystemInfo systemInfo)
            : base(new List<OutputDevice>())
        {
            if (systemInfo.ConfigurationInfo != null)
                foreach (RecorderInfo recorderInfo in systemInfo.ConfigurationInfo.Recorders)
                    foreach (OutputInfo outputInfo in recorderInfo.Outputs)
                        Add(new OutputDevice(systemInfo, outputInfo, recorderInfo));
        }

        internal OutputDeviceCollection(SystemInfo systemInfo, XmlElement node)
            : this(systemInfo)
        {
            foreach (XmlElement output in node.SelectNodes(".//outputdevice"))
                Add(new OutputDevice(systemInfo, output));
        }

        private void Add(OutputDevice device)
        {
            Items.Add(device);
            _names[device.Id] = device;
            _names[device.FullName] = device;
            _names[device.Name] = device;
        }

        /// <summary>
        /// The output with this id, full name or name.
        /// </summary>
        public OutputDevice this[string index]
        {
            get { return _names[index]; }
        }

        OutputDevice ComInterfaces.IOutputDeviceCollection.this[int index]
        {
            get { return this[index]; }
        }

        /// <summary>
        /// Whether an output with this id, full name or name is in the collection.
        /// </summary>
        public bool Contains(string item)
        {
            return _names.ContainsKey(item);
        }

        /// <summary>
        /// Enumerates the outputs.
        /// </summary>
        new public IEnumerator<OutputDevice> GetEnumerator()
        {
            return base.GetEnumerator();
        }
    }
}
