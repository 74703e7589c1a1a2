namespace RalleBex.Data
{
    /// <summary>
    /// SubType_All means no size filter is applied.
    /// </summary>
    public enum VehicleRuleSubType { SubType_Small, SubType_Medium, SubType_Large, SubType_All }
}
