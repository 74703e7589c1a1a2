using System.Runtime.InteropServices;

using VideoOS.Sdk;
using VideoOS.Sdk.SystemInformation;

namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// Defines the playback mode of the <see cref="ImageViewerControl">ImageViewerControl</see>.
	/// </summary>
    [ComVisible(true)]
	public enum ViewerMode	
	{
		/// <summary>
		/// Live mode.
		/// </summary>
		Live,
		/// <summary>
		/// Browse mode.
		/// </summary>
		Browse,
	}
}
