/*
 * A plain holder for one trail: a list of query result object instances, created empty so callers
 * can add to it at once, plus two unsigned values.
 */
using System.Collections.Generic;
using WSManager.ViGateway;

namespace RalleBex.SearchControl
{
    public class TrailResult
    {
        public List<QueryResultObjectInstance> TrailResultObjectInstance;
        public uint PrevTimeAdded;
        public uint PostTimeAdded;

        public TrailResult()
        {
            TrailResultObjectInstance = new List<QueryResultObjectInstance>();
        }
    }
}
