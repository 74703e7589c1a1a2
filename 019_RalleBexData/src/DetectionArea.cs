/*
 * Holds one detection line for WPF binding: its identifier, the line and arrow geometries, and the
 * crossing direction the arrow shows. Each is stored as a dependency property, so bound views see
 * changes. Clone builds new PathGeometry objects from the existing figures, so the copy's geometry
 * objects are separate from the original's.
 */
using System.Windows;
using System.Windows.Media;
using WSManager.ViGateway;

namespace RalleBex.Data
{
    public class DetectionArea : DependencyObject
    {
        /// <summary>
        /// Registered without a default value, so the geometries start as null and ArrowEnum starts
        /// at the enum's zero value until they are set.
        /// </summary>
        public static readonly DependencyProperty LineGeometryProperty = DependencyProperty.Register("LineGeometry",
                typeof(PathGeometry), typeof(DetectionArea), new UIPropertyMetadata());
        public static readonly DependencyProperty ArrowGeometryProperty = DependencyProperty.Register("ArrowGeometry",
                typeof(PathGeometry), typeof(DetectionArea), new UIPropertyMetadata());
        public static readonly DependencyProperty ArrowEnumProperty = DependencyProperty.Register("ArrowEnum",
                typeof(QuerySensorLineCrossDir), typeof(DetectionArea), new UIPropertyMetadata());
        public static readonly DependencyProperty LineIdProperty = DependencyProperty.Register("LineId",
                typeof(string), typeof(DetectionArea), new UIPropertyMetadata());

        /// <summary>
        /// Starts with empty geometries because Clone reads .Figures on both of them and would
        /// throw on null.
        /// </summary>
        public DetectionArea()
        {
            LineGeometry = new PathGeometry();
            ArrowGeometry = new PathGeometry();
        }

        /// <summary>
        /// Arguments are stored as given. Passing a null geometry here makes a later Clone call
        /// throw.
        /// </summary>
        public DetectionArea(string lineId, PathGeometry line, PathGeometry arrow, QuerySensorLineCrossDir arrowEnum)
        {
            LineId = lineId;
            LineGeometry = line;
            ArrowGeometry = arrow;
            ArrowEnum = arrowEnum;
        }

        public PathGeometry LineGeometry
        {
            get { return (PathGeometry) GetValue(LineGeometryProperty); }
            set { SetValue(LineGeometryProperty, value); }
        }

        public PathGeometry ArrowGeometry
        {
            get { return (PathGeometry) GetValue(ArrowGeometryProperty); }
            set { SetValue(ArrowGeometryProperty, value); }
        }

        public QuerySensorLineCrossDir ArrowEnum
        {
            get { return (QuerySensorLineCrossDir) GetValue(ArrowEnumProperty); }
            set { SetValue(ArrowEnumProperty, value); }
        }

        public string LineId
        {
            get { return (string) GetValue(LineIdProperty); }
            set { SetValue(LineIdProperty, value); }
        }

        /// <summary>
        /// Copies the identifier and direction as they are, and wraps the existing figures in fresh
        /// PathGeometry instances.
        /// </summary>
        public DetectionArea Clone()
        {
            return new DetectionArea
            {
                LineId = this.LineId,
                LineGeometry = new PathGeometry(this.LineGeometry.Figures),
                ArrowGeometry = new PathGeometry(this.ArrowGeometry.Figures),
                ArrowEnum = this.ArrowEnum
            };
        }
    }
}
