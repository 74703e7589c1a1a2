/*
 * Lets the user draw, over a sensor's reference image, either one closed polygon detection area or
 * up to three cross lines, and then writes the result back into the VideoSensor. InitControl must
 * run first, because it sets VideoSensor_, DetectDrawings and DetectionAreas, which nearly every
 * other method dereferences. Mouse-up clicks on the image go through a small state machine, driven
 * by StartNewDraw_, IsStartedPoint_, DrawNewLine_ and IsStartedMultipleLine_, that adds
 * DetectionArea entries built from the DetectDrawings geometries. The accept button converts the
 * drawn path figures into normalized points on VideoSensor_.Polygon or CrossLines. The cancel
 * button restores the polygon snapshot taken by SaveCurrentArea, and both buttons then raise
 * DrawFinished_.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.Drawing;
using System.Drawing.Imaging;

using RalleBex.Data;
using WSManager.ViGateway;
using WPFUtils;
using log4net;
using VideoSensor = RalleBex.Data.VideoSensor;

namespace DrawControl
{
  /// <summary>
  /// Interaction logic for DrawAreaControl.xaml
  /// </summary>
  public partial class DrawAreaControl : UserControl
  {
    #region Private Variables

    /// <summary>
    /// When true, the next mouse-up on the grid places a start point and begins a new area instead
    /// of extending the current one. StartNewLine, ClearArea and bt_New_Click set it; the first
    /// click and bt_SelectLine_Click clear it.
    /// </summary>
    private bool StartNewDraw_ = true;

    /// <summary>
    /// Shared logger that the save methods use to record exceptions they catch while converting
    /// geometries.
    /// </summary>
    static private ILog s_log = LogManager.GetLogger(typeof(DrawAreaControl));

    // Dependency Properties
    public static readonly DependencyProperty DetectionAreasProperty =
        DependencyProperty.Register("DetectionAreas", typeof(ObservableCollection<DetectionArea>), typeof(DrawAreaControl),
        new UIPropertyMetadata(null));
    /// <summary>
    /// Set by bt_SelectLine_Click and cleared by StartNewLine; while true, mouse-up in
    /// multiple-lines mode returns early and mouse-enter shows the arrow cursor.
    /// </summary>
    public static readonly DependencyProperty IsSelectStartedProperty =
        DependencyProperty.Register("IsSelectStarted", typeof(bool), typeof(DrawAreaControl),
        new UIPropertyMetadata(false));
    public static readonly DependencyProperty DetectDrawingsProperty =
        DependencyProperty.Register("DetectDrawings", typeof(DetectionDrawings), typeof(DrawAreaControl),
        new UIPropertyMetadata(null));
    public static readonly DependencyProperty IsMultipleLinesProperty =
        DependencyProperty.Register("IsMultipleLines", typeof(bool), typeof(DrawAreaControl),
        new UIPropertyMetadata());
    public static readonly DependencyProperty IsEnableMultipleLinesProperty =
        DependencyProperty.Register("IsEnableMultipleLines", typeof(bool), typeof(DrawAreaControl),
        new UIPropertyMetadata());
    public static readonly DependencyProperty IsEnableClearProperty =
        DependencyProperty.Register("IsEnableClear", typeof(bool), typeof(DrawAreaControl),
        new UIPropertyMetadata(false));
    /// <summary>
    /// Defaults to true, but InitControl always overwrites it with the mode passed in by the
    /// caller.
    /// </summary>
    public static readonly DependencyProperty IsPolygonProperty =
        DependencyProperty.Register("IsPolygon", typeof(bool), typeof(DrawAreaControl),
        new UIPropertyMetadata(true));
    public static readonly DependencyProperty IsVisibleUpDownProperty =
        DependencyProperty.Register("IsVisibleUpDown", typeof(bool), typeof(DrawAreaControl),
        new UIPropertyMetadata(false));
    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.Register("Title", typeof(string), typeof(DrawAreaControl),
        new UIPropertyMetadata());
    public static readonly DependencyProperty IsEnableUpProperty =
        DependencyProperty.Register("IsEnableUp", typeof(bool), typeof(DrawAreaControl),
        new UIPropertyMetadata());
    public static readonly DependencyProperty IsEnableDownProperty =
        DependencyProperty.Register("IsEnableDown", typeof(bool), typeof(DrawAreaControl),
        new UIPropertyMetadata());
    /// <summary>
    /// Raw bytes of the sensor's reference image, assigned at the start of InitControl.
    /// </summary>
    public static readonly DependencyProperty RefImageProperty =
        DependencyProperty.Register("RefImage", typeof(byte[]), typeof(DrawAreaControl),
        new UIPropertyMetadata());

    /// <summary>
    /// Sensor being edited; the save methods write Polygon, CrossLines, DetectionAreas and
    /// LinesCrossingAny straight into it. Null until InitControl runs.
    /// </summary>
    private VideoSensor VideoSensor_;
    /// <summary>
    /// Array copy of DetectionAreas, so adding or removing entries in the collection later does not
    /// change it, although the DetectionArea objects themselves are shared.
    /// </summary>
    private DetectionArea[] TempDetectionAreas_;
    /// <summary>
    /// Polygon reference captured by SaveCurrentArea. LoadCurrentArea(true) puts it back on the
    /// sensor, which is how Cancel undoes a clear or a save, since SavePolygonArea assigns a new
    /// Polygon rather than editing this one.
    /// </summary>
    private Polygon TempPolygon_;
    /// <summary>
    /// bt_NewLine_Click refuses another line once DetectionAreas.Count equals this value.
    /// </summary>
    private const uint MAX_LINES = 3;
    #endregion

    #region Delegates & Events

    /// <summary>
    /// Raised by the accept and cancel buttons after IsCanceled has been set, so handlers can read
    /// IsCanceled to tell which button finished the drawing.
    /// </summary>
    public System.EventHandler DrawFinished_;

    #endregion

    #region Private Variables

    /// <summary>
    /// IsStartedPoint_ is true between the first click, which adds a start ellipse and a
    /// placeholder area, and the second click, which removes both. IsSavedArea_ marks an area
    /// loaded from or still matching the sensor. IsStartedMultipleLine_ is true after StartNewLine
    /// until the next cross line is created. DrawNewLine_ gates clicks in multiple-lines mode.
    /// </summary>
    private bool IsStartedPoint_, IsSavedArea_, IsStartedMultipleLine_, DrawNewLine_;
    // Used when drawing lines with mouse
    private System.Windows.Point LineStartPoint_;
    #endregion

    #region Constructor

    public DrawAreaControl()
    {
      // InitControl calls InitializeComponent again after it has set RefImage.
      InitializeComponent();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// IsCanceled property has sense only if 
    /// DrawFinished event is triggered becaus
    /// of pressing Cancel or Accept buttons
    /// </summary>
    public bool IsCanceled
    {
      // Set to false by the accept button and to true by the cancel button, each time just before
      // DrawFinished_ is raised.
      get;
      set;
    }

    public byte[] ArrowDown 
    { 
      // Converts the embedded ArrowDown resource to PNG bytes on every read, so each access builds
      // a new array.
      get { return DataUtils.ConvertImageToByteArray(global::DrawControl.Properties.Resources.ArrowDown, ImageFormat.Png); } 
    }

    public byte[] ArrowUp 
    { 
      get { return DataUtils.ConvertImageToByteArray(global::DrawControl.Properties.Resources.ArrowUp, ImageFormat.Png); } 
    }

    /// <summary>
    /// One entry per cross line, or a single entry for the polygon. LineItemsControl.SelectedIndex
    /// is used directly as an index into this collection.
    /// </summary>
    public ObservableCollection<DetectionArea> DetectionAreas
    {
      get { return (ObservableCollection<DetectionArea>)GetValue(DetectionAreasProperty); }
      set { SetValue(DetectionAreasProperty, value); }
    }

    /// <summary>
    /// DetectDrawing property is created at initialization
    /// of DrawControl
    /// </summary>
    public DetectionDrawings DetectDrawings
    {
      get { return (DetectionDrawings)GetValue(DetectDrawingsProperty); }
      set { SetValue(DetectDrawingsProperty, value); }
    }

    // Used to user can select lines with mouse
    public bool IsSelectStarted
    {
      get { return (bool)GetValue(IsSelectStartedProperty); }
      set { SetValue(IsSelectStartedProperty, value); }
    }

    /// <summary>
    /// MultipleLines property is set to true while draw multiple cross lines
    /// When IsMultipleLines is set to false (default state) up down buttons to order lists are disabled
    /// </summary>
    public bool IsMultipleLines
    {
      get { return (bool)GetValue(IsMultipleLinesProperty); }
      set { SetValue(IsMultipleLinesProperty, value); }
    }

    public bool IsEnableMultipleLines
    {
      get { return (bool)GetValue(IsEnableMultipleLinesProperty); }
      set { SetValue(IsEnableMultipleLinesProperty, value); }
    }

    public bool IsEnableClear
    {
      get { return (bool)GetValue(IsEnableClearProperty); }
      set { SetValue(IsEnableClearProperty, value); }
    }

    /// <summary>
    /// IsPolygon property is true when a polygon area is drawn
    /// and false when cross lines are drawn
    /// </summary>
    public bool IsPolygon
    {
      get { return (bool)GetValue(IsPolygonProperty); }
      set { SetValue(IsPolygonProperty, value); }
    }

    public bool IsVisibleUpDown
    {
      get { return (bool)GetValue(IsVisibleUpDownProperty); }
      set { SetValue(IsVisibleUpDownProperty, value); }
    }

    /// <summary>
    /// This property is to set title of DrawControl
    /// depending on IsPolygon property value
    /// </summary>
    public string Title
    {
      get { return (string)GetValue(TitleProperty); }
      set { SetValue(TitleProperty, value); }
    }

    public bool IsEnableUp
    {
      get { return (bool)GetValue(IsEnableUpProperty); }
      set { SetValue(IsEnableUpProperty, value); }
    }

    public bool IsEnableDown
    {
      get { return (bool)GetValue(IsEnableDownProperty); }
      set { SetValue(IsEnableDownProperty, value); }
    }

    public byte[] RefImage
    {
      get { return (byte[])GetValue(RefImageProperty); }
      set { SetValue(RefImageProperty, value); }
    }

    /// <summary>
    /// This method is used when a new DrawControl is created
    /// </summary>
    public void InitControl(VideoSensor selectedSensor, bool isPolygon)
    {
      // sets the reference image
      RefImage = selectedSensor.ReferenceImage;

      // initialize the visual components
      InitializeComponent();

      // create a new detection area list at the beginning
      DetectionAreas = new ObservableCollection<DetectionArea>();

      // Every later save and clear works on this sensor object.
      VideoSensor_ = selectedSensor;
      IsPolygon = isPolygon;
      // The title depends on the drawing mode: one resource string for cross lines and another for
      // the polygon.
      if (IsPolygon == false)
      {
        Title = global::DrawControl.Properties.Resources.RES_DRAW_CROSS_LINE;
      }
      else
      {
        Title = global::DrawControl.Properties.Resources.MSG_TITLE;
      }          

      DetectDrawings = new DetectionDrawings(selectedSensor, IsPolygon); 

      // A sensor without a polygon starts with Clear disabled; the next grid click then begins a
      // new drawing.
      if (selectedSensor.Polygon == null)
      {        
        StartNewDraw_ = true;
        IsEnableClear = false;
      }

      // Initialize controls      
      DrawNewLine_ = false;
      IsMultipleLines = false;
      IsEnableMultipleLines = false;
      IsSelectStarted = false;

      // Sets the line condition radio button state                  
      if (VideoSensor_.LinesCrossingAny == true)
      {
        // Mirrors the sensor's any-line (OR) or all-lines (AND) crossing rule into the radio
        // buttons; SaveLineArea later reads rb_OR back.
        rb_OR.IsChecked = true;
      }
      else
      {
        rb_AND.IsChecked = true;
      }

      // DetectionAreas is still empty here, so this call only captures the sensor's incoming
      // polygon into TempPolygon_, which Cancel can restore.
      SaveCurrentArea();
      if (VideoSensor_.CrossLines != null || VideoSensor_.Polygon != null)
      {
        // Rebuilds the list from the saved cross lines or polygon, scaled to the displayed
        // SensorRefImage size.
        DetectionAreas = DataUtils.DrawSavedDetectionAreas(VideoSensor_, new System.Windows.Size(SensorRefImage.Width, SensorRefImage.Height));
        // More than one saved line switches on multiple-lines mode and the ordering buttons; for
        // example, two saved cross lines give IsMultipleLines = true and IsVisibleUpDown = true.
        if (VideoSensor_.CrossLines != null && VideoSensor_.CrossLines.Count() > 1)
        {
          IsMultipleLines = true;
          IsVisibleUpDown = true;
        }
        IsEnableMultipleLines = true;
        IsEnableClear = true;
        // Marks the area as saved, so mouse-enter shows the arrow cursor rather than the drawing
        // cross.
        IsSavedArea_ = true;
      }
    }

    public void SetButtonsVisibility(Visibility visibility)
    {
      // Shows or hides the accept and cancel buttons together.
      bt_Accept.Visibility = visibility;
      bt_Cancel.Visibility = visibility;
    }

    /// <summary>
    /// CLear area with current setting
    /// </summary>
    public void ClearArea()
    {
      // Removes the drawing from the canvas, then removes every entry from the list.
      DetectDrawings.ClearArea(); // clears on the canvas, visually
      DetectionAreas.Clear(); // clears the group of current detection areas

      // In single-area mode the next click starts afresh. In multiple-lines mode, StartNewLine
      // arms the flags so that the next clicks draw another cross line, and the ordering buttons
      // are hidden.
      if (IsMultipleLines == false)
      {
        StartNewDraw_ = true;
      }
      else
      {
        StartNewLine();
        IsVisibleUpDown = false;
      }
     
      // Only Polygon is cleared on the sensor; CrossLines stays as it is until SaveLineArea
      // overwrites it.
      VideoSensor_.Polygon = null;
      IsSavedArea_ = false;

      // Both the image and the grid switch to the cross cursor to show that drawing is possible
      // again.
      SensorRefImage.Cursor = Cursors.Cross;
      DrawGrid.Cursor = Cursors.Cross;
    }

    public void SaveArea()
    {
      // Takes the snapshot before converting, so the state just before saving can still be
      // restored.
      SaveCurrentArea();

      if (IsPolygon)
      {
        SavePolygonArea(SensorRefImage);
      }
      else
      {
        SaveLineArea(SensorRefImage);
      }
    }

    private void SaveCurrentArea()
    {
      // Save current detection areas
      if (DetectionAreas != null && DetectionAreas.Count > 0)
      {
        TempDetectionAreas_ = new DetectionArea[DetectionAreas.Count];
        DetectionAreas.CopyTo(TempDetectionAreas_, 0);
      }

      // Stores the reference only; the Polygon object itself is not copied.
      TempPolygon_ = VideoSensor_.Polygon;
    }

    /// <summary>
    /// IsRefresh variable is the indicator if initial detection should be updated
    /// </summary>
    /// <param name="IsRefresh"></param>
    public void LoadCurrentArea(bool IsRefresh)
    {
     // Save current detection areas
      if (DetectionAreas != null && DetectionAreas.Count > 0)
      {
        // Makes the same array copy as SaveCurrentArea; only the IsRefresh branch below restores
        // anything.
        TempDetectionAreas_ = new DetectionArea[DetectionAreas.Count];
        DetectionAreas.CopyTo(TempDetectionAreas_, 0);
      }

      if (IsRefresh)
      {
        // Puts back the snapshot polygon; cross lines are not restored.
        VideoSensor_.Polygon = TempPolygon_;
      }
    }

    #endregion

    #region | Private |

    private void ClearLine(int index)
    {
      // -1 is the ListBox value for no selection.
      if (index == -1)
        return;

      // Delete Detection Area with index of line from list
      DetectionArea da = DetectionAreas[index];
      // Clears both geometries so the line and its arrow disappear from the canvas before the
      // entry is removed. The remaining LineIds are not renumbered here.
      da.LineGeometry.Clear();
      da.ArrowGeometry.Clear();
      DetectionAreas.RemoveAt(index);
    }    

    public void SavePolygonArea(System.Windows.Controls.Image BaseImage)
    {
      // With nothing drawn, the sensor loses its polygon and any derived detection areas.
      if (DetectionAreas == null || DetectionAreas.Count == 0)
      {
        VideoSensor_.Polygon = null;
        if (VideoSensor_.DetectionAreas != null)
          VideoSensor_.DetectionAreas.Clear();
        return;
      }

      try
      {
        // Only the first figure of the first entry is converted, so a single polygon is saved.
        System.Windows.Media.PathFigure T = DetectionAreas[0].LineGeometry.Figures[0];

        // Add only first polygon
        VideoSensor_.Polygon = new WSManager.ViGateway.Polygon();
        VideoSensor_.Polygon.Closed = true;
        // One point for the figure's start plus one per segment end; for example, 4 segments give
        // 5 points.
        VideoSensor_.Polygon.Points = new WSManager.ViGateway.Point[T.Segments.Count + 1];
        VideoSensor_.Polygon.Points[0] = new WSManager.ViGateway.Point();
        // The raw screen coordinates are copied before the displayed figure is rescaled in place.
        VideoSensor_.Polygon.Points[0].X = (float)T.StartPoint.X;
        VideoSensor_.Polygon.Points[0].Y = (float)T.StartPoint.Y;

        // First recalculate this point
        T.StartPoint = DetectDrawings.NormalizePoint(T.StartPoint, 
          new System.Windows.Size(BaseImage.Width, BaseImage.Height), 
          new System.Windows.Size(VideoSensor_.RefImageSize.Width, VideoSensor_.RefImageSize.Height));
        for (int i = 0; i < T.Segments.Count; i++)
        {
          // The cast expects every segment to be a LineSegment; any other segment type throws and
          // lands in the catch below.
          LineSegment LS = (LineSegment)T.Segments[i];
          VideoSensor_.Polygon.Points[i + 1] = new WSManager.ViGateway.Point();
          VideoSensor_.Polygon.Points[i + 1].X = (float)LS.Point.X;
          VideoSensor_.Polygon.Points[i + 1].Y = (float)LS.Point.Y;

          // Recalculate this point
          LS.Point = DetectDrawings.NormalizePoint(LS.Point,
            new System.Windows.Size(BaseImage.Width, BaseImage.Height),
            new System.Windows.Size(VideoSensor_.RefImageSize.Width, VideoSensor_.RefImageSize.Height));
        }

        // Normalizes the copied screen points against the displayed image size, separately from
        // the in-place rescaling above.
        VideoSensor_.Polygon.Points = DetectDrawings.NormalizePoints(VideoSensor_.Polygon.Points, new System.Windows.Size(BaseImage.Width, BaseImage.Height));

        // Regenerates the sensor's detection areas at its reference image size, from the polygon
        // just stored.
        VideoSensor_.DetectionAreas = DataUtils.DrawSavedDetectionAreas(VideoSensor_, VideoSensor_.RefImageSize);
      }
      catch (Exception ex)
      {
        // Errors are logged and swallowed, which can leave the sensor with a partly filled
        // polygon.
        s_log.Error("SavePolygonArea error: ", ex);
      }
    }

    private void SaveLineArea(System.Windows.Controls.Image BaseImage)
    {
      // The OR/AND rule is stored first, so it is kept even when no lines exist.
      VideoSensor_.LinesCrossingAny = (bool)rb_OR.IsChecked;
     
      if (DetectionAreas == null || DetectionAreas.Count == 0)
      {
        VideoSensor_.CrossLines = null;
        if (VideoSensor_.DetectionAreas != null)
          VideoSensor_.DetectionAreas.Clear();
        return;
      }

      // The array is sized to the line count; a line whose conversion throws leaves a null slot.
      VideoSensor_.CrossLines = new QuerySensorLineCross[DetectionAreas.Count];

      for (int j = 0; j < DetectionAreas.Count; j++)
      {
        try
        {
          DetectionArea currDAr = DetectionAreas[j];
          System.Windows.Media.PathFigure T = DetectionAreas[j].LineGeometry.Figures[0];

          Polygon polygon = new Polygon();
          QuerySensorLineCross queryLineCross = new QuerySensorLineCross();
          polygon.Closed = false;
          // Cross lines are stored as open polylines: the start point plus every segment end.
          polygon.Points = new WSManager.ViGateway.Point[T.Segments.Count + 1];
          polygon.Points[0] = new WSManager.ViGateway.Point();
          polygon.Points[0].X = (float)T.StartPoint.X;
          polygon.Points[0].Y = (float)T.StartPoint.Y;

          // normalize points
          for (int i = 0; i < T.Segments.Count; i++)
          {
            // Here only the segment end points are rescaled in place; the figure's StartPoint
            // keeps its drawn position.
            LineSegment LS = (LineSegment)T.Segments[i];
            polygon.Points[i + 1] = new WSManager.ViGateway.Point();
            polygon.Points[i + 1].X = (float)LS.Point.X;
            polygon.Points[i + 1].Y = (float)LS.Point.Y;

            // Recalculate this point
            LS.Point = DetectDrawings.NormalizePoint(LS.Point,
              new System.Windows.Size(BaseImage.Width, BaseImage.Height),
              new System.Windows.Size(VideoSensor_.RefImageSize.Width, VideoSensor_.RefImageSize.Height));
          }

          polygon.Points = DetectDrawings.NormalizePoints(polygon.Points, new System.Windows.Size(BaseImage.Width, BaseImage.Height));

          queryLineCross.Line = polygon;
          // this property defines each line direction
          queryLineCross.LineCrossDir = currDAr.ArrowEnum;

          VideoSensor_.CrossLines[j] = queryLineCross;

          // Update video sensor 
          VideoSensor_.DetectionAreas = DataUtils.DrawSavedDetectionAreas(VideoSensor_, VideoSensor_.RefImageSize);
        }
        catch (Exception ex)
        {
          s_log.Error("SaveLineArea error: ", ex);
        }
      }
    }

    private void SwapCrossLines(int selItem, bool isUp)
    {     
      // There is nothing to swap when no line is selected or only one line exists.
      if (selItem == -1 || DetectionAreas.Count == 1)
        return;

      // Up pairs the selected line with the previous index and down with the next one; for
      // example, selItem 1 moving up swaps with index 0.
      int next = selItem - 1;
      if (isUp == false)
      {
        next = selItem + 1;
      }

      // The selected entry's geometries are cloned before being overwritten, while the neighbour's
      // geometries are moved by reference. LineIds stay in place, so numbering follows position.
      System.Windows.Media.PathGeometry lineTemp = DetectionAreas[selItem].LineGeometry.Clone();
      System.Windows.Media.PathGeometry arrowTemp = DetectionAreas[selItem].ArrowGeometry.Clone();
      QuerySensorLineCrossDir dirTemp = DetectionAreas[selItem].ArrowEnum;
      
      DetectionAreas[selItem].LineGeometry = DetectionAreas[next].LineGeometry;
      DetectionAreas[selItem].ArrowGeometry = DetectionAreas[next].ArrowGeometry;
      DetectionAreas[selItem].ArrowEnum = DetectionAreas[next].ArrowEnum;

      DetectionAreas[next].LineGeometry = lineTemp;
      DetectionAreas[next].ArrowGeometry = arrowTemp;
      DetectionAreas[next].ArrowEnum = dirTemp;
    }

    private void StartNewLine()
    {
      // Arms the next click to record a start point and the click after it to create a cross line
      // through DrawCrossLine.
      StartNewDraw_ = true;
      DrawNewLine_ = true;
      IsSelectStarted = false;
      IsStartedMultipleLine_ = true;
      IsSavedArea_ = false;
    }
    #endregion
    #region | Events |

    private void SensorRefImage_MouseUp(object sender, MouseButtonEventArgs e)
    {    
      // If it is neccessary to draw one cross line 
      // and user wants to draw another or select one of existing lines
      // Return without draw a new Cross Line!
      if (IsMultipleLines == true)
      {        
        if (IsSelectStarted || DrawNewLine_ == false)        
          return;
      }

      // Only a click that the grid reports starts a new drawing; any other click extends the
      // current one.
      if (StartNewDraw_ == true && sender is Grid)
      {
        // Binding is not initialized yet but the user clicked a new drawing area
        StartNewDraw_ = false;

        // creates the first point
        LineStartPoint_ = new System.Windows.Point(e.GetPosition(SensorRefImage).X, e.GetPosition(SensorRefImage).Y);
        // create a new ellips at start point
        DetectDrawings.AddStartEllipse(LineStartPoint_);

        // Add first line element to list => initialize it -> geometries, etc          
        DetectionAreas.Add(new DetectionArea(string.Empty, DetectDrawings.AreaGeometry, DetectDrawings.ArrowsGeometry, DetectDrawings.ArrowEnum));

        IsStartedPoint_ = true;

        // In single-area mode, the path is initialized at the start point. In the other modes,
        // LineStartPoint_ is kept for DrawCrossLine.
        if (IsMultipleLines == false && DrawNewLine_ == false)
        {
          DetectDrawings.InitNewDetectionDrawing(new System.Windows.Point(e.GetPosition(SensorRefImage).X, e.GetPosition(SensorRefImage).Y));
          return;
        }
      }
      else
      {
        // Any click after the first enables Clear and the multiple-lines option.
        IsEnableClear = true;
        IsEnableMultipleLines = true;
        // The fractional position is truncated to whole pixels.
        System.Drawing.Point Pt = new System.Drawing.Point((int)e.GetPosition(SensorRefImage).X, (int)e.GetPosition(SensorRefImage).Y);
        
        // creates a new point         
        if (IsStartedPoint_ == true)
        {
          IsStartedPoint_ = false;
          // removes the ellipse for the start point
          DetectDrawings.ClearStartEllipse();
          // Removes the last entry, which is the placeholder added by the first click.
          if (DetectionAreas.Count > 0)
          {
            DetectionAreas.RemoveAt(DetectionAreas.Count - 1);
          }
        }

        if (IsPolygon)
        {
          // Draw line but do not create a new DetectionArea element
          DetectDrawings.DrawLine(Pt);

          // Each click adds one polygon segment; the list receives its single entry "1" only once.
          if (DetectionAreas.Count == 0) // It is the fist detection area
              DetectionAreas.Add(new DetectionArea("1", DetectDrawings.AreaGeometry, DetectDrawings.ArrowsGeometry, DetectDrawings.ArrowEnum));
        }
        else // Line method
        {
          if(IsMultipleLines == false)
          {
            // Draw line but do not created a nwe DetectionArea element
            DetectDrawings.DrawLine(Pt);
            if (DetectionAreas.Count == 0)
            {
              DetectionAreas.Add(new DetectionArea("1", DetectDrawings.AreaGeometry, DetectDrawings.ArrowsGeometry, DetectDrawings.ArrowEnum));
            }
            return;
          }
          else
          {
            // The first click after a start point creates the cross line from LineStartPoint_ to
            // here and numbers it Count + 1, so two existing lines give "3". Later clicks extend
            // that line through DrawLine.
            if (IsStartedMultipleLine_ == true)
            {
              IsStartedMultipleLine_ = false;
              // DrawMultipleLines and create a nwe DetectionArea element
              DetectDrawings.DrawCrossLine(LineStartPoint_, new System.Windows.Point((int)e.GetPosition(SensorRefImage).X, (int)e.GetPosition(SensorRefImage).Y));
              // add current Detection Area to list
              DetectionAreas.Add(
                new DetectionArea((DetectionAreas.Count + 1).ToString(), DetectDrawings.AreaGeometry, DetectDrawings.ArrowsGeometry, DetectDrawings.ArrowEnum));
              // With two or more lines, the ordering buttons appear and their enabled state is
              // refreshed for the current selection.
              if (DetectionAreas.Count > 1)
              {
                IsVisibleUpDown = true;
                LineItemsControl_SelectionChanged(LineItemsControl, null);
              }
            }
            else
            {
              // Draw line but do not created a nwe DetectionArea element
              DetectDrawings.DrawLine(Pt);
            }
          }
        }
      }
    }

    private void bt_New_Click(object sender, RoutedEventArgs e)
    {
      // Snapshots the current state before clearing it, so Cancel can still bring the polygon
      // back.
      StartNewDraw_ = true;
      IsEnableClear = false;
      SaveCurrentArea();
      ClearArea();
      DrawGrid.Cursor = Cursors.Cross;
    }

    private void bt_save_Click(object sender, RoutedEventArgs e)
    {
      // Converts and stores the drawing before listeners are told that drawing has finished.
      SaveArea();
      IsCanceled = false;

      if (DrawFinished_ != null)
        DrawFinished_(this, new EventArgs());      
    }

    private void bt_Close_Click(object sender, RoutedEventArgs e)
    {      
      // Reload saved detection areas
      LoadCurrentArea(true);
      IsCanceled = true;

      if (DrawFinished_ != null)
        DrawFinished_(this, new EventArgs());      
    }

    /// <summary>
    /// This method is called when "Change Direction" button has pressed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void bt_ChangeDirection_Click(object sender, RoutedEventArgs e)
    {
      // Stops multiple-lines clicking until New Line is pressed again.
      DrawNewLine_ = false;
      if (DetectionAreas.Count == 0)
        return; // Return because list doesn't contain elements

      DetectionArea selItem = null;

      // We visualize a new line, no line is selected
      if (DetectionAreas.Count == 1)
      {
        // The target is the only line, else the last line when nothing is selected, else the
        // selected line.
        selItem = DetectionAreas[0];
      }
      else if (LineItemsControl.SelectedIndex == -1)
      {
        selItem = DetectionAreas[DetectionAreas.Count - 1];
      }
      else
      {
        selItem = (DetectionArea)LineItemsControl.SelectedItem;               
      }

      // Loads the target's geometries into DetectDrawings so ChangeLineDirection acts on them,
      // then copies the new direction back into the entry.
      DetectDrawings.ArrowEnum = selItem.ArrowEnum;
      DetectDrawings.AreaGeometry = selItem.LineGeometry;
      DetectDrawings.ArrowsGeometry = selItem.ArrowGeometry;

      // Change direction of cross lines process
      DetectDrawings.ChangeLineDirection();

      // Update the frame to show the new change
      selItem.ArrowEnum = DetectDrawings.ArrowEnum;
    }

    private void SensorRefImage_MouseEnter(object sender, MouseEventArgs e)
    {
      // A loaded area or an active selection shows the arrow cursor; otherwise the cross shows
      // that clicks will draw.
      if (IsSavedArea_ || IsSelectStarted)
      {
        DrawGrid.Cursor = Cursors.Arrow;
        return;
      }
      DrawGrid.Cursor = Cursors.Cross;
    }

    private void bt_NewLine_Click(object sender, RoutedEventArgs e)
    {          
      // Equality check against the limit; with 3 lines present, a message appears and no new line
      // is armed.
      if (DetectionAreas.Count == MAX_LINES)
      {
        UserMessage msg = new UserMessage(ImageType.Information, 
          global::DrawControl.Properties.Resources.RES_DRAW_CROSS_LINE, 
          global::DrawControl.Properties.Resources.MSG_MAX_LINES);
        msg.ShowDialog();

        return;
      }

      StartNewLine();
    }

    private void bt_SelectLine_Click(object sender, RoutedEventArgs e)
    {
      // Blocks drawing clicks until New Line, the multiple-lines checkbox or Clear rearms them.
      IsSelectStarted = true;
      DrawNewLine_ = false;
      StartNewDraw_ = false;
    }

    private void bt_DeleteLine_Click(object sender, RoutedEventArgs e)
    {        
      int selItem = LineItemsControl.SelectedIndex;

      // only one line available
      if (DetectionAreas.Count == 1)
      {
        // delete the only line by default
        ClearLine(0);
        return;
      }
      // More than 2 lines available, but no selection is done
      if (selItem == -1)
      {
        UserMessage msg = new UserMessage(ImageType.Information, 
          global::DrawControl.Properties.Resources.RES_DELETE_LINE, 
          global::DrawControl.Properties.Resources.RES_SEL_DEL_LINE);
        msg.ShowDialog();
        return;
      }

      // More than 2 lines, a line is selected 
      ClearLine(selItem);
      // Update all list items beginning from deleted one
      for (int i = selItem; i < DetectionAreas.Count; i++)
      {
        DetectionAreas[i].LineId = (i + 1).ToString();
      }
      
      // With one line left, ordering no longer applies, so the buttons are hidden.
      if (DetectionAreas.Count == 1)
      {
        IsVisibleUpDown = false;
      }
    }

    private void BtnUp_Click(object sender, RoutedEventArgs e)
    {            
      int Pos = LineItemsControl.SelectedIndex;
      if (Pos == -1) // No selection
      {
        UserMessage msg = new UserMessage(ImageType.Information, 
          global::DrawControl.Properties.Resources.RES_UP, 
          global::DrawControl.Properties.Resources.MSG_LINE_MOVE);
        msg.ShowDialog();
        return;
      }

      SwapCrossLines(Pos, true);
      // Resets the selection, so the next move needs a fresh selection and the ordering buttons
      // are refreshed.
      LineItemsControl.SelectedIndex = -1;
    }

    private void BtnDown_Click(object sender, RoutedEventArgs e)
    {
      int Pos = LineItemsControl.SelectedIndex;
      if (Pos == -1) // No selection
      {
        UserMessage msg = new UserMessage(ImageType.Information, 
          global::DrawControl.Properties.Resources.RES_DOWN, 
          global::DrawControl.Properties.Resources.MSG_LINE_MOVE);
        msg.ShowDialog();
        return;
      }

      SwapCrossLines(Pos, false);
      // Same reset as after moving up.
      LineItemsControl.SelectedIndex = -1;
    }

    private void LineItemsControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // With one line or none, the buttons keep their current state.
      if (DetectionAreas.Count <= 1)
        return;

      int Pos = LineItemsControl.SelectedIndex;

      if (Pos == -1) // No selection
      {             
        IsEnableDown = false;
        IsEnableUp = false;
        return;
      }

      // The last index is tested before index 0; with 3 lines, index 2 enables only Up, 0 only
      // Down, and 1 both.
      if (Pos == (DetectionAreas.Count - 1))
      {
        IsEnableDown = false;
        IsEnableUp = true;
        return;
      }

      if (Pos == 0)
      {
        IsEnableUp = false;
        IsEnableDown = true;
        return;
      }

      IsEnableUp = true;
      IsEnableDown = true;
    }

    private void rb_AND_Checked(object sender, RoutedEventArgs e)
    {
      // DetectionAreas stays null until InitControl creates it.
      if (DetectionAreas == null)
        return;

      // AND mode with a single line has nothing to order.
      if (DetectionAreas.Count <= 1)
      {
        IsEnableUp = false;
        IsEnableDown = false;
        return;
      }

      IsVisibleUpDown = true;
      LineItemsControl_SelectionChanged(LineItemsControl, null);
    }

    private void rb_AND_Unchecked(object sender, RoutedEventArgs e)
    {
      // OR mode turns off both ordering buttons.
      IsEnableUp = false;
      IsEnableDown = false;
    }

    private void cb_MultipleLines_Checked(object sender, RoutedEventArgs e)
    {
      // Checking multiple lines arms the next clicks to draw a new cross line.
      StartNewLine();
    }
    #endregion
  }
}
