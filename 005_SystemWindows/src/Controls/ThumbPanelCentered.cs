/*
 * Lays out thumbnail children as a grid of square cells filled row by row. When one child is in
 * playback mode, that child gets a block of several cells sized by its PlaybackSizeMode, and the
 * other children flow around the block. Both layout passes get the column count from
 * GetColumnsCount, the cell width from the children's widths and the playing child from
 * IndexOfPlayback. Arrange then marks the block's cells in a bool matrix and hands the free cells,
 * in row-major order, to the remaining children. Every child is cast to ThumbListItem or Control,
 * so the panel expects only such children.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace System.Windows.Controls
{
    public class ThumbPanelCentered : System.Windows.Controls.Panel
    {
        private static Type s_thisType = typeof(ThumbPanelCentered);

        /// <summary>
        /// Set on a child; the metadata flags make any change to it invalidate this panel's measure
        /// and arrange passes. Defaults to 0.0.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ItemHeightProperty = System.Windows.DependencyProperty.RegisterAttached("ItemHeight", typeof(double), s_thisType, new System.Windows.FrameworkPropertyMetadata(0.0, System.Windows.FrameworkPropertyMetadataOptions.AffectsParentMeasure | System.Windows.FrameworkPropertyMetadataOptions.AffectsParentArrange));
        public static double GetItemHeight(System.Windows.DependencyObject obj)
        {
            return (double)obj.GetValue(ItemHeightProperty);
        }
        public static void SetItemHeight(System.Windows.DependencyObject obj, double value)
        {
            obj.SetValue(ItemHeightProperty, value);
        }

        /// <summary>
        /// Uses the same flags and default as ItemHeight, so a change on a child also invalidates
        /// the parent's layout.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ItemWidthProperty = System.Windows.DependencyProperty.RegisterAttached("ItemWidth", typeof(double), s_thisType, new System.Windows.FrameworkPropertyMetadata(0.0, System.Windows.FrameworkPropertyMetadataOptions.AffectsParentMeasure | System.Windows.FrameworkPropertyMetadataOptions.AffectsParentArrange));
        public static double GetItemWidth(System.Windows.DependencyObject obj)
        {
            return (double)obj.GetValue(ItemWidthProperty);
        }
        public static void SetItemWidth(System.Windows.DependencyObject obj, double value)
        {
            obj.SetValue(ItemWidthProperty, value);
        }

        private const int COLUMNS = 5;

        /// <summary>
        /// Places each child in a grid cell; when a child is playing, it places the child's
        /// enlarged block first and then fills the remaining cells. Returns the given size
        /// unchanged.
        /// </summary>
        protected override System.Windows.Size ArrangeOverride (System.Windows.Size sizeFinal)
        {
            int rows = 0;
            int playbackIndex = IndexOfPlayback();
            bool[,] matrix = null;
            int columns = GetColumnsCount(sizeFinal);
            // Cells are square and sized from the final width alone, for example 500 wide with 5
            // columns gives 100×100 cells, whatever the final height.
            System.Windows.Size sizeChild = new System.Windows.Size(
                sizeFinal.Width / columns, sizeFinal.Width / columns);

            //If there's a node playing in the thumb panel
            if (playbackIndex != -1)
            {
                //Get the playback size mode
                PlaybackSize pSize = ((ThumbListItem)this.InternalChildren[playbackIndex]).PlaybackSizeMode;
                //Calculate the size of the node playing
                System.Windows.Size sizeSelected = GetSizeOfSelected(sizeChild, pSize);
                //Calculate the excess of thumbnails that will se added on the playing node size
                int nExcessThumbnails = GetExcessThumbnailsNumber(pSize);
                //Calculate the number of rows
                rows = (this.InternalChildren.Count + nExcessThumbnails) / columns + 1;

                // Adds a row when the children plus the block's extra cells fill at least one
                // whole row, or when the matrix is shorter than the block. Example: 6 children,
                // Normal block, 5 columns: (6+3)/5 = 1, so rows goes from 2 to 3.
                if (((this.InternalChildren.Count + nExcessThumbnails) / columns > 0) ||
                    ((pSize == PlaybackSize.Normal ||
                    pSize == PlaybackSize.TwoByThree) && rows == 1) ||
                    ((pSize == PlaybackSize.ThreeByFour ||
                    pSize == PlaybackSize.ThreeByThree) && rows < 3))
                {
                    rows = rows + 1;
                }

                // A true cell is taken by the playing block; false cells are handed out to the
                // other children.
                matrix = new bool[rows, columns];
                Pair playbackLocation;
                int column;
                // A lone playing child sits on row 0 just left of centre, for example column 5/2-1
                // = 1 with 5 columns.
                if (playbackIndex == 0 && this.InternalChildren.Count == 1)
                {
                    column = columns / 2 - 1;
                    playbackLocation = new Pair(0, column);
                }
                else
                {
                    // Otherwise the block's top-left corner is the cell the child would hold in
                    // plain row-major order.
                    playbackLocation = GetPlaybackLocation(playbackIndex, columns);
                }

                int row = playbackLocation.Row;
                column = playbackLocation.Column;
                // Shifts the block left so it fits inside the columns. Math.Min keeps the column
                // from going below zero: for example, ThreeByThree at column 4 of 5 shifts by 2 to
                // column 2, covering columns 2 to 4.
                column -= Math.Min(column, DecreaseColumnNumber(column, columns, pSize));

                // If any write falls outside the matrix, the exception ends the marking at that
                // cell. Cells marked before it stay marked, and layout goes on.
                try
                {
                    matrix[row, column] = true;
                    matrix[row + 1, column] = true;
                    matrix[row, column + 1] = true;
                    matrix[row + 1, column + 1] = true;

                    if (pSize == PlaybackSize.ThreeByThree)
                    {
                        matrix[row, column + 2] = true;
                        matrix[row + 1, column + 2] = true;
                        matrix[row + 2, column] = true;
                        matrix[row + 2, column + 1] = true;
                        matrix[row + 2, column + 2] = true;
                    }
                    else if (pSize == PlaybackSize.TwoByThree)
                    {
                        matrix[row, column + 2] = true;
                        matrix[row + 1, column + 2] = true;
                    }
                    else if (pSize == PlaybackSize.ThreeByFour)
                    {
                        matrix[row, column + 2] = true;
                        matrix[row, column + 3] = true;
                        matrix[row + 1, column + 2] = true;
                        matrix[row + 1, column + 3] = true;
                        matrix[row + 2, column] = true;
                        matrix[row + 2, column + 1] = true;
                        matrix[row + 2, column + 2] = true;
                        matrix[row + 2, column + 3] = true;
                    }
                }
                catch (System.IndexOutOfRangeException)
                { }

                // The block's origin uses the same cell size as the grid, so it lines up with the
                // free cells around it.
                Rect rectSelected = new System.Windows.Rect(
                    new System.Windows.Point(column * sizeChild.Width, row * sizeChild.Height),
                    sizeSelected);

                this.InternalChildren[playbackIndex].Arrange(rectSelected);

                // nChild walks the children in index order, and each free cell takes the next
                // child.
                int nChild = 0;
                for (int r = 0; r < matrix.GetLength(0); r++)
                {
                    for (int c = 0; c < matrix.GetLength(1); c++)
                    {
                        if (matrix[r, c] == false)
                        {
                            // The playing child is already arranged, so its index is skipped once
                            // it comes up.
                            if (nChild == playbackIndex)
                            {
                                nChild++;
                            }
                            System.Windows.Rect rectItem = new System.Windows.Rect(
                                new System.Windows.Point(c * sizeChild.Width, r * sizeChild.Height),
                                sizeChild);
                            // break only leaves the inner loop. Every later free cell reaches this
                            // check again, so no child past the end is arranged.
                            if (nChild == this.InternalChildren.Count)
                            {
                                break;
                            }
                            this.InternalChildren[nChild].Arrange(rectItem);
                            nChild++;
                        }
                    }
                }
            }
            else
            {
                // Without playback, child i goes to row i / columns and column i % columns; for
                // example, i = 7 with 5 columns gives row 1, column 2.
                rows = this.InternalChildren.Count / columns + 1;
                for (int i = 0; i < this.InternalChildren.Count; i++)
                {
                    int r = i / columns;
                    int c = i % columns;
                    System.Windows.Rect rectItem = new System.Windows.Rect(
                        new System.Windows.Point(c * sizeChild.Width, r * sizeChild.Height),
                        sizeChild);
                    this.InternalChildren[i].Arrange(rectItem);
                }
            }
            return sizeFinal;
        }

        /// <summary>
        /// Returns the block's cell count minus the one cell the child would hold anyway: 2×2 gives
        /// 3, 3×3 gives 8, 3×2 gives 5, and any other mode (4×3) gives 11.
        /// </summary>
        private static int GetExcessThumbnailsNumber(PlaybackSize pSize)
        {
            int nExcessThumbnails = 0;

            if (pSize == PlaybackSize.Normal)
            {
                nExcessThumbnails = 3;
            }
            else if (pSize == PlaybackSize.ThreeByThree)
            {
                nExcessThumbnails = 8;
            }
            else if (pSize == PlaybackSize.TwoByThree)
            {
                nExcessThumbnails = 5;
            }
            else
            {
                nExcessThumbnails = 11;
            }
            return nExcessThumbnails;
        }

        /// <summary>
        /// Returns the block's width in cells minus one. GetColumnsCount adds it to the column
        /// count.
        /// </summary>
        private static int GetExcessColumnsNumber(PlaybackSize pSize)
        {
            int nExcessColumns = 0;
            if (pSize == PlaybackSize.Normal)
            {
                nExcessColumns = 1;
            }
            else if (pSize == PlaybackSize.ThreeByThree ||
                pSize == PlaybackSize.TwoByThree)
            {
                nExcessColumns = 2;
            }
            else
            {
                nExcessColumns = 3;
            }
            return nExcessColumns;
        }

        /// <summary>
        /// Multiplies the cell size by the block's width and height. TwoByThree is 3 wide by 2
        /// tall, and any mode not listed falls back to 4 wide by 3 tall.
        /// </summary>
        private static System.Windows.Size GetSizeOfSelected(System.Windows.Size sizeChild, PlaybackSize pSize)
        {
            if (pSize == PlaybackSize.Normal)
            {
                return new System.Windows.Size(sizeChild.Width * 2, sizeChild.Height * 2);
            }
            else if (pSize == PlaybackSize.ThreeByThree)
            {
                return new System.Windows.Size(sizeChild.Width * 3, sizeChild.Height * 3);
            }
            else if (pSize == PlaybackSize.TwoByThree)
            {
                return new System.Windows.Size(sizeChild.Width * 3, sizeChild.Height * 2);
            }
            else
            {
                return new System.Windows.Size(sizeChild.Width * 4, sizeChild.Height * 3);
            }
        }

        /// <summary>
        /// Measures every child at one square cell and reports the full grid size, including room
        /// for a playing block.
        /// </summary>
        protected override System.Windows.Size MeasureOverride (System.Windows.Size sizeAvailable)
        {
            // With no children nothing is measured, and GetColumnsCount is never reached with an
            // empty panel.
            if (this.InternalChildren.Count == 0)
            {
                return new System.Windows.Size(0, 0);
            }
            int rows = 0;
            int playbackIndex = IndexOfPlayback();
            int columns = GetColumnsCount(sizeAvailable);
            double itemWidth = GetRegularItemWidth();
            // Unlike arrange, the cell here comes from the children's smallest width rather than
            // from the available width.
            System.Windows.Size sizeChild = new System.Windows.Size(itemWidth, itemWidth);

            rows = this.InternalChildren.Count / columns;
            //If a node is playing
            if (playbackIndex != -1)
            {
                PlaybackSize pSize = ((ThumbListItem)this.InternalChildren[playbackIndex]).PlaybackSizeMode;
                int nExcessThumbnails = GetExcessThumbnailsNumber(pSize);
                //The new Rows number is for the children plus the excess thumbnails of the playing node.
                rows = (this.InternalChildren.Count + nExcessThumbnails) / columns + 1;

                // Example: 6 children, Normal block, 5 columns: (6+3)/5+1 = 2, and remainder 4
                // makes it 3 rows.
                if ((this.InternalChildren.Count + nExcessThumbnails) % columns != 0)
                {
                    rows = rows + 1;
                }
            }
            else
            {
                // This is ceiling division, for example 7 children in 5 columns gives 2 rows.
                rows = this.InternalChildren.Count / columns;
                if (this.InternalChildren.Count % columns != 0)
                {
                    rows = rows + 1;
                }
            }

            foreach (System.Windows.UIElement child in this.InternalChildren)
            {
                // An infinite cell size becomes 0, so children get a finite constraint.
                if (sizeChild.Width == double.PositiveInfinity)
                {
                    sizeChild.Width = 0;
                }
                if (sizeChild.Height == double.PositiveInfinity)
                {
                    sizeChild.Height = 0;
                }
                child.Measure(sizeChild);
            }

            // The products can overflow to infinity, for example with a Double.MaxValue cell
            // width, and Math.Min caps them at double.MaxValue.
            return new System.Windows.Size(Math.Min(columns * sizeChild.Width, double.MaxValue), Math.Min(rows * sizeChild.Height, double.MaxValue));
        }

        /// <summary>
        /// Returns the index of the first child whose IsPlaybackMode is set, or -1 if none is. A
        /// child that is not a ThumbListItem throws InvalidCastException.
        /// </summary>
        private int IndexOfPlayback()
        {
            for (int i = 0; i < this.InternalChildren.Count; i++)
            {
                ThumbListItem child = (ThumbListItem)this.InternalChildren[i];
                if (child.IsPlaybackMode)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Counts through the cells one by one, so the result equals (index / columns, index %
        /// columns); for example, index 7 with 5 columns gives (1, 2).
        /// </summary>
        private Pair GetPlaybackLocation(int index, int columns)
        {
            int column = -1;
            int row = 0;

            for (int i = 0; i <= index; i++)
            {
                column++;
                if (column == columns)
                {
                    column = 0;
                    row++;
                }
            }

            return new Pair(row, column);
        }

        /// <summary>
        /// A row and column position in the cell matrix.
        /// </summary>
        private struct Pair
        {
            public int Row;
            public int Column;

            public Pair(int row, int column)
            {
                Row = row;
                Column = column;
            }
        }

        /// <summary>
        /// Returns how far to shift a block left so it ends at the last column. For Normal (2 wide)
        /// at the last column the shift is 1. For ThreeByFour at columns-3, -2 and -1 the shifts
        /// are 1, 2 and 3. For the 3-wide modes at columns-2 and -1 the shifts are 1 and 2.
        /// </summary>
        private int DecreaseColumnNumber(int column, int columns, PlaybackSize pSize)
        {
            if (columns == 0 || columns == 1)
            {
                return 0;
            }
            else if (pSize == PlaybackSize.Normal && column == (columns - 1))
            {
                return 1;
            }
            else if (pSize == PlaybackSize.ThreeByFour && column == (columns - 3))
            {
                return 1;
            }
            else if (pSize == PlaybackSize.ThreeByFour && column == (columns - 2))
            {
                return 2;
            }
            else if (pSize == PlaybackSize.ThreeByFour && column == (columns - 1))
            {
                return 3;
            }
            else if (pSize != PlaybackSize.Normal && column == (columns - 2))
            {
                return 1;
            }
            else if (pSize != PlaybackSize.Normal && column == (columns - 1))
            {
                return 2;
            }
            return 0;
        }

        /// <summary>
        /// Scans row-major from (row, col) for a false cell. The inner loop restarts at col on
        /// every row, so columns left of col are never checked. Returns (0, 0) when nothing free is
        /// found.
        /// </summary>
        private Pair GetNextAvailablePlace(int row, int col, bool[,] matrix)
        {
            for (int r = row; r < matrix.GetLength(0); r++ )
            {
                for (int c = col; c < matrix.GetLength(1); c++)
                {
                    if (matrix[r, c] == false)
                    {
                        return new Pair(r, c);
                    }
                }
            }
            return new Pair(0, 0);
        }

        /// <summary>
        /// Returns how many cell widths fit across the given width, limited by the child count,
        /// with at least 1 column, or 2 when a child is playing.
        /// </summary>
        private int GetColumnsCount(System.Windows.Size sizeAvailable)
        {
            double itemWidth = GetRegularItemWidth();
            int playbackIndex = IndexOfPlayback();

            int columns;
            // Example: 500 wide with 100-wide items gives 5; with 3 children and no playback, the
            // next step lowers it to 3.
            int _defColumns = columns = (int)Math.Floor(sizeAvailable.Width / itemWidth);
            //If there's room for more columns than children
            if (_defColumns > this.InternalChildren.Count)
            {
                //The number of columns will be the number of children
                columns = this.InternalChildren.Count;
                if (playbackIndex != -1)
                {
                    PlaybackSize pSize = ((ThumbListItem)this.InternalChildren[playbackIndex]).PlaybackSizeMode;
                    columns = columns + GetExcessColumnsNumber(pSize);
                    // Adding the extra columns and then subtracting (columns - _defColumns) leaves
                    // exactly _defColumns. A playing child therefore keeps every column that fits.
                    columns = columns - (columns - _defColumns);
                    return columns;
                }
            }
            // Zero fits, as with an empty panel or a Double.MaxValue item width, and it still
            // yields one column, so the divisions in the layout passes never divide by zero.
            if (columns == 0)
            {
                return 1;
            }
            else
            {
                // One column cannot hold a block of two or more cells, so it is raised to 2.
                if (columns == 1 && playbackIndex != -1)
                {
                    columns = columns + 1;
                }
                return columns;
            }
        }

        /// <summary>
        /// Returns the width of one grid cell in the layout passes.
        /// </summary>
        private double GetRegularItemWidth()
        {
            // A lone playing child's own Width is split by its block width, for example Width 300
            // in ThreeByThree gives 100, so its block fills that width.
            if (this.InternalChildren.Count == 1 &&
                ((ThumbListItem)this.InternalChildren[0]).IsPlaybackMode)
            {
                PlaybackSize pSize = ((ThumbListItem)this.InternalChildren[0]).PlaybackSizeMode;

                if (pSize == PlaybackSize.Normal)
                {
                    return ((ThumbListItem)this.InternalChildren[0]).Width / 2;
                }
                else if (pSize == PlaybackSize.ThreeByThree ||
                    pSize == PlaybackSize.TwoByThree)
                {
                    return ((ThumbListItem)this.InternalChildren[0]).Width / 3;
                }
                else if (pSize == PlaybackSize.ThreeByFour)
                {
                    return ((ThumbListItem)this.InternalChildren[0]).Width / 4;
                }
            }
            // Takes the smallest Width among the children. A NaN Width never compares as less, so
            // if no child has a numeric width the result stays Double.MaxValue.
            double min = Double.MaxValue;
            foreach (UIElement item in this.InternalChildren)
            {
                if (((Control)item).Width < min)
                {
                    min = ((Control)item).Width;
                }
            }
            return min;
        }
    }
}
