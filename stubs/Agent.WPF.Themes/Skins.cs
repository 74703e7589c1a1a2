// Stand-in for the skin loader library (namespace Agent.WPF.Themes.Skins): a skin is a resource
// dictionary kept in an assembly, merged into the application's resources while it is loaded.
using System;
using System.Reflection;
using System.Windows;

namespace Agent.WPF.Themes.Skins
{
    public abstract class Skin
    {
        private ResourceDictionary _resources;

        public string Name { get; private set; }

        protected Skin(string name)
        {
            Name = name;
        }

        protected abstract ResourceDictionary LoadResources();

        public void Load()
        {
            _resources = LoadResources();
            if (Application.Current != null)
                Application.Current.Resources.MergedDictionaries.Add(_resources);
        }

        public void Unload()
        {
            if (_resources != null && Application.Current != null)
                Application.Current.Resources.MergedDictionaries.Remove(_resources);
            _resources = null;
        }
    }

    /// <summary>A skin whose dictionary is the page "&lt;name&gt;.xaml" of the assembly at dllPath.</summary>
    public class DirectAssemblySkin : Skin
    {
        private readonly string _dllPath;

        public DirectAssemblySkin(string name, string dllPath) : base(name)
        {
            _dllPath = dllPath;
        }

        protected override ResourceDictionary LoadResources()
        {
            Assembly assembly = Assembly.LoadFrom(_dllPath);
            var uri = new Uri("/" + assembly.GetName().Name + ";component/" + Name + ".xaml", UriKind.Relative);
            return (ResourceDictionary)Application.LoadComponent(uri);
        }
    }
}
