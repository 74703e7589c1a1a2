/*
 * Backs a window that shows details of one query result object. The constructor stores the result
 * and the event time, then builds DebugObjectDetailsList by pairing each object instance's
 * timestamp with the debug record at the same index. All of this runs before InitializeComponent,
 * so the window's markup finds every value already set when it loads.
 */
namespace RalleBex.SearchControl
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using WSManager.ViGateway;

    /// <summary>
    /// ObjectDetails class is used to expose some information about a result.
    /// </summary>
    public partial class ObjectDetails : Window
    {
        /// <summary>
        /// The result object dependency property
        /// </summary>
        public static readonly DependencyProperty ResultObjectProperty = DependencyProperty.Register("ResultObject", typeof(QueryResultObject), typeof(ObjectDetails), new UIPropertyMetadata());
        public ObjectDetails(QueryResultObject qr, System.DateTime eventTime)
        {
            this.EventTime = eventTime;
            this.ResultObject = qr;
            this.DebugObjectDetailsList = new List<DebugObjectDetails>();
            // The list is filled before InitializeComponent so that bindings made while the markup
            // loads already see every entry.
            this.InitDebugObjectDetailsList();
            this.InitializeComponent();
        }

        /// <summary>
        /// This is a plain List with no change notification, so entries added after the window has
        /// loaded would not appear in bound controls.
        /// </summary>
        public List<DebugObjectDetails> DebugObjectDetailsList { get; set; }
        
        /// <summary>
        /// Gets or sets a result object.
        /// </summary>
        public QueryResultObject ResultObject
        {
            get { return (QueryResultObject)this.GetValue(ResultObjectProperty); }
            set { this.SetValue(ResultObjectProperty, value); }
        }

        public System.DateTime BirthTime 
        {
            get 
            {
                // The millisecond part is kept apart from Value and added back here. For example,
                // a Value of 12:00:00 with MilliSeconds 250 gives 12:00:00.250.
                return this.ResultObject.ObjectBirthTime.Value.AddMilliseconds((double)this.ResultObject.ObjectBirthTime.MilliSeconds); 
            } 
        }

        public System.DateTime EventTime { get; set; }

        private void InitDebugObjectDetailsList()
        {
            // ObjectInstances must not be null here, because calling Count() on a null sequence
            // throws.
            for (int i = 0; i < this.ResultObject.ObjectInstances.Count(); i++)
            {
                DebugObjectDetails details = new DebugObjectDetails();
                QueryResultObjectInstance instance = this.ResultObject.ObjectInstances[i];
                details.Timestamp = instance.Timestamp;

                // Debug records are matched by index. If the debug array is null or shorter, the
                // extra entries keep a null debug record. For example, with 3 instances and 2
                // debug records, the third entry has no debug record.
                if (this.ResultObject.DebugObjectInstances != null && i < this.ResultObject.DebugObjectInstances.Count())
                {
                    details.ResultObjectInstanceDebug = this.ResultObject.DebugObjectInstances[i];
                }

                this.DebugObjectDetailsList.Add(details);
            }
        }
    }

    public class DebugObjectDetails
    {
        public Time Timestamp { get; set; }
        public QueryResultObjectInstanceDebug ResultObjectInstanceDebug { get; set; }
    }
}
