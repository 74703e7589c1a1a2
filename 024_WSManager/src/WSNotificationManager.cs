using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using WSManager.ViGateway;
using Timer = System.Timers.Timer;

namespace WSManager
{
    /// <summary>
    /// This instance is responsible for receiving all the notifications from the server
    /// </summary>
    class WSNotificationManager
    {
        ///<summary>Notifications Subscriptions.</summary>
        private List<NotificationId> NotificationIds;

        /// <summary>object's logger</summary>
        private log4net.ILog s_log = log4net.LogManager.GetLogger(typeof(WSNotificationManager));

        /// <summary>Timer Object used for connecting to the Web Service.</summary>
        private Timer ConnectToWebServiceTimer_;

        /// <summary>
        /// The Notification token.
        /// </summary>
        public int? Token = null;

        /// <summary>
        /// Notification thread terminated flag.
        /// </summary>
        private volatile bool Terminated_ = true;

        /// <summary>
        /// Flag indicates that server is not reachable.
        /// </summary>
        private volatile bool IsServerSwitched_;

        /// <summary>
        /// Notifications thread.
        /// </summary>
        Thread NotificationsThread_;

        /// <summary>
        /// Server's notifications events queue.
        /// </summary>
        Queue<ServerNotificationEventArgs> NotificationsQueue = new Queue<ServerNotificationEventArgs>();

        /// <summary>Notifications
        /// result timeout value
        /// Base on requirement from the server side.</summary>
        private static readonly uint NOTIFICATION_TIMEOUT = 5000;
        private static long UserState_ = 0;

        /// <summary>
        /// When the notification timer is elapsed we are trying to get the system name from the server, if we could
        /// connect we are stopping the timer, if not, we are reconnecting automatically (every 2s)
        /// </summary>
        void ConnectToWebServiceTimer__Elapsed(object sender, ElapsedEventArgs e)
        {
            // SystemGetName serves as a reachability probe: if it throws, no wait is issued and
            // the timer, repeating every 2000 ms, tries again.
            try
            {
                // try to get the system name, if the server is not back on, we'll record the exception and 
                // only start another timer.
                ViGateway.SystemGetName();

                StopTimer();
                WaitForNotifications();
            }
            catch
            {
                // failed while calling the web service
                s_log.Info("Error while connecting to the web server: " + ViGateway.Url);
            }
        }

        /// <summary>
        /// Start the notification thread.
        /// </summary>
        public bool Start()
        {
            try
            {
                // A Thread can be started only once, so a fresh one replaces a finished one.
                if (NotificationsThread_.ThreadState != ThreadState.Unstarted)
                {
                    if (NotificationsThread_ != Thread.CurrentThread)
                    {
                        NotificationsThread_.Join();
                    }
                    NotificationsThread_ = new Thread(NotificationsThread);
                    NotificationsThread_.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
                }
                // Must be cleared before the thread starts, or the dispatch loop exits on its
                // first check.
                Terminated_ = false;
                NotificationsThread_.Start();
                // Subscribed before the first wait so that wait's completion has a handler.
                ViGateway.NotificationWaitForNotificationsCompleted += new NotificationWaitForNotificationsCompletedEventHandler(ViGateway_NotificationWaitForNotificationsCompleted);
                Update();
                WaitForNotifications();
            }
            catch (Exception ex)
            {
                s_log.Error("Exception while Registration for system notifications.");
                s_log.Error(ex.ToString());
                return false;
            }
            return true;
        }

        public void Update()
        {
            // While terminated this does nothing, so the first registration happens through Start.
            if (Terminated_)
            {
                return;
            }

            try
            {
                NotificationId[] notificationIds = PrepareNotification();

                // The first call obtains a token; later calls change the set registered under that
                // token.
                if (!Token.HasValue)
                {
                    this.Token = this.ViGateway.NotificationRegister(notificationIds);
                }
                else
                {
                    this.ViGateway.NotificationUpdateRegistration(this.Token.Value, notificationIds);
                }
                s_log.Info("Update Notification Registration. Token = " + this.Token.ToString());
            }
            catch
            {
                s_log.Error("Exception while Notification Update Registration");
                // Any registration failure stops the manager; Token keeps whatever value it had.
                Stop();
            }
        }

