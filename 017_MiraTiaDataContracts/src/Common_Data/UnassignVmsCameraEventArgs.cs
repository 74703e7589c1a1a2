/*
 * Event payload carrying an observable collection of IRule objects, which handlers can replace
 * through its public setter.
 */
using System;
using System.Collections.ObjectModel;

namespace MiraTia.Data.Contracts.Common_Data
{
	public class UnassignVmsCameraEventArgs : EventArgs
	{
		public ObservableCollection<IRule> Rules { get; set; }

		public UnassignVmsCameraEventArgs(ObservableCollection<IRule> rules)
		{
			Rules = rules;
		}
	}
}
