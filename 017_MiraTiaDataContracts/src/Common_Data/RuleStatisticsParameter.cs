/*
 * Holds the settings for one statistic: a high water mark and a low water mark, each with its own
 * interval in seconds, plus a name and a type name. The copy constructor and Clone both build a
 * new instance field by field. The two strings are shared by reference, which is harmless because
 * strings are immutable.
 */
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class RuleStatisticsParameter: ICloneable
    {        
        public double HighWaterMark { get; set; }
        public uint HighWaterMarkIntervalSeconds { get; set; }
        public double LowWaterMark { get; set; }
        public uint LowWaterMarkIntervalSeconds { get; set; }
        public string Name { get; set; }
        public string TypeName { get; set; }

        /// <summary>
        /// RuleStatisticsParameters uses this constructor to copy each entry it takes from another
        /// statistics source. obj is read directly, so it must not be null.
        /// </summary>
        public RuleStatisticsParameter(RuleStatisticsParameter obj)
        {
            HighWaterMark = obj.HighWaterMark;
            HighWaterMarkIntervalSeconds = obj.HighWaterMarkIntervalSeconds;
            LowWaterMark = obj.LowWaterMark;
            LowWaterMarkIntervalSeconds = obj.LowWaterMarkIntervalSeconds;
            Name = obj.Name;
            TypeName = obj.TypeName;
        }

        public RuleStatisticsParameter()
        { }

        public object Clone()
        {
            return new RuleStatisticsParameter
            {
                HighWaterMark = HighWaterMark, 
                HighWaterMarkIntervalSeconds = HighWaterMarkIntervalSeconds, 
                LowWaterMark = LowWaterMark, 
                LowWaterMarkIntervalSeconds = LowWaterMarkIntervalSeconds, 
                Name = Name, 
                TypeName = TypeName
            };
        }
    }
}