        private NotificationId[] PrepareNotification()
        {
            // Sort based on the same order that was used on the web server (chnaging this will fail the check)
            List<NotificationId> list = NotificationIds.OrderBy(a => a.ObjectType).OrderBy(a => a.Code).ToList();

            // remove any duplicate as the server does (do not register more than once with the same params)
            List<NotificationId> ids = new List<NotificationId>();
            NotificationId previous = null;
            foreach (NotificationId id in list)
            {
                // Compares only with the last kept entry, so only consecutive equal triples
                // collapse into one; an empty list yields an empty array.
                if (previous == null || id.Code != previous.Code || id.ObjectType != previous.ObjectType || id.ObjectId != previous.ObjectId)
                {
                    // Copies are sent, so the returned array shares no objects with
                    // NotificationIds.
                    var newId = new NotificationId();
                    newId.Code = id.Code;
                    newId.ObjectType = id.ObjectType;
                    newId.ObjectId = id.ObjectId;
                    ids.Add(newId);
                    previous = newId;
                }
            }

            return ids.ToArray();
        }

        /// <summary>
        /// Stop the timer
        /// </summary>
        public void StopTimer()
        {
            if (ConnectToWebServiceTimer_ != null)
            {
                ConnectToWebServiceTimer_.Stop();
            }
        }

        /// <summary>
        /// Start the timer.
        /// </summary>
        public void StartTimer()
        {
            if (ConnectToWebServiceTimer_ != null)
            {
                ConnectToWebServiceTimer_.Start();
            }
        }

