using System;
using System.Windows.Controls;
using System.Windows;

using RalleBex.Data;

namespace RalleBex.VideoViewer
{
    /// <summary>
    /// Handlers get the time from e.TimeMS, not from the sender.
    /// </summary>
    public delegate void PlaybackTimeChangedEventHandler(object sender, PlaybackTimeChangedEventArgs e);
}
