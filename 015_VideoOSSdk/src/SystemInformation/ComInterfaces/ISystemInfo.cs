using System;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// This interface is the interface to the SDK developer for the <see cref="SystemInfo"/> class.
    /// </summary>
    [ComVisible(true), 
    Guid("EB2AD818-3A19-45b1-8D02-DDC1F3EF33C4"), 
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ISystemInfo
    {
        /// <summary>
        /// Gets username from <see cref="SystemInfo">SystemInfo</see> connection.
        /// </summary>
        string UserName { get; }

        /// <summary>
        /// Gets hostname's uri from <see cref="SystemInfo">SystemInfo</see> connection.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// Gets a value indicating whether connection is made. If a connection is not made then none of SystemInfo's properies will return useful data.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets or sets whether the object contains old information which needs to be reloaded. When an event is received about some kind of change connected to the losely coupled information contained in the object then this property should be set to true.
        /// </summary>
        bool Invalidated { get; set; }


        /// <summary>
        /// Gets the server type.
        /// </summary>
        ServerTypes ServerType { get; }

        /// <summary>
        /// Gets the authentication token received from the target server when Kerberos authentication. This can be used by passing it into the (non standard) constructor for SystemInfo.
        /// </summary>
        string Token { get; }

        /// <summary>
        /// Returns a <see cref="CameraCollection">CameraCollection</see> filled with all cameras on the current configuration. The CameraCollection is read-only and immutable.
        /// </summary>
        CameraCollection Cameras { get; }

        /// <summary>
        /// Returns the port, which this connection resides on.
        /// </summary>
        int Port { get; }

        /// <summary>
		/// Returns a <see cref="RecorderCollection">RecorderCollection</see> filled with all fully configured recorders on the current configuration. The RecorderCollection is read-only and immutable (with a few exceptions regarding missing preset information and notification about feature availability).
        /// </summary>
        /// <remarks>
        /// All Recorder-s in the collection is fully configured. The exception is the FeatureFlag availability that may not be correct for Recorder-s not accessed directly through the interface or not based on using GetSystemInfoAsync(...) method).
        /// </remarks>
        RecorderCollection Recorders { get; }

        /// <summary>
        /// Returns a <see cref="AudioDeviceCollection">AudioDeviceCollection</see> filled with all recorders' audio devices on the current configuration. The AudioDeviceCollection is read-only and immutable.
        /// </summary>
        AudioDeviceCollection AudioDevices { get;}

        /// <summary>
        /// Returns a <see cref="XpeEventCollection">XpeEventCollection</see> on the current configuration. The XpeEventCollection is read-only and immutable.
        /// </summary>
        XpeEventCollection Events { get; }

        /// <summary>
        /// Returns a <see cref="AlertCollection">Alert</see> filled with all alerts contained in the current configuration. The AlertCollection is read-only and immutable and are available only to process E+ on the VMS server.
        /// </summary>
        AlertCollection Alerts { get;}

        /// <summary>
        /// Returns a <see cref="OutputDeviceCollection">OutputDeviceCollection</see> filled with all recorders' output devices on the current configuration. The OutputDeviceCollection is read-only and immutable.
        /// </summary>
        OutputDeviceCollection OutputDevices { get;}


        /// <summary>
        /// Connects to server using Kerberos authentication.
        /// </summary>
        /// <returns>True if the connect was successful; otherwise false.</returns>
        bool Connect();


        /// <summary>
        /// Connects and checks the authentication at the server.
        /// </summary>
        /// <param name="serverAddress">Address of the server</param>
        /// <param name="userName">The user name to be used in the connection.</param>
        /// <param name="password">The password to be used.</param>
        /// <param name="authenticationType">The type of authentication to be used.</param>
        /// <returns>True if the connect was successful; otherwise false.</returns>
        /// <remarks>
        /// If port given in serverAddress then this will be used as port.
        /// If https protocol is specified and no port is given then port 443 will be used.
        /// If port 443 is specified, https will be used as protocol
        /// </remarks>
        bool Connect(string serverAddress, string userName, string password, AuthenticationType authenticationType);

        /// <summary>
        /// Removes the connection to the server.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Returns the SystemInfo xml string.
        /// </summary>
        string GetSystemInfoXmlStr();

        /// <summary>
        /// Returns a <see cref="MatrixMonitorCollection">MatrixMonitorCollection</see> filled with all matrix monitors on the current configuration.
        /// </summary>
        MatrixMonitorCollection MatrixMonitors { get; }

    }
}
