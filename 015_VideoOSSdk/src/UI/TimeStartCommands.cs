using System.Runtime.InteropServices;

namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// Defines where playback starts.
	/// </summary>
    [ComVisible(true)]
	public enum TimeStartCommands
	{
		/// <summary>
		/// Start playback from a given time.
		/// </summary>
		FromTime,
		/// <summary>
		/// Start playback from the start.
		/// </summary>
		FromStart,
		/// <summary>
		/// Start playback from the trigger.
		/// </summary>
		FromTrigger
	}
}
