namespace RalleBex.Data
{
    /// <summary>
    /// Status of fetching an event image, shown to the user when no image is available.
    /// </summary>
    public enum EventImageState
    {
        Retrieving,
        Received,
        Failed,
        NoRecording,
        NoSdk,
        NoCiscoSdk,
        NoFile,
        UnsupportedOS,
        NoConnection
    }
}
