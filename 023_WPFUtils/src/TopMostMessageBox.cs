using System.Windows.Forms;

namespace WPFUtils
{
    /// <summary>
    /// A class to display topmost message boxes
    /// </summary>
    public static class TopMostMessageBox
    {
        /// <summary>
        /// Shows a topmost message box
        /// </summary>
        /// <param name="message">The message to show</param>
        /// <returns>The result of the message box dialog for the user</returns>
        public static DialogResult Show(string message)
        {
            // Uses an empty title with an OK button and the information icon.
            return Show(message, string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Shows a topmost message box
        /// </summary>
        /// <param name="message">The message to show</param>
        /// <param name="title">The title for the message box</param>
        /// <returns>The result of the message box dialog for the user</returns>
        public static DialogResult Show(string message, string title, bool isError)
        {
			// isError only switches the icon; the button is always OK.
			MessageBoxIcon Msgtype = MessageBoxIcon.Information;
			if (isError) {
				Msgtype = MessageBoxIcon.Error;
			}
            return Show(message, title, MessageBoxButtons.OK, Msgtype);
        }

        /// <summary>
        /// Shows a topmost message box
        /// </summary>
        /// <param name="message">The message to show</param>
        /// <param name="title">The title for the message box</param>
        /// <param name="buttons">The buttons configuration for the dialog</param>
        /// <param name="icon">The icon to display</param>
        /// <returns>The result of the message box dialog for the user</returns>
        public static DialogResult Show(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // Create a host form that is a TopMost window which will be the parent
            Form topmostForm = new Form();
            // A 1x1 host keeps the parent form nearly invisible while it gives the box a topmost
            // owner.
            topmostForm.Size = new System.Drawing.Size(1, 1);

            // Position to lower-right
            topmostForm.StartPosition = FormStartPosition.Manual;
            // Puts the host just past the virtual screen's bottom-right edge so it stays off the
            // visible desktop.
            System.Drawing.Rectangle rect = SystemInformation.VirtualScreen;
            // Bottom is passed as X and Right as Y, so the offset comes from the swapped edges.
            topmostForm.Location = new System.Drawing.Point(rect.Bottom + 10, rect.Right + 10);

            // The host must be shown and brought forward before it can act as a topmost owner.
            topmostForm.Show();
            topmostForm.Focus();
            topmostForm.BringToFront();
            topmostForm.TopMost = true;

            // Show our MessageBox with the host form as its parent
            DialogResult result = MessageBox.Show(topmostForm, message, title, buttons, icon);
            // Disposed only after the modal box returns, so the owner lives as long as the dialog.
            topmostForm.Dispose(); //Clean up the form

            return result;
        }
    }
}
