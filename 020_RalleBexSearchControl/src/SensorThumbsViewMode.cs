/*
 * Chooses whether sensor thumbnails show only the selected sensors or all of them.
 */
using System.Windows;

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   SensorThumbsViewMode
    // Date:   03 Apr 2011
    //*************************************************************************************************

    #region SensorViewModeEnum

    // different sensors View Mode options enumeration
    public enum SensorThumbsViewMode
    {
        /// <summary>
        /// SelectedOnly is value 0, so it is what default(SensorThumbsViewMode) gives; All is 1.
        /// </summary>
        SelectedOnly,
        All,        // DEFAULT
        /// <summary>
        /// The two longer names are aliases with the same values, 0 and 1, so comparisons treat
        /// each pair as one state.
        /// </summary>
        SelectedSensorsOnly = SelectedOnly,
        AllSensors = All,
    }

    #endregion SensorViewModeEnum

}
