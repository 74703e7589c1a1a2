/*
 * Lists three choices for which object parameters apply, numbered 0 to 2; ObjectQueryParams,
 * listed first, is the enum's default value.
 */
namespace RalleBex.SearchControl
{
    #region ObjectParamSettings

    //-------------------------------------------------------------------------------------------------
    // Description: object parameters settings options enumeration
    //-------------------------------------------------------------------------------------------------
    public enum ObjectParamSettings
    {
        ObjectQueryParams,
        ObjectParams,
        ObjectAnyParams
    }

    #endregion ObjectParamSettings
}
