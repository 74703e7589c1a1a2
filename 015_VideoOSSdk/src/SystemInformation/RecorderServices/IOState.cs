using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Xml.Serialization;

namespace VideoOS.Sdk.SystemInformation.RecorderServices
{
    /// <summary>
	/// Enumerator defining the state of an I/O (input/output).
    /// </summary>
    [Serializable]
	[XmlTypeAttribute(Namespace="http://videoos.net/2/XProtectCSRecorderCommand")]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    public enum IOState
    {
        /// <summary>
		/// Unknown. If the state of an I/O is unknow then this indicates that the system cannot presently determine the state of the I/O.
        /// </summary>
        Unknown,
        /// <summary>
		/// Activated. If an I/O is activated then current I/O trigger(s) has/have activated the I/O.
        /// </summary>
        Activated,
        /// <summary>
		/// Deactivated. If an I/O is deactivated then current I/O trigger(s) is/are not activating the I/O.
        /// </summary>
        Deactivated
    }
}
