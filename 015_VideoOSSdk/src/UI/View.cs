/*
 * Holds a view's position and size in grid-cell units of its MatrixView and turns them into pixels
 * on request. The pixel properties read the MatrixView's current size, dock padding and grid size
 * on each call, so they follow resizing without any refresh.
 */
using VideoOS.Sdk.SystemInformation;
namespace VideoOS.Sdk.UI
{
    internal class View
    {
        private MatrixView _matrixView;

        private double _x;
        private double _y;
        private double _width;
        private double _height;
        private bool _isHotSpot;

        public View(MatrixView matrixView, double x, double y, double width, double height, bool isHotSpot)
        {
            _matrixView = matrixView;
            _x = x;
            _y = y;
            _width = width;
            _height = height;
            _isHotSpot = isHotSpot;
        }

        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }

        public double Width
        {
            get { return _width; }
            set { _width = value;}
        }

        public double Height
        {
            get { return _height; }
            set { _height = value; }
        }

        public bool IsHotSpot
        {
            get { return _isHotSpot; }
            set { _isHotSpot = value; }
        }

        /// <summary>
        /// Integer division of the padded inner width by GridSize drops the remainder, and GridSize
        /// must be nonzero. Example: Width 820, Left and Right padding 10, GridSize 4 gives
        /// (820-20)/4 = 200.
        /// </summary>
        private int CellWidth
        {
            get { return (_matrixView.Width - _matrixView.DockPadding.Left - _matrixView.DockPadding.Right) / _matrixView.GridSize; }
        }
        private int CellHeight
        {
            get { return (_matrixView.Height - _matrixView.DockPadding.Top - _matrixView.DockPadding.Bottom) / _matrixView.GridSize; }
        }
        /// <summary>
        /// X 1.5 with cell width 200 and left padding 10 gives 300 + 10 = 310.
        /// </summary>
        public int PixelX
        {
            get
            {
                return (int)(X * CellWidth) + _matrixView.DockPadding.Left;
            }
        }
        public int PixelY
        {
            get
            {
                return (int)(Y * CellHeight) + _matrixView.DockPadding.Top;
            }
        }
        /// <summary>
        /// Sizes add no padding, since they are not offsets.
        /// </summary>
        public int PixelHeight
        {
            get
            {
                return (int)(Height * CellHeight);
            }
        }
        public int PixelWidth
        {
            get
            {
                return (int)(Width * CellWidth);
            }
        }
    }
}
