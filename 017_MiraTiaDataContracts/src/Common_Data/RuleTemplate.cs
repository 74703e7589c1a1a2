/*
 * Maps the rule template XML onto plain classes for XmlSerializer. RuleTemplate holds the rules,
 * and each rule nests its parameter bounds, filter ranges and statistics settings. Elements
 * missing from the file leave arrays and objects null and numbers zero.
 */
using System.Xml.Serialization;

namespace MiraTia.Data.Contracts.Common_Data
{
    /// <summary>
    /// Root of xml\RuleTemplate.xml: the rule templates, one per rule Guid.
    /// </summary>
    [XmlRoot("RuleTemplate")]
    public class RuleTemplate
    {
        /// <summary>
        /// Items are read from a Rules wrapper element, and each child element is named Rule.
        /// </summary>
        [XmlArrayItem("Rule")]
        public RuleTemplateRule[] Rules { get; set; }
    }

    public class RuleTemplateRule
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public string AlgorithmGuid { get; set; }
        public RuleTemplateRuleParameters Parameters { get; set; }
        public RuleTemplateRuleFilters Filters { get; set; }
        public RuleTemplateRuleStatistics Statistics { get; set; }
    }

    public class RuleTemplateRuleParameters
    {
        /// <summary>
        /// XmlElement drops the wrapper, so the Parameter elements repeat directly inside
        /// Parameters.
        /// </summary>
        [XmlElement("Parameter")]
        public RuleTemplateRuleParametersParameter[] Parameter { get; set; }
    }

    public class RuleTemplateRuleParametersParameter
    {
        public string Name { get; set; }
        /// <summary>
        /// XmlSerializer reads floats in XML schema form, so a decimal point is expected whatever
        /// the machine culture.
        /// </summary>
        public float Min { get; set; }
        public float Max { get; set; }
    }

    public class RuleTemplateRuleFilters
    {
        /// <summary>
        /// Unlike Parameter, these sit inside a MinMaxRanges wrapper, with one MinMaxRange child
        /// each.
        /// </summary>
        [XmlArrayItem("MinMaxRange")]
        public RuleTemplateRuleFiltersMinMaxRange[] MinMaxRanges { get; set; }
    }

    public class RuleTemplateRuleFiltersMinMaxRange
    {
        public string Name { get; set; }
        public RuleTemplateRuleFiltersMinMaxRangeLimit Min { get; set; }
        public RuleTemplateRuleFiltersMinMaxRangeLimit Max { get; set; }
    }

    /// <summary>
    /// The allowed range of one end (min or max) of a filter.
    /// </summary>
    public class RuleTemplateRuleFiltersMinMaxRangeLimit
    {
        public float MinValue { get; set; }
        public float MaxValue { get; set; }
    }

    public class RuleTemplateRuleStatistics
    {
        public RuleTemplateRuleStatisticsParameters StatisticsParameters { get; set; }
    }

    public class RuleTemplateRuleStatisticsParameters
    {
        public uint ReportingIntervalSeconds { get; set; }
    }
}
