/*
 * Builds a list entry from a saved search by copying its id, name, description and query type, and
 * picks a 16-pixel icon from the criteria's object class. The values are copied once, so later
 * edits to the SearchQuery are not reflected.
 */
using System.Drawing.Imaging;
using System.Windows.Controls;
using WSManager.ViGateway;
using RalleBex.Data.Properties;

namespace RalleBex.Data
{
    /// <summary>
    /// A saved search as listed in the queries list and menu: its names, type and an icon of the
    /// object class it looks for.
    /// </summary>
    public class SearchQueryInfo
    {
        public SearchQueryInfo(SearchQuery searchQuery)
        {
            QueryID = searchQuery.QueryID;
            QueryName = searchQuery.QueryName;
            QueryDescription = searchQuery.QueryDescription;
            // Query, its Criteria and their Characteristics must all be set, or construction
            // throws NullReferenceException.
            QueryType = searchQuery.Query.Criteria.QueryType;

            System.Drawing.Bitmap icon;
            switch (searchQuery.Query.Criteria.Characteristics.Classification)
            {
                case ObjectClass.Person:
                    icon = Resources.Person;
                    break;
                case ObjectClass.Vehicle:
                    icon = Resources.Car;
                    break;
                case ObjectClass.Object:
                // Unknown shares the generic object icon; only classes not listed here get the NA
                // icon.
                case ObjectClass.Unknown:
                    icon = Resources.Object;
                    break;
                default:
                    icon = Resources.NA;
                    break;
            }
            QueryIcon = new Image { Source = DataUtils.BitmapToBitmapFrame(icon, ImageFormat.Png), Width = 16, Height = 16 };
        }

        public int QueryID { get; set; }
        public string QueryName { get; set; }
        public string QueryDescription { get; set; }
        public QueryType QueryType { get; set; }
        /// <summary>
        /// The constructor does not set this, so every entry starts unselected.
        /// </summary>
        public bool IsQuerySelected { get; set; }
        public Image QueryIcon { get; set; }
    }
}
