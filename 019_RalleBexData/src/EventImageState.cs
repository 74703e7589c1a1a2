/*
 * Gives the load states of an event's image, with the search control's names added as aliases that
 * share the underlying values.
 */
namespace RalleBex.Data
{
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
        NoConnection,
        Retry,

        // Names used by the search control.
        NotStarted = Retrieving,
        /// <summary>
        /// An alias has the same value as its target, so ThumNotLoaded == Retrieving is true, and
        /// ToString on such a value may give either name.
        /// </summary>
        ThumNotLoaded = Retrieving,
        ImageReceived = Received,
        Loaded = Received,
        Error = Failed,
        NoVideo = NoRecording,
        FileNotFound = NoFile,
        NoVMS = NoSdk,
        VmsUnsupported = UnsupportedOS,
        NoMilestoneConnection = NoConnection,
        NoMilestone7Connection = NoConnection
    }
}
