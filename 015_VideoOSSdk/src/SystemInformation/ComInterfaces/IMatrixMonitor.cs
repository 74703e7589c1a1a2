using System;
using System.Runtime.InteropServices;

using VideoOS.Sdk;

using System.Collections;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	/// <summary>
	/// This interface is the interface to the SDK developer for the <see cref="MatrixMonitor"/> class. It contains events, properties and methods
    /// to provide access to the <see cref="MatrixMonitor"/> with all the information and methods needed for: <br/>
    /// 1. enclosing one <see cref="MatrixMonitor"/> for access using scripting and<br/>
    /// 2. generic usage of the SDK-DLLs in COM-enabled environments like C, Java, COM-enabled scripting language, etc.<br/>
    ///
	/// </summary>
	[ ComVisible(true), Guid("B56617EB-7C58-4884-B3F1-C43536751F15"),
	  InterfaceType( ComInterfaceType.InterfaceIsIDispatch )
	]
	public interface IMatrixMonitor
	{
		/// <summary>
		/// Readonly: Returns the Id for this <see cref="MatrixMonitor"/>.
		/// </summary>
		string Id { get; }
		/// <summary>
		/// Readonly: Returns the full name of the <see cref="MatrixMonitor"/>. The full name is composed like follows: [hostname].[MatrixMonitors].[MatrixMonitorName]. 
		/// </summary>
		string FullName { get; }
        /// <summary>
        /// Readonly: Returns the name of the <see cref="MatrixMonitor"/>.
        /// </summary>
		string Name { get; }
		/// <summary>
		/// Readonly: Returns the <see cref="Recorder"/> object for this OutputDevices's <see cref="MatrixMonitor"/> or null, if not appropriate (for example if the <see cref="MatrixMonitor"/> item belongs to a <see cref="SystemInfo"> SystemInfo</see>.)
		/// </summary>
		Recorder Recorder { get; }

		/// <summary>
		/// Selects (and displays) a <see cref="Camera"/> inside the specific <see cref="MatrixMonitor"/> view item.
		/// </summary>
		/// <param name="camera">Camera that needs to be displayed or null if nothing should be displayed.</param>
		void SelectCamera(Camera camera);

		/// <summary>
		/// Selects (and displays) a <see cref="Camera"/> inside the specific <see cref="MatrixMonitor"/> view item.
		/// </summary>
		/// <param name="cameraId">Id for the camera that needs to be displayed or null if nothing should be displayed</param>
		void SelectCamera(string cameraId);

		/// <summary>
		/// Loads a script into the  <see cref="MatrixMonitor"/>.
		/// </summary>
		/// <param name="scriptLanguage">The language used in script (<c>JavaScript, JavaScript.NET, VBScript,VBScript.NET, c#</c>)</param>
		/// <param name="script">The code to execute. The code should include the functions, needed for the specific event, which will be triggered i.e.: <c>void CurrentTimeChanged(date currentTime)</c></param>
		/// <param name="namespaces">Array with strings for all the namespaces to import. Not in use for current version of VMS</param>
		/// <param name="scriptExtensions">ScriptExtensions object. Not in use for current version of VMS</param>
		void ExecuteScript(ScriptLanguages scriptLanguage, string script, ArrayList namespaces, string scriptExtensions);

	}
}
