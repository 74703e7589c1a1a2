using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using WSManager;

namespace WPFUtils
{
    /// <summary>
    /// Class that provides the UI listing the system notifications
    /// </summary>
    public partial class NotificationsWindow : Window
    {
        /// <summary>
        /// Initializes a new instance of the NotificationsWindow class
        /// </summary>
        public NotificationsWindow()
        {
            NotificationList = new ObservableCollection<SystemNotification>();
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value for the notification list bound to the ObservableCollection
        /// </summary>
        public ObservableCollection<SystemNotification> NotificationList { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if the close of this window is allowed to take place.
        /// In the event that false, setting the visibility back to visibile.
        /// </summary>
        public bool CloseAllowed { get; set; }

        /// <summary>
        /// Used to add messages to the list
        /// </summary>
        /// <param name="args">the event args</param>
        public void AddMessage(ServerNotificationEventArgs args)
        {
            // Server notifications can arrive on other threads, so the list update is queued to
            // the window's UI thread. BeginInvoke returns before the item is added.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                SystemNotification _notification = new SystemNotification();
                _notification.Message = ServerNotificationParser.ParseNotification(args);
                _notification.Timestamp = args.Timestamp;
                NotificationList.Add(_notification);

                // only do the sorting if no sorting previously existed.
                if (NotificationsListView.Items.SortDescriptions.Count == 0)
                {
                    NotificationsListView.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Timestamp", ListSortDirection.Descending));
                }
            }));
        }

        /// <summary>
        /// Close button UI event handler
        /// </summary>
        /// <param name="sender">the button sdner</param>
        /// <param name="e">UI event args</param>
        private void Button_Close_Click(object sender, RoutedEventArgs e)
        {
            // Hides the window instead of closing it, so it can be shown again and keep collecting
            // messages.
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Clear button UI event handler
        /// </summary>
        /// <param name="sender">the button sdner</param>
        /// <param name="e">UI event args</param>
        private void Button_ClearAndClose_Click(object sender, RoutedEventArgs e)
        {
            this.NotificationList.Clear();
            this.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Event handle for the window close, only allow to close if allowed
        /// </summary>
        /// <param name="sender">the window sender</param>
        /// <param name="e">the Cancel event args</param>
        private void Notifications_Window_Closing(object sender, CancelEventArgs e)
        {
            // Unless CloseAllowed is set, any close request is cancelled and the window is hidden
            // instead, so the same instance stays usable.
            if (!this.CloseAllowed)
            {
                this.Visibility = Visibility.Hidden;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// From closing handling
        /// </summary>
        public void CloseWindow()
        {
            // Runs synchronously on the UI thread so callers on other threads can close the
            // window. CloseAllowed must be true first, or the Closing handler will only hide it.
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(this.Close));
        }
    }
}
