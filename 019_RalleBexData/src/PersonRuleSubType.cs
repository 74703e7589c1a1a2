namespace RalleBex.Data
{
    /// <summary>
    /// SubType_All means no age filter is applied.
    /// </summary>
    public enum PersonRuleSubType { SubType_Child, SubType_Adult, SubType_All,
        // The search control's sub-types, numbered as its sub-type choices.
        ADULT = 0, BABY = 2, CHILD = 3 }
}
