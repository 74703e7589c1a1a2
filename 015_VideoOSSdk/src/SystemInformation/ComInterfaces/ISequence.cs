using System;
using System.Runtime.InteropServices;

using VideoOS.Sdk;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// Provides properties for a sequence.
    /// </summary>
    [Guid("BF2A69AA-7C45-4eed-89EF-62E4CD0AE533"),
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
    ComVisible (true)]
    public interface ISequence
    {
        /// <summary>
        /// Readonly. Contains the time of the first frame in the sequence. For sequences that are part of pre-recording buffered data this time may exactly correspond to when the trigger for the sequence was activated.
        /// </summary>
        DateTime BeginTime { get; }

        /// <summary>
		/// Readonly. Contains the time when the event trigger was initiated that cause this sequence to be recorded.
		/// The value is <see cref="DateTime.MinValue"/>, if it is not known when the trigger occured, because the trigger was received before the recorder started recording or the event has a different key frame pre-recording duration.
        /// </summary>
        DateTime TriggerTime { get; }

        /// <summary>
        /// Readonly. Contains the time of the last frame in the sequence.
        /// </summary>
        DateTime EndTime { get; }
    }
}
