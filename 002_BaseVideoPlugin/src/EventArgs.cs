/*
 * Defines the argument classes plugins pass with their notifications, a status enum with alias
 * names, and the delegate types plugin events use.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BaseVideoPlugin
{
    public class ExportImageArgs : EventArgs
    {
        public Bitmap VideoBitmap_;
        public DateTime PlaybackTime_;

        public ExportImageArgs(Bitmap videoBitmap, DateTime playbackTime)
        {
            VideoBitmap_ = videoBitmap;
            PlaybackTime_ = playbackTime;
        }

        /// <summary>
        /// Sets only the playback time; VideoBitmap_ stays null, so handlers must check it before
        /// drawing.
        /// </summary>
        public ExportImageArgs(uint imagePosition, DateTime playbackTime)
        {
            PlaybackTime_ = playbackTime;
        }
    }

    public class SendImageArgs : EventArgs
    {
        /// <summary>
        /// The array is stored as given, so the sender and handlers share the same bytes.
        /// </summary>
        public byte[] VideoImage_;
        public DateTime PlaybackTime_;

        public SendImageArgs(byte[] VideoImage, DateTime playbackTime)
        {
            VideoImage_ = VideoImage;
            PlaybackTime_ = playbackTime;
        }
    }

    public enum VideoStatus
    {
        Success = 0,
        NoConnection = 1,
        NoRecording = 2,
        NoMoreData = 3,
        // The search control's spellings for the same states.
        Connecting = NoConnection,
        Error = NoRecording
    }

    public class VMSConnectionErrorArgs : EventArgs
    {
        public int Result;
        public string ErrorMessage;
        /// <summary>
        /// True unless the three-argument constructor says otherwise, so both shorter constructors
        /// report a connection error.
        /// </summary>
        public bool IsConnectionError = true;

        public VMSConnectionErrorArgs(int result, string errorMessage, bool isConnectionError)
        {
            Result = result;
            ErrorMessage = errorMessage;
            IsConnectionError = isConnectionError;
        }

        public VMSConnectionErrorArgs(int result, string errorMessage)
        {
            Result = result;
            ErrorMessage = errorMessage;
            IsConnectionError = true;
        }

        public VMSConnectionErrorArgs()
        {
            Result = 0;
            ErrorMessage = "";
            IsConnectionError = true;
        }
    }

    public class EndExportArgs : EventArgs
    {
        public bool Success = false;

        public EndExportArgs(bool success)
        {
            Success = success;
        }
    }
    
    public delegate void EventImageReadyEventHandler(object sender, EventImageDataEventArgs args);
    public delegate void ExportImageHandler(object sender, ExportImageArgs args);
    public delegate void VMSConnectionErrorHandler(object sender, VMSConnectionErrorArgs args);
    public delegate void SendImageHandler(object sender, SendImageArgs args);
    public delegate void EndExportHandler(object sender, EndExportArgs success);
    public delegate void Connection_MadeHandler(bool Success);
    public delegate void FaildGettingEventThumbnailHandler(object sender, FaildGettingEventThumbnailArgs args);

    /// <summary>
    /// These two, like Connection_MadeHandler, pass no sender, so a handler attached to several
    /// plugins cannot tell which raised it.
    /// </summary>
    public delegate void UpdateSensorImageHandler(string SourceStreamInfo, byte[] image);
    public delegate void CameraListReadyHandler(List<SensorInfo> SensorList);
}
