/*
 * Numbers rule types: template rules from 0, search-control aliases that reuse those values, and
 * server-event types from 100 upward.
 */
namespace RalleBex.Data
{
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
        FaceByImage,

        // The search control's names for the template rules above.
        NewObject = PersonMoving,
        /// <summary>
        /// Each alias equals its template rule's value, so a switch cannot list both names, and
        /// converting back to text may give either name.
        /// </summary>
        VehicleCountSource = PersonLineCrossing,
        BiDirectionalCrowdingReportSource = PersonCrowding,
        LoiteringSource = PersonOccupancy,
        PersonCountSource = PersonAny,
        NewObjectVehicle = VehicleMoving,
        FastVehicleSource = VehicleStopped,
        VehicleLineCrossingSource = VehicleLineCrossing,
        VehicleCountingSource = VehicleAny,
        UnknownObjectSource = ObjectAny,
        UnknownCountSource = ObjectSuspicious,
        CrowdRule = AnyAny,

        // Rule types of server events that no template rule produces.
        CrowdEstimationSource = 100,
        /// <summary>
        /// These continue counting from CrowdEstimationSource, so VA is 101 and lineTopToBottom is
        /// 110, well clear of FaceByImage at 14.
        /// </summary>
        VA,
        Vehicle,
        ABandDO,
        DirVehicle,
        EnterLeave,
        IdleVehicle,
        VPR_SpeedReport,
        VPR_SpottingList,
        lineBottomToTop,
        lineTopToBottom
    }
}
