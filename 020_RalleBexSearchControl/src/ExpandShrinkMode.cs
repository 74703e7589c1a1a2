/*
 * Gives the two expand or shrink choices; Expand is first, so it has value 0 and is what an unset
 * field of this type holds.
 */
namespace RalleBex.SearchControl
{
	#region ExpandShrinkMode

	//-------------------------------------------------------------------------------------------------
	// Description: expand / shrink mode options enumeration
	//-------------------------------------------------------------------------------------------------
    public enum ExpandShrinkMode
    {
        Expand,         // DEFAULT
        Shrink
    }

    #endregion ExpandShrinkMode

}
