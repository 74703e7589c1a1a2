using System;

namespace RalleBex.SearchControl
{
    
    //*************************************************************************************************
    // Name:   StopVideoPlaybackEventHandler
    // Date:   11 May 2011
    //*************************************************************************************************

    #region StopVideoPlaybackEventHandler

    /// <summary>
    /// Represents the method that will handle the stop video playback event.
    /// </summary>
    /// <param name="sender">A System.Object representing the source of the event.</param>
    /// <param name="args">The data associated with the event.</param>
    public delegate void StopVideoPlayback(object sender, EventArgs args);

    #endregion StopVideoPlaybackEventHandler

}
