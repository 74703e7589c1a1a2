/*
 * Wraps a saved search result as a WPF DependencyObject so its ID, name, file name, description,
 * creation time and selection flag can be bound in the UI. The constructor copies five values from
 * a SearchResultsSerialize. The IsQuerySelected flag belongs to this object alone and starts
 * false. Each CLR property only forwards to GetValue or SetValue for its registered dependency
 * property.
 */
using System;
using System.Windows;


namespace RalleBex.Data
{
    /// <summary>
    /// As a DependencyObject this has thread affinity, so it must be created and accessed on the
    /// thread that owns its Dispatcher.
    /// </summary>
    public class SearchResultInfo : DependencyObject
    {
        public static readonly DependencyProperty SearchResultIDProperty =
         DependencyProperty.Register("SearchResultID", typeof(int), typeof(SearchResultInfo), new UIPropertyMetadata(0));
        /// <summary>
        /// The string properties get no explicit default and start null; the DateTime and bool
        /// properties start at default(DateTime) and false.
        /// </summary>
        public static readonly DependencyProperty SearchResultNameProperty =
            DependencyProperty.Register("SearchResultName", typeof(string), typeof(SearchResultInfo), new UIPropertyMetadata());
        public static readonly DependencyProperty SearchResultFileNameProperty =
            DependencyProperty.Register("SearchResultFileName", typeof(string), typeof(SearchResultInfo), new UIPropertyMetadata());
        public static readonly DependencyProperty SearchResultDescriptionProperty =
            DependencyProperty.Register("SearchResultDescription", typeof(string), typeof(SearchResultInfo), new UIPropertyMetadata());
        public static readonly DependencyProperty SearchResultCreationTimeProperty =
            DependencyProperty.Register("SearchResultCreationTime", typeof(DateTime), typeof(SearchResultInfo), new UIPropertyMetadata());
        /// <summary>
        /// The constructor does not set this flag; it starts false and changes only through the
        /// setter or a binding.
        /// </summary>
        public static readonly DependencyProperty IsQuerySelectedProperty =
            DependencyProperty.Register("IsQuerySelected", typeof(bool), typeof(SearchResultInfo), new UIPropertyMetadata());

        /// <summary>
        /// searchResults must be non-null; its MetaDataList is not carried over, only its
        /// identifying and descriptive values.
        /// </summary>
        public SearchResultInfo(SearchResultsSerialize searchResults)
        {
            SearchResultID = searchResults.SearchResultsID;
            SearchResultFileName = searchResults.SearchResultsFileName;
            SearchResultName = searchResults.SearchResultsName;
            SearchResultCreationTime = searchResults.SearchResultsCreationTime;
            SearchResultDescription = searchResults.SearchResultsDescription;
        }

        /// <summary>
        /// WPF bindings call SetValue directly and skip these wrappers, so logic added to a setter
        /// would not run on binding updates.
        /// </summary>
        public int SearchResultID
        {
            get { return (int)GetValue(SearchResultIDProperty); }
            set { SetValue(SearchResultIDProperty, value); }
        }

        public string SearchResultName
        {
            get { return (string)GetValue(SearchResultNameProperty); }
            set { SetValue(SearchResultNameProperty, value); }
        }

        public string SearchResultFileName
        {
            get { return (string)GetValue(SearchResultFileNameProperty); }
            set { SetValue(SearchResultFileNameProperty, value); }
        }

        public string SearchResultDescription
        {
            get { return (string)GetValue(SearchResultDescriptionProperty); }
            set { SetValue(SearchResultDescriptionProperty, value); }
        }

        public DateTime SearchResultCreationTime
        {
            get { return (DateTime)GetValue(SearchResultCreationTimeProperty); }
            set { SetValue(SearchResultCreationTimeProperty, value); }
        }

        public bool IsQuerySelected
        {
            get { return (bool)GetValue(IsQuerySelectedProperty); }
            set { SetValue(IsQuerySelectedProperty, value); }
        }

        /// <summary>
        /// Controls that show an item as text display the search result's name.
        /// </summary>
        public override string ToString()
        { 
            return this.SearchResultName;
        }
    }
}
