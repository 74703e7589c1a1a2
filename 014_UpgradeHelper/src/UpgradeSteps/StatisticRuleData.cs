using System;

namespace UpgradeHelper.UpgradeSteps
{
    /// <summary>
    /// One counting-rule event read by EventsConverter, to be stored as a statistics row.
    /// </summary>
    class StatisticRuleData
    {
        public string RuleName { get; set; }
        public uint RuleId { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Value { get; set; }
    }
}
