using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// The recorders of a system: the "engine" elements of systeminfo.xml, or the recorders of the
    /// server configuration.
    /// </summary>
    public class RecorderCollection : ReadOnlyCollection<Recorder>, ComInterfaces.IRecorderCollection
    {
        private Dictionary<string, Recorder> _names = new Dictionary<string, Recorder>();

        internal RecorderCollection(SystemInfo systemInfo)
            : base(new List<Recorder>())
        {
            if (systemInfo.ConfigurationInfo != null)
                foreach (RecorderInfo recorderInfo in systemInfo.ConfigurationInfo.Recorders)
                    Add(new Recorder(systemInfo, recorderInfo));
        }

        internal RecorderCollection(SystemInfo systemInfo, XmlElement node)
            : this(systemInfo)
        {
            foreach (XmlElement engine in node.SelectNodes(".//engine"))
                Add(new Recorder(systemInfo, engine));
        }

        private void Add(Recorder recorder)
        {
            Items.Add(recorder);
            _names[recorder.Id] = recorder;
            _names[recorder.Name] = recorder;
        }

        /// <summary>
        /// The recorder with this id or name.
        /// </summary>
        public Recorder this[string index]
        {
            get { return _names[index]; }
        }

        Recorder ComInterfaces.IRecorderCollection.this[int index]
        {
            get { return this[index]; }
        }

        /// <summary>
        /// Whether a recorder with this id or name is in the collection.
        /// </summary>
        public bool Contains(string item)
        {
            return _names.ContainsKey(item);
        }

        /// <summary>
        /// Enumerates the recorders.
        /// </summary>
        new public IEnumerator<Recorder> GetEnumerator()
        {
            return base.GetEnumerator();
        }
    }
}
