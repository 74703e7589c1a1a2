using System;

namespace MiraTia.Data.Contracts.Common_Data
{
	/// <summary>
	/// All address fields start empty, so both flags stay false until AsAddress is set.
	/// </summary>
	public class AddAgentFailedArgs : EventArgs
	{
		public string Address = string.Empty;
		public string Port = string.Empty;
		public string AsAddress = string.Empty;
		public string AsPort = string.Empty;

	    public bool IsLegacyAgentInUse
	    {
	        get { return IsInUse && AsAddress == "0.0.0.0"; }
	    }

	    public bool IsInUse
	    {
	        get { return !string.IsNullOrEmpty(AsAddress); }
	    }
	}
}
