/*
 * Shows a map image in WPF, lets the user place numbered reference points on it, and pans, zooms
 * and rotates the image through its render transform matrix. Points are stored in pixels of the
 * displayed image size (RefImageSize) and exchanged with callers as fractions of that size through
 * LoadRefPoints and GetRefPoints. When DrawSurfacePlane is set, the first four points are joined
 * into a closed outline. Mouse handlers act on ReferencePointsMode: SettingRefPoint raises
 * SavePoint, TestMode draws a marker and raises TestMode, and PanTilt drags or recenters the
 * image. Each transform change is copied into CurrentImageMatrix, which the marker drawing uses.
 * LoadImage sets RefImageSize, so it must run before points are loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RalleBex.Data;
using System.Collections.ObjectModel;
using WPFUtils;
using log4net;
using System.Drawing.Imaging;

namespace MapManagementView
{
    public partial class ReferencePointsDrawControl : UserControl
    {
        // Static (shared) members

        private const uint BASE_IMAGE_WIDTH = 480;
        /// <summary>
        /// Bounding box passed to MapUtils.CalculateImageSize in LoadImage to derive RefImageSize.
        /// </summary>
        private const uint BASE_IMAGE_HEIGHT = 580;

        /// <summary>
        /// Backing delegate for SelectPoint. The event accessors combine and remove handlers here
        /// by hand.
        /// </summary>
        private DoubleClickEventHandler doubleClickEventHandler_;
        private TestModeHandler testModeHandler_;
        /// <summary>
        /// Backing delegate for SavePoint. It reuses the TestModeHandler delegate type and its
        /// TestModeEventArgs.
        /// </summary>
        private TestModeHandler savePointHandler_;

        // ------------------------------------------------
        // Constructor
        // ------------------------------------------------
        
        private static ILog s_log = LogManager.GetLogger(typeof(ReferencePointsDrawControl));

        /// <summary>
        /// Loads the toolbar icons from resources as PNG frames. It then creates the point list and
        /// both geometries, so later Clear calls on them have a target.
        /// </summary>
        public ReferencePointsDrawControl()
        {
            InitializeComponent();

            this.RotateLeftImage.Source = BitmapUtils.ImageToBitmapFrame(Properties.Resources.RotateLeft, ImageFormat.Png);
            this.RotateRightImage.Source = BitmapUtils.ImageToBitmapFrame(Properties.Resources.RotateRight, ImageFormat.Png);
            this.ZoomInImage.Source = BitmapUtils.ImageToBitmapFrame(Properties.Resources.zoom_in, ImageFormat.Png);
            this.ZoomOutImage.Source = BitmapUtils.ImageToBitmapFrame(Properties.Resources.zoom_out, ImageFormat.Png);
            this.ReturnToDefaultImage.Source = BitmapUtils.ImageToBitmapFrame(Properties.Resources.Return, ImageFormat.Png);
            this.PanTiltImage.Source = BitmapUtils.ImageToBitmapFrame(Properties.Resources.PanTiltZoom, ImageFormat.Png);

            // LoadRefPoints and AddRefPoint use this collection without a null check, so it must
            // be assigned here.
            RefPointsList = new ObservableCollection<RefPoint_Instance>();
            TestPointStreamGeometry = new PathGeometry();
            SurfacePlaneStreamGeometry = new PathGeometry();
        }

        #region public properties  and fields

        // ------------------------------------------------
        // DependencyProperties
        // ------------------------------------------------

        public static readonly DependencyProperty RefPointsListProperty =
            DependencyProperty.Register("RefPointsList", typeof(ObservableCollection<RefPoint_Instance>), 
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata());

        /// <summary>
        /// Each item holds a position in RefImageSize pixels and a 1-based ID. AddRefPoint numbers
        /// the next item Count+1, and DeleteRefPoint renumbers the list, so IDs run 1..Count.
        /// </summary>
        public ObservableCollection<RefPoint_Instance> RefPointsList
        {
            get { return (ObservableCollection<RefPoint_Instance>)GetValue(RefPointsListProperty); }
            set { SetValue(RefPointsListProperty, value); }
        }

        public static readonly DependencyProperty IsSelectStartedProperty =
            DependencyProperty.Register("IsSelectStarted", typeof(bool),
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata());

        public bool IsSelectStarted
        {
            get { return (bool)GetValue(IsSelectStartedProperty); }
            set { SetValue(IsSelectStartedProperty, value); }
        }

        // ------------------------------------------------

        public static readonly DependencyProperty RefImageProperty =
            DependencyProperty.Register("RefImage", typeof(byte[]),
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata());

        /// <summary>
        /// Raw bytes of the current map image, set by LoadImage.
        /// </summary>
        public byte[] RefImage
        {
            get { return (byte[])GetValue(RefImageProperty); }
            set { SetValue(RefImageProperty, value); }
        }

        public static readonly DependencyProperty RefImageSizeProperty =
            DependencyProperty.Register("RefImageSize", typeof(Size),
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata());

        /// <summary>
        /// Displayed image size from LoadImage. It is the scale between fractional and pixel point
        /// coordinates: with a size of 400x300, the fraction (0.5, 0.25) becomes the pixel (200,
        /// 75).
        /// </summary>
        public Size RefImageSize
        {
            get { return (Size)GetValue(RefImageSizeProperty); }
            set { SetValue(RefImageSizeProperty, value); }
        }

        public static readonly DependencyProperty SourceImageSizeProperty =
            DependencyProperty.Register("SourceImageSize", typeof(Size),
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata());

        /// <summary>
        /// Natural size of the image source. If RefImageSize is larger in either dimension,
        /// RefImageSize is used instead.
        /// </summary>
        public Size SourceImageSize
        {
            get { return (Size)GetValue(SourceImageSizeProperty); }
            set { SetValue(SourceImageSizeProperty, value); }
        }

        public static readonly DependencyProperty ReferencePointsModeProperty =
            DependencyProperty.Register("ReferencePointsMode", typeof(ReferencePointsMode),
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata());

        public ReferencePointsMode ReferencePointsMode
        {
            get { return (ReferencePointsMode)GetValue(ReferencePointsModeProperty); }
            set { SetValue(ReferencePointsModeProperty, value); }
        }

        public static readonly DependencyProperty PathStrokeThicknessProperty =
                    DependencyProperty.Register("PathStrokeThickness", typeof(double),
                    typeof(ReferencePointsDrawControl), new UIPropertyMetadata(1.2));

        public double PathStrokeThickness
        {
            get { return (double)GetValue(PathStrokeThicknessProperty); }
            set { SetValue(PathStrokeThicknessProperty, value); }
        }

        public static readonly DependencyProperty ImageScaleProperty =
            DependencyProperty.Register("ImageScale", typeof(double),
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata(1.0));

        /// <summary>
        /// Zoom level tracked additively in steps of 0.3, starting from 1.0. ZoomImage reads it to
        /// decide whether a zoom is allowed.
        /// </summary>
        public double ImageScale
        {
            get { return (double)GetValue(ImageScaleProperty); }
            set { SetValue(ImageScaleProperty, value); }
        }

        public static readonly DependencyProperty TestPointStreamGeometryProperty =
            DependencyProperty.Register("TestPointStreamGeometry", typeof(PathGeometry),
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata());

        /// <summary>
        /// Holds only the current test marker. Every drawing path clears it first.
        /// </summary>
        public PathGeometry TestPointStreamGeometry
        {
            get { return (PathGeometry)GetValue(TestPointStreamGeometryProperty); }
            set { SetValue(TestPointStreamGeometryProperty, value); }
        }

        public static readonly DependencyProperty SurfacePlaneStreamGeometryProperty =
            DependencyProperty.Register("SurfacePlaneStreamGeometry", typeof(PathGeometry),
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata());

        /// <summary>
        /// Holds one figure: the outline built from the first four reference points.
        /// </summary>
        public PathGeometry SurfacePlaneStreamGeometry
        {
            get { return (PathGeometry)GetValue(SurfacePlaneStreamGeometryProperty); }
            set { SetValue(SurfacePlaneStreamGeometryProperty, value); }
        }

        public static readonly DependencyProperty MapSensorsViewProperty =
            DependencyProperty.Register("MapSensorsView", typeof(MapSensorsView),
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata());

        public MapSensorsView MapSensorsView
        {
            get { return (MapSensorsView)GetValue(MapSensorsViewProperty); }
            set { SetValue(MapSensorsViewProperty, value); }
        }

        public static readonly DependencyProperty CurrentImageMatrixProperty =
            DependencyProperty.Register("CurrentImageMatrix", typeof(Matrix),
            typeof(ReferencePointsDrawControl), new UIPropertyMetadata());

        /// <summary>
        /// Snapshot of RefImageControl's render transform, taken by SaveMatrixSettings. Test
        /// markers are mapped through it so they sit where the transformed image is shown.
        /// </summary>
        public Matrix CurrentImageMatrix
        {
            get { return (Matrix)GetValue(CurrentImageMatrixProperty); }
            set { SetValue(CurrentImageMatrixProperty, value); }
        }

        // ------------------------------------------------

        public event DoubleClickEventHandler SelectPoint
        {
            add { this.doubleClickEventHandler_ = (DoubleClickEventHandler)Delegate.Combine(this.doubleClickEventHandler_, value); }
            remove { this.doubleClickEventHandler_ = (DoubleClickEventHandler)Delegate.Remove(this.doubleClickEventHandler_, value); }
        }

        public event TestModeHandler TestMode
        {
            add { this.testModeHandler_ = (TestModeHandler)Delegate.Combine(this.testModeHandler_, value); }
            remove { this.testModeHandler_ = (TestModeHandler)Delegate.Remove(this.testModeHandler_, value); }
        }

        public event TestModeHandler SavePoint
        {
            add { this.savePointHandler_ = (TestModeHandler)Delegate.Combine(this.savePointHandler_, value); }
            remove { this.savePointHandler_ = (TestModeHandler)Delegate.Remove(this.savePointHandler_, value); }
        }

        /// <summary>
        /// Checked on every DrawSurfacePlaneByRefPoint call. While false, no outline is drawn.
        /// </summary>
        public bool DrawSurfacePlane { get; set; }

        /// <summary>
        /// Mode saved by the pan button before it switches to PanTilt. The rotate and zoom buttons
        /// switch back to this mode.
        /// </summary>
        public ReferencePointsMode LastReferencePointsMode { get; set; }

        #endregion

        /// <summary>
        /// Load reference points.
        /// </summary>
        /// <param name="list">Reference points</param>
        public void LoadRefPoints(List<Point> list)
        {
            // A null list leaves the current points and outline unchanged.
            if (list == null)
            {
                return;
            }

            // Clears the points, the outline and the test marker before rebuilding from the new
            // list.
            RefPointsList.Clear();
            if (SurfacePlaneStreamGeometry != null)
            {
                SurfacePlaneStreamGeometry.Clear();
            }
            ClearTestPoints();

            for (int i = 0; i < list.Count; i++)
            {
                // Converts a fraction to pixels. With RefImageSize 480x360, the fraction (0.25,
                // 0.5) gives (120, 180).
                Point refPoint = new Point(list[i].X * RefImageSize.Width, list[i].Y * RefImageSize.Height);
                RefPointsList.Add(new RefPoint_Instance((uint)(i + 1), refPoint));

                // Same computation as above. The zero-based index i decides whether this point
                // starts, extends or closes the outline.
                Point refPointResized = new Point(list[i].X * RefImageSize.Width, list[i].Y * RefImageSize.Height);
                DrawSurfacePlaneByRefPoint(i, refPointResized);
            }
        }

        /// <summary>
        /// Load map image.
        /// </summary>
        /// <param name="image">Map image</param>
        public void LoadImage(byte[] image)
        {
            // Resets the zoom level, the test marker and the transform to identity, so the new
            // image starts unzoomed and unrotated.
            ImageScale = 1.0;
            this.ClearTestPoints();
            this.RefImage = image;
            this.RefImageControl.RenderTransform = new MatrixTransform(this.OriginalMatrix_);
            // A default Matrix is the identity, so test markers are not offset until the next
            // transform change.
            this.CurrentImageMatrix = new Matrix();

            this.ReferencePointsMode = ReferencePointsMode.None;
            this.ImageRotations = 0;
            // If the image control has no source after RefImage is set, RefImageSize and
            // SourceImageSize keep the values of the previous image.
            if (RefImageControl.Source == null)
                return;

            this.RefImageSize = MapUtils.CalculateImageSize(RefImageControl.Source.Width, RefImageControl.Source.Height,
                BASE_IMAGE_WIDTH, BASE_IMAGE_HEIGHT);
            this.SourceImageSize = new Size(this.RefImageControl.Source.Width, this.RefImageControl.Source.Height);
            // Keeps SourceImageSize at least as large as RefImageSize in each dimension, the same
            // rule SaveMatrixSettings applies.
            if (this.RefImageSize.Width > this.SourceImageSize.Width || this.RefImageSize.Height > this.SourceImageSize.Height)
            {
                this.SourceImageSize = this.RefImageSize;
            }
        }

        public List<Point> GetRefPoints()
        {
            // Inverse of LoadRefPoints: each pixel position is divided by RefImageSize. For
            // example, x = 200 with a width of 400 gives 0.5.
            List<Point> list = new List<Point>();
            foreach (RefPoint_Instance p in RefPointsList)
            {
                list.Add(new Point((double)p.RefPointLocation.X / RefImageSize.Width,
                    (double)p.RefPointLocation.Y / RefImageSize.Height));
            }
            return list;
        }

        public void AddRefPoint(Point point)
        {
            // The point is expected in RefImageSize pixels, the same space the list stores.
            RefPointsList.Add(new RefPoint_Instance((uint)(RefPointsList.Count + 1), point));
            // Draw lines of surface plane
            DrawSurfacePlaneByRefPoint(RefPointsList.Count - 1, point);
        }

        /// <summary>
        /// Takes a fractional position. A negative X or Y only clears the existing marker, because
        /// the clear runs before the check.
        /// </summary>
        public void DrawTestPoint(Point point)
        {
            this.ClearTestPoints();
            if (point.X < 0.0 || point.Y < 0.0)
            {
                return;
            }

            // Converts the fraction to pixels, then maps it through CurrentImageMatrix so the
            // marker follows the current pan, zoom and rotation.
            Point resizedPoint = this.CurrentImageMatrix.Transform(new Point(point.X * RefImageSize.Width, point.Y * RefImageSize.Height));
            MapUtils.DrawReferencePoint(TestPointStreamGeometry, resizedPoint, RefImageSize, 4, PathStrokeThickness);
        }

        public void DrawSurfacePlaneByRefPoint(int curPoint, Point refPoint)
        {
            // Builds the outline from the zero-based point index. Index 0 starts a figure, indexes
            // 1 to 3 add line segments to the first figure, and index 3 closes it into a
            // quadrilateral. Index 4 and above is ignored.
            if (DrawSurfacePlane)
            {
                if (curPoint == 0)
                {
                    PathFigure startPt = new PathFigure();
                    startPt.StartPoint = refPoint;
                    SurfacePlaneStreamGeometry.Figures.Add(startPt);
                }
                else if (curPoint < 4 && SurfacePlaneStreamGeometry.Figures.Count > 0)
                {
                    LineSegment newSegment = new LineSegment();
                    newSegment.Point = refPoint;
                    SurfacePlaneStreamGeometry.Figures[0].Segments.Add(newSegment);
                    if (curPoint == 3)
                    {
                        SurfacePlaneStreamGeometry.Figures[0].IsClosed = true;
                    }
                }
            }
        }

        public void DeleteRefPoint()
        {
            ClearTestPoints();
            
            if (RefPointsList == null)
            {
                return;
            }
            
            // Only the selected point is deleted. With no selection, only the test marker is
            // cleared.
            if (RefPointsItemsControl.SelectedItem != null)
            {
                // Deleting any of IDs 1 to 4 wipes the whole outline. This method does not redraw
                // it from the remaining points.
                if (((RefPoint_Instance)RefPointsItemsControl.SelectedItem).RefPointId < 5 &&
                    SurfacePlaneStreamGeometry != null)
                {
                    SurfacePlaneStreamGeometry.Clear();
                }

                RefPointsList.Remove((RefPoint_Instance)RefPointsItemsControl.SelectedItem);
                // Renumbers the remaining points 1..Count, so AddRefPoint's Count+1 stays unique
                // and SelectPointPair can find points by position.
                for (int i = 0; i < RefPointsList.Count; i++)
                {
                    RefPointsList[i].RefPointId = (uint)(i + 1);
                }
            }
        }

        public void DeleteAllRefPoints()
        {
            // Null checks allow this to run even when the bindings have cleared the list or
            // geometry.
            if (RefPointsList != null)
            {
                RefPointsList.Clear();
            }
            if (SurfacePlaneStreamGeometry != null)
            {
                SurfacePlaneStreamGeometry.Clear();
            }

            this.ClearTestPoints();
        }

        public void ClearTestPoints()
        {
            if (TestPointStreamGeometry != null)
            {
                TestPointStreamGeometry.Clear();
            }
        }

        public void UnselectPoint()
        {
            ClearTestPoints();
            // Setting the selection to null raises SelectionChanged, but that handler ignores
            // null, so no SelectPoint event fires.
            RefPointsItemsControl.SelectedItem = null;
        }

        public void SelectPointPair(int index)
        {
            if (RefPointsList == null)
            {
                return;
            }

            // Selects the first point whose ID equals index. The assignment raises
            // SelectionChanged, which in turn raises SelectPoint. If no ID matches, the current
            // selection stays.
            foreach (RefPoint_Instance rf in RefPointsList)
            {
                if (rf.RefPointId == index)
                {
                    RefPointsItemsControl.SelectedItem = rf;
                    break;
                }
            }
        }

        #region private fields

        /// <summary>
        /// Mouse position relative to BorderImage when the button went down in PanTilt mode.
        /// </summary>
        private Point StartPanTilt = new Point();
        /// <summary>
        /// Transform offsets at that moment. A drag adds the mouse displacement to them.
        /// </summary>
        private Point OriginPanTilt = new Point();
        /// <summary>
        /// Set and cleared within the button-down handler. While true, mouse moves do not pan.
        /// </summary>
        private bool TransformStarted_ = false;
        /// <summary>
        /// Set by a drag move, so the button-up handler can tell a drag from a click and skip
        /// recentering.
        /// </summary>
        private bool IsPan_ = false;
        /// <summary>
        /// Net count of 45-degree rotation steps: right adds 1, left subtracts 1. A multiple of 8
        /// means a net rotation of 0 or 360 degrees. Border clamping and click-recentering only run
        /// then.
        /// </summary>
        private int ImageRotations = 0;
        private Matrix OriginalMatrix_ = new Matrix(1.0, 0.0, 0.0, 1.0, 0.0, 0.0);

        #endregion

        /// <summary>
        /// Save changes in Matrix when image inage scaled or moved
        /// </summary>
        private void SaveMatrixSettings()
        {
            // The matrix is copied before the source check, so it stays current even without an
            // image.
            this.CurrentImageMatrix = this.RefImageControl.RenderTransform.Value;
            if (RefImageControl.Source == null)
            {
                return;
            }
            this.SourceImageSize = new Size(RefImageControl.Source.Width, RefImageControl.Source.Height);
            if (this.RefImageSize.Width > this.SourceImageSize.Width ||
                this.RefImageSize.Height > this.SourceImageSize.Height)
            {
                this.SourceImageSize = this.RefImageSize;
            }
        }

        private void ZoomImage(int delta, Point point)
        {
            // Only the sign of delta matters, so a wheel delta of 120 and a button's 1 zoom by the
            // same amount.
            double deltaValue = delta > 0 ? 0.3 : -0.3;
            // Refuses a zoom-out that would bring ImageScale below 1.0. For example, at 1.0 the
            // result would be 0.7, so the image is never shrunk below its loaded size.
            if (delta < 0 && ImageScale + deltaValue < 1.0)
            {
                return;
            }

            // Refuses a zoom-in when there is no source, or when RefImageSize.Width times
            // ImageScale exceeds twice the source width. With widths 480 and 600, zoom-in stops
            // once ImageScale is above 2.5.
            if (delta > 0)
            {
                if (RefImageControl.Source == null ||
                    RefImageSize.Width * ImageScale > 2 * RefImageControl.Source.Width)
                {
                    return;
                }
            }

            this.ImageScale += deltaValue;
            Matrix m = RefImageControl.RenderTransform.Value;

            if (delta > 0)
            {
                // Prepends the scale about the given point, which is in the image control's own
                // coordinates, so that point stays fixed on screen.
                m.ScaleAtPrepend(1.3, 1.3, point.X, point.Y);
            }
            else
            {
                // This factor is 1/1.3, so one zoom-in followed by one zoom-out returns to the
                // same matrix scale.
                m.ScaleAtPrepend(0.7692307692307692, 0.7692307692307692, point.X, point.Y);
            }

            // The clamp is applied before the transform is set, so an out-of-range offset is never
            // shown.
            SetMatrixBorder(ref m);

            RefImageControl.RenderTransform = new MatrixTransform(m);
            SaveMatrixSettings();
        }

        private void SetMatrixBorder(ref Matrix m)
        {
            // When the image is rotated, the offset limits below do not apply, so clamping is
            // skipped.
            if (ImageRotations % 8 != 0)
            {
                return;
            }

            // Offsets are never positive, so the image's left and top edges cannot move inside the
            // view.
            if (m.OffsetX > 0)
            {
                m.OffsetX = 0;
            }
            if (m.OffsetY > 0)
            {
                m.OffsetY = 0;
            }

            // Limits leftward offset to the scaled control width minus the view width. With a
            // width of 480, M11 of 1.3 and a RefImageSize width of 480, OffsetX stops at -144.
            if (Math.Abs(m.OffsetX) + RefImageSize.Width > RefImageControl.Width * m.M11)
            {
                m.OffsetX = -(RefImageControl.Width * m.M11 - RefImageSize.Width);
            }
            if (Math.Abs(m.OffsetY) + RefImageSize.Height > RefImageControl.Height * m.M22)
            {
                m.OffsetY = -(RefImageControl.Height * m.M22 - RefImageSize.Height);
            }
        }

        #region UI Events

        private void RefPointsItemsControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reports the selected point's ID through SelectPoint. A null selection, from
            // UnselectPoint or a deletion, raises nothing.
            if (RefPointsItemsControl.SelectedItem != null)
            {
                if (this.doubleClickEventHandler_ != null)
                {
                    this.doubleClickEventHandler_(new SelsectedSensorEventArgs((int)((RefPoint_Instance)RefPointsItemsControl.SelectedItem).RefPointId));
                }
            }
        }

        private void bt_RestoreDefault_Click(object sender, RoutedEventArgs e)
        {
            // Resets zoom, rotation count and transform to identity. Points and mode are left
            // unchanged.
            this.ImageScale = 1.0;
            this.ImageRotations = 0;
            this.RefImageControl.RenderTransform = new MatrixTransform(this.OriginalMatrix_);
            SaveMatrixSettings();
        }

        private void RefPointsContainer_MouseEnter(object sender, MouseEventArgs e)
        {
            // Chooses the cursor from the current mode when the pointer enters. It is not updated
            // if the mode changes while the pointer is inside.
            switch (ReferencePointsMode)
            {
                case ReferencePointsMode.SettingRefPoint:
                    this.Cursor = Cursors.Cross;
                    break;
                case ReferencePointsMode.PanTilt:
                    this.Cursor = Cursors.Hand;
                    break;
                default:
                    this.Cursor = Cursors.Arrow;
                    break;
            }            
        }

        private void RefPointsContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            // Releasing capture ends any drag in progress, because mouse moves only pan while
            // BorderImage holds capture.
            BorderImage.ReleaseMouseCapture();
            TransformStarted_ = false;
            this.ClearTestPoints();
        }

        private void RefPointsContainer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // In test mode, the pointer position in image coordinates is drawn as a marker through
            // CurrentImageMatrix. The same position divided by RefImageSize is reported through
            // TestMode.
            if (ReferencePointsMode == ReferencePointsMode.TestMode)
            {                
                ClearTestPoints();
                Point inverse = Mouse.GetPosition(RefImageControl);
                Point resized = this.CurrentImageMatrix.Transform(inverse);
                MapUtils.DrawReferencePoint(TestPointStreamGeometry, resized,
                    new Size(RefImageControl.Source.Width, RefImageControl.Source.Height),
                    4, PathStrokeThickness);

                if (testModeHandler_ != null)
                {
                    this.testModeHandler_(new TestModeEventArgs(new System.Windows.Point(
                        (double)inverse.X / RefImageSize.Width,
                        (double)inverse.Y / RefImageSize.Height)));
                }
            }
            else if (ReferencePointsMode == ReferencePointsMode.PanTilt)
            {
                // Pans only while BorderImage holds capture, which the button-down handler takes
                // in PanTilt mode.
                if (!BorderImage.IsMouseCaptured||TransformStarted_)
                {
                    return;
                }

                this.IsPan_ = true;
                Point p2 = e.GetPosition(BorderImage);
                Matrix m = RefImageControl.RenderTransform.Value;

                // New offset = offset at press + pointer travel. For example, an origin of -100, a
                // press at 50 and the pointer now at 80 give -70.
                m.OffsetX = OriginPanTilt.X + (p2.X - StartPanTilt.X);
                m.OffsetY = OriginPanTilt.Y + (p2.Y - StartPanTilt.Y);

                SetMatrixBorder(ref m);

                RefImageControl.RenderTransform = new MatrixTransform(m);

                SaveMatrixSettings();
            }
        }

        private void RefPointsContainer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // In SettingRefPoint mode, the click position in image-control coordinates is only
            // reported through SavePoint. No point is added here.
            if (this.ReferencePointsMode == ReferencePointsMode.SettingRefPoint &&
                this.savePointHandler_ != null)
            {
                Point p = e.GetPosition(RefImageControl);
                this.savePointHandler_(new TestModeEventArgs(p));
            }
            else if (ReferencePointsMode == ReferencePointsMode.PanTilt)
            {
                // Captures the mouse and records where the drag starts, as the base for later
                // mouse moves.
                TransformStarted_ = true;
                BorderImage.CaptureMouse();
                StartPanTilt = e.GetPosition(BorderImage);
                OriginPanTilt =
                    new Point(RefImageControl.RenderTransform.Value.OffsetX,
                    RefImageControl.RenderTransform.Value.OffsetY);
                TransformStarted_ = false;
            }
        }

        private void RefPointsContainer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Point curMouse = e.GetPosition(RefImageControl);
            // Zooms about the pointer, with the position taken in the image control's coordinates.
            ZoomImage(e.Delta, curMouse);
        }

        private void RefPointsContainer_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (ReferencePointsMode == ReferencePointsMode.PanTilt)
            {
                // After a drag, releases capture and returns, so the release does not also
                // recenter.
                if (IsPan_)
                {
                    IsPan_ = false;
                    BorderImage.ReleaseMouseCapture();
                    TransformStarted_ = false;
                    return;
                }

                // While rotated, a click only releases capture and does not recenter.
                if (ImageRotations % 8 != 0)
                {
                    BorderImage.ReleaseMouseCapture();
                    TransformStarted_ = false;
                    return;
                }

                // A click without a drag shifts the image so the clicked point moves to the middle
                // of the RefImageSize area. Both branches below add RefImageSize/2 minus the click
                // coordinate. For example, with a width of 480 and a click at x = 100, OffsetX
                // grows by 140.
                Point p2 = e.GetPosition(BorderImage);
                Matrix m = RefImageControl.RenderTransform.Value;

                if (p2.X <= RefImageControl.Width / 2)
                {
                    m.OffsetX += RefImageSize.Width / 2 - p2.X;
                }
                else
                {
                    m.OffsetX += -(p2.X - RefImageSize.Width / 2);
                }
                if (p2.Y <= RefImageControl.Height / 2)
                {
                    m.OffsetY += RefImageSize.Height / 2 - p2.Y;
                }
                else
                {
                    m.OffsetY += -(p2.Y - RefImageSize.Height / 2);
                }

                SetMatrixBorder(ref m);

                RefImageControl.RenderTransform = new MatrixTransform(m);

                SaveMatrixSettings();
            }

            // Also runs for modes other than PanTilt, so capture never outlives the button press.
            BorderImage.ReleaseMouseCapture();
            TransformStarted_ = false;
        }

        #endregion

        #region helpers

        private void bt_RotateLeft_Click(object sender, RoutedEventArgs e)
        {
            Matrix m = RefImageControl.RenderTransform.Value;
            // Appends a 45-degree left turn about the centre of the RefImageSize area. The turn is
            // in screen space, after any existing zoom or pan.
            m.RotateAt(-45, RefImageSize.Width / 2, RefImageSize.Height / 2);

            RefImageControl.RenderTransform = new MatrixTransform(m);
            
            this.SaveMatrixSettings();
            // Returns from PanTilt to the mode saved by the pan button.
            this.ReferencePointsMode = LastReferencePointsMode;
            ImageRotations--;
        }

        private void bt_RotateRight_Click(object sender, RoutedEventArgs e)
        {
            Matrix m = RefImageControl.RenderTransform.Value;
            // Mirror of the left rotation: a 45-degree right turn about the same centre. The
            // counter is increased instead.
            m.RotateAt(45, RefImageSize.Width / 2, RefImageSize.Height / 2);

            RefImageControl.RenderTransform = new MatrixTransform(m);

            this.SaveMatrixSettings();
            this.ReferencePointsMode = LastReferencePointsMode;
            ImageRotations++;
        }

        private void bt_ZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Zooms about the centre of the image control. It is subject to the same limits as the
            // mouse wheel.
            ZoomImage(1, new Point(RefImageControl.Width / 2, RefImageControl.Height / 2));
            this.ReferencePointsMode = LastReferencePointsMode;
        }

        private void bt_ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            ZoomImage(-1, new Point(RefImageControl.Width / 2, RefImageControl.Height / 2));
            this.ReferencePointsMode = LastReferencePointsMode;
        }

        private void bt_PanTilt_Click(object sender, RoutedEventArgs e)
        {
            // Saves the current mode so the rotate and zoom buttons can restore it later.
            LastReferencePointsMode = ReferencePointsMode;
            ReferencePointsMode = ReferencePointsMode.PanTilt;
        }


        #endregion
    }
}
