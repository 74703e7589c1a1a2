namespace VideoOS.Sdk.UI
{
	/// <summary>
	/// Play direction.
	/// </summary>
	public enum PlayDirection	
	{
		/// <summary>
		/// Forward playback direction.
		/// </summary>
		Forward,
		/// <summary>
		/// Backward playback direction.
		/// </summary>
		Backward,
	}		
}
