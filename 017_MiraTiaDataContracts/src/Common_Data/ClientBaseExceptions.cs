/*
 * Defines two exception types that separate an unreachable service from a failed authentication,
 * each carrying the underlying cause as its inner exception.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class ServiceUnreachableException : Exception
    {
        /// <summary>
        /// As the only constructor, it requires a message and an inner exception at every throw
        /// site.
        /// </summary>
        public ServiceUnreachableException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class AuthenticationFailedException : Exception
    {
        /// <summary>
        /// As the only constructor, it requires a message and an inner exception at every throw
        /// site.
        /// </summary>
        public AuthenticationFailedException(string message, Exception innerException): base(message,innerException) { }
    }
}
