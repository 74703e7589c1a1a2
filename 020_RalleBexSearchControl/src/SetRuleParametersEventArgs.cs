using WSManager.ViGateway;

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   SetRuleParametersEventArgs
    // Date:   20/07/2011
    //*************************************************************************************************

    #region SetRuleParametersEventHandler

    /// <summary>
    /// Represents the method that will handle the set rule parameters event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void SetRuleParametersEventHandler(object sender, RuleParametersEventArgs args);

    #endregion SetRuleParametersEventHandler

}
