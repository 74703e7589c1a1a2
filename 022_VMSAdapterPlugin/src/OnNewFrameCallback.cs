/*
 * Declares the callback for a new frame's size, timestamp and request id.
 */
namespace VMSAdapterPlugin
{
    public delegate void OnNewFrameCallbackDelegate(uint bufferSize, double timestamp, uint requestId);
}
