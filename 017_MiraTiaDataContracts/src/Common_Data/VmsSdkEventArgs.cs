/*
 * Event payload carrying one VideoPluginType value, set by the constructor and publicly writable
 * afterwards.
 */
using System;

using BaseVideoPlugin;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class VmsSdkEventArgs : EventArgs
    {
        public VideoPluginType VideoPluginType { get; set; }

        public VmsSdkEventArgs(VideoPluginType videoPluginType)
        {
            VideoPluginType = videoPluginType;
        }
    }
}
