/*
 * Carries one progress update: a QueryExecutionStatus and a numeric Value, both set after
 * construction.
 */
using System;

namespace RalleBex.SearchControl
{
    public class QueryExecutionStatusEventArgs : EventArgs
    {
        public QueryExecutionStatusEventArgs()
        {

        }

        public QueryExecutionStatus ExecutionStatus { get; set; }

        public double Value { get; set; }
    }
}
