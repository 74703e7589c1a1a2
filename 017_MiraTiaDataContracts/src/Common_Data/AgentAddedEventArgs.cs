/*
 * Immutable event payload pairing an added IAgent with a site id; both are set only in the
 * constructor.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class AgentAddedEventArgs : EventArgs
    {
        public uint SiteId { get; private set; }
		public IAgent Agent { get; private set; }

        public AgentAddedEventArgs(IAgent agent, uint siteId)
        {
            SiteId = siteId;
            Agent = agent;
        }
    }
}
