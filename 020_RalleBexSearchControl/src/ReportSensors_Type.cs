/*
 * Lists three choices for which sensors a report covers, numbered 0 to 2; Report_AllSensors,
 * listed first, is the default value.
 */
namespace RalleBex.SearchControl
{
    #region ReportSensors_Type

    //-------------------------------------------------------------------------------------------------
    // Description: sensors included in a report options enumeration
    //-------------------------------------------------------------------------------------------------
    public enum ReportSensors_Type
    {
        Report_AllSensors,
        Report_SensorsConfigIssues,
        Report_SelectedSensorsConfigIssues
    }

    #endregion ReportSensors_Type
}
