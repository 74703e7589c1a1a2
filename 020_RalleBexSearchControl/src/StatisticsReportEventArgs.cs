namespace RalleBex.SearchControl
{
    using log4net;

    //*************************************************************************************************
    // Name:   StatisticsReportEventArgs
    // Date:   17 Nov 2011
    //*************************************************************************************************

    #region StatisticsReportHandler

    /// <summary>	
    /// Statistics Report event handler delegate
    /// </summary>
    public delegate void StatisticsReportHandler(object sender, StatisticsQueryResultsEventArgs args);

    #endregion StatisticsReportHandler

}
