using System;
using System.Runtime.InteropServices;

using VideoOS.Sdk;

namespace VideoOS.Sdk.UI.ComInterfaces
{
    /// <summary>
    /// This interface is the interface to the SDK developer for the <see cref="ImageViewerControl">ImageViewerControl</see> class. It contains events and delegates.
    /// </summary>
	[ ComVisible(true), Guid("C01B91D3-20AA-4bd5-AC88-C2D0D7663424"), 
      InterfaceType( ComInterfaceType.InterfaceIsIDispatch )
	]
	public interface IImageViewerControlEvents : SystemInformation.ComInterfaces.IConnectionStatesEvents
	{
		/// <summary>
		/// This event will be fired when the connection changes state - from connecting, to connected to disconnecting, to disconnected.
		/// </summary>
		[DispId(1)]
        new void ConnectionStateChanged(object sender, SystemInformation.ConnectionStateChangedEventArgs e);

		/// <summary>
		/// This occurs when new data is available and needs to be displayed.
		/// </summary>
        [DispId(2)]
        void ImageReceived(object sender, ImageReceivedEventArgs e);

		/// <summary>
		/// This occurs when the end of recorded data is reached.
		/// </summary>
        [DispId(3)]
        void SequenceEnded(object sender, System.EventArgs e);

	}
}
