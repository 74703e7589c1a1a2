/*
 * Holds the WPF geometry for a detection area drawn over a video sensor image: AreaGeometry
 * carries the drawn line or polygon, and ArrowsGeometry carries the direction arrows derived from
 * it. A drawing starts with InitNewDetectionDrawing or DrawCrossLine, and DrawLine then appends
 * points to the shared PathFigure_. For open lines, AddArrows rebuilds the arrows from the first
 * figure of AreaGeometry, so the figure must be in AreaGeometry first. The Normalize and
 * Denormalize methods convert between pixel coordinates and the 0..1 coordinates used by ViGateway
 * points, and rescale geometry and arrow sizes when the view is resized.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using WSManager.ViGateway;
using DrawingPoint = System.Drawing.Point;
using WindowsPoint = System.Windows.Point;
using WindowsSize = System.Windows.Size;

namespace RalleBex.Data
{

	public class DetectionDrawings : DependencyObject
	{
		#region Properties

		/// <summary>
		/// Both geometries are dependency properties, so bound views see the new objects when
		/// DrawCrossLine or NormalizePathGeometry replaces them.
		/// </summary>
		public static readonly DependencyProperty AreaGeometryProperty = DependencyProperty.Register(
			"AreaGeometry", typeof(PathGeometry), typeof(DetectionDrawings), new UIPropertyMetadata());

		public static readonly DependencyProperty ArrowsGeometryProperty = DependencyProperty.Register(
			"ArrowsGeometry", typeof(PathGeometry), typeof(DetectionDrawings), new UIPropertyMetadata());

		/// <summary>
		/// Selects which arrows DrawArrow emits for each segment. The constructor sets it to
		/// qslcWestToEast.
		/// </summary>
		public QuerySensorLineCrossDir ArrowEnum { get; set; }

		public PathGeometry AreaGeometry
		{
			get { return (PathGeometry)GetValue(AreaGeometryProperty); }
			set { SetValue(AreaGeometryProperty, value); }
		}

		public PathGeometry ArrowsGeometry
		{
			get { return (PathGeometry)GetValue(ArrowsGeometryProperty); }
			set { SetValue(ArrowsGeometryProperty, value); }
		}


		#endregion Properties

		#region Member Variables

		/// <summary>
		/// Fixed at construction. When true, figures are closed and no arrows are drawn on DrawLine
		/// or DrawCrossLine.
		/// </summary>
		private bool IsPolygon_;
		private VideoSensor VideoSensor_;
		/// <summary>
		/// Figure currently being drawn. It is null after ClearArea, and DrawLine then does nothing
		/// until a new figure is started.
		/// </summary>
		private PathFigure PathFigure_;

		/// <summary>
		/// Arrow sizes in pixels. NormalizePoint rescales both with the view width and keeps them
		/// at or above 6 and 8.
		/// </summary>
		public double ArrowLength = 10;
		public double ArrowHeight = 15;
		EllipseGeometry StartEllipse_;
		LineGeometry StartLine1_;
		LineGeometry StartLine2_;
		[DllImport("user32.dll")]
		static extern bool MessageBeep(uint uType);
		#endregion Member Variables

		#region Constructors

		/// <summary>
		/// Creates empty geometries so the bound properties are never null before the first
		/// drawing.
		/// </summary>
		public DetectionDrawings(VideoSensor videoSensor, bool IsPolygon)
		{
			AreaGeometry = new PathGeometry();
			ArrowsGeometry = new PathGeometry();
			PathFigure_ = new PathFigure();
			ArrowEnum = QuerySensorLineCrossDir.qslcWestToEast;
			IsPolygon_ = IsPolygon;
			VideoSensor_ = videoSensor;

			if (IsPolygon_)
			{
				PathFigure_.IsClosed = true;
			}
			else
			{
				PathFigure_.IsClosed = false;
			}
		}

		#endregion Constructors

		#region Public Methods

		/// <summary>
		/// Places the arrow on the perpendicular through the segment midpoint, using integer
		/// division, so (0,0)-(5,5) gives a root of (2,2). The two end points come from
		/// GetPerpendicularPoint with opposite signs of ArrowHeight. The arrow is added to
		/// ArrowsGeometry, which is not cleared here.
		/// </summary>
		public void DrawArrow(DrawingPoint startPoint, DrawingPoint endPoint)
		{
			Arrow arrow;
			DrawingPoint rootPoint = new DrawingPoint();
			rootPoint.X = (startPoint.X + endPoint.X) / 2;
			rootPoint.Y = (startPoint.Y + endPoint.Y) / 2;


			PointF perpendicularPoint = LinearMathHelper.GetPerpendicularPoint(startPoint, endPoint, rootPoint, -ArrowHeight);
			PointF perpendicularPoint1 = LinearMathHelper.GetPerpendicularPoint(startPoint, endPoint, rootPoint, ArrowHeight);

			switch (ArrowEnum)
			{
				// The both-ways case draws two arrows over the same span, one pointing each way.
				case QuerySensorLineCrossDir.qslcNorthSouth:


					arrow = new Arrow(perpendicularPoint.X, perpendicularPoint.Y, perpendicularPoint1.X, perpendicularPoint1.Y, ArrowLength, false);
					ArrowsGeometry.AddGeometry(arrow.ArrowGeometry);

					arrow = new Arrow(perpendicularPoint1.X, perpendicularPoint1.Y, perpendicularPoint.X, perpendicularPoint.Y, ArrowLength, false);
					ArrowsGeometry.AddGeometry(arrow.ArrowGeometry);
					break;
				// The two single-direction cases differ only in which perpendicular point is the
				// arrow's tail.
				case QuerySensorLineCrossDir.qslcEastToWest:
					arrow = new Arrow(perpendicularPoint.X, perpendicularPoint.Y, perpendicularPoint1.X, perpendicularPoint1.Y, ArrowLength, false);
					ArrowsGeometry.AddGeometry(arrow.ArrowGeometry);
					break;
				case QuerySensorLineCrossDir.qslcWestToEast:
					arrow = new Arrow(perpendicularPoint1.X, perpendicularPoint1.Y, perpendicularPoint.X, perpendicularPoint.Y, ArrowLength, false);
					ArrowsGeometry.AddGeometry(arrow.ArrowGeometry);
					break;
			}
		}

		/// <summary>
		/// Appends a point to the current figure. With fewer than two segments, the point is added
		/// unchecked.
		/// </summary>
		public void DrawLine(DrawingPoint newPoint)
		{
			if (PathFigure_ == null)
			{
				return;
			}
			// Once there are at least two segments (three points), the existing points plus the
			// candidate are checked by LinearMathHelper.IsAreaValid. A rejected point only beeps
			// and is not added.
			if (PathFigure_.Segments.Count > 1)
			{
				DrawingPoint[] points = new DrawingPoint[PathFigure_.Segments.Count + 1];
				points[0].X = (int)PathFigure_.StartPoint.X;
				points[0].Y = (int)PathFigure_.StartPoint.Y;
				for (int i = 0; i < PathFigure_.Segments.Count; i++)
				{
					// Each segment is cast to LineSegment, so the figure must hold only line
					// segments. Coordinates are truncated to int.
					points[i + 1] = new DrawingPoint((int)((LineSegment)PathFigure_.Segments[i]).Point.X, (int)((LineSegment)PathFigure_.Segments[i]).Point.Y);
				}
				if (!LinearMathHelper.IsAreaValid(points, newPoint, IsPolygon_))
				{
					MessageBeep(~0U);
					return;
				}
			}

			LineSegment lineSegment = new LineSegment(new global::System.Windows.Point(newPoint.X, newPoint.Y), true);
			PathFigure_.Segments.Add(lineSegment);

			if (IsPolygon_ == false)
			{
				AddArrows();
			}
		}

		/// <summary>
		/// Starts a fresh figure but does not add it to AreaGeometry. It becomes visible once
		/// ClearStartEllipse adds it.
		/// </summary>
		public void InitNewDetectionDrawing(WindowsPoint startPoint)
		{
			PathFigure_ = new PathFigure();
			PathFigure_.StartPoint = startPoint;
			if (IsPolygon_)
			{
				PathFigure_.IsClosed = true;
			}
			else
			{
				PathFigure_.IsClosed = false;
			}
		}

		/// <summary>
		/// Replaces both geometries and the figure with a single two-point line. Earlier content is
		/// not merged.
		/// </summary>
		public void DrawCrossLine(WindowsPoint startPoint, WindowsPoint endPoint)
		{

			AreaGeometry = new PathGeometry();
			ArrowsGeometry = new PathGeometry();
			PathFigure_ = new PathFigure();

			PathFigure_.StartPoint = startPoint;
			PathFigure_.IsClosed = false;

			LineSegment lineSegment = new LineSegment(new global::System.Windows.Point(endPoint.X, endPoint.Y), true);
			PathFigure_.Segments.Add(lineSegment);

			AreaGeometry.Figures.Add(PathFigure_);

			if (IsPolygon_ == false)
			{
				AddArrows();
			}
		}

		/// <summary>
		/// Adds a start marker to AreaGeometry: a circle of diameter 8.2 centred on the point, and
		/// a cross whose arms each span 16 units.
		/// </summary>
		public void AddStartEllipse(WindowsPoint point)
		{
			StartEllipse_ = new EllipseGeometry(new Rect(point.X - 4.1, point.Y - 4.1, 8.2, 8.2));
			StartLine1_ = new LineGeometry(new WindowsPoint(point.X - 8, point.Y), new WindowsPoint(point.X + 8, point.Y));
			StartLine2_ = new LineGeometry(new WindowsPoint(point.X, point.Y - 8), new WindowsPoint(point.X, point.Y + 8));

			AreaGeometry.AddGeometry(StartEllipse_);
			AreaGeometry.AddGeometry(StartLine1_);
			AreaGeometry.AddGeometry(StartLine2_);
		}

		/// <summary>
		/// Drops every figure, including the start marker, and keeps only the current drawing
		/// figure.
		/// </summary>
		public void ClearStartEllipse()
		{
			AreaGeometry.Figures.Clear();
			if (PathFigure_ != null)
			{
				AreaGeometry.Figures.Add(PathFigure_);
			}

		}

		public void ClearArea()
		{
			AreaGeometry.Figures.Clear();

			ArrowsGeometry.Figures.Clear();

			PathFigure_ = null;

		}

		/// <summary>
		/// Cycles WestToEast, then NorthSouth, then EastToWest, then back to WestToEast, and
		/// redraws the arrows at once.
		/// </summary>
		public void ChangeLineDirection()
		{

			switch (ArrowEnum)
			{
				case QuerySensorLineCrossDir.qslcNorthSouth:
					ArrowEnum = QuerySensorLineCrossDir.qslcEastToWest;
					break;
				case QuerySensorLineCrossDir.qslcWestToEast:
					ArrowEnum = QuerySensorLineCrossDir.qslcNorthSouth;
					break;
				case QuerySensorLineCrossDir.qslcEastToWest:
					ArrowEnum = QuerySensorLineCrossDir.qslcWestToEast;
					break;
			}
			AddArrows();
		}

		private QuerySensorLineCrossDir ChangeArrowEnum(QuerySensorLineCrossDir oldEnum)
		{
			return oldEnum;
		}

		/// <summary>
		/// Clones the first figure of AreaGeometry and clears the old arrows. It then draws one
		/// arrow per segment, from the start point or the previous segment's end to the segment's
		/// end. Later figures, such as the start marker, are ignored.
		/// </summary>
		public void AddArrows()
		{
			DrawingPoint beginPoint;
			DrawingPoint endPoint;
			PathFigure curPathFigure;

			if (AreaGeometry != null)
			{
				if (AreaGeometry.Figures.Count > 0)
				{
					curPathFigure = AreaGeometry.Figures[0].Clone();
					ArrowsGeometry.Figures.Clear();

					if (curPathFigure.Segments.Count > 0)
					{
						for (int i = 0; i < curPathFigure.Segments.Count; i++)
						{
							if (i == 0)
							{
								var lineSegment = (LineSegment)curPathFigure.Segments[i];

								endPoint = new DrawingPoint((int)lineSegment.Point.X, (int)lineSegment.Point.Y);
								beginPoint = new DrawingPoint((int)curPathFigure.StartPoint.X, (int)curPathFigure.StartPoint.Y);
								DrawArrow(beginPoint, endPoint);
							}
							else
							{
								var lineSegment = (LineSegment)curPathFigure.Segments[i];
								endPoint = new DrawingPoint((int)lineSegment.Point.X, (int)lineSegment.Point.Y);
								var lineSegmentBegin = (LineSegment)curPathFigure.Segments[i - 1];
								beginPoint = new DrawingPoint((int)lineSegmentBegin.Point.X, (int)lineSegmentBegin.Point.Y);
								DrawArrow(beginPoint, endPoint);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Maps pixel coordinates to 0..1 by dividing by size minus one. With a width of 641, x =
		/// 320 becomes 0.5.
		/// </summary>
		public WSManager.ViGateway.Point[] NormalizePoints(WSManager.ViGateway.Point[] points, WindowsSize size)
		{
			WSManager.ViGateway.Point[] vigatePoints = new WSManager.ViGateway.Point[points.Length];

			for (int i = 0; i < points.Length; i++)
			{
				double normalizeX = points[i].X / (size.Width - 1);
				double normalizeY = points[i].Y / (size.Height - 1);

				WSManager.ViGateway.Point vp = new WSManager.ViGateway.Point();
				vp.X = (float)normalizeX;
				vp.Y = (float)normalizeY;
				vigatePoints[i] = vp;
			}
			return vigatePoints;
		}

		/// <summary>
		/// Inverse of NormalizePoints, rounding to the nearest pixel: 0.5 at a width of 641 gives
		/// 0.5*640+0.5 = 320.5, which truncates to 320.
		/// </summary>
		public WSManager.ViGateway.Point[] DenormalizePoints(WSManager.ViGateway.Point[] points, System.Windows.Size size)
		{
			WSManager.ViGateway.Point[] vigatePoints = new WSManager.ViGateway.Point[points.Length];

			for (int i = 0; i < points.Length; i++)
			{
				int x = (int)(points[i].X * (size.Width - 1) + 0.5);
				int y = (int)(points[i].Y * (size.Height - 1) + 0.5);

				WSManager.ViGateway.Point vp = new WSManager.ViGateway.Point();
				vp.X = x;
				vp.Y = y;
				vigatePoints[i] = vp;
			}
			return vigatePoints;
		}

		/// <summary>
		/// Besides scaling the point, this rescales ArrowHeight and ArrowLength by the width ratio
		/// on every call. Going from 400 to 200 wide turns 15 into 7.5, which is then raised to 8.
		/// </summary>
		public WindowsPoint NormalizePoint(WindowsPoint point, WindowsSize oldSize, WindowsSize newSize)
		{
			WindowsPoint newPoint = new WindowsPoint();

			newPoint.X = point.X * (newSize.Width / oldSize.Width);
			newPoint.Y = point.Y * (newSize.Height / oldSize.Height);

			ArrowHeight = ArrowHeight * (newSize.Width / oldSize.Width);
			if (ArrowHeight < 8)
			{
				ArrowHeight = 8;
			}

			ArrowLength = ArrowLength * (newSize.Width / oldSize.Width);
			if (ArrowLength < 6)
			{
				ArrowLength = 6;
			}

			return newPoint;
		}

		/// <summary>
		/// Builds AreaGeometry from a stored polygon in normalized coordinates, denormalized to
		/// newSize. Arrows are rebuilt only for open polygons. A null or empty polygon leaves the
		/// geometry unchanged.
		/// </summary>
		public void NormalizePathGeometry(WSManager.ViGateway.Polygon polygon, System.Windows.Size newSize)
		{
			if (polygon != null)
			{
				if (polygon.Points.Count() > 0)
				{
					PathGeometry newGeometry = new PathGeometry();

					WSManager.ViGateway.Point[] denormalized = new WSManager.ViGateway.Point[polygon.Points.Count()];
					denormalized = DenormalizePoints(polygon.Points, newSize);
					PathFigure newPathFigure = new PathFigure();
					newPathFigure.IsClosed = polygon.Closed;
					newPathFigure.StartPoint = new WindowsPoint(denormalized[0].X, denormalized[0].Y);


					for (int i = 1; i < polygon.Points.Count(); i++)
					{
						LineSegment newLineSegment = new LineSegment();
						newLineSegment.Point = new WindowsPoint(denormalized[i].X, denormalized[i].Y);
						newPathFigure.Segments.Add(newLineSegment);
					}
					newGeometry.Figures.Add(newPathFigure);
					AreaGeometry = newGeometry;

					if (!polygon.Closed)
					{
						AddArrows();
					}

				}		
			}						
			
		}


		public void NormalizeAll(WindowsSize oldSize, WindowsSize newSize)
		{
			double arrowHeight = ArrowHeight;
			double arrowLength = ArrowLength;
			// DataUtils rescales the area, while the arrows use NormalizeArrowFigure, which calls
			// NormalizePoint for every point and so also rescales the arrow sizes.
			AreaGeometry = DataUtils.NormalizePathGeometry(AreaGeometry, oldSize, newSize);
			ArrowsGeometry = NormalizeArrowGeometry(ArrowsGeometry, oldSize, newSize);
			// The arrow size is scaled once per resize, not once per arrow point.
			ArrowHeight = arrowHeight;
			ArrowLength = arrowLength;
			// A single call with a dummy point applies the width ratio to the restored sizes
			// exactly once.
			NormalizePoint(new WindowsPoint(), oldSize, newSize);
		}

		private PathGeometry NormalizeArrowGeometry(PathGeometry curGeometry, WindowsSize oldSize, WindowsSize newSize)
		{
			PathGeometry resultGeometry = new PathGeometry();
			for (int figureIndex = 0; figureIndex < curGeometry.Figures.Count; figureIndex++)
			{
				PathFigure figure = NormalizeArrowFigure(curGeometry.Figures[figureIndex], oldSize, newSize);
				resultGeometry.Figures.Add(figure);
			}
			return resultGeometry;
		}

		/// <summary>
		/// The segment points are overwritten in place, and the same segment objects move into the
		/// new figure. Each segment is cast to PolyLineSegment.
		/// </summary>
		private PathFigure NormalizeArrowFigure(PathFigure curFigure, WindowsSize oldSize, WindowsSize newSize)
		{
			PathFigure newFigure = new PathFigure();

			if (curFigure != null)
			{
				if (curFigure.Segments.Count > 0)
				{
					newFigure.IsClosed = curFigure.IsClosed;

					newFigure.StartPoint = this.NormalizePoint(curFigure.StartPoint, oldSize, newSize);

					for (int segmentIndex = 0; segmentIndex < curFigure.Segments.Count; segmentIndex++)
					{
						PolyLineSegment segment = (PolyLineSegment)curFigure.Segments[segmentIndex];

						for (int i = 0; i < segment.Points.Count; i++)
						{
							segment.Points[i] = this.NormalizePoint(segment.Points[i], oldSize, newSize);
						}

						newFigure.Segments.Add(segment);

					}
				}
			}

			return newFigure;
		}

		#endregion Public Methods
	}
}
