/*
 * Turns one event of a query reply, or a saved snapshot of it, into a search result that the
 * result views bind to. Both constructors fill the same properties, and both compute the object
 * span: the first constructor from the reply objects, the second from the saved fields.
 * IsMDQueryNeeded and RemoveTrail work as a pair: callers test whether any trail is partial, clear
 * all trails, then load the whole ones. ToDateTime turns every wire time into a DateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using WSManager.ViGateway;

namespace RalleBex.Data
{
    /// <summary>
    /// One search result: an event of a sensor with the objects taking part in it, their trails
    /// and what the result views show of them (thumbnail, boxes, colours, playback state).
    /// </summary>
    public class ObjectMetaData
    {
        /// <summary>
        /// Resolution of the event image; a field, so its Width and Height can be set one by one.
        /// </summary>
        public Size ImageResolution;

        /// <summary>
        /// Builds a result from an event of a query reply; the first object is the event's main
        /// object.
        /// </summary>
        public ObjectMetaData(QueryResultEvent evt, VideoSensor sensor, ImageSource referenceImage)
        {
            Sensor = sensor;
            ReferenceImage = referenceImage;
            // Both times start equal, so DisplayEventTime can later change without losing the real
            // EventTime.
            EventTime = DisplayEventTime = ToDateTime(evt.EventTime);
            // ToList gives this result its own list, but the object instances in it stay shared
            // with the reply.
            QueryResultObjects = evt.Objects.ToList();
            MapQueryResultObjects = new List<QueryResultObject>();
            // Objects with no instance on the event add no box, so EventBoxes can be shorter than
            // QueryResultObjects.
            EventBoxes = QueryResultObjects.Where(o => o.ObjectInstanceOnEvent != null)
                .Select(o => o.ObjectInstanceOnEvent.BoundingBox).ToList();

            // First needs at least one object and throws on an empty event; the snapshot
            // constructor uses FirstOrDefault and covers the empty case.
            var main = QueryResultObjects.First();
            ObjectId = main.ObjectId;
            ObjectInstanceOnEvent = main.ObjectInstanceOnEvent;
            BirthTime = ToDateTime(main.ObjectBirthTime);
            // The span runs from the earliest birth to the latest death, and an object with no
            // death time counts as lasting until EventTime. Example: births at 10:00:01 and
            // 10:00:03, deaths at 10:00:09 and null, event at 10:00:05; the span is 10:00:01 to
            // 10:00:09.
            FirstObjectAppearance = QueryResultObjects.Min(o => ToDateTime(o.ObjectBirthTime));
            LastObjectAppearance = QueryResultObjects.Max(o => o.ObjectDeathTime == null ? EventTime : ToDateTime(o.ObjectDeathTime));

            ObjectCharacteristics = main.DebugObjectCharacteristics;
            ObjectColors = new List<WPFBrush>();
            if (ObjectCharacteristics != null)
            {
                // Width and RawPortraitWidth both come from PortraitSize; RawLandscapeWidth keeps
                // the landscape value.
                Height = ObjectCharacteristics.PortraitHeight;
                Width = ObjectCharacteristics.PortraitSize;
                RawLandscapeWidth = ObjectCharacteristics.LandscapeSize;
                RawPortraitWidth = ObjectCharacteristics.PortraitSize;
                Speed = ObjectCharacteristics.Speed;
                if (ObjectCharacteristics.Colors != null)
                {
                    foreach (var color in ObjectCharacteristics.Colors)
                    {
                        // Each colour becomes a brush with an empty name, its hex string and its
                        // area cover rounded to two places, so 0.4567 is stored as 0.46.
                        ObjectColors.Add(new WPFBrushPercent("", WPFBrush.RgbToHex(color.Color), (float)Math.Round(color.AreaCover, 2), color.Color));
                    }
                }
            }
            // Direction comes from the first debug instance only; with no instances it stays 0.
            if (main.DebugObjectInstances != null && main.DebugObjectInstances.Length > 0)
            {
                Direction = main.DebugObjectInstances[0].Direction;
            }
        }

        /// <summary>
        /// Rebuilds a result from its saved snapshot; the sensor is rebuilt from the saved sensor
        /// fields.
        /// </summary>
        public ObjectMetaData(ObjectMetaDataInfo info)
        {
            // The sensor is a new VideoSensor holding only the saved fields, not the instance used
            // when the result was first built.
            Sensor = new VideoSensor
            {
                Id = info.SensorId,
                Name = info.SensorName,
                AgentId = info.AgentId,
                AMPPort = info.AmpPort,
                AgentDevice = info.AgentDevice,
                SourceStreamInfo = info.SourceStreamInfo,
                VmsId = info.VmsId
            };
            ObjectId = info.ObjectId;
            EventTime = DisplayEventTime = info.EventTime;
            BirthTime = info.BirthTime;
            Height = info.Height;
            Width = info.Width;
            Speed = info.Speed;
            Direction = info.Direction;
            RawLandscapeWidth = info.RawLandscapeWidth;
            RawPortraitWidth = info.RawPortraitWidth;
            ObjectCharacteristics = info.ObjectCharacteristics;
            ZoomedThumb = info.ZoomedThumbs;
            ImageResolution = info.ImageResolution;
            if (info.ReferenceImage != null)
                ReferenceImage = DataUtils.ByteToBitmapFrame(info.ReferenceImage);
            if (info.EventRectangle != null)
                EventRectangle = Geometry.Parse(info.EventRectangle);
            ObjectColors = new List<WPFBrush>();
            // ObjectColors and ColorPercents are parallel arrays read at the same index, so
            // ColorPercents must be at least as long.
            for (int i = 0; i < info.ObjectColors.Length; i++)
            {
                ObjectColors.Add(new WPFBrushPercent("", info.ObjectColors[i], info.ColorPercents[i], WPFBrush.HexToRGB(info.ObjectColors[i])));
            }
            QueryResultObjects = info.QueryResultObjects.ToList();
            MapQueryResultObjects = new List<QueryResultObject>();
            // When no boxes were saved, the list is empty rather than null.
            EventBoxes = info.EventBoxes != null ? info.EventBoxes.ToList() : new List<Box>();
            // The trail saved with the snapshot goes back to the main object.
            foreach (var obj in QueryResultObjects.Where(o => o.ObjectId == ObjectId && o.ObjectInstances == null))
            {
                obj.ObjectInstances = info.ObjectTrail;
            }
            var main = QueryResultObjects.FirstOrDefault();
            ObjectInstanceOnEvent = main != null ? main.ObjectInstanceOnEvent : null;
            // With no objects, both ends of the span fall back to EventTime.
            FirstObjectAppearance = QueryResultObjects.Count > 0 ? QueryResultObjects.Min(o => ToDateTime(o.ObjectBirthTime)) : EventTime;
            LastObjectAppearance = QueryResultObjects.Count > 0 ? QueryResultObjects.Max(o => o.ObjectDeathTime == null ? EventTime : ToDateTime(o.ObjectDeathTime)) : EventTime;
        }

        public VideoSensor Sensor { get; set; }
        public ulong ObjectId { get; set; }
        /// <summary>
        /// Id is the same value as ObjectId.
        /// </summary>
        public ulong Id { get { return ObjectId; } }

        public DateTime EventTime { get; set; }
        public DateTime DisplayEventTime { get; set; }
        public DateTime BirthTime { get; set; }
        public DateTime FirstObjectAppearance { get; set; }
        public DateTime LastObjectAppearance { get; set; }
        public DateTime ExportStartTime { get; set; }
        public DateTime ExportEndTime { get; set; }

        public float Height { get; set; }
        public float Width { get; set; }
        public float Speed { get; set; }
        public float Direction { get; set; }
        public float RawLandscapeWidth { get; set; }
        public float RawPortraitWidth { get; set; }
        public MetadataObjectCharacteristics ObjectCharacteristics { get; set; }
        public List<WPFBrush> ObjectColors { get; set; }

        public ImageSource ReferenceImage { get; set; }
        public Geometry EventRectangle { get; set; }
        public bool ZoomedThumb { get; set; }
        public EventImageState ImageRetrievalState { get; set; }

        public List<QueryResultObject> QueryResultObjects { get; set; }
        public List<QueryResultObject> MapQueryResultObjects { get; set; }
        public List<Box> EventBoxes { get; set; }
        public QueryResultObject VirtualPTZBoxes { get; set; }
        public QueryResultObjectInstance ObjectInstanceOnEvent { get; set; }

        public uint FileEventOffsetMSec { get; set; }
        public string FileName { get; set; }
        public bool UseVideoSummaryPrePostTimes { get; set; }
        public bool PlaybackMode { get; set; }
        public bool ShowBoundingBox { get; set; }
        public bool? EnableVirtualPTZ { get; set; }

        public Visibility VisFullResolution { get; set; }
        public Visibility VisFullResolutionPanel { get; set; }
        public Visibility VisShowBoxes { get; set; }
        public Visibility ExpandShrinkVisibility { get; set; }

        /// <summary>
        /// True while an object's trail has not been loaded whole: the query reply carries only
        /// part of the instances (TotalObjectInstances counts them all).
        /// </summary>
        public bool IsMDQueryNeeded()
        {
            // Returns true when any object has no trail, or has fewer instances than
            // TotalObjectInstances. Example: 40 of 120 loaded gives true. An empty list gives
            // false.
            return QueryResultObjects.Any(o => o.ObjectInstances == null || o.ObjectInstances.Length < o.TotalObjectInstances);
        }

        /// <summary>
        /// Drops the partial trails before the whole trails are requested.
        /// </summary>
        public void RemoveTrail()
        {
            // Once this runs, every trail is null, so IsMDQueryNeeded returns true for any
            // non-empty list.
            foreach (var obj in QueryResultObjects)
            {
                obj.ObjectInstances = null;
            }
        }

        /// <summary>
        /// Adds the millisecond part to Value, so 12:00:00 with 250 gives 12:00:00.250. Callers
        /// check ObjectDeathTime for null before calling, but pass ObjectBirthTime and EventTime
        /// unchecked.
        /// </summary>
        private static DateTime ToDateTime(Time time)
        {
            return time.Value.AddMilliseconds(time.MilliSeconds);
        }
    }
}