        /// <summary>
        /// Terminate notification registration thread.
        /// </summary>
        public void Stop()
        {
            try
            {
                s_log.Info("Terminating notifications registration");
                // Set first so the dispatch loop ends and WaitForNotifications issues no further
                // waits.
                Terminated_ = true;
                ViGateway.NotificationWaitForNotificationsCompleted -= new NotificationWaitForNotificationsCompletedEventHandler(ViGateway_NotificationWaitForNotificationsCompleted);
                // Stop the timer
                StopTimer();

                // Wait while the notifications thread is running.
                while (NotificationsThread_.ThreadState == ThreadState.Running)
                {
                    Thread.Sleep(100);
                }
                ViGateway.NotificationWaitForNotificationsCompleted -= new NotificationWaitForNotificationsCompletedEventHandler(ViGateway_NotificationWaitForNotificationsCompleted);
                // Clean Queue.
                lock (this)
                {
                    // Notifications still queued are dropped, not delivered.
                    NotificationsQueue.Clear();
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Exception while notification unregistration");
                s_log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// A delegate represents  event
        /// </summary>
        public event ServerNotificationHandler ServerNotification;

        /// <summary>
        /// Constructor
        /// </summary>
        public WSNotificationManager(WSManager.ViGateway.ViGateway wsViGateway)
        {
            NotificationsThread_ = new Thread(NotificationsThread);
            // The dispatch thread takes the creating thread's culture as its UI culture.
            NotificationsThread_.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            ViGateway = wsViGateway;
            NotificationIds = new List<NotificationId>();
            // Created stopped; once started it fires every 2000 ms until StopTimer, since
            // AutoReset defaults to true.
            ConnectToWebServiceTimer_ = new Timer(2000);
            ConnectToWebServiceTimer_.Elapsed += new ElapsedEventHandler(ConnectToWebServiceTimer__Elapsed);
        }

        /// <summary>
        /// The Web Gateway.
        /// </summary>
        public WSManager.ViGateway.ViGateway ViGateway { get; set; }

        public static long NextUserState
        {
            get
            {
                // Pre-increment, so the first value handed out is 1 and each wait gets a new one.
                return ++UserState_;
            }
            set
            {
                UserState_ = value;
            }
        }

        void WaitForNotifications()
        {
            try
            {
                // already have a timer, avoid anymore wait for the server to return.
                if (ConnectToWebServiceTimer_ != null && ConnectToWebServiceTimer_.Enabled)
                {
                    return;
                }

                if (!Token.HasValue)
                {
                    // Registration happens lazily on the first wait.
                    Update();
                }

                // Update may have failed and called Stop, leaving Terminated_ set or Token null;
                // no wait is issued then.
                if (!Terminated_ && Token != null)
                {
                    // Asynchronous: the completed handler issues the next wait, so waits chain one
                    // after another. NOTIFICATION_TIMEOUT (5000) is sent with a fresh user state.
                    this.ViGateway.NotificationWaitForNotificationsAsync(this.Token.Value, NOTIFICATION_TIMEOUT, NextUserState);
                }
            }
            catch (Exception e)
            {
                s_log.Info("Error while waiting for server notification. Error: " + e.Message);
            }
        }

        /// <summary>
        /// This is triggered when the ViWebServer get a new notification, This Handler will use the ViGateway to get the notification
        /// Each library will serialize its own data.
        /// </summary>
        void ViGateway_NotificationWaitForNotificationsCompleted(object sender, NotificationWaitForNotificationsCompletedEventArgs e)
        {
            // On error the token is dropped and registration redone, then this thread pauses 1000
            // ms before waiting again.
            if (e.Error != null)
            {
                s_log.Error("Error received on notification: " + e.Error.Message);
                Token = null;
                
                Update();

                Thread.Sleep(1000);
            }

            if (e.Error == null)
            {
                // A null or empty result has nothing to queue; the wait is still reissued below.
                if (e.Result != null && e.Result.Length > 0)
                {
                    foreach (Notification notification in e.Result)
                    {
                        // add a new event for the delegate to perform.
                        lock (this)
                        {
                            ServerNotificationEventArgs args = new ServerNotificationEventArgs();
                            args.Message = notification.NotificationXml;
                            args.Id = notification.Id;
                            args.State = notification.State;
                            args.Timestamp = WSNotificationManagerHelper.ConvertNotificationTimeStampToDateTime(notification.Timestamp);
                            NotificationsQueue.Enqueue(args);
                            Monitor.Pulse(this);
                        }
                    }
                }
            }
            // Reissued after both errors and results to keep the wait chain going; only
            // Terminated_ ends it.
            WaitForNotifications();
        }

        /// <summary>
        /// Notifications dispatching thread.
        /// </summary>
        private void NotificationsThread()
        {
            while (!Terminated_)
            {
                lock (this)
                {
                    // The 500 ms timeout makes the loop recheck Terminated_ even when nothing is
                    // pulsed.
                    Monitor.Wait(this, 500);
                    // With no subscriber the queue is kept until one attaches.
                    if (ServerNotification != null)
                    {
                        while (NotificationsQueue.Count > 0)
                        {
                            ServerNotificationEventArgs args = NotificationsQueue.Dequeue();
                            // Listeners run while the lock is held, so the completion handler's
                            // enqueue and Stop's clear wait for them.
                            ServerNotification(this, args);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add notification subscriptions.
        /// </summary>
        public void AddSubscription(NotificationId[] NotifList)
        {
            for (int i = 0; i < NotifList.Length; i++)
            {
                // Duplicates are kept here and collapsed when the list is prepared for sending.
                NotificationIds.Add(NotifList[i]);
            }
            // When terminated, Update does nothing and Start below registers the full list.
            Update();
            if (Terminated_)
            {
                Start();
            }
        }
        /// <summary>
        /// Remove notification subscriptions.
        /// </summary>
        public void RemoveSubscription(NotificationId[] NotifList)
        {
            for (int i = 0; i < NotifList.Length; i++)
            {
                // List.Remove drops only the first match per item and ignores items not present.
                NotificationIds.Remove(NotifList[i]);
            }
            Update();
            // The emptied set is sent by Update above before the manager stops.
            if (NotificationIds.Count == 0 && !Terminated_)
            {
                Stop();
            }
        }
    }
}
