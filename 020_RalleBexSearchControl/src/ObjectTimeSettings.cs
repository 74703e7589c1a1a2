/*
 * Gives two object time choices: ObjectSameTime at 0, which is also the default value, and
 * ObjectNewTime at 1.
 */
namespace RalleBex.SearchControl
{
    #region ObjectTimeSettings

    //-------------------------------------------------------------------------------------------------
    // Description: object time settings options enumeration
    //-------------------------------------------------------------------------------------------------
    public enum ObjectTimeSettings
    {
        ObjectSameTime,
        ObjectNewTime
    }

    #endregion ObjectTimeSettings
}
