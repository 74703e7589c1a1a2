namespace RalleBex.SearchControl.Properties {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("RalleBex.SearchControl.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string CAPTION_ACROBAT_INSTALL {
            get { return ResourceManager.GetString("CAPTION_ACROBAT_INSTALL", resourceCulture); }
        }

        public static string CAPTION_ADD_QUERY {
            get { return ResourceManager.GetString("CAPTION_ADD_QUERY", resourceCulture); }
        }

        public static string CAPTION_DELETE_QUERY {
            get { return ResourceManager.GetString("CAPTION_DELETE_QUERY", resourceCulture); }
        }

        public static string CAPTION_DRAW_AREA {
            get { return ResourceManager.GetString("CAPTION_DRAW_AREA", resourceCulture); }
        }

        public static string CAPTION_DRAW_LINE {
            get { return ResourceManager.GetString("CAPTION_DRAW_LINE", resourceCulture); }
        }

        public static string CAPTION_ERROR {
            get { return ResourceManager.GetString("CAPTION_ERROR", resourceCulture); }
        }

        public static string CAPTION_EVENT_THUBNAILS {
            get { return ResourceManager.GetString("CAPTION_EVENT_THUBNAILS", resourceCulture); }
        }

        public static string CAPTION_EXCEL_INSTALL {
            get { return ResourceManager.GetString("CAPTION_EXCEL_INSTALL", resourceCulture); }
        }

        public static string CAPTION_EXCEL_SUPPORT_INSTALL {
            get { return ResourceManager.GetString("CAPTION_EXCEL_SUPPORT_INSTALL", resourceCulture); }
        }

        public static string CAPTION_FILE_NAME_ERROR {
            get { return ResourceManager.GetString("CAPTION_FILE_NAME_ERROR", resourceCulture); }
        }

        public static string CAPTION_HEATMAP {
            get { return ResourceManager.GetString("CAPTION_HEATMAP", resourceCulture); }
        }

        public static string CAPTION_QUERY_RESULT {
            get { return ResourceManager.GetString("CAPTION_QUERY_RESULT", resourceCulture); }
        }

        public static string CAPTION_REPORT {
            get { return ResourceManager.GetString("CAPTION_REPORT", resourceCulture); }
        }

        public static string CAPTION_SAVE_QUERY {
            get { return ResourceManager.GetString("CAPTION_SAVE_QUERY", resourceCulture); }
        }

        public static string CAPTION_SAVE_RESULT {
            get { return ResourceManager.GetString("CAPTION_SAVE_RESULT", resourceCulture); }
        }

        public static string CAPTION_SAVE_VIDEO {
            get { return ResourceManager.GetString("CAPTION_SAVE_VIDEO", resourceCulture); }
        }

        public static string CAPTION_SEARCH_COUNT {
            get { return ResourceManager.GetString("CAPTION_SEARCH_COUNT", resourceCulture); }
        }

        public static string CAPTION_SELECT_RESULT {
            get { return ResourceManager.GetString("CAPTION_SELECT_RESULT", resourceCulture); }
        }

        public static string CAPTION_STATISTICS_REPORT {
            get { return ResourceManager.GetString("CAPTION_STATISTICS_REPORT", resourceCulture); }
        }

        public static string CAPTION_TARGET_PATH {
            get { return ResourceManager.GetString("CAPTION_TARGET_PATH", resourceCulture); }
        }

        public static string CAPTION_VIDEO_SUMMARY {
            get { return ResourceManager.GetString("CAPTION_VIDEO_SUMMARY", resourceCulture); }
        }

        public static string CAPTION_VMS_ERROR {
            get { return ResourceManager.GetString("CAPTION_VMS_ERROR", resourceCulture); }
        }

        public static string CAPTION_WARNING {
            get { return ResourceManager.GetString("CAPTION_WARNING", resourceCulture); }
        }

        public static string MAX_HEIGHT_FEET {
            get { return ResourceManager.GetString("MAX_HEIGHT_FEET", resourceCulture); }
        }

        public static string MAX_HEIGHT_METER {
            get { return ResourceManager.GetString("MAX_HEIGHT_METER", resourceCulture); }
        }

        public static string MAX_SIZE_FEET {
            get { return ResourceManager.GetString("MAX_SIZE_FEET", resourceCulture); }
        }

        public static string MAX_SIZE_METER {
            get { return ResourceManager.GetString("MAX_SIZE_METER", resourceCulture); }
        }

        public static string MIN_HEIGHT_FEET {
            get { return ResourceManager.GetString("MIN_HEIGHT_FEET", resourceCulture); }
        }

        public static string MIN_HEIGHT_METER {
            get { return ResourceManager.GetString("MIN_HEIGHT_METER", resourceCulture); }
        }

        public static string MIN_SIZE_FEET {
            get { return ResourceManager.GetString("MIN_SIZE_FEET", resourceCulture); }
        }

        public static string MIN_SIZE_METER {
            get { return ResourceManager.GetString("MIN_SIZE_METER", resourceCulture); }
        }

        public static string MSG_ACROBAT_INSTALL {
            get { return ResourceManager.GetString("MSG_ACROBAT_INSTALL", resourceCulture); }
        }

        public static string MSG_ADD_QUERY {
            get { return ResourceManager.GetString("MSG_ADD_QUERY", resourceCulture); }
        }

        public static string MSG_CONNECTION_CAPTION {
            get { return ResourceManager.GetString("MSG_CONNECTION_CAPTION", resourceCulture); }
        }

        public static string MSG_CONNECTION_ERROR {
            get { return ResourceManager.GetString("MSG_CONNECTION_ERROR", resourceCulture); }
        }

        public static string MSG_CROWDING_HELP {
            get { return ResourceManager.GetString("MSG_CROWDING_HELP", resourceCulture); }
        }

        public static string MSG_DELETE_QUERY {
            get { return ResourceManager.GetString("MSG_DELETE_QUERY", resourceCulture); }
        }

        public static string MSG_DISABLE_ZOOM_THUMBS {
            get { return ResourceManager.GetString("MSG_DISABLE_ZOOM_THUMBS", resourceCulture); }
        }

        public static string MSG_DIVX_CODEC_ERROR {
            get { return ResourceManager.GetString("MSG_DIVX_CODEC_ERROR", resourceCulture); }
        }

        public static string MSG_ENABLE_ZOOM_THUMBS {
            get { return ResourceManager.GetString("MSG_ENABLE_ZOOM_THUMBS", resourceCulture); }
        }

        public static string MSG_ERROR_CONNECT_FILEPLUGIN {
            get { return ResourceManager.GetString("MSG_ERROR_CONNECT_FILEPLUGIN", resourceCulture); }
        }

        public static string MSG_ERROR_CONNECT_VMS {
            get { return ResourceManager.GetString("MSG_ERROR_CONNECT_VMS", resourceCulture); }
        }

        public static string MSG_ERROR_NO_VMS_SELECTED {
            get { return ResourceManager.GetString("MSG_ERROR_NO_VMS_SELECTED", resourceCulture); }
        }

        public static string MSG_EXCEL_INSTALL {
            get { return ResourceManager.GetString("MSG_EXCEL_INSTALL", resourceCulture); }
        }

        public static string MSG_EXCEL_SUPPORT_INSTALL {
            get { return ResourceManager.GetString("MSG_EXCEL_SUPPORT_INSTALL", resourceCulture); }
        }

        public static string MSG_EXPORT_ERROR {
            get { return ResourceManager.GetString("MSG_EXPORT_ERROR", resourceCulture); }
        }

        public static string MSG_FILE_NAME_ERROR {
            get { return ResourceManager.GetString("MSG_FILE_NAME_ERROR", resourceCulture); }
        }

        public static string MSG_HELP_COLOR {
            get { return ResourceManager.GetString("MSG_HELP_COLOR", resourceCulture); }
        }

        public static string MSG_HELP_DWELL {
            get { return ResourceManager.GetString("MSG_HELP_DWELL", resourceCulture); }
        }

        public static string MSG_HELP_RESULT {
            get { return ResourceManager.GetString("MSG_HELP_RESULT", resourceCulture); }
        }

        public static string MSG_HELP_TIME {
            get { return ResourceManager.GetString("MSG_HELP_TIME", resourceCulture); }
        }

        public static string MSG_LINE_MUST_BE_DRAWN {
            get { return ResourceManager.GetString("MSG_LINE_MUST_BE_DRAWN", resourceCulture); }
        }

        public static string MSG_LINE_SINGLE_SENSOR {
            get { return ResourceManager.GetString("MSG_LINE_SINGLE_SENSOR", resourceCulture); }
        }

        public static string MSG_METADATA_ERROR {
            get { return ResourceManager.GetString("MSG_METADATA_ERROR", resourceCulture); }
        }

        public static string MSG_MORE_RESULTS {
            get { return ResourceManager.GetString("MSG_MORE_RESULTS", resourceCulture); }
        }

        public static string MSG_NO_SENSORS_SELECTED {
            get { return ResourceManager.GetString("MSG_NO_SENSORS_SELECTED", resourceCulture); }
        }

        public static string MSG_OCCUPANCY_HELP {
            get { return ResourceManager.GetString("MSG_OCCUPANCY_HELP", resourceCulture); }
        }

        public static string MSG_QUERY_EXECUTE {
            get { return ResourceManager.GetString("MSG_QUERY_EXECUTE", resourceCulture); }
        }

        public static string MSG_QUERY_SAVE_ERROR {
            get { return ResourceManager.GetString("MSG_QUERY_SAVE_ERROR", resourceCulture); }
        }

        public static string MSG_REF_IMAGE {
            get { return ResourceManager.GetString("MSG_REF_IMAGE", resourceCulture); }
        }

        public static string MSG_SAVE_QUERY {
            get { return ResourceManager.GetString("MSG_SAVE_QUERY", resourceCulture); }
        }

        public static string MSG_SAVE_RESULT {
            get { return ResourceManager.GetString("MSG_SAVE_RESULT", resourceCulture); }
        }

        public static string MSG_SAVE_VIDEO {
            get { return ResourceManager.GetString("MSG_SAVE_VIDEO", resourceCulture); }
        }

        public static string MSG_SAVE_VIDEO_ERROR {
            get { return ResourceManager.GetString("MSG_SAVE_VIDEO_ERROR", resourceCulture); }
        }

        public static string MSG_SDK_NotInstalled {
            get { return ResourceManager.GetString("MSG_SDK_NotInstalled", resourceCulture); }
        }

        public static string MSG_SELECT_RESULT {
            get { return ResourceManager.GetString("MSG_SELECT_RESULT", resourceCulture); }
        }

        public static string MSG_SELECT_SAVE_RESULT {
            get { return ResourceManager.GetString("MSG_SELECT_SAVE_RESULT", resourceCulture); }
        }

        public static string MSG_WRITE_PERMISSION {
            get { return ResourceManager.GetString("MSG_WRITE_PERMISSION", resourceCulture); }
        }

        public static string RES_ADD_RESULTS {
            get { return ResourceManager.GetString("RES_ADD_RESULTS", resourceCulture); }
        }

        public static string RES_ALL_SENSOR_NAME {
            get { return ResourceManager.GetString("RES_ALL_SENSOR_NAME", resourceCulture); }
        }

        public static string RES_CANCEL {
            get { return ResourceManager.GetString("RES_CANCEL", resourceCulture); }
        }

        public static string RES_DELETE_OBJECT {
            get { return ResourceManager.GetString("RES_DELETE_OBJECT", resourceCulture); }
        }

        public static string RES_DELETE_SELECTED_OBJECTS {
            get { return ResourceManager.GetString("RES_DELETE_SELECTED_OBJECTS", resourceCulture); }
        }

        public static string RES_DETAILS {
            get { return ResourceManager.GetString("RES_DETAILS", resourceCulture); }
        }

        public static string RES_EXPAND_VIDEO {
            get { return ResourceManager.GetString("RES_EXPAND_VIDEO", resourceCulture); }
        }

        public static string RES_EXPORT_SUMMARY {
            get { return ResourceManager.GetString("RES_EXPORT_SUMMARY", resourceCulture); }
        }

        public static string RES_HEATMAP_ERROR {
            get { return ResourceManager.GetString("RES_HEATMAP_ERROR", resourceCulture); }
        }

        public static string RES_IMAGE_FILTER {
            get { return ResourceManager.GetString("RES_IMAGE_FILTER", resourceCulture); }
        }

        public static string RES_LESS_DETAILS {
            get { return ResourceManager.GetString("RES_LESS_DETAILS", resourceCulture); }
        }

        public static string RES_MAPS_VIEW {
            get { return ResourceManager.GetString("RES_MAPS_VIEW", resourceCulture); }
        }

        public static string RES_MAX_DWELL_TIME_Value {
            get { return ResourceManager.GetString("RES_MAX_DWELL_TIME_Value", resourceCulture); }
        }

        public static string RES_MAX_EVENTS {
            get { return ResourceManager.GetString("RES_MAX_EVENTS", resourceCulture); }
        }

        public static string RES_NO_SENSORS {
            get { return ResourceManager.GetString("RES_NO_SENSORS", resourceCulture); }
        }

        public static string RES_OBJECT_DETAILS {
            get { return ResourceManager.GetString("RES_OBJECT_DETAILS", resourceCulture); }
        }

        public static string RES_PANORAMIC_CAMERAS_RULES_ALL {
            get { return ResourceManager.GetString("RES_PANORAMIC_CAMERAS_RULES_ALL", resourceCulture); }
        }

        public static string RES_PANORAMIC_CAMERAS_RULES_SOME {
            get { return ResourceManager.GetString("RES_PANORAMIC_CAMERAS_RULES_SOME", resourceCulture); }
        }

        public static string RES_RETRY_IMAGE {
            get { return ResourceManager.GetString("RES_RETRY_IMAGE", resourceCulture); }
        }

        public static string RES_SEARCHTIME_NOT_MATCH {
            get { return ResourceManager.GetString("RES_SEARCHTIME_NOT_MATCH", resourceCulture); }
        }

        public static string RES_SELECT {
            get { return ResourceManager.GetString("RES_SELECT", resourceCulture); }
        }

        public static string RES_SENSORS_VIEW {
            get { return ResourceManager.GetString("RES_SENSORS_VIEW", resourceCulture); }
        }

        public static string RES_SHRINK_VIDEO {
            get { return ResourceManager.GetString("RES_SHRINK_VIDEO", resourceCulture); }
        }

        public static string RES_TITLE_EXPORT {
            get { return ResourceManager.GetString("RES_TITLE_EXPORT", resourceCulture); }
        }

        public static string RES_UNSELECT {
            get { return ResourceManager.GetString("RES_UNSELECT", resourceCulture); }
        }

        public static string RES_VIEW_PATH {
            get { return ResourceManager.GetString("RES_VIEW_PATH", resourceCulture); }
        }

        public static string RES_VIEW_SUMMARY {
            get { return ResourceManager.GetString("RES_VIEW_SUMMARY", resourceCulture); }
        }

        public static string RES_VIEW_TARGETS {
            get { return ResourceManager.GetString("RES_VIEW_TARGETS", resourceCulture); }
        }

        public static string RES_VIRTUAL_PTZ_DISABLED {
            get { return ResourceManager.GetString("RES_VIRTUAL_PTZ_DISABLED", resourceCulture); }
        }

        public static string RES_VIRTUAL_PTZ_ENABLED {
            get { return ResourceManager.GetString("RES_VIRTUAL_PTZ_ENABLED", resourceCulture); }
        }

        public static string VIDEOSUMMARY_RESULTS_LIMIT {
            get { return ResourceManager.GetString("VIDEOSUMMARY_RESULTS_LIMIT", resourceCulture); }
        }

        public static string WRN_CANT_VIEW_PLAYBACK {
            get { return ResourceManager.GetString("WRN_CANT_VIEW_PLAYBACK", resourceCulture); }
        }

        public static string WRN_EXPORT_TOO_LONG {
            get { return ResourceManager.GetString("WRN_EXPORT_TOO_LONG", resourceCulture); }
        }

        public static System.Drawing.Bitmap Camera {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Camera", resourceCulture))); }
        }

        public static System.Drawing.Bitmap DisableBoxes {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("DisableBoxes", resourceCulture))); }
        }

        public static System.Drawing.Bitmap EnableBoxes {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("EnableBoxes", resourceCulture))); }
        }

        public static System.Drawing.Bitmap ExpandVideo {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ExpandVideo", resourceCulture))); }
        }

        public static System.Drawing.Bitmap HelpToolTip {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("HelpToolTip", resourceCulture))); }
        }

        public static System.Drawing.Bitmap IconHeatMap {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconHeatMap", resourceCulture))); }
        }

        public static System.Drawing.Bitmap IconPath {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconPath", resourceCulture))); }
        }

        public static System.Drawing.Bitmap IconStat {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconStat", resourceCulture))); }
        }

        public static System.Drawing.Bitmap IconThumbs {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconThumbs", resourceCulture))); }
        }

        public static System.Drawing.Bitmap IconVideo {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("IconVideo", resourceCulture))); }
        }

        public static System.Drawing.Bitmap Map {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Map", resourceCulture))); }
        }

        public static System.Drawing.Bitmap PTZSensorFault {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("PTZSensorFault", resourceCulture))); }
        }

        public static System.Drawing.Bitmap PTZSensorOK {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("PTZSensorOK", resourceCulture))); }
        }

        public static System.Drawing.Bitmap Refresh {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Refresh", resourceCulture))); }
        }

        public static System.Drawing.Bitmap ShrinkVideo {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("ShrinkVideo", resourceCulture))); }
        }

        public static System.Drawing.Bitmap SortResultsAsc {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SortResultsAsc", resourceCulture))); }
        }

        public static System.Drawing.Bitmap SortResultsDesc {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("SortResultsDesc", resourceCulture))); }
        }

        public static System.Drawing.Bitmap expand {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("expand", resourceCulture))); }
        }
    }
}
