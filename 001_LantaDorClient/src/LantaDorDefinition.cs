using System;
using System.Collections.Generic;

using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace LantaDor.Client
{
    /// <summary>
    /// The plug-in definition the host creates first: it names the plug-in and hands the host
    /// the view-item plug-in whose manager creates LantaDorWorkSpaceViewItemUserControl.
    /// </summary>
    public class LantaDorDefinition : PluginDefinition
    {
        internal static readonly Guid LantaDorPluginId = new Guid("70d12a9f-6864-4543-83a0-1541577f9707");
        /// <summary>Kind of the configuration items that hold the gateway settings.</summary>
        internal static readonly Guid LantaDorKind = new Guid("fc8bd0b2-c531-4ec1-8f5a-816d305f2b84");
        internal static readonly Guid LantaDorViewItemKind = new Guid("bd3d3251-31df-4129-a290-5d9831ba8f82");

        public override Guid Id
        {
            get { return LantaDorPluginId; }
        }

        public override string Name
        {
            get { return "LantaDor"; }
        }

        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get { return new List<ViewItemPlugin> { new LantaDorViewItemPlugin() }; }
        }
    }

    public class LantaDorViewItemPlugin : ViewItemPlugin
    {
        public override Guid Id
        {
            get { return LantaDorDefinition.LantaDorViewItemKind; }
        }

        public override string Name
        {
            get { return "LantaDor"; }
        }

        public override ViewItemManager GenerateViewItemManager()
        {
            return new LantaDorViewItemManager();
        }
    }

    public class LantaDorViewItemManager : ViewItemManager
    {
        public override ViewItemUserControl GenerateViewItemUserControl()
        {
            return new LantaDorWorkSpaceViewItemUserControl();
        }
    }
}
