// Stand-in for Caliburn.Micro 3's Execute helper (namespace Caliburn.Micro), which no package
// serves in that version: runs an action on the UI thread.
using System;
using System.Windows;

namespace Caliburn.Micro
{
    public static class Execute
    {
        /// <summary>Runs the action on the application's dispatcher, or at once without one.</summary>
        public static void OnUIThread(this Action action)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess())
                action();
            else
                dispatcher.Invoke(action);
        }
    }
}
