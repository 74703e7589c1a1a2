using WSManager.ViGateway;
using MiraTia.Utils;
using System.Security.Authentication;

namespace WSManager
{
    /// <summary>
    /// A delegate representing event handler for MetaDataLatest events
    /// </summary>
    /// <param name="sender">who wants to send the event</param>
    /// <param name="e">event args</param>
    public delegate void MetaDataLatestEventHandler(object sender, MetaDataLatestEventArgs e);


    /// <summary>
    /// A delegate representing event handler for server connected events
    /// </summary>
    /// <param name="sender">who wants to send the event</param>
    /// <param name="args">event args</param>
    public delegate void ServerConnectedEventHandler(object sender, ServerConnectedArgs args);

    /// <summary>
    /// A delegate representing event handler for NotificationArrivedEvents
    /// </summary>
    /// <param name="sender">who wants to send the event</param>
    /// <param name="args">event args</param>
    public delegate void ServerNotificationHandler(object sender, ServerNotificationEventArgs args);

}
