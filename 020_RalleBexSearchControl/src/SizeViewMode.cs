/*
 * Lists two view sizes, Expanded at 0 and Shrinked at 1.
 */
namespace RalleBex.SearchControl
{
    #region SizeViewMode

    //-------------------------------------------------------------------------------------------------
    // Description: size view mode options enumeration
    //-------------------------------------------------------------------------------------------------
    public enum SizeViewMode
    {
        Expanded,
        Shrinked,
        /// <summary>
        /// Normal is an alias of Expanded with value 0, so a Normal value reads back as Expanded.
        /// </summary>
        Normal = Expanded
    }

    #endregion SizeViewMode
}
