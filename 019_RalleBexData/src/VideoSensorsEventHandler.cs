/*
 * Declares the callback signature for events that carry VideoSensorsEventArgs.
 */
namespace RalleBex.Data
{
    public delegate void VideoSensorsEventHandler(VideoSensorsEventArgs e);
}
