using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation
{
	/// <summary>
	/// List the script languages which can be used when creating new scripts
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public enum ScriptLanguages
	{
		/// <summary>
		/// CSharp (.cs)
		/// </summary>
		CSharp = 0, //"//cs"
		/// <summary>
		/// Visual Basic
		/// </summary>
		VB = 1, //"'vb"
		/// <summary>
		/// JScript (.js)
		/// </summary>
		JScript = 2, //"//js"
	}
}
