using System;

namespace VideoOS.Sdk.UI
{
    /// <summary>
    /// Carries the command of a PlaybackTimeControl.PlaybackCommand event.
    /// </summary>
    public class PlaybackCommandEventArgs : EventArgs
    {
        private GotoCommands _command;

        /// <summary>
        /// Creates the arguments for the command.
        /// </summary>
        public PlaybackCommandEventArgs(GotoCommands command)
        {
            _command = command;
        }

        /// <summary>
        /// The command of the button pushed.
        /// </summary>
        public GotoCommands Command
        {
            get { return _command; }
        }
    }
}
