/*
 * Screen that tracks whether it is currently shown and lets its view request an application
 * shutdown by raising an event for subscribers.
 */
using System;
using Caliburn.Micro;

namespace MiraTia.Login.ViewModels
{
	public class ServerDisconnectedMessageViewModel : Screen
	{
		public event EventHandler RequestShutdownEvent;
		/// <summary>
		/// Set by the activation and deactivation overrides below.
		/// </summary>
		public bool IsDisplayed { get; private set; }

		public ServerDisconnectedMessageViewModel()
		{
		}

		public void CloseWindow()
		{
			TryClose();
		}

		protected override void OnActivate()
		{
			base.OnActivate();
			IsDisplayed = true;
		}

		protected override void OnDeactivate(Boolean close)
		{
			base.OnDeactivate(close);
			IsDisplayed = false;
		}

		/// <summary>
		/// Only raises the event; the shutdown itself is up to the subscribers.
		/// </summary>
		public void ShutdownCommand()
		{
			if (RequestShutdownEvent != null)
			{
				RequestShutdownEvent(this, new EventArgs());
			}
		}
	}
}
