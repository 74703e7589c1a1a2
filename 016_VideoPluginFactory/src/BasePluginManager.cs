/*
 * Holds state shared by plugin managers: a map from integer VMS id to plugin, lazily built
 * capabilities, and two export settings that are stored and returned unchanged. Subclasses fill
 * the protected map, and the public property returns that same dictionary.
 */
using System.Collections.Generic;
using BaseVideoPlugin;
using log4net;
using VMSAdapterPlugin;
using FileVideoPlugin;

namespace VideoPluginFactory
{
    public abstract class BasePluginManager
    {
        protected Dictionary<int, BasePlugin> MyVideoPluginsDictionary;
        public Dictionary<int, BasePlugin> VideoPluginsDictionary
        {
            get { return MyVideoPluginsDictionary; }
        }

        PluginCapabilities _capabilities;
        public PluginCapabilities Capabilities
        {
            get
            {
                // Built on the first read and reused afterwards, so every caller gets the same
                // instance.
                return _capabilities ?? (_capabilities = new PluginCapabilities());
            }
        }

        private uint _exportFrameRate;
        public uint ExportFrameRate
        {
            get { return _exportFrameRate; }
            set { _exportFrameRate = value; }
        }

        private uint _exportImagesCount;
        public uint ExportImagesCount
        {
            get { return _exportImagesCount; }
            set { _exportImagesCount = value; }
        }
    }
}
