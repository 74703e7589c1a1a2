using System;

namespace VideoOS.Sdk.UI
{
    /// <summary>
    /// A tile of a MatrixView: an ImageViewerControl that knows its grid, whether it sits on a
    /// hotspot and whether it is maximized.
    /// </summary>
    internal class VideoViewerMatrixItem : ImageViewerControl, IMatrixItemConnecter
    {
        /// <summary>
        /// The grid holding the tile; set by the grid when the tile is added.
        /// </summary>
        public MatrixView MatrixView { get; set; }

        /// <summary>
        /// Whether the tile sits on one of the grid's hotspot views.
        /// </summary>
        public bool IsHotspot
        {
            get { return MatrixView != null && Array.IndexOf(MatrixView.HotspotViewItems, this) >= 0; }
        }

        /// <summary>
        /// Whether the tile is the grid's maximized item.
        /// </summary>
        public bool IsMaximized
        {
            get { return MatrixView != null && MatrixView.MaximizedViewItem == this; }
        }

        /// <summary>
        /// Maximizes the tile in its grid.
        /// </summary>
        public void Maximize()
        {
            MatrixView.Maximize(this, true);
        }

        /// <summary>
        /// Restores the grid from the maximized tile.
        /// </summary>
        public void Restore()
        {
            MatrixView.Maximize(this, false);
        }
    }
}
