using System.Windows;

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   ShowNotificationIssues
    // Date:   03 Oct 2011
    //*************************************************************************************************

    #region ShowNotificationIssuesEventHandler

    /// <summary>
    /// Represents the method that will handle the show notification issues event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="isShow">Whether the notification issues are shown.</param>
    public delegate void ShowNotificationIssuesHandler(object sender, bool isShow);

    #endregion ShowNotificationIssuesEventHandler

}
