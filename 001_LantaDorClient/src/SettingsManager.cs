using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Runtime.CompilerServices;
using log4net;
using BaseVideoPlugin;
using RalleBex.Data;

namespace LantaDor.Client
{
    /// <summary>
    /// The client's settings, kept in the appSettings of the plug-in's own LantaDor.dll.config under
    /// the property names. Init loads them; while tracking is on, each property set to a new value
    /// is marked changed, and SaveSettings writes the changed ones back to the file.
    /// </summary>
    public class SettingsManager
    {
        #region Members

        private static readonly ILog s_log = LogManager.GetLogger(typeof(SettingsManager));

        /// <summary>
        /// Keyed by property name. A name with no entry reads as the default of the property's
        /// type.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        /// <summary>
        /// Names of properties changed while tracking was on. SaveSettings writes only these keys.
        /// </summary>
        private readonly HashSet<string> _changes = new HashSet<string>();
        private bool _isTracking;

        #endregion //Members

        #region Properties

        public string ViServerAddress { get { return Get<string>(); } set { Set(value); } }
        public string SecondaryViServerAddress { get { return Get<string>(); } set { Set(value); } }
        public uint LBSWebServicePort { get { return Get<uint>(); } set { Set(value); } }
        public uint SecondaryLBSWebServicePort { get { return Get<uint>(); } set { Set(value); } }
        public int AuthenticationType { get { return Get<int>(); } set { Set(value); } }

        public uint SearchTimeout { get { return Get<uint>(); } set { Set(value); } }
        public uint SearchResultsLimit { get { return Get<uint>(); } set { Set(value); } }
        public uint VideoSummaryResultsLimit { get { return Get<uint>(); } set { Set(value); } }
        public uint EventsInPage { get { return Get<uint>(); } set { Set(value); } }
        public uint DisplayPagesWithThumbs { get { return Get<uint>(); } set { Set(value); } }
        public uint HeatMapRows { get { return Get<uint>(); } set { Set(value); } }
        public uint HeatMapColumns { get { return Get<uint>(); } set { Set(value); } }
        public uint QueryAutoRefreshSec { get { return Get<uint>(); } set { Set(value); } }

        public uint VideoPlaybackOffsetFromStart { get { return Get<uint>(); } set { Set(value); } }
        public uint VideoPlaybackOffsetFromEnd { get { return Get<uint>(); } set { Set(value); } }
        public uint VideoSummaryPlaybackOffsetFromStart { get { return Get<uint>(); } set { Set(value); } }
        public uint VideoSummaryPlaybackOffsetFromEnd { get { return Get<uint>(); } set { Set(value); } }
        public uint NMDPlaybackOffsetFromStart { get { return Get<uint>(); } set { Set(value); } }
        public uint MaxVehiclePlaybackTime { get { return Get<uint>(); } set { Set(value); } }

        public uint ThumbnailBorderLimit { get { return Get<uint>(); } set { Set(value); } }
        public uint OptimalZoomRatio { get { return Get<uint>(); } set { Set(value); } }
        public uint CenterZoomRatio { get { return Get<uint>(); } set { Set(value); } }
        public uint BoundingZoomRatio { get { return Get<uint>(); } set { Set(value); } }

        public int ShowMaxDwellTime { get { return Get<int>(); } set { Set(value); } }
        public int MilestoneSDKType { get { return Get<int>(); } set { Set(value); } }
        public int VMSKeyFrameDelay { get { return Get<int>(); } set { Set(value); } }
        public int VMSKeyFrameInterval { get { return Get<int>(); } set { Set(value); } }
        public int MaxMinutesForExport { get { return Get<int>(); } set { Set(value); } }

        public bool NotifyOnSensorConfigurationIssues { get { return Get<bool>(); } set { Set(value); } }
        public bool EnableOfflineSearch { get { return Get<bool>(); } set { Set(value); } }
        public bool ShowDebugInfo { get { return Get<bool>(); } set { Set(value); } }
        public bool ShowTimeRangeControl { get { return Get<bool>(); } set { Set(value); } }
        public bool SearchOnGarsaRenDisabledSensors { get { return Get<bool>(); } set { Set(value); } }
        public bool PauseOnPlaybackStart { get { return Get<bool>(); } set { Set(value); } }
        public bool EnableVirtualPTZ { get { return Get<bool>(); } set { Set(value); } }
        public bool ShowBoundingBoxes { get { return Get<bool>(); } set { Set(value); } }
        public bool ZoomThumbs { get { return Get<bool>(); } set { Set(value); } }
        public bool SortResults { get { return Get<bool>(); } set { Set(value); } }
        public bool LargeVideoPlayback { get { return Get<bool>(); } set { Set(value); } }
        public bool DrawSurfacePlane { get { return Get<bool>(); } set { Set(value); } }
        public bool DisableExportVideo { get { return Get<bool>(); } set { Set(value); } }
        public bool EnableVerintNextiva { get { return Get<bool>(); } set { Set(value); } }
        public bool VideoSummaryPlaybackNoGaps { get { return Get<bool>(); } set { Set(value); } }
        public bool ShowSelectedSensorsOnly { get { return Get<bool>(); } set { Set(value); } }

