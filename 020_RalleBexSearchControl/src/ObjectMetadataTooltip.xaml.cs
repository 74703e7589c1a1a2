/*
 * A WPF user control that holds an ObjectMetaData value in a dependency property named "Metadata",
 * so bindings, styles or code can supply it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RalleBex.Data;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// ToolTip display for object's metadata
    /// </summary>
    public partial class ObjectMetadataTooltip : UserControl
    {
        /// <summary>
        /// The empty UIPropertyMetadata means the default is null and no callback runs on change.
        /// </summary>
        public static readonly DependencyProperty MetadataProperty =
            DependencyProperty.Register("Metadata", typeof(ObjectMetaData), typeof(ObjectMetadataTooltip), new UIPropertyMetadata());

        public ObjectMetadataTooltip()
        {
            InitializeComponent();
        }

        public ObjectMetaData Metadata
        {
            get
            {
                // Returns null until a value is set.
                return (ObjectMetaData)GetValue(MetadataProperty);
            }
            set
            {
                SetValue(MetadataProperty, value);
            }
        }
    }
}
