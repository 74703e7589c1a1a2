using System;
using System.Runtime.InteropServices;

using VideoOS.Sdk;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// This interface is the interface to the SDK developer for the <see cref="XpeEvent"/> class.  
    /// </summary>
    [ComVisible(true), 
    Guid("927F9E7E-6B73-4eab-8FFA-E1500737E557"), 
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IXpeEvent
	{
		/// <summary>
		/// Returns the Id for this Event.
		/// </summary>
        string Id { get; }
		/// <summary>
		/// Returns the full name of the Event. The full name is composed like follows: [hostname].[Event].[eventTypeName].[EventName|eventDevice]. 
		/// </summary>
        string FullName { get; }
		/// <summary>
		/// Returns the name of the Event.
		/// </summary>
        string Name { get; }
		/// <summary>
		/// Returns the <see cref="Recorder"/> object for this Event's Recorder or null, if not appropriate (for example if the Event belongs to a <see cref="SystemInfo">SystemInfo</see>).
		/// </summary>
        Recorder Recorder { get;}
		/// <summary>
		/// Returns the "Global" or the Recorder's area <see cref="Guid"/> <see cref="string"/> for the Event.
		/// </summary>
        string EventType { get;}
		/// <summary>
		/// Determines whether this XPE-Event concerns a <see cref="Camera"/>.
		/// </summary>
        bool IsCameraEvent { get;}
		/// <summary>
		/// Returns the <see cref="Camera"/> object, if this <see cref="XpeEvent"/> concerns a specific <see cref="Camera"/>, otherwise returns null.
		/// </summary>
        Camera Camera { get;}
		/// <summary>
		/// Initiates this XPE-Event. The event may cause recording or play a sound or whatever the event is connected to. Events connected to a specific <see cref="Camera"/> will use the default <see cref="Camera"/> (the <see cref="Camera"/> used when constructing the <see cref="XpeEvent"/>).
		/// </summary>
		void Trigger();
		/// <summary>
		/// Initiates this XPE-Event providing the specific <see cref="Camera"/> that initiated this XPE-Event. The event may cause recording or play a sound or whatever the event is connected to.
		/// </summary>
        void Trigger(Camera camera);

		/// <summary>
		/// Initiates this XPE-Event providing the specific device name and device group that initiated this XPE-Event. The event may cause recording or play a sound or whatever the event is connected to.
		/// </summary>
        void Trigger(string device, string deviceGroup);
	
		/// <summary>
		/// Initiates this XPE-Event providing the arrays of specific device names and device groups that initiated this XPE-Event. The event may cause recording or play a sound or whatever the event is connected to.
		/// </summary>
		/// <remarks>
		/// The corrosponding arrays are connected a pair-by-pair through the array indices.
		/// </remarks>
        void Trigger(string[] devices, string[] deviceGroups);

		
		/// <summary>
		/// Returns an <see cref="AlertCollection">collection of Alerts</see> which are connected to this XPE-Event during a time interval around a specific dateTime.
		/// </summary>
		/// <param name="Time">The dadeTime where the Alert starts.</param>
		/// <param name="hoursBefore">The number of hours in the interval before the Time wanted.</param>
		/// <param name="maxCountBefore">The number of Alerts in the interval before the Time wanted.</param>
		/// <param name="hoursAfter">The number of hours in the interval after the Time wanted.</param>
		/// <param name="maxCountAfter">The number of Alerts in the interval after the Time wanted.</param>
		/// <returns>
		/// Returns an <see cref="AlertCollection">collection of Alerts</see> which are connected to this XPE-Event.
		/// </returns>
        AlertCollection GetAlertsAtTime(DateTime Time, int hoursBefore, int maxCountBefore, int hoursAfter, int maxCountAfter);
		/// <summary>
		/// Returns an <see cref="AlertCollection">collection of Alerts</see> which are connected to this XPE-Event <see cref="XpeEvent">XpeEvent</see> during the last alerts before now/as of now.
		/// </summary>
		/// <param name="hoursBefore">Number of hours within which the Alert must be created to be included in the returned collection of Alerts.</param>
		/// <param name="maxCountBefore">Number of Alert that will be maximally returned in the alert collection.</param>
		/// <remarks>
		/// Will fire <see cref="AlertsChangedEventArgs"/> on <see cref="AlertCollection.AlertsChanged">AlertCollection.AlertsChanged</see> event in that collection when running.
		/// </remarks>
        AlertCollection GetAlertsNow(int hoursBefore, int maxCountBefore);	
	}
}
