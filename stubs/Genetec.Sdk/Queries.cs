// Stand-in for the Security Center SDK report queries (Genetec.Sdk.Queries), used by 009's
// GenetecSCPlugin to list cameras: an entity configuration report answers with one row (the
// entity's Guid) per entity of the requested types that the logged-on engine knows.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;

namespace Genetec.Sdk.Queries
{
    public class QueryCompletedEventArgs : EventArgs
    {
        public QueryCompletedEventArgs(DataTable data) { Data = data; }
        public DataTable Data { get; private set; }
    }

    public abstract class ReportQuery
    {
        public event EventHandler<QueryCompletedEventArgs> QueryCompleted;

        /// <summary>
        /// Runs the report in the background and raises QueryCompleted with its rows.
        /// </summary>
        public void BeginQuery()
        {
            ThreadPool.QueueUserWorkItem(o => QueryCompleted?.Invoke(this, new QueryCompletedEventArgs(Run())));
        }

        protected abstract DataTable Run();
    }

    public class EntityConfigurationQuery : ReportQuery
    {
        private readonly Engine _engine;

        internal EntityConfigurationQuery(Engine engine)
        {
            _engine = engine;
            EntityTypes = new List<EntityType>();
        }

        public List<EntityType> EntityTypes { get; private set; }

        protected override DataTable Run()
        {
            var table = new DataTable();
            table.Columns.Add("Guid", typeof(Guid));
            if (_engine.IsConnected)
            {
                foreach (var entity in _engine.Entities.Where(e => EntityTypes.Contains(e.EntityType)))
                    table.Rows.Add(entity.Guid);
            }
            return table;
        }
    }
}
