namespace VideoOS.Sdk.UI
{
    /// <summary>
    /// Represents the method that will handle the event when the <see cref="ImageViewerControl.ImageReceived"/> event is raised. 
    /// </summary>
    /// <remarks>
    /// When an image is received the handler method connected to this delegate will be called.</remarks>
    public delegate void ImageReceivedEventHandler(object sender, ImageReceivedEventArgs e);
}
