/*
 * Event-argument types for the search control, each carrying one value that the constructor copies
 * into a public field: a thumbnail view mode, a saved query, a rule, or a query-modified flag.
 */
using System;
using RalleBex.Data;

namespace RalleBex.SearchControl
{
    public class SensorThumbsViewModeEventArgs : EventArgs
    {
        public SensorThumbsViewMode SensorThumbsViewMode;
        public SensorThumbsViewModeEventArgs(SensorThumbsViewMode mode)
        {
            SensorThumbsViewMode = mode;
        }
    }

    public class QuerySavedEventArgs : EventArgs
    {
        public SearchQuery SearchQuery_;
        public QuerySavedEventArgs(SearchQuery searchQuery)
        {
            SearchQuery_ = searchQuery;
        }
    }

    public class RuleParametersEventArgs : EventArgs
    {
        public Rule RuleInfo;
        public RuleParametersEventArgs(Rule rule)
        {
            RuleInfo=rule;
        }

    }

    public class QueryModifiedEventArgs : EventArgs
    {
        public bool Condition;
        public QueryModifiedEventArgs(bool condition)
        {
            Condition = condition;
        }

    }

}
