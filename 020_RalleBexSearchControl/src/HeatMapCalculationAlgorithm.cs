/*
 * Lists three ways a heat map can be calculated, numbered 0 to 2 in the order shown, with
 * ByDwellTime at 0 as the default value.
 */
namespace RalleBex.SearchControl
{
    #region HeatMapCalculationAlgorithm

    //-------------------------------------------------------------------------------------------------
    // Description: heat map calculation algorithm options enumeration
    //-------------------------------------------------------------------------------------------------
    public enum HeatMapCalculationAlgorithm
    {
        ByDwellTime,
        ByNumOfPeople,
        ByTotalTime
    }

    #endregion HeatMapCalculationAlgorithm
}
