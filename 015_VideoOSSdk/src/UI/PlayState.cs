using System.Runtime.InteropServices;

namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// Enum for direction of playback of time in seconds.
	/// </summary>
    [ComVisible(true)]
	public enum PlayState
	{
		/// <summary>
		/// Playing soundtrack in reverse.
		/// </summary>
		Reverse = -1,
		/// <summary>
		/// Stop playing soundtrack.
		/// </summary>
		Stop = 0,
		/// <summary>
		/// Playing soundtrack forward.
		/// </summary>
		Forward = 1
	}
}
