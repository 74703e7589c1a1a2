using System;
using RalleBex.Data;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Carries one added search result, in serializable form, to event handlers.
    /// </summary>
    public class SearchResultAddedEventArgs : EventArgs
    {
        public  SearchResultsSerialize SearchResultToSerialize;

        public SearchResultAddedEventArgs(SearchResultsSerialize searchResultsSerialize)
            : base()
        {
            SearchResultToSerialize = searchResultsSerialize;

        }
    }
}

namespace RalleBex.SearchControl
{
    //*************************************************************************************************
    // Name:   SearchResultAddedEventArgs
    // Date:   03 Apr 2011
    //*************************************************************************************************

    #region SearchResultAddedHandler

    /// <summary>
    /// Represents the method that will handle the event of adding a search result to saved searches.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    public delegate void SearchResultAddedHandler(object sender, SearchResultAddedEventArgs args);

    #endregion SearchResultAddedHandler

}