        public DayOfWeek StartOfWeek { get { return Get<DayOfWeek>(); } set { Set(value); } }
        public UnitSystemEnum UnitsOfMeasurement { get { return Get<UnitSystemEnum>(); } set { Set(value); } }
        public VideoPluginType VideoPluginType { get { return Get<VideoPluginType>(); } set { Set(value); } }

        public string LocationVideoClips { get { return Get<string>(); } set { Set(value); } }
        public string DefaultClipsLocation { get { return Get<string>(); } set { Set(value); } }
        public string MJPEGRecorderHistoryFile { get { return Get<string>(); } set { Set(value); } }

        /// <summary>True when a tracked change has not been reset yet.</summary>
        public bool IsDirty
        {
            get { return _changes.Count > 0; }
        }

        #endregion //Properties

        #region Ctor, Init

        public SettingsManager()
        {
        }

        /// <summary>
        /// Copies the values; the copy starts with no changes and tracking off.
        /// </summary>
        public SettingsManager(SettingsManager manager)
        {
            // The dictionary is copied, so setting a property on either instance leaves the other
            // unchanged.
            _values = new Dictionary<string, object>(manager._values);
        }

        /// <summary>
        /// Loads every setting that the file holds; the others keep their type defaults.
        /// </summary>
        public bool Init()
        {
            try
            {
                s_log.Debug("Initializing LantaDor configuration");
                var settings = OpenConfiguration().AppSettings.Settings;
                // Matching is by exact property name. The read-only IsDirty is skipped by the
                // CanWrite test.
                foreach (var property in GetType().GetProperties())
                {
                    var element = settings[property.Name];
                    if (element == null || !property.CanWrite)
                        continue;
                    s_log.Debug(String.Format("{0} = \"{1}\"", element.Key, element.Value));
                    // A value that does not parse, such as "abc" for a uint, throws here. The
                    // catch then makes Init return false, and properties not yet reached keep
                    // their earlier values.
                    _values[property.Name] = FromString(property.PropertyType, element.Value);
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Exception while reading config file. " + ex.ToString());
                return false;
            }
            return true;
        }

        #endregion //Ctor, Init

        #region Tracking

        public void StartTracking()
        {
            _isTracking = true;
        }

        public void StopTracking()
        {
            _isTracking = false;
        }

        /// <summary>Forgets the tracked changes.</summary>
        public void Reset()
        {
            _changes.Clear();
        }

        #endregion //Tracking

        #region Save

        /// <summary>
        /// Writes the changed settings to the file; returns false when nothing changed.
        /// </summary>
        public bool SaveSettings()
        {
            if (_changes.Count <= 0)
            {
                s_log.Debug("No LantaDor configuration changes to save.");
                return false;
            }
            s_log.Debug("Saving LantaDor configuration changes.");
            System.Configuration.Configuration config = OpenConfiguration();
            foreach (var name in _changes)
            {
                // Removing first makes Add store the new value alone under the key.
                config.AppSettings.Settings.Remove(name);
                config.AppSettings.Settings.Add(name, ToString(_values[name]));
            }
            // The change set is not cleared here, so IsDirty stays true and a later save writes
            // the same keys again until Reset is called.
            config.Save(ConfigurationSaveMode.Modified);
            return true;
        }

        #endregion //Save

        private static System.Configuration.Configuration OpenConfiguration()
        {
            // Given an assembly path, this opens that path plus ".config", i.e. the dll's own
            // config file beside it, not the host exe's.
            return ConfigurationManager.OpenExeConfiguration(typeof(SettingsManager).Assembly.Location);
        }

        private T Get<T>([CallerMemberName] string name = null)
        {
            object value;
            // The unboxing cast needs the stored object to be exactly T. FromString builds values
            // of the property's own type, so the types match.
            return _values.TryGetValue(name, out value) ? (T)value : default(T);
        }

        private void Set<T>(T value, [CallerMemberName] string name = null)
        {
            // Setting the current value, or the type default on a setting that was never loaded,
            // stores nothing and marks nothing.
            if (EqualityComparer<T>.Default.Equals(Get<T>(name), value))
                return;
            _values[name] = value;
            // Values set while tracking is off are kept in memory but never saved, unless a later
            // tracked change touches the same name.
            if (_isTracking)
                _changes.Add(name);
        }

        /// <summary>Booleans are stored as "1"/"0", enums by name, numbers in the invariant culture.</summary>
        private static object FromString(Type type, string value)
        {
            // Only the exact text "1" is true. "true", "0" and anything else read as false.
            if (type == typeof(bool))
                return value == "1";
            // Enum.Parse is case-sensitive and throws on an unknown name. Numeric text is accepted
            // too.
            if (type.IsEnum)
                return Enum.Parse(type, value);
            // For example, "30" for a uint property gives 30u. A negative or fractional value for
            // a uint throws.
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static string ToString(object value)
        {
            if (value is bool)
                return (bool)value ? "1" : "0";
            // Enums are written by name, which is the form FromString parses back.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
