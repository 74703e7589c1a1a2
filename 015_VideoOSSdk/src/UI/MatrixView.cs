/*
 * Lays out a set of video viewer controls in a square grid inside a Windows Forms control,
 * optionally giving one or two cells a larger hotspot area, and can instead show a single item
 * filling the whole control. ChangeView turns GridSize and HotspotViewStyles into an ordered list
 * of View cells and a fresh VisibleMatrixViewItemCollection with one slot per cell. Redraw then
 * places each slot's control, or a pooled PictureBox for an empty slot, at its cell's pixel
 * bounds. Items holds every item added, while VisibleItems maps items to slots;
 * ImageViewerControler passes time, step and header settings to the VideoViewerMatrixItem
 * instances and keeps them following the selected one. Most state changes end in Redraw, which
 * does nothing while IsRefresing is false, so a batch of changes can be drawn once at the end.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace VideoOS.Sdk.UI
{
    [ComVisible(false)]
    internal class MatrixView : UserControl
    {
        public MatrixView()
        {
            InitializeComponent();

            // The item collection must exist before ChangeView runs, because ChangeView calls
            // SetHeaderSate, which walks Items.
            _matrixViewItemCollection = new MatrixViewItemCollection(this);

            // The controller is also created before ChangeView, since ChangeView reaches it
            // through ImageViews; GridSize and the style already hold their field initial values
            // at this point.
            _imageViews = new ImageViewerControler(this);

            // Builds the first layout from the starting GridSize of 3 and the starting style, and
            // draws it once.
            ChangeView();
        }

        /// <summary>
        /// Number of pooled logo boxes handed out in the current pass; reset at the start of each
        /// Redraw and ChangeView and used to pick the next box from _logoImages.
        /// </summary>
        private int _logoImageListCounter;
        /// <summary>
        /// Pool of PictureBox controls shown in empty slots; boxes are created on demand and kept
        /// for reuse across redraws rather than recreated.
        /// </summary>
        ArrayList _logoImages = new ArrayList();
        /// <summary>
        /// Number of cells along each side of the grid; any value is accepted and each change
        /// rebuilds the layout.
        /// </summary>
        private int _gridSize = 3;
        /// <summary>
        /// While false, Redraw returns at once; see IsRefresing.
        /// </summary>
        private bool _isRefreshing = true;
        private bool _maximizeOnDoubleClick = true;
        /// <summary>
        /// Cell layout built by ChangeView, holding View objects in slot order: entry i gives the
        /// bounds for VisibleItems slot i.
        /// </summary>
        System.Collections.ArrayList _views = new ArrayList();
        private System.ComponentModel.Container components;

        /// <summary>
        /// Every item added through Items, whether shown in a slot or not; header settings are
        /// applied to all of them.
        /// </summary>
        private readonly MatrixViewItemCollection _matrixViewItemCollection;
        /// <summary>
        /// Replaced on every ChangeView with an all-empty slot array sized to _views, so a layout
        /// change drops every slot assignment.
        /// </summary>
        private VisibleMatrixViewItemCollection _visibleMatrixViewItemCollection;
        /// <summary>
        /// Held weakly, so an item that has been garbage collected counts as not maximized; null
        /// means no item is maximized.
        /// </summary>
        WeakReference _maximizedItem;

        private ImageViewerControler _imageViews;
        /// <summary>
        /// Gets the image views.
        /// </summary>
        /// <value>The image viewer controler.</value>
        public ImageViewerControler ImageViews
        {
            get
            {
                return _imageViews;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to maximize on double click.
        /// </summary>
        /// <value><c>true</c> if [maximize on double click]; otherwise, <c>false</c>.</value>
        [DefaultValue(true)]
        public bool MaximizeOnDoubleClick
        {
            get
            {
                return _maximizeOnDoubleClick;
            }
            set
            {
                // Read by MatrixView_DoubleClick on each double click, so a change takes effect at
                // once.
                _maximizeOnDoubleClick = value;
            }
        }

        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>The items.</value>
        [Browsable(false)]
        public MatrixViewItemCollection Items
        {
            get
            {
                return _matrixViewItemCollection;
            }
        }

        /// <summary>
        /// Gets the visible items.
        /// </summary>
        /// <value>The visible items.</value>
        [Browsable(false)]
        public VisibleMatrixViewItemCollection VisibleItems
        {
            get
            {
                return _visibleMatrixViewItemCollection;
            }
        }

        /// <summary>
        /// Gets the hotspot view items.
        /// </summary>
        /// <value>The hotspot view items.</value>
        [Browsable(false)]
        public IMatrixViewItem[] HotspotViewItems
        {
            get
            {
                // Collects the contents of the slots whose View is marked as a hotspot, in slot
                // order; an empty hotspot slot adds a null entry, so the array can hold nulls. A
                // corner style gives one entry (slot 0), a Double style two (slots 0 and 1), and
                // None none.
                IList list = new ArrayList();

                for (int i = 0; i < _views.Count; i++)
                {
                    View x = _views[i] as View;
                    if (x != null && x.IsHotSpot)
                    {
                        list.Add(VisibleItems[i]);
                    }
                }

                IMatrixViewItem[] views = new IMatrixViewItem[list.Count];
                list.CopyTo(views, 0);
                return views;
            }
        }

        /// <summary>
        /// Gets the maximized view item.
        /// </summary>
        /// <value>The maximized view item.</value>
        [Browsable(false)]
        public IMatrixViewItem MaximizedViewItem
        {
            get
            {
                // Also yields null when the maximized item was collected or is not an
                // IMatrixViewItem.
                if (_maximizedItem == null || !_maximizedItem.IsAlive)
                {
                    return null;
                }
                return _maximizedItem.Target as IMatrixViewItem;
            }
        }

        /// <summary>
        /// Gets or sets the size of the grid.
        /// </summary>
        /// <value>The size of the grid.</value>
        [DefaultValue(3)]
        public int GridSize
        {
            get
            {
                return _gridSize;
            }
            set
            {
                // Stored before ChangeView because ChangeView reads GridSize to build the new
                // cells; the new layout starts with every slot empty.
                _gridSize = value;
                ChangeView();
            }
        }

        /// <summary>
        /// Gets or sets the view style.
        /// </summary>
        /// <value>The view style.</value>
        [DefaultValue(HotspotViewStyles.None)]
        public HotspotViewStyles HotspotViewStyles
        {
            get
            {
                return _hotspotViewStyles;
            }
            set
            {
                // Stored before ChangeView, which switches on this value; as with GridSize, all
                // slot assignments are lost.
                _hotspotViewStyles = value;
                ChangeView();
            }
        }

        /// <summary>
        /// Starts at the enum's zero value.
        /// </summary>
        private HotspotViewStyles _hotspotViewStyles = new HotspotViewStyles();

        /// <summary>
        /// Gets a value indicating whether this instance is maximized.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is maximized; otherwise, <c>false</c>.
        /// </value>
        public bool IsMaximized
        {
            get
            {
                // Unlike MaximizedViewItem, this does not check the type of the referenced item.
                return _maximizedItem != null && _maximizedItem.IsAlive;
            }
        }

        /// <summary>
        /// Sets the size of the grid to the square its closest matches the Items in this view.
        /// </summary>
        public void AutoSizeGrid()
        {
            // Suppresses drawing while the GridSize change, the style change and each slot
            // assignment below would each redraw; setting IsRefresing back to true at the end
            // draws once.
            IsRefresing = false;
            // Smallest square that holds every item: 5 items give ceil(sqrt 5) = ceil(2.24) = 3, a
            // 3x3 grid of nine slots; 9 items give 3, 10 give 4, and no items give 0, which leaves
            // no slots.
            GridSize = (int)Math.Ceiling(Math.Sqrt(Items.Count));

            // Two items would otherwise get a 2x2 grid with two empty slots; instead GridSize 1
            // with DoubleLeft gives two hotspot cells, one above the other, each full width and
            // half height.
            if (Items.Count == 2)
            {
                GridSize = 1;
                HotspotViewStyles = VideoOS.Sdk.UI.HotspotViewStyles.DoubleLeft;
            }
            else
            {
                // Every other count uses the plain grid, so a Double style set by an earlier call
                // is cleared.
                HotspotViewStyles = VideoOS.Sdk.UI.HotspotViewStyles.None;
            }

            // Fills slots in item order; the chosen layout always has at least as many slots as
            // items, so no index runs past VisibleItems.
            for (int i = 0; i < Items.Count; i++)
            {
                VisibleItems[i] = Items[i];
            }
            IsRefresing = true;
        }

        /// <summary>
        /// Maximizes or Minimizes the sepecified view item.
        /// </summary>
        /// <param name="viewItem">The view item.</param>
        /// <param name="maximize">if set to <c>true</c> [maximize].</param>
        public void Maximize(IMatrixViewItem viewItem, bool maximize)
        {
            // Restoring clears the reference and maximizing holds the item weakly. A null item
            // counts as not maximized, so the grid is drawn; an item that is not a Control leaves
            // RedrawMaximized nothing to place, so no child control stays in view until it is
            // restored.
            if (!maximize) //Restore
            {
                _maximizedItem = null;
            }
            else
            {
                _maximizedItem = new WeakReference(viewItem);
            }
            Redraw();
        }

        #region Private & Internal members

        internal delegate void ImageReceivedEventHandler(object sender, ImageReceivedEventArgs e);
        /// <summary>
        /// Raised by OnImageReceived when the selected video item reports an image; handlers are
        /// kept in _onImageReceived through these explicit accessors.
        /// </summary>
        internal event ImageReceivedEventHandler ImageReceived
        {
            add
            {
                _onImageReceived += value;
            }
            remove
            {
                _onImageReceived -= value;
            }
        }
        ImageReceivedEventHandler _onImageReceived;

        /// <summary>
        /// Switching to true redraws at once so that changes made while it was false become
        /// visible; switching to false only stops later redraws.
        /// </summary>
        internal bool IsRefresing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                if (value)
                {
                    _isRefreshing = true;
                    Redraw();
                }
                else
                {
                    _isRefreshing = false;
                }
            }
        }

        /// <summary>
        /// Rebuilds the cell list for the current GridSize and style. Hotspot cells, where the
        /// style has any, come first, so their slot indexes are the lowest. Then it replaces
        /// VisibleItems with empty slots, reapplies the header settings and redraws. The numbers
        /// passed to each View are, in the order used throughout, x and y position, then width and
        /// height in grid cells, followed by the hotspot flag.
        /// </summary>
        private void ChangeView()
        {
            _views = new ArrayList();
            _logoImageListCounter = 0;

            switch (HotspotViewStyles)
            {
                // Hotspot covers the top-left square of side GridSize-1, followed by the right
                // column beside it and the full bottom row. GridSize 3 gives a hotspot at (0,0) of
                // size 2x2, right cells (2,0) and (2,1), and bottom cells (0,2), (1,2) and (2,2):
                // six slots. With GridSize of two or more, each corner style gives 2 x GridSize
                // slots.
                case HotspotViewStyles.TopLeft:
                    _views.Add(new View(this, 0, 0, GridSize - 1, GridSize - 1, true));
                    for (int i = 0; i < GridSize - 1; i++)
                    {
                        _views.Add(new View(this, GridSize - 1, i, 1, 1, false));
                    }
                    for (int i = 0; i < GridSize; i++)
                    {
                        _views.Add(new View(this, i, GridSize - 1, 1, 1, false));
                    }
                    break;
                // Mirror of TopLeft: the hotspot starts at column 1, and the left column is filled
                // from (0,0) and then by the loop from row 1, before the full bottom row.
                case HotspotViewStyles.TopRight:
                    _views.Add(new View(this, 1, 0, GridSize - 1, GridSize - 1, true));
                    _views.Add(new View(this, 0, 0, 1, 1, false));
                    for (int i = 1; i < GridSize - 1; i++)
                    {
                        _views.Add(new View(this, 0, i, 1, 1, false));
                    }
                    for (int i = 0; i < GridSize; i++)
                    {
                        _views.Add(new View(this, i, GridSize - 1, 1, 1, false));
                    }
                    break;
                // Hotspot starts at row 1; the full top row comes next, then the right column from
                // row 1 down.
                case HotspotViewStyles.BottomLeft:
                    _views.Add(new View(this, 0, 1, GridSize - 1, GridSize - 1, true));
                    for (int i = 0; i < GridSize; i++)
                    {
                        _views.Add(new View(this, i, 0, 1, 1, false));
                    }
                    for (int i = 1; i < GridSize; i++)
                    {
                        _views.Add(new View(this, GridSize - 1, i, 1, 1, false));
                    }
                    break;
                // Hotspot starts at (1,1); the full top row comes next, then the left column, with
                // (0,1) added before the loop that starts at row 2.
                case HotspotViewStyles.BottomRight:
                    _views.Add(new View(this, 1, 1, GridSize - 1, GridSize - 1, true));
                    for (int i = 0; i < GridSize; i++)
                    {
                        _views.Add(new View(this, i, 0, 1, 1, false));
                    }
                    _views.Add(new View(this, 0, 1, 1, 1, false));
                    for (int i = 2; i < GridSize;  i++)
                    {
                        _views.Add(new View(this, 0, i, 1, 1, false));
                    }
                    break;
                case HotspotViewStyles.DoubleTop:
                    // Two equal hotspots split the top half, and the bottom half holds GridSize/2
                    // rows (integer division) of cells one unit wide. The GridSize > 1 guard keeps
                    // that integer divisor at one or more.
                    if (GridSize > 1)
                    {
                        _views.Add(new View(this, 0, 0, GridSize/2d, GridSize/2d, true));
                        _views.Add(new View(this, GridSize/2d, 0, GridSize/2d, GridSize/2d, true));
                        for (int i = 0; i < GridSize/2; i++)
                        {
                            // Row height that makes the rows fill the half exactly. GridSize 3
                            // gives 1.5 / 1 = 1.5: one row of three cells at y 1.5, height 1.5.
                            // GridSize 4 gives 2 / 2 = 1: two rows at y 2 and 3. The total is 2 +
                            // (GridSize/2) x GridSize slots, so 5 and 10 here.
                            double StepSize = GridSize/2d/(GridSize/2);
                            for (int j = 0; j < GridSize; j++)
                            {
                                _views.Add(new View(this, j, i*StepSize + GridSize/2d, 1, StepSize,
                                                    false));
                            }
                        }
                    }
                    else
                    {
                        // With GridSize 1 or less, the two hotspots are side-by-side halves of the
                        // full height and nothing else is added.
                        _views.Add(new View(this, 0, 0, GridSize/2d, GridSize, true));
                        _views.Add(new View(this, GridSize/2d, 0, GridSize/2d, GridSize, true));
                    }
                    break;
                case HotspotViewStyles.DoubleBottom:
                    // Same as DoubleTop with the halves swapped: the hotspots sit at y GridSize/2d
                    // and the small rows start at y 0; the small-grid branch matches DoubleTop's.
                    if (GridSize > 1)
                    {
                        _views.Add(new View(this, 0, GridSize/2d, GridSize/2d, GridSize/2d, true));
                        _views.Add(new View(this, GridSize/2d, GridSize/2d, GridSize/2d, GridSize/2d, true));
                        for (int i = 0; i < GridSize/2; i++)
                        {
                            double StepSize = GridSize/2d/(GridSize/2);
                            for (int j = 0; j < GridSize; j++)
                            {
                                _views.Add(new View(this, j, i*StepSize, 1, StepSize, false));
                            }
                        }
                    }
                    else
                    {
                        _views.Add(new View(this, 0, 0, GridSize/2d, GridSize, true));
                        _views.Add(new View(this, GridSize/2d, 0, GridSize/2d, GridSize, true));
                    }
                    break;
                case HotspotViewStyles.DoubleLeft:
                    // Two hotspots stacked in the left half; the right half gets GridSize rows of
                    // GridSize/2 cells, each StepSize wide, starting at x GridSize/2d. GridSize 3
                    // gives hotspots at (0,0) and (0,1.5) of size 1.5, then three cells at x 1.5
                    // with width 1.5 and height 1: five slots.
                    if (GridSize > 1)
                    {
                        _views.Add(new View(this, 0, 0, GridSize/2d, GridSize/2d, true));
                        _views.Add(new View(this, 0, GridSize/2d, GridSize/2d, GridSize/2d, true));
                        for (int i = 0; i < GridSize; i++)
                        {
                            double StepSize = GridSize/2d/(GridSize/2);
                            for (int j = 0; j < GridSize/2; j++)
                            {
                                _views.Add(new View(this, j*StepSize + GridSize/2d, i, StepSize, 1,
                                                    false));
                            }
                        }
                    }
                    else
                    {
                        // With GridSize 1 or less, the two hotspots are the top and bottom halves
                        // at full width; this is the layout AutoSizeGrid picks for two items.
                        _views.Add(new View(this, 0, 0, GridSize, GridSize/2d, true));
                        _views.Add(new View(this, 0, GridSize/2d, GridSize, GridSize/2d, true));
                    }
                    break;
                case HotspotViewStyles.DoubleRight:
                    // Mirror of DoubleLeft: the hotspots sit in the right half, and the small
                    // cells start at x 0.
                    if (GridSize > 1)
                    {
                        _views.Add(new View(this, GridSize/2d, 0, GridSize/2d, GridSize/2d, true));
                        _views.Add(new View(this, GridSize/2d, GridSize/2d, GridSize/2d, GridSize/2d, true));
                        for (int i = 0; i < GridSize; i++)
                        {
                            double StepSize = GridSize/2d/(GridSize/2);
                            for (int j = 0; j < GridSize/2; j++)
                            {
                                _views.Add(new View(this, j*StepSize, i, StepSize, 1, false));
                            }
                        }
                    }
                    else
                    {
                        _views.Add(new View(this, 0, 0, GridSize, GridSize/2d, true));
                        _views.Add(new View(this, 0, GridSize/2d, GridSize, GridSize/2d, true));
                    }
                    break;
                case HotspotViewStyles.None:
                    // Plain GridSize by GridSize grid filled row by row, so slot index = row x
                    // GridSize + column; with GridSize 3, slot 5 is column 2, row 1.
                    for (int i = 0; i < GridSize; i++)
                    {
                        for (int j = 0; j < GridSize; j++)
                        {
                            _views.Add(new View(this, j, i, 1, 1, false));
                        }
                    }
                    break;
            }
            // A new, all-empty slot array sized to the new cell count; earlier slot assignments
            // are not carried over.
            _visibleMatrixViewItemCollection = new VisibleMatrixViewItemCollection(this);
            // Header flags are reapplied to every item before the redraw.
            ImageViews.SetHeaderSate();
            Redraw();
        }
#region internal class ImageViewerControler
        internal class ImageViewerControler
        {
            /// <summary>
            /// Members that walk items reach VisibleItems or Items through this field, so they need
            /// the constructor that takes a MatrixView.
            /// </summary>
            private MatrixView _matrixView = null;
            internal ImageViewerControler()
            {
            }

            internal ImageViewerControler(MatrixView matrixView)
            {
                _matrixView = matrixView;
            }

            /// <summary>
            /// Sets the date and time that all instances of 'ImageViewer' has stepped to.
            /// </summary>
            public DateTime Time
            {
                set
                {
                    // Stores the time, then steps each connected video item in a slot to it; empty
                    // slots and other item types are skipped by the cast. Items that are not
                    // connected catch up in imageView_ConnectionStateChanged once they connect.
                    _time = value;

                    foreach (IMatrixViewItem item in _matrixView.VisibleItems)
                    {
                        VideoViewerMatrixItem viewItem = item as VideoViewerMatrixItem;
                        if (viewItem != null && viewItem.IsConnected)
                        {
                    viewItem.Goto(_time);
                }
                }
            }
                get
                {
                    return _time;
                }
            }
            /// <summary>
            /// Starts at the moment the controller is created.
            /// </summary>
            private DateTime _time = DateTime.Now;

            /// <summary>
            /// Steps to the next/previous image in all 'ImageViewers'
            /// </summary>
            public void Goto(GotoCommands command)
            {
                // A connected selected item takes the command alone; only when none is selected,
                // or the selected one is not connected, does every connected visible video item
                // step.
                if (SelectedItem != null && SelectedItem.IsConnected)
                {
                    SelectedItem.Goto(command);
                    return;
                }
                foreach (IMatrixViewItem item in _matrixView.VisibleItems)
                {
                    VideoViewerMatrixItem viewItem = item as VideoViewerMatrixItem;
                if (viewItem != null && viewItem.IsConnected)
                {
                        viewItem.Goto(command);
                }
            }
            }

            /// <summary>
            /// Gets or sets the header visible.
            /// </summary>
            /// <value>The header visible.</value>
            public bool HeaderVisible
            {
                get
                {
                    return _headerVisible;
                }
                set
                {
                    _headerVisible = value;
                    // Each of the four header flags is pushed to all items as soon as it changes.
                    SetHeaderSate();
            }
            }
            private bool _headerVisible = true;

            /// <summary>
            /// Gets or sets a value indicating whether to display camera name.
            /// </summary>
            /// <value><c>true</c> if [display camera name]; otherwise, <c>false</c>.</value>
            public bool DisplayCameraName
            {
                get
                {
                    return _displayCameraName;
                }
                set
                {
                    _displayCameraName = value;
                    SetHeaderSate();
            }
            }
            private bool _displayCameraName = true;

            /// <summary>
            /// Gets or sets a value indicating whether to display timestamp.
            /// </summary>
            /// <value><c>true</c> if [display timestamp]; otherwise, <c>false</c>.</value>
            public bool DisplayTimestamp
            {
                get
                {
                    return _displayTimestamp;
                }
                set
                {
                    _displayTimestamp = value;
                    SetHeaderSate();
            }
            }
            private bool _displayTimestamp = true;

            /// <summary>
            /// Gets or sets a value indicating whether to display live indicator.
            /// </summary>
            /// <value><c>true</c> if [display live indicator]; otherwise, <c>false</c>.</value>
            public bool DisplayLiveIndicator
        {
                get
                {
                    return _displayLiveIndicator;
                }
                set
                {
                    _displayLiveIndicator = value;
            SetHeaderSate();
        }
}
            private bool _displayLiveIndicator = true;

            /// <summary>
            /// Gets or sets the selected item.
            /// </summary>
            /// <value>The selected item.</value>
            public VideoViewerMatrixItem SelectedItem
            {
                get
                {
                    // Returns the first selected video item in slot order; later selected ones are
                    // ignored, and null is returned when none is selected.
                    VideoViewerMatrixItem selected = null;
                    foreach (IMatrixViewItem viewItem in _matrixView.VisibleItems)
                    {
                        VideoViewerMatrixItem videoViewerMatrixItem = viewItem as VideoViewerMatrixItem;
                        if (videoViewerMatrixItem != null && videoViewerMatrixItem.IsSelected && selected == null)
                        {
                            selected = videoViewerMatrixItem;
                        }
                    }
                    return selected;
                }
                set
                {
                    // A null value changes nothing. Otherwise every video item in a slot is
                    // deselected before the new one is marked, and the new item is marked even if
                    // it sits in no slot.
                    if (value != null)
                    {
                        foreach (IMatrixViewItem viewItem in _matrixView.VisibleItems)
                        {
                            VideoViewerMatrixItem videoViewerMatrixItem = viewItem as VideoViewerMatrixItem;
                            if (videoViewerMatrixItem != null)
                            {
                                videoViewerMatrixItem.IsSelected = false;
                            }
                        }
                        value.IsSelected = true;
                    }
                }
            }

            internal void SetHeaderSate()
            {
                // Walks Items rather than VisibleItems, so items not currently in a slot also get
                // the flags and show them once placed.
                foreach (IMatrixViewItem item in _matrixView.Items)
                {
                    VideoViewerMatrixItem videoViewerMatrixItem = item as VideoViewerMatrixItem;
                    if (videoViewerMatrixItem != null)
                    {
                        videoViewerMatrixItem.HeaderVisible = HeaderVisible;
                        videoViewerMatrixItem.DisplayCameraName = DisplayCameraName;
                        videoViewerMatrixItem.DisplayTimestamp = DisplayTimestamp;
                        videoViewerMatrixItem.DisplayLiveIndicator = DisplayLiveIndicator;
                }
            }

            }
            internal void imageView_ImageReceived(object sender, ImageReceivedEventArgs e)
            {
                // Only images from the selected item move the shared time, so every other
                // connected item follows the selected one; the MatrixView event is raised only for
                // these images.
                if (sender == SelectedItem)
                {
                    // Setting Time steps every connected item in a slot, the selected one
                    // included, to the time of this image.
                    Time = e.Time;
                    _matrixView.OnImageReceived(e);
            }

            }

            internal void imageView_ConnectionStateChanged(object sender, EventArgs e)
            {
                VideoViewerMatrixItem videoViewerMatrixItem = sender as VideoViewerMatrixItem;
                // An item that has just connected jumps to the shared time so it lines up with the
                // others.
                if (videoViewerMatrixItem != null && videoViewerMatrixItem.IsConnected)
                {
                    videoViewerMatrixItem.Goto(Time);
                }
            }

        }
#endregion
        /// <summary>
        /// MatrixViewItem collection
        /// </summary>
        internal class MatrixViewItemCollection : CollectionBase
        {
            /// <summary>
            /// Back-reference used to wire event handlers and to reset the maximized item and slots
            /// on Clear.
            /// </summary>
            private MatrixView _matrixView;

            /// <summary>
            /// Internal use only.
            /// </summary>
            /// <param name="matrixView"></param>
            internal MatrixViewItemCollection(MatrixView matrixView)
            {
                _matrixView = matrixView;
            }

            /// <summary>
            /// Adds the specified view item.
            /// </summary>
            /// <param name="viewItem">The view item.</param>
            /// <returns></returns>
            public IMatrixViewItem Add(IMatrixViewItem viewItem)
            {
                // Only items that implement IMatrixItemConnecter are stored; any other item is
                // returned unchanged without being added or wired. There is no duplicate check, so
                // adding the same item twice stores it twice and subscribes its handlers twice.
                IMatrixItemConnecter matrixItemConnecter = viewItem as IMatrixItemConnecter;
                if (matrixItemConnecter != null)
                {
                    matrixItemConnecter.MatrixView = _matrixView;
                    // Clicks and double clicks on the item go to the MatrixView handlers, which
                    // manage selection and maximizing and then raise the MatrixView's own events.
                    if (matrixItemConnecter is Control)
                    {
                        ((Control)matrixItemConnecter).Click += new System.EventHandler(_matrixView.MatrixView_Click);
                        ((Control)matrixItemConnecter).DoubleClick += new System.EventHandler(_matrixView.MatrixView_DoubleClick);
                    }
                    VideoViewerMatrixItem videoViewerMatrixItem = viewItem as VideoViewerMatrixItem;
                    if (videoViewerMatrixItem != null)
                    {
                        // Image and connection events feed the controller, so the selected item
                        // drives the shared time and newly connected items jump to it.
                        videoViewerMatrixItem.ImageReceived += new VideoOS.Sdk.UI.ImageReceivedEventHandler(_matrixView.ImageViews.imageView_ImageReceived);
                        videoViewerMatrixItem.ConnectionStateChanged +=
                            new VideoOS.Sdk.SystemInformation.ConnectionStateChangedEventHandler(
                                _matrixView._imageViews.imageView_ConnectionStateChanged);
                    }
                    // The item is not placed in any slot here; assign it through VisibleItems or
                    // AutoSizeGrid to show it.
                    List.Add(viewItem);
                }
                return viewItem;
            }

            public void Close()
            {
                foreach (VideoViewerMatrixItem viewItem in List)
                {
            }
            }

            /// <summary>
            /// Gets the <see cref="IMatrixViewItem"/> at the specified index.
            /// </summary>
            /// <value></value>
            public IMatrixViewItem this[int index]
            {
                get
                {
                    // An entry that is not an IMatrixViewItem comes back as null.
                    return List[index] as IMatrixViewItem;
                }
            }

            /// <summary>
            /// Determines whether the view item is contained in this collection.
            /// </summary>
            /// <param name="viewItem">The view item.</param>
            /// <returns>
            /// 	<c>true</c> if the specified view item contains; otherwise, <c>false</c>.
            /// </returns>
            public bool Contains(IMatrixViewItem viewItem)
            {
                return List.Contains(viewItem);
            }

            /// <summary>
            /// Disposes the view items and clears them from the collection.
            /// </summary>
            new public void Clear()
            {
                // Disposes each item that implements IDisposable, empties the list, drops any
                // maximized item and empties all slots, which also redraws.
                foreach (IMatrixViewItem viewItem in this)
                {
                    IDisposable disposableViewItem = viewItem as IDisposable;
                    if (disposableViewItem != null)
                    {
                        disposableViewItem.Dispose();
                    }
                }
                base.Clear();
                _matrixView._maximizedItem = null;
                _matrixView.VisibleItems.Clear();
            }
        }

        /// <summary>
        /// MatrixViewItem collection
        /// </summary>
        internal class VisibleMatrixViewItemCollection : IList
        {
            /// <summary>
            /// Fixed-size slot array: slot i is drawn in the cell _views[i], and a null slot shows
            /// a logo box. Its size is taken once, at construction, from the view's current cell
            /// count.
            /// </summary>
            private MatrixView _matrixView;
            private IMatrixViewItem[] _viewViewItems;

            internal VisibleMatrixViewItemCollection(MatrixView matrixView)
            {
                _matrixView = matrixView;
                _viewViewItems = new IMatrixViewItem[_matrixView._views.Count];
            }

            int IList.Add(Object value)
            {
                // Slots cannot be added or inserted, since their number comes from the layout.
                throw new NotSupportedException();
            }

            bool IList.Contains(Object value)
            {
                return this.Contains(value as IMatrixViewItem);
            }

            /// <summary>
            /// Determines whether the given view item are contained in this collection.
            /// </summary>
            /// <param name="viewItem">The view item.</param>
            /// <returns>
            /// 	<c>true</c> if view item are contained in this collection; otherwise, <c>false</c>.
            /// </returns>
            public bool Contains(IMatrixViewItem viewItem)
            {
                // Compares by reference; passing null reports true whenever any slot is empty.
                for (int i = 0; i < _viewViewItems.Length; i++)
                {
                    if (_viewViewItems[i] == viewItem)
                    {
                        return true;
                    }
                }
                return false;
            }

            public void Clear()
            {
                // Empties every slot without touching Items, then redraws.
                for (int i = 0; i < _viewViewItems.Length; i++)
                {
                    _viewViewItems[i] = null;
                }
                _matrixView.Redraw();
            }

            int IList.IndexOf(Object value)
            {
                return this.IndexOf(value as IMatrixViewItem);
            }

            /// <summary>
            /// Searches for the specified view item and returns the zero-based index of the first occurrence within the actual collection.
            /// </summary>
            /// <param name="viewItem">The view item.</param>
            /// <returns>The zero-based index of the first occurrence of value within the entire collection, if found; otherwise, -1.</returns>
            public int IndexOf(IMatrixViewItem viewItem)
            {
                // Slot index of the item, or -1; passing null finds the first empty slot.
                for (int i = 0; i < _viewViewItems.Length; i++)
                {
                    if (_viewViewItems[i] == viewItem)
                    {
                        return i;
                    }
                }
                return -1;
            }

            void IList.Insert(Int32 index, Object value)
            {
                throw new NotSupportedException();
            }

            void IList.Remove(Object value)
            {
                Remove(value as IMatrixViewItem);
            }

            /// <summary>
            /// Removes the specified view item
            /// </summary>
            /// <param name="viewItem">The view item.</param>
            public void Remove(IMatrixViewItem viewItem)
            {
                // Clears every slot holding the item, although the indexer setter keeps each item
                // in at most one slot; it redraws even when nothing matched.
                for (int i = 0; i < _viewViewItems.Length; i++)
                {
                    if (_viewViewItems[i] == viewItem)
                    {
                        _viewViewItems[i] = null;
                    }
                }
                _matrixView.Redraw();
            }

            /// <summary>
            /// Removes the view item at the specified index.
            /// </summary>
            /// <param name="index">The zero-based index of the element to remove.</param>
            public void RemoveAt(int index)
            {
                // Leaves the slot empty rather than shifting later slots, so every other item
                // stays in its cell; an index outside 0 to Count-1 throws from the array.
                _viewViewItems[index] = null;
                _matrixView.Redraw();
            }

            bool IList.IsReadOnly
            {
                get
                {
                    return true;
                }
            }

            bool IList.IsFixedSize
            {
                get
                {
                    return true;
                }
            }

            Object IList.this[Int32 index]
            {
                get
                {
                    return this[index];
                }
                set
                {
                    // The cast with as means a value that is not an IMatrixViewItem empties the
                    // slot.
                    this[index] = value as IMatrixViewItem;
                }
            }

            /// <summary>
            /// Gets or sets the element at the specified index.
            /// </summary>
            /// <value></value>
            public IMatrixViewItem this[int index]
            {
                get
                {
                    return _viewViewItems[index];
                }
                set
                {
                    _matrixView.Items.Contains(value);
                    // Removing first moves an item that is already shown: assigning it to slot 4
                    // while it sits in slot 1 leaves slot 1 empty. Remove redraws and the setter
                    // redraws again, so each assignment draws twice unless IsRefresing is false.
                    this.Remove(value);
                    _viewViewItems[index] = value;
                    // Header flags are pushed again so a newly placed item shows the current
                    // settings.
                    _matrixView.ImageViews.SetHeaderSate();
                    _matrixView.Redraw();
                }
            }

            void ICollection.CopyTo(Array array, Int32 index)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Gets the number of elements actually contained in the collection.
            /// </summary>
            /// <value></value>
            public int Count
            {
                get
                {
                    // Counts slots, empty ones included, so it equals the cell count rather than
                    // the number of items shown.
                    return _viewViewItems.Length;
                }
            }

            Object ICollection.SyncRoot
            {
                get
                {
                    return _viewViewItems.SyncRoot;
                }
            }

            bool ICollection.IsSynchronized
            {
                get
                {
                    return _viewViewItems.IsSynchronized;
                }
            }

            /// <summary>
            /// Returns an enumerator that iterates through the collection.
            /// </summary>
            /// <returns>An <see cref="T:System.Collections.IEnumerator"></see> for the entire collection.</returns>
            public IEnumerator GetEnumerator()
            {
                // Enumerates slots in order, nulls included; callers in this class skip them with
                // an as cast.
                return _viewViewItems.GetEnumerator();
            }
        }

        /// <summary>
        /// Names the control and ties Resize to Redraw, so every control is repositioned from its
        /// cell whenever the size changes.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "MatrixView";
            this.Resize += new System.EventHandler(this.MatrixView_Resize);
        }
        protected override void Dispose(bool disposing)
        {
            // Disposes the components container when one exists, then the base control.
            if (disposing && components != null)
                components.Dispose();

            base.Dispose(disposing);
        }
        private void MatrixView_Resize(object sender, System.EventArgs e)
        {
            Redraw();
        }
        /// <summary>
        /// Builds the set of controls to show (one per slot, or the maximized item alone), then
        /// detaches every other child and hides unused pooled logo boxes. Layout is suspended
        /// during the rebuild and resumed with a layout pass before the repaint.
        /// </summary>
        private void Redraw()
        {
            if (IsRefresing)
            {
                SuspendLayout();
                // Restarting the counter lets each pass reuse the logo pool from its first box.
                _logoImageListCounter = 0;

                IList newControls = new ArrayList();
                if (MaximizedViewItem == null)
                {
                    RedrawNotMaximized(newControls);
                }
                else
                {
                    RedrawMaximized(newControls);
                }
                // Walks backwards so RemoveAt does not shift the indexes still to be visited;
                // anything not chosen this pass, including an item taken out of its slot, is
                // hidden and detached but not disposed.
                for (int i = Controls.Count - 1; i >= 0; i--)
            {
                    Control control = Controls[i];
                    if (newControls.Contains(control))
                {
                        continue;
                }
                    control.Visible = false;
                    Controls.RemoveAt(i);
                }
                // Pooled boxes beyond those used in this pass are hidden and detached but stay in
                // the pool for the next redraw.
                for (int i = _logoImageListCounter; i < _logoImages.Count; i++)
                {
                    Control control = _logoImages[i] as Control;
                    if (control != null && !newControls.Contains(control))
                    {
                        control.Visible = false;
                        Controls.Remove(control);
                }
            }
                ResumeLayout(true);
                Refresh();
            }
        }

        private void RedrawNotMaximized(IList newControls)
        {
            for (int i = 0; i < _views.Count; i++)
            {
                Control control;
                // An empty slot takes the next box from the pool and creates one only when the
                // pool runs out: with slots 0 and 2 empty and an empty pool, slot 0 creates box 0
                // and slot 2 creates box 1, and the next redraw reuses both.
                if (VisibleItems[i] == null)
                {
                    _logoImageListCounter++;

                    if (_logoImages.Count < _logoImageListCounter)
                    {
                        PictureBox pictureBox = new PictureBox();
						pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
						pictureBox.BorderStyle = BorderStyle.FixedSingle;
						// The back colour is copied when the box is created, so a later BackColor
						// change does not reach boxes already in the pool.
						pictureBox.BackColor = BackColor;
						pictureBox.Click += new System.EventHandler(MatrixView_Click);
                        pictureBox.DoubleClick += new System.EventHandler(MatrixView_DoubleClick);
                        _logoImages.Add(pictureBox);
                    }
                    control = _logoImages[_logoImageListCounter - 1] as Control;
            }
            else
            {
                    // An item that is not a Control gives null here, and its slot shows nothing.
                    control = VisibleItems[i] as Control;
                }

                View view = _views[i] as View;
                // Places the control at its cell's pixel bounds taken from View, and adds it as a
                // child only the first time.
                if (control != null && view != null)
                {
                    control.Location = new System.Drawing.Point(view.PixelX, view.PixelY);
                    control.Size = new System.Drawing.Size(view.PixelWidth, view.PixelHeight);
                    control.Visible = true;
                        newControls.Add(control);
                    if (!Controls.Contains(control))
                    {
                        Controls.Add(control);
                    }
                }
            }

            // Normalizes selection over the visible video items: the first selected one in slot
            // order stays selected, any other selected one is deselected, and when none is
            // selected the first video item is selected, so exactly one is selected whenever any
            // is shown.
            IMatrixViewItem selectedAx = null;
            VideoViewerMatrixItem firstAx = null;
            foreach (IMatrixViewItem viewItem in VisibleItems)
            {
                VideoViewerMatrixItem ax = viewItem as VideoViewerMatrixItem;
                if (ax != null)
                {
                    if (firstAx == null)
                    {
                        firstAx = ax;
                    }
                    if (ax.IsSelected)
                    {
                        if (selectedAx == null)
                        {
                            selectedAx = ax;
                        }
                        else
                        {
                            ax.IsSelected = false;
                        }
                    }
                }
            }
            if (selectedAx == null)
            {
                if (firstAx != null)
                {
                    firstAx.IsSelected = true;
                }
            }
        }

        private void RedrawMaximized(IList newControls)
        {
            // Fills the area inside DockPadding: a 640x480 view with 5 pixels of padding on each
            // side puts the item at (5,5) with size 630x470. Nothing is placed if the item is not
            // a Control, and no logo boxes are used, so Redraw removes all of them.
            Control control = MaximizedViewItem as Control;
            if (control != null)
            {
                control.Location = new System.Drawing.Point(
                    this.DockPadding.Left,
                    this.DockPadding.Top);

                control.Size = new System.Drawing.Size(
                    this.Width - this.DockPadding.Left - this.DockPadding.Right,
                    this.Height - this.DockPadding.Top - this.DockPadding.Bottom);
                control.Visible = true;

                    newControls.Add(control);
                    if (!Controls.Contains(control))
                    {
                        Controls.Add(control);
                }
            }
        }

        void MatrixView_Click(object sender, System.EventArgs e)
        {
            // Selection changes only for a connected video item; clicks on other items or on logo
            // boxes skip this. Each pass deselects one visible video item and marks the clicked
            // one again, so after the loop only the clicked item is selected, provided there is at
            // least one slot.
            VideoViewerMatrixItem clickedItem = sender as VideoViewerMatrixItem;
            if (clickedItem != null && clickedItem.IsConnected)
            {
                foreach (IMatrixViewItem viewItem in VisibleItems)
                {
                    VideoViewerMatrixItem videoViewerMatrixItem = viewItem as VideoViewerMatrixItem;
                    if (videoViewerMatrixItem != null)
                    {
                        videoViewerMatrixItem.IsSelected = false;
                    }
                    clickedItem.IsSelected = true;
                }
            }
            // The MatrixView's own Click is raised for every click, whatever was clicked.
            OnClick(e);
        }

        void MatrixView_DoubleClick(object sender, System.EventArgs e)
        {
            // Toggles between the connector's Maximize and Restore; logo boxes are not connectors,
            // so double-clicking an empty slot only raises DoubleClick.
            if (MaximizeOnDoubleClick)
            {
                IMatrixItemConnecter matrixItemConnecter = sender as IMatrixItemConnecter;
                if (matrixItemConnecter != null)
                {
                    if (matrixItemConnecter.IsMaximized)
                    {
                    matrixItemConnecter.Restore();
                }
                    else
                    {
                        matrixItemConnecter.Maximize();
                }
            }
            }
            OnDoubleClick(e);
        }

        /// <summary>
        /// Raises the <see cref="ImageReceived"/> event.
        /// </summary>
        /// <param name="e">Data structure with parameters of the event.</param>
        protected virtual void OnImageReceived(ImageReceivedEventArgs e)
        {
            // Called from imageView_ImageReceived after the shared time has been updated; handlers
            // see the MatrixView as sender, not the item.
            if (_onImageReceived != null)
                _onImageReceived(this, e);
        }

        #endregion
    }
}
