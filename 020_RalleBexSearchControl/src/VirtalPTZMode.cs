// ---------------------------------------------------------------------------------------------
// Name:   VirtalPTZModeControl
// Date:   05-06-2011
// ---------------------------------------------------------------------------------------------
using System.Windows;
using System.Windows.Controls;

namespace RalleBex.SearchControl
{
    #region VirtalPTZMode

    //-------------------------------------------------------------------------------------------------
    // Description: Virtual PTZ modes enumeration
    //-------------------------------------------------------------------------------------------------
    public enum VirtalPTZMode
    {
        /// <summary>
        /// Mode_Thumbnail is 0, so it is the value an unset field of this type holds.
        /// </summary>
        Mode_Thumbnail , // DEFAULT
        Mode_Video,
        /// <summary>
        /// Mode_Bookmarks is an alias of Mode_Thumbnail with the same value 0, so a check for
        /// either name matches both, and Mode_Video at 1 is the only other state.
        /// </summary>
        Mode_Bookmarks = Mode_Thumbnail
    }

    #endregion VirtalPTZMode
}
