using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using System.Xml.Linq;
using log4net;
using WSManager;
using WSManager.ViGateway;

namespace WPFUtils
{
    /// <summary>
    /// Subscribes to all of the gateway's notifications through the wrapper and lists each one
    /// in the notifications window, which it shows when one arrives.
    /// </summary>
    public class ServerNotificationsManager
    {
        private static readonly ILog s_log = LogManager.GetLogger(typeof(ServerNotificationsManager));
        /// <summary>
        /// Every notification code for every kind of object.
        /// </summary>
        private static readonly NotificationId[] Subscriptions =
            (from NotificationCode code in Enum.GetValues(typeof(NotificationCode))
             from ObjectType objectType in Enum.GetValues(typeof(ObjectType))
             select new NotificationId { Code = code, ObjectType = objectType }).ToArray();

        private NotificationsWindow NotificationsWindow_;

        /// <summary>
        /// Set to the new wrapper after a reconnect; Start then subscribes on it.
        /// </summary>
        public ViGatewayWrapper Wrapper { get; set; }

        /// <summary>
        /// Must be created on the UI thread, which owns the notifications window. A null icon
        /// keeps the window's default one.
        /// </summary>
        public ServerNotificationsManager(ViGatewayWrapper wrapper, ImageSource icon)
        {
            Wrapper = wrapper;
            NotificationsWindow_ = new NotificationsWindow();
            if (icon != null)
                NotificationsWindow_.Icon = icon;
        }

        public void Start()
        {
            s_log.Info("Starting server notifications");
            Wrapper.ServerNotification -= Wrapper_ServerNotification;
            Wrapper.ServerNotification += Wrapper_ServerNotification;
            Wrapper.AddSubscription(Subscriptions);
        }

        public void Shutdown()
        {
            s_log.Info("Stopping server notifications");
            if (Wrapper != null)
            {
                Wrapper.ServerNotification -= Wrapper_ServerNotification;
                Wrapper.ShutdownNotificationsManager();
            }
        }

        /// <summary>
        /// Tells the gateway which client connected. False when the notification registration
        /// has no token yet.
        /// </summary>
        public bool ClientConnected2(string clientType, string user, string version)
        {
            return Wrapper.ClientConnected2(clientType, user, version);
        }

        private void Wrapper_ServerNotification(object sender, ServerNotificationEventArgs args)
        {
            NotificationsWindow_.AddMessage(args);
            NotificationsWindow_.Dispatcher.BeginInvoke(new Action(() => NotificationsWindow_.Show()));
        }
    }

    public static class ServerNotificationParser
    {
        /// <summary>
        /// The notification as one line: its state, then "name: value" for each attribute and
        /// text element of its XML. A message that is not XML is shown as it is.
        /// </summary>
        public static string ParseNotification(ServerNotificationEventArgs args)
        {
            string text;
            try
            {
                var items = XElement.Parse(args.Message ?? string.Empty).DescendantsAndSelf().SelectMany(e =>
                    e.Attributes().Select(a => a.Name.LocalName + ": " + a.Value)
                     .Concat(e.HasElements || e.Value.Length == 0 ? new string[0] : new[] { e.Name.LocalName + ": " + e.Value }));
                text = string.Join(", ", items);
            }
            catch (XmlException)
            {
                text = args.Message;
            }
            return args.State + ": " + text;
        }
    }
}
