using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace VideoOS.Sdk.SystemInformation.RecorderServices
{
    /// <summary>
    /// Enumerator defining the status of a smart search.
    /// </summary>
    [Serializable]
    [GeneratedCode("wsdl", "2.0.50727.1432")]
    [XmlTypeAttribute(Namespace="http://videoos.net/2/XProtectCSRecorderCommand")]
    public enum SmartSearchStatusType
    {
        /// <summary>
        /// An unspecified error occurred.
        /// </summary>
        UnspecifiedError,
        /// <summary>
        /// The search is in progress.
        /// </summary>
        SearchInProgress,
        /// <summary>
        /// A search result is ready.
        /// </summary>
        SearchResultReady,
        /// <summary>
        /// The search reached its end time.
        /// </summary>
        SearchEndTimeReached,
        /// <summary>
        /// The search was cancelled.
        /// </summary>
        SearchCancelled
    }
}
