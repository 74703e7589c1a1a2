using System;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// This interface is the interface to the SDK developer for the GenericEventSender class.   
    /// </summary>
    [ComVisible(true), Guid("C59E15CB-58B8-4b7a-849A-4122B9548B8E"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IGenericEvent
    {

        /// <summary>
        /// Sends the named generic event to the server at serverUrl using the given protocol;
        /// returns true when the send succeeded.
        /// </summary>
        bool Trigger(string serverUrl, string genericEvent, GenericEventSender.Protocol protocolType);

    }

}
