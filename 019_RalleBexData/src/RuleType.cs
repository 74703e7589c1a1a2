namespace RalleBex.Data
{
    /// <summary>
    /// Names combine the target object and the behaviour; the Any members match every behaviour of
    /// that object.
    /// </summary>
    public enum RuleType 
    { 
        PersonMoving, 
        VehicleMoving, 
        VehicleStopped,
        ObjectSuspicious, 
        ObjectRemoval,
        PersonLineCrossing, 
        VehicleLineCrossing,
        PersonOccupancy,
        PersonCrowding,
        PersonAny, 
        VehicleAny, 
        ObjectAny, 
        AnyAny,
        FaceAny,
        FaceByImage
    }
}
