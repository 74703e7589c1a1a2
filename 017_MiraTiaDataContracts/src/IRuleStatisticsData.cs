using System;
using System.Collections.Generic;
using MiraTia.Data.Contracts.Common_Data;

namespace MiraTia.Data.Contracts
{
    /// <summary>
    /// This class holds the rule statistics data that represent the parameters selection, the
    /// reporting interval and the counting. 
    /// </summary>
    public interface IRuleStatisticsData : IMiraTiaModel, ICloneable
    {
        /// <summary>
        /// Parameters come as a sequence, so a lookup by name goes through GetParameterByName
        /// rather than an index.
        /// </summary>
        IEnumerable<RuleStatisticsParameter> StatsParameters { get; set; }
        /// <summary>
        /// Unsigned, so neither the interval count nor its length in seconds can be negative.
        /// </summary>
        uint ReportingIntervalCount { get; set; }
        uint ReportingIntervalSeconds { get; set; }
        bool CountObjects { get; set; }
        RuleStatisticsParameter GetParameterByName(string parameterName);
    }
}
