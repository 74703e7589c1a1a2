namespace RalleBex.Data
{
    /// <summary>
    /// SubType_All means no age filter is applied.
    /// </summary>
    public enum PersonRuleSubType { SubType_Child, SubType_Adult, SubType_All }
}
