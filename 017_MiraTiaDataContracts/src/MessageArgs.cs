using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    // Generic event handler
	public delegate void MessageEventHandler(object sender, MessageArgs args);

	// VMS Error event handler
	public delegate void VmsErrorEventHandler(object sender, VmsErrorArgs args);

	// vmsRefreshed event handler
	public delegate void VmsRefreshedEventHandler(object sender, VmsRefreshedArgs args);

	// vmsConnected event handler
	public delegate void VmsConnectedEventHandler(object sender, VmsConnectedArgs args);

    // SystemMessage event handler
    public delegate void SystemMessageEventHandler(object sender, SystemMessageEventArgs args);

    /// <summary>
    /// Signature for passing event updates between the console's layers.
    /// </summary>
    public delegate void UpdateEventsHandler(object sender, UpdateEventsArgs args);

}
