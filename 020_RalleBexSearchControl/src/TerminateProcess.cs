namespace RalleBex.SearchControl
{
	using System;

	#region TerminateAppEventHandler

	/// <summary>
	/// Terminates the running process (application)
	/// </summary>
	public delegate void TerminateAppEventHandler(object sender, EventArgs args);

	#endregion TerminateAppEventHandler
}
