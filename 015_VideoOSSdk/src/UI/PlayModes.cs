using System.Runtime.InteropServices;

namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// The playback modes available.
	/// </summary>
    [ComVisible(true)]
	public enum PlayModes
	{
		/// <summary>
		/// Plays current sequence. Stops when sequence has ended.
		/// </summary>
		CurrentSequence, 
		/// <summary>
		/// Plays current sequence, and repeats it until stopped.
		/// </summary>
		RepeatSequence, 
		/// <summary>
		/// Plays multiple sequences, until stopped.
		/// </summary>
		MultipleSequences, 
		/// <summary>
		/// Plays multiple sequences backwards in time, until stopped.
		/// </summary>
		MultipleSequencesBackwards,
		/// <summary>
		/// Shows single images; playback does not move on by itself.
		/// </summary>
		SingleImage
	}
}
