// Stand-in for the COM interop assembly of the VMS image viewer ActiveX control: the control's
// COM type, which the SDK's ImageViewerControl hands out as its OCX object.
namespace VideoOS.RemoteViewer.ImageViewerActiveXDotNet
{
    /// <summary>The viewer control's COM object.</summary>
    public interface ImageViewer
    {
    }
}
