namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   VideoSummaryViewMode
    // Date:   03 Apr 2011
    //*************************************************************************************************

    #region VideoSummaryViewModeEnum

    // different video summary View Mode options enumeration
    public enum VideoSummaryViewMode
    {
        /// <summary>
        /// VideoSummary is first, so it is default(VideoSummaryViewMode).
        /// </summary>
        VideoSummary,         // DEFAULT
        HeatMap
    }

    #endregion VideoSummaryViewModeEnum

}
