using System.Runtime.InteropServices;
using System;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// Provides access to properties of image data. 
    /// </summary>
    [ComVisible (true)]
	[ Guid("11055E74-4A92-4c00-B3FB-8774C6129127"),
	InterfaceType( ComInterfaceType.InterfaceIsIDispatch )
	]
	public interface IImageReceivedEventArgs
	{
		/// <summary>
		/// Contains the exact time stamp of the image received.
		/// </summary>
		DateTime Time { get; }
    }
}
