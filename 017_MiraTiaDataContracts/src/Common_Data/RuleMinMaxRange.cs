/*
 * Two small named float holders, a min/max range and a single value, each implementing ICloneable.
 * Clone builds a new instance and copies every property. Strings are immutable and floats are
 * values, so the copy shares nothing that can change. Min is never checked against Max.
 */
using BaseVideoPlugin;
using log4net;
using System;

namespace MiraTia.Data.Contracts.Common_Data
{
    public class RuleMinMaxRange : ICloneable
    {
        public string Name
        {
            get;
            set;
        }

        public float Max
        {
            get;
            set;
        }

        public float Min
        {
            get;
            set;
        }

        public object Clone()
        {
            RuleMinMaxRange result = new RuleMinMaxRange();
            result.Name = this.Name;
            result.Max = this.Max;
            result.Min = this.Min;
            return result;
        }
    }

    public class RuleFloatParameter : ICloneable
    {
        public float Value
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public object Clone()
        {
            RuleFloatParameter result = new RuleFloatParameter ();
            result.Value = this.Value;
            result.Name = this.Name;
            return result;
        }
    }
}
