namespace WPFUtils
{
    /// <summary>
    /// Kind of a user message; it picks the buttons of UserMessage. Callers spell the same kind
    /// in several ways, so each spelling is an alias of the IMAGE_* member it means.
    /// </summary>
    public enum ImageType
    {
        IMAGE_ERROR,
        IMAGE_INFORMATION,
        IMAGE_WARNING,
        IMAGE_QUERY,

        Error = IMAGE_ERROR,
        ERROR = IMAGE_ERROR,
        IMG_ERROR = IMAGE_ERROR,
        Information = IMAGE_INFORMATION,
        INFO = IMAGE_INFORMATION,
        Warning = IMAGE_WARNING,
        WARNING = IMAGE_WARNING,
        IMG_WARNING = IMAGE_WARNING,
        Exclamation = IMAGE_WARNING,
        ALERT = IMAGE_WARNING,
        Question = IMAGE_QUERY,
    }

    /// <summary>
    /// The application a shared control or login is used by.
    /// </summary>
    public enum AppType
    {
        APP_GARSAREN,
        Begonia,
        SavViAnalyst,
        InstantSearch,
        Configuration,
    }

    /// <summary>
    /// Choice made in ConfigurationReportNotification: view the report, run the search, or stop
    /// it. The upper-case spellings are the search's names for the same three choices.
    /// </summary>
    public enum Report_Type
    {
        Report_View,
        Perform_Search,
        Cancel_Search,

        INCLUDE_DEBUGGER = Report_View,
        SEND = Perform_Search,
        DONT_SEND = Cancel_Search,
    }

    /// <summary>
    /// Source of the played video: a video-management system or a file.
    /// </summary>
    public enum VideoPluginsType
    {
        VMS,
        FILE,

        File = FILE,
    }
}
