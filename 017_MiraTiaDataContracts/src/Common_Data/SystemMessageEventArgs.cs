using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// Raised when a new system message arrives.
    /// </summary>
    public class SystemMessageEventArgs : EventArgs
    {
    }
}
