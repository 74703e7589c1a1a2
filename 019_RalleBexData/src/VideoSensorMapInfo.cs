/*
 * Holds a video sensor's place on a map: id, name, reference image, thumbnail size, mapped flag,
 * reference point pairs and the drawn thumbnail crosses. Both constructors start with empty
 * geometry and a 120 by 90 thumbnail box, which DrawSensorReferencePoints later refits to the
 * image's ratio. ThumbReferencePoints is a dependency property, which needs the DependencyObject
 * base.
 */
using System.Windows;
using System.Windows.Media;

namespace RalleBex.Data
{
    public class VideoSensorMapInfo : DependencyObject, IVideoSensor
    {
        public VideoSensorMapInfo()
        {
            this.Name = string.Empty;
            this.ThumbReferencePoints = new PathGeometry();
            this.RefImageSize = new Size(120, 90);
        }
 
        /// <summary>
        /// Copies only the id and name; the reference image, points and flags keep their defaults.
        /// </summary>
        public VideoSensorMapInfo(WSManager.ViGateway.VideoSensor sensor)
        {
            this.Id = sensor.Id;
            this.Name = sensor.Name;
            this.ThumbReferencePoints = new PathGeometry();
            this.RefImageSize = new Size(120, 90);
        }

        public uint Id { get; set; }

        public bool HasRefImage { get; set; }
        public string Name { get; set; }

        public byte[] ReferenceImage { get; set; }

        public Size RefImageSize { get; set; }

        public bool IsMapped { get; set; }

        public System.Collections.Generic.List<ReferencePointsPair> ReferencePoints { get; set; }

        public static readonly DependencyProperty ThumbReferencePointsProperty = DependencyProperty.Register(
    "ThumbReferencePoints", typeof(PathGeometry), typeof(VideoSensorMapInfo), new UIPropertyMetadata());

        public PathGeometry ThumbReferencePoints
        {
            get { return (PathGeometry)GetValue(ThumbReferencePointsProperty); }
            set { SetValue(ThumbReferencePointsProperty, value); }
        }
    }
}
