using System;
using WSManager.ViGateway;

namespace RalleBex.Data
{
    /// <summary>
    /// A saved search: the gateway query plus the search panel choices that are not part of it.
    /// Saved to and loaded from XML by QueryXMLHelper.
    /// </summary>
    public class SearchQuery
    {
        public SearchQuery()
        {
        }

        public SearchQuery(Query query)
        {
            Query = query;
        }

        public Query Query { get; set; }
        public int QueryID { get; set; }
        public string QueryName { get; set; }
        public string QueryFileName { get; set; }
        public string QueryDescription { get; set; }
        public DateTime QueryCreationTime { get; set; }

        public bool IsPastTimeSelected { get; set; }
        public bool IsAllSensorsSelected { get; set; }
        public bool IsReccuringTime { get; set; }
        public bool IsIncludeColors { get; set; }
        public int PastSelectedTime { get; set; }
        public string PastTimeInterval { get; set; }
        public double Sensitivity { get; set; }
        public int Color1SelectedBrush { get; set; }
        public int Color2SelectedBrush { get; set; }
        public PersonRuleSubType PersonSubType { get; set; }
        public VehicleRuleSubType VehicleSubType { get; set; }
        public float HeightTolerance { get; set; }
        public float SizeTolerance { get; set; }
        public float OverHeadSizeTolerance { get; set; }
    }
}
