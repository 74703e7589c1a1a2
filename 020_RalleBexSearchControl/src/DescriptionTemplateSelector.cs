/*
 * Chooses between two data templates for search query and search result items. It picks
 * SelectedTemplate when the item's IsQuerySelected flag is set and DefaultTemplate otherwise, and
 * sends any other item type to the base selector.
 */
using System.Windows.Controls;

using RalleBex.Data;

namespace RalleBex.SearchControl
{
    public class DescriptionTemplateSelector : DataTemplateSelector
    {
        public System.Windows.DataTemplate DefaultTemplate
        {
            get
            {
                return _defaultTemplate;
            }
            set
            {
                _defaultTemplate = value;
            }
        }

        public System.Windows.DataTemplate SelectedTemplate
        {
            get
            {
                return _selectedTemplate;
            }
            set
            {
                _selectedTemplate = value;
            }
        }
        private System.Windows.DataTemplate _defaultTemplate;
        private System.Windows.DataTemplate _selectedTemplate;

        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            if (item is SearchQueryInfo)
            {
                // The selection is used up here: the flag is cleared before returning. The
                // selected template is therefore chosen once, and the next call for the same item
                // returns DefaultTemplate unless the flag is set again.
                if ((item as SearchQueryInfo).IsQuerySelected)
                {
                    ((SearchQueryInfo)item).IsQuerySelected = false;
                    return _selectedTemplate;
                }
                else
                    return _defaultTemplate;
            }
            else if (item is SearchResultInfo)
            {
                if ((item as SearchResultInfo).IsQuerySelected)
                {
                    ((SearchResultInfo)item).IsQuerySelected = false;
                    return _selectedTemplate;
                }
                else
                    return _defaultTemplate;
            }
            // When the item is neither SearchQueryInfo nor SearchResultInfo, DataTemplateSelector
            // makes its own choice.
            return base.SelectTemplate(item, container);
        }
    }
}
