namespace RalleBex.Data
{
    /// <summary>
    /// SubType_All means no size filter is applied.
    /// </summary>
    public enum VehicleRuleSubType { SubType_Small, SubType_Medium, SubType_Large, SubType_All,
        // The search control's sub-types, numbered as its sub-type choices.
        CAR = 0, TRUCK = 1, BIKE = 2, UNDEFINED = 3 }
}
