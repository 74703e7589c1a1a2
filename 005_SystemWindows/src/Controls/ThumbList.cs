/*
 * Defines a ListBox that creates a ThumbListItem container for each item and hooks that
 * container's events. When any item enters playback mode, playback is switched off on every other
 * realized container. When the pointer enters an item, the list raises ItemMouseEnter with that
 * item's index. The ItemToolTip value is copied onto each container only when the container is
 * created, so it must be set before containers are generated. Helpers look up containers through
 * ItemContainerGenerator, and that lookup returns null for items that have no generated container.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace System.Windows.Controls
{
    public class ThumbList : ListBox
    {
        public delegate void ItemMouseEnterObjectsHandler(object sender, ItemMouseEnterEventArgs args);
        /// <summary>
        /// Backing field for ItemToolTip. GetContainerForItemOverride reads it, so changing it
        /// later does not touch containers that already exist.
        /// </summary>
        private TextBlock ItemToolTip_;
        public event ItemMouseEnterObjectsHandler ItemMouseEnter;
        /// <summary>
        /// ItemWidth and ItemHeight are registered in the static constructor with default 0.0 and
        /// the Inherits flag.
        /// </summary>
        public static readonly DependencyProperty ItemWidthProperty;
        public static readonly DependencyProperty ItemHeightProperty;
        private static Type s_thisType;
        public ThumbList()
        {
            // Extended mode lets Shift and Ctrl clicks build a multi-item selection. The
            // UnselectItems handler clears that selection.
            SelectionMode = SelectionMode.Extended;
        }

        public TextBlock ItemToolTip
        {
            get { return ItemToolTip_; }
            set { ItemToolTip_ = value; }
        }

        /// <summary>
        /// GetMouseOverIndex returns -1 when no realized container reports IsMouseOver. In that
        /// case, or when there are no subscribers, no event is raised.
        /// </summary>
        void item_MouseEnter(System.Object sender, System.Windows.Input.MouseEventArgs e)
        {
            var mouseIndex = GetMouseOverIndex();
            if (mouseIndex != -1 && ItemMouseEnter != null)
            {
                ItemMouseEnter(this, new ItemMouseEnterEventArgs(mouseIndex));
            }
        }

        static ThumbList()
        {
            s_thisType = typeof(ThumbList);
            ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(ThumbList), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.Inherits));
            ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(ThumbList), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.Inherits));
            // Points the default style key at ThumbList, so the theme style keyed by this type is
            // applied.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(s_thisType, new FrameworkPropertyMetadata(s_thisType));
        }
        public double ItemWidth
        {
            get
            {
                return (double)GetValue(ItemWidthProperty);
            }
            set
            {
                SetValue(ItemWidthProperty, value);
            }
        }
        public double ItemHeight
        {
            get
            {
                return (double)GetValue(ItemHeightProperty);
            }
            set
            {
                SetValue(ItemHeightProperty, value);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// MouseEnter and UnselectItems are wired once per container here, while the playback and
        /// preview routed events are wired in PrepareContainerForItemOverride. The tooltip assigned
        /// is whatever ItemToolTip holds at this moment.
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            var item = new ThumbListItem();
            item.MouseEnter += new Input.MouseEventHandler(item_MouseEnter);
            item.ToolTip = ItemToolTip_;
            item.UnselectItems += new EventHandler(item_UnselectItems);


            return item;
        }

        /// <summary>
        /// Clears the whole list's selection whenever any item raises UnselectItems. An empty
        /// selection is left untouched.
        /// </summary>
        void item_UnselectItems(object sender, EventArgs e)
        {
            if (SelectedItems != null && SelectedItems.Count > 0)
            {
                SelectedItems.Clear();
            }
        }
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var itemControl = (ThumbListItem)element;
            itemControl.PlaybackMode += new RoutedEventHandler(ThumbListItem_PlaybackMode);
            itemControl.PreviewMode += new RoutedEventHandler(sender_PreviewMode);
        }

        /// <summary>
        /// The item raises PreviewMode synchronously inside its IsPlaybackMode change callback,
        /// before it moves to the Preview state. This sleep therefore delays that state change by
        /// 150 ms on the thread that set the property.
        /// </summary>
        void sender_PreviewMode(object sender, RoutedEventArgs e)
        {
            System.Threading.Thread.Sleep(150);
        }

        /// <summary>
        /// Enforces playback on one item at a time. For example, if item 0 is playing and item 2
        /// enters playback, item 0 is set to false. That raises its PreviewMode event and the 150
        /// ms sleep. Only items that are currently playing are changed, so the others cost no
        /// delay.
        /// </summary>
        void ThumbListItem_PlaybackMode(object sender, RoutedEventArgs e)
        {
            var item = (ThumbListItem)sender;
            foreach (var container in Items)
            {
                // ContainerFromItem yields null for items without a generated container. Those
                // items are skipped by the null check.
                var containerPointer = ItemContainerGenerator.ContainerFromItem(container);

                var itemControl = (ThumbListItem)containerPointer;
                if (itemControl != null && item != itemControl)
                {
                    if (itemControl.IsPlaybackMode)
                    {
                        itemControl.IsPlaybackMode = false;
                    }
                }
            }

        }

        /// <summary>
        /// Scans Items in order and returns the index of the first hovered container, or -1. If the
        /// same object appears twice in Items, IndexOf reports its first position.
        /// </summary>
        public int GetMouseOverIndex()
        {
            foreach (var container in Items)
            {
                DependencyObject containerPointer = ItemContainerGenerator.ContainerFromItem(container);

                var itemControl = (ThumbListItem)containerPointer;
                if (itemControl != null && itemControl.IsMouseOver)
                {
                    return Items.IndexOf(container);
                }
            }
            return -1;
        }

        /// <summary>
        /// Items[index] throws for an index outside Items. If the item has no realized container,
        /// nothing changes.
        /// </summary>
        public void RemoveToolTip(int index)
        {
            DependencyObject containerPointer = ItemContainerGenerator.ContainerFromItem(Items[index]);

            var itemControl = (ThumbListItem)containerPointer;
            if (itemControl != null)
            {
                itemControl.ToolTip = null;
            }
        }

        /// <summary>
        /// Builds a new list on every read, with one entry per item in Items order. Entries are
        /// null for items without a generated container, because nulls are not filtered out.
        /// </summary>
        public List<ThumbListItem> ThumbListItems
        {
            get
            {
                List<ThumbListItem> listItems = new List<ThumbListItem>();

                foreach (var container in Items)
                {
                    DependencyObject containerPointer = ItemContainerGenerator.ContainerFromItem(container);

                    var itemControl = (ThumbListItem)containerPointer;

                    listItems.Add(itemControl);
                }
                return listItems;
            }


        }

    }
    /// <summary>
    /// Carries the position in Items of the item under the pointer, as found by GetMouseOverIndex.
    /// </summary>
    public class ItemMouseEnterEventArgs
    : EventArgs
    {
        public int ItemIndex;
        public ItemMouseEnterEventArgs(int itemIndex)
        {
            ItemIndex = itemIndex;
        }
    }
}
