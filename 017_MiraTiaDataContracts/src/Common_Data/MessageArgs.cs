/*
 * Two event payloads: MessageArgs wraps one message string, and AddAgentsCompletedArgs adds a list
 * of uint agent ids; all their fields are public and writable.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class MessageArgs : EventArgs
    {
        public string Message;

        public MessageArgs(string message)
        {
            Message = message;
        }
    }

	public class AddAgentsCompletedArgs : EventArgs
	{
		public string Message;
		public System.Collections.Generic.List<uint> AgentIds;

		public AddAgentsCompletedArgs(string message, System.Collections.Generic.List<uint> agentIds)
		{
			Message = message;
			AgentIds = agentIds;
		}
	}
}
