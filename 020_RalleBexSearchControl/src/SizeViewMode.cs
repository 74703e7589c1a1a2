namespace RalleBex.SearchControl
{
    #region SizeViewMode

    //-------------------------------------------------------------------------------------------------
    // Description: size view mode options enumeration
    //-------------------------------------------------------------------------------------------------
    public enum SizeViewMode
    {
        Expanded,
        Shrinked
    }

    #endregion SizeViewMode
}
