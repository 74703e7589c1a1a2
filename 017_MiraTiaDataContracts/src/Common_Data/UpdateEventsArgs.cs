/*
 * Immutable event payload pairing a sequence of analytic events with the EventQueryParameters
 * passed alongside them; the constructor takes the events first and the parameters second, the
 * reverse of the property order.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class UpdateEventsArgs : EventArgs
    {
        public MiraTia.Utils.EventQueryParameters RequestParameters { get; private set; }
        public System.Collections.Generic.IEnumerable<IAnalyticEvent> Events { get; private set; }
        public UpdateEventsArgs(System.Collections.Generic.IEnumerable<IAnalyticEvent> events, MiraTia.Utils.EventQueryParameters requestParams)
        {
            Events = events;
            RequestParameters = requestParams;
        }
    }
}
