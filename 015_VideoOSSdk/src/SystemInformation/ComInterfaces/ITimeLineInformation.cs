using System;
using System.Runtime.InteropServices;
using VideoOS.Sdk.SystemInformation.RecorderServices;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
	/// <summary>
	/// Provides properties for retrieving timeline information.
	/// </summary>
    [Guid("92990340-029A-44e2-BC83-2628AC22CB8D"),
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
    ComVisible (true)]
	public interface ITimeLineInformation
	{
        /// <summary>
        /// Readonly. Contains the id Guid of the device (like Camera).
        /// </summary>
        Guid DeviceId { get; }

        /// <summary>
        /// Readonly. Contains the Guid for the type of timeline informations (Recording, Motion, ...).
        /// </summary>
        Guid Type { get; }

        /// <summary>
        /// Readonly. Contains the start of the timeline section.
        /// </summary>
        DateTime BeginTime { get; }

        /// <summary>
        /// Readonly. Not Used.
        /// </summary>
        Int64 Interval { get; }

        /// <summary>
        /// Readonly. Not used.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Readonly. Contains the string showing the actual timeline.
        /// </summary>
        string Data { get; }
	}
}
