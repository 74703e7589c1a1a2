namespace FileVideoPlugin
{
    /// <summary>
    /// State of a FileVideoPlugin thumbnail run; the search control calls Processing OnGoing.
    /// </summary>
    public enum GetThumbnailsStatus
    {
        Terminated,
        Processing,
        Terminating,
        OnGoing = Processing
    }
}
