/*
 * Names the six users a received object trail can be meant for, numbered 0 to 5 in the order
 * listed, with MovementPath at 0 as the default.
 */
namespace RalleBex.SearchControl
{
    #region ObjectTrailConsumer

    //-------------------------------------------------------------------------------------------------
    // Description: consumers of received object trails enumeration
    //-------------------------------------------------------------------------------------------------
    public enum ObjectTrailConsumer
    {
        MovementPath,
        ObjectDetails,
        VideoPlayback,
        SaveSearchResults,
        VideoExport,
        VideoSummary
    }

    #endregion ObjectTrailConsumer
}
