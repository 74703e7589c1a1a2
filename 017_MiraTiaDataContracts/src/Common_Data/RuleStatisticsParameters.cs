/*
 * Holds a rule's statistics settings: the reporting interval count and seconds, whether objects
 * are counted, and a sequence of per-statistic parameters. The constructor from
 * IRuleStatisticsData and Clone each build a fresh List of copied parameters, so a copy never
 * shares parameter objects with its source. A null sequence stays null rather than becoming empty.
 * GetParameterByName then finds one entry by its type.
 */
using System;
using System.Collections.Generic;
using LogoFX.Data;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class RuleStatisticsParameters: Model<uint>, IRuleStatisticsData, ICloneable
    {        
        public IEnumerable<RuleStatisticsParameter> StatsParameters { get; set; }
        public uint ReportingIntervalCount { get; set; }
        public uint ReportingIntervalSeconds { get; set; }
        public bool CountObjects { get; set; }        

        public RuleStatisticsParameters(IRuleStatisticsData obj)
        {
            Name = obj.Name;
            ReportingIntervalCount = obj.ReportingIntervalCount;
            ReportingIntervalSeconds = obj.ReportingIntervalSeconds;
            CountObjects = obj.CountObjects;
            if (obj.StatsParameters != null)
            {
                var list = new List<RuleStatisticsParameter>();
                foreach (var statsParameter in obj.StatsParameters)
                {
                    var parameter = new RuleStatisticsParameter(statsParameter);
                    list.Add(parameter);
                }
                StatsParameters = list;
            }
        }

        public RuleStatisticsParameters()
        { }

        
        /// <summary>
        /// Matches on TypeName, not Name, by comparing lower-cased forms, and returns the first
        /// match. For example, "Speed" finds an entry whose TypeName is "SPEED". It returns null
        /// when there is no sequence or no entry matches.
        /// </summary>
        public  RuleStatisticsParameter GetParameterByName(string parameterName)
        {
            if (StatsParameters == null)
            {
                return null;
            }
            foreach (var parameter in StatsParameters)
            {
                if (parameter.TypeName.ToLower() == parameterName.ToLower())
                {
                    return parameter;
                }
            }
            return null;
        }

        public object Clone()
        {
            var parameters = new RuleStatisticsParameters
            {
                ReportingIntervalCount = ReportingIntervalCount, 
                ReportingIntervalSeconds = ReportingIntervalSeconds, 
                CountObjects = CountObjects
            };
            if (StatsParameters != null)
            {
                var list = new List<RuleStatisticsParameter>();
                foreach (var statsParameter in StatsParameters)
                {
                    // Each entry is cloned, so editing the copy's parameters leaves the source's
                    // parameters untouched.
                    list.Add((RuleStatisticsParameter)statsParameter.Clone());
                }
                parameters.StatsParameters = list;
            }
            return parameters;
        }
    }
}
