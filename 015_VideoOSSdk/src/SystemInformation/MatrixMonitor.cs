using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;
using VideoOS.Common.Proxy.Server;

namespace VideoOS.Sdk.SystemInformation
{
    /// <summary>
    /// A matrix monitor of the system, driven through the management server.
    /// </summary>
    public class MatrixMonitor : Device, ComInterfaces.IMatrixMonitor
    {
        internal MatrixMonitor(SystemInfo systemInfo, XmlElement node)
            : base(systemInfo, node)
        {
        }

        internal MatrixMonitor(SystemInfo systemInfo, MatrixMonitorInfo matrixMonitorInfo)
            : base(systemInfo, matrixMonitorInfo, null)
        {
        }

        /// <summary>
        /// Shows the camera on the monitor; null clears it.
        /// </summary>
        public void SelectCamera(Camera camera)
        {
            SelectCamera(camera != null ? camera.Id : null);
        }

        /// <summary>
        /// Shows the camera with this id on the monitor; null clears it.
        /// </summary>
        public void SelectCamera(string cameraId)
        {
            try
            {
                Guid deviceId = cameraId != null ? new Guid(cameraId) : Guid.Empty;
                _systemInfo.LoginServer.ServerService.MatrixMonitorActivateCamera(_systemInfo.Token, new Guid(Id), deviceId);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Loads a script into the monitor. The script goes out headed by its language marker
        /// ("//cs", "'vb", "//js"); namespaces and extensions are not used by the server.
        /// </summary>
        public void ExecuteScript(ScriptLanguages scriptLanguage, string script, ArrayList namespaces, string scriptExtensions)
        {
            string marker = scriptLanguage == ScriptLanguages.VB ? "'vb" : scriptLanguage == ScriptLanguages.JScript ? "//js" : "//cs";
            try
            {
                _systemInfo.LoginServer.ServerService.MatrixMonitorActivateScript(_systemInfo.Token, new Guid(Id), marker + "\r\n" + script);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.GetType() + ": " + ex.Message + "\n" + ex.StackTrace);
            }
        }
    }
}
