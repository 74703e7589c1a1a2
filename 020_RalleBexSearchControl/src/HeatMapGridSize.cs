/*
 * Lists four heat map grid choices, numbered 0 to 3.
 */
namespace RalleBex.SearchControl
{
    #region HeatMapGridSize

    //-------------------------------------------------------------------------------------------------
    // Description: heat map grid size options enumeration
    //-------------------------------------------------------------------------------------------------
    public enum HeatMapGridSize
    {
        /// <summary>
        /// The values are positions, not cell counts: TenByTen is 1 and FiftyByFifty is 3, so users
        /// must map them to real sizes.
        /// </summary>
        FiveByFive,
        TenByTen,
        TwentyByTwenty,
        FiftyByFifty
    }

    #endregion HeatMapGridSize
}
