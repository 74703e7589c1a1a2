using System.Runtime.InteropServices;

namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// Navigation commands for moving through recorded data.
	/// </summary>
    [ComVisible(true)]
	public enum GotoCommands
	{
		/// <summary>
		/// Go to the start of the recording.
		/// </summary>
		GotoStart,
		/// <summary>
		/// Go to the end of the recording.
		/// </summary>
		GotoEnd,
		/// <summary>
		/// Go to the next image.
		/// </summary>
		GotoNext,
		/// <summary>
		/// Go to the previous image.
		/// </summary>
		GotoPrevious,
		/// <summary>
		/// Go to the next sequence.
		/// </summary>
		GotoNextSequence,
		/// <summary>
		/// Go to the previous sequence.
		/// </summary>
		GotoPreviousSequence
	}
}
