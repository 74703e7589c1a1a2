// Stand-in for the VMS client SDK's VideoOS.Platform namespace: the host environment, its
// configuration items and the plug-in definition classes, with only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace VideoOS.Platform
{
    public enum EnvironmentType
    {
        Service,
        SmartClient,
        Administration,
        Standalone
    }

    /// <summary>The host's environment; the host sets EnvironmentType when it starts.</summary>
    public class EnvironmentManager
    {
        public static readonly EnvironmentManager Instance = new EnvironmentManager();

        public EnvironmentType EnvironmentType { get; set; } = EnvironmentType.SmartClient;
        public bool EnableConfigurationChangedService { get; set; }
        public bool TraceFunctionCalls { get; set; }
    }

    /// <summary>The host's client window; it themes the controls registered with it.</summary>
    public class ClientControl
    {
        public static readonly ClientControl Instance = new ClientControl();

        public void RegisterUIControlForAutoTheming(Control control)
        {
        }
    }

    /// <summary>A configuration item of a plug-in, with its name/value properties.</summary>
    public class Item
    {
        public Guid PluginId { get; set; }
        public Guid Kind { get; set; }
        public string Name { get; set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// The host's configuration items, read from ItemConfigurations.xml beside this assembly:
    /// &lt;Items&gt;&lt;Item PluginId=".." Kind=".." Name=".."&gt;&lt;Property Key=".." Value=".."/&gt;&lt;/Item&gt;&lt;/Items&gt;.
    /// </summary>
    public class Configuration
    {
        public static readonly Configuration Instance = new Configuration();

        public string FileName { get; set; } = Path.Combine(Path.GetDirectoryName(typeof(Configuration).Assembly.Location), "ItemConfigurations.xml");

        public List<Item> GetItemConfigurations(Guid pluginId, Item parent, Guid kind)
        {
            if (!File.Exists(FileName))
                return new List<Item>();
            return XDocument.Load(FileName).Root.Elements("Item")
                .Select(e =>
                {
                    var item = new Item { PluginId = new Guid((string)e.Attribute("PluginId")), Kind = new Guid((string)e.Attribute("Kind")), Name = (string)e.Attribute("Name") };
                    foreach (var p in e.Elements("Property"))
                        item.Properties[(string)p.Attribute("Key")] = (string)p.Attribute("Value");
                    return item;
                })
                .Where(i => i.PluginId == pluginId && i.Kind == kind)
                .ToList();
        }
    }

    /// <summary>What a plug-in hands the host: its id, name and view-item plug-ins.</summary>
    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }

        public virtual List<Client.ViewItemPlugin> ViewItemPlugins
        {
            get { return new List<Client.ViewItemPlugin>(); }
        }
    }
}
