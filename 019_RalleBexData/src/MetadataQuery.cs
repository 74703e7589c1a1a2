/*
 * Gives two gateway query shapes one view of classification, query type and dwell time.
 * MetadataQuery1 reads them from a Query's nested criteria, and MetadataQuery2 reads them from a
 * Query2's own fields. Every setter is empty, so assigning these properties has no effect.
 */
using WSManager.ViGateway;

namespace RalleBex.Data
{
    public abstract class MetadataQuery
    {
        public abstract ObjectClass Classification { get; set; }
        public abstract QueryType QueryType { get; set; }
        public abstract uint DwellTime { get; set; }
    }

    public class MetadataQuery1 : MetadataQuery
    {
        public MetadataQuery1(Query query)
        {
            Query = query;
        }

        public Query Query { get; private set; }

        /// <summary>
        /// Requires Query, Criteria and Characteristics all to be set, because the chain is read
        /// without checks.
        /// </summary>
        public override ObjectClass Classification { get { return Query.Criteria.Characteristics.Classification; } set {} }

        public override QueryType QueryType { get { return Query.Criteria.QueryType; } set {} }

        public override uint DwellTime { get { return Query.Criteria.DwellTime; } set { } }
    }

    public class MetadataQuery2 : MetadataQuery
    {
        public MetadataQuery2(Query2 query)
        {
            Query = query;
        }

        public Query2 Query { get; private set; }

        public override ObjectClass Classification { get {return Query.ObjectClass;} set {} }

        public override QueryType QueryType { get { return Query.QueryType; } set { } }

        public override uint DwellTime { get { return Query.DwellTime; } set { } }
    }
}
