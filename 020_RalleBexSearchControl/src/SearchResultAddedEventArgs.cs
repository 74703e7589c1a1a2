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
