/*
 * Converts gateway map records into Map objects and back, and keeps each sensor's IsMapped flag
 * and reference points in step with the maps it sits on. It also draws reference-point crosses as
 * WPF geometry. LoadMaps and CreateMap put the matching instances from the shared sensor
 * collection onto each map, so flags and points written through a map also show in that
 * collection. GetGeoMap goes the other way and serialises points through XMLMapsManager. Reference
 * points are fractions of an image and are scaled by RefImageSize or MapImageSize before drawing,
 * while query results and the sensor polygon are projected onto the map with a ReferencePointsCalc
 * warp.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RalleBex.Data
{
    /// <summary>
    /// Holds no state; every method works only on the arguments it is given.
    /// </summary>
    public class MapUtils
    {
        /// <summary>
        /// Returns one Map per gateway record, in array order. An empty array gives an empty
        /// collection, and only a null array gives null; sensors may be null, and then every map
        /// gets an empty sensor list.
        /// </summary>
        public static ObservableCollection<Map> LoadMaps(WSManager.ViGateway.GeoMap[] geoMaps, ObservableCollection<IVideoSensor> sensors)
        {
            // if there are no maps for the site return null
            if (geoMaps == null)
                return null;

            ObservableCollection<Map> maps = new ObservableCollection<Map>();

            Map d;
            foreach (WSManager.ViGateway.GeoMap map in geoMaps)
            {
                d = CreateMap(map, sensors);
                maps.Add(d);
            }

            return maps;
        }

        /// <summary>
        /// Copies id, name and image, then attaches the sensors named by the record's reference
        /// points. The instance added to MapSensors is the one taken from sensors, not a copy, so
        /// setting IsMapped and ReferencePoints here changes the caller's collection as well.
        /// </summary>
        public static Map CreateMap(WSManager.ViGateway.GeoMap geoMap, ObservableCollection<IVideoSensor> sensors)
        {
            Map map = new Map();

            map.MapId = geoMap.Id;
            map.MapName = geoMap.Name;
            map.MapImage = geoMap.MapImage;
            map.MapSensors = new ObservableCollection<IVideoSensor>();

            // Without reference points or sensors, the map still gets a non-null, empty MapSensors
            // list.
            if (geoMap.ReferencePoints != null && sensors != null)
            {
                IEnumerable<IVideoSensor> refSensor;
                foreach (WSManager.ViGateway.GeoMapReferencePoint refPoint in geoMap.ReferencePoints)
                {
                    refSensor = sensors.Where(s => s.Id == refPoint.SensorId.Id);
                    // A record whose sensor id matches nothing in sensors is skipped without
                    // error.
                    if (refSensor != null && refSensor.Count() > 0)
                    {
                        // Only the first sensor with a matching Id receives the points. Empty XML
                        // gives null here, and the sensor is still marked mapped.
                        refSensor.First().ReferencePoints = XMLMapsManager.GetReferencePoints(refPoint.ReferencePoints);
                        refSensor.First().IsMapped = true;
                        map.MapSensors.Add(refSensor.First());
                    }
                }
            }

            return map;
        }

        /// <summary>
        /// For each map that has sensors, resets the map's own sensors whose Id also appears in
        /// sensors. The map's list is passed as the collection to change, and sensors as the ids to
        /// look for.
        /// </summary>
        public static void UnassignSensors(List<Map> maps, ObservableCollection<IVideoSensor> sensors)
        {
            if (maps == null || sensors == null)
                return;

            foreach (Map map in maps)
                if (map.MapSensors != null && map.MapSensors.Count > 0)
                    UnassignMapSensors(map.MapSensors,  sensors);
        }

        /// <summary>
        /// Marks every sensor on the map as mapped, and also the first sensor in sensors with the
        /// same Id, which matters when the map holds instances separate from that collection. Each
        /// map sensor must be a VideoSensorMapInfo because the foreach casts each element.
        /// </summary>
        public static void AssignMapSensors(Map map, ObservableCollection<IVideoSensor> sensors)
        {
            if (map == null || sensors == null || map.MapSensors == null || map.MapSensors.Count == 0)
                return;

            IEnumerable<IVideoSensor> allSensors;
            foreach (VideoSensorMapInfo sensor in map.MapSensors)
            {
                sensor.IsMapped = true;
                allSensors = sensors.Where(s => s.Id == sensor.Id);
                if (allSensors != null && allSensors.Count() > 0)
                    allSensors.First().IsMapped = true;
            }
        }

        /// <summary>
        /// Walks sensors, with each element cast to VideoSensorMapInfo, and resets the first entry
        /// in allSensors with the same Id. It clears IsMapped, the reference point list and the
        /// thumbnail geometry. The lists are cleared in place rather than replaced, so anything
        /// else holding them sees them empty.
        /// </summary>
        public static void UnassignMapSensors(ObservableCollection<IVideoSensor> allSensors, ObservableCollection<IVideoSensor> sensors)
        {
            IEnumerable<IVideoSensor> sns;
            foreach (VideoSensorMapInfo sensor in sensors)
            {
                sns = allSensors.Where(s => s.Id == sensor.Id);
                if (sns != null && sns.Count() > 0)
                {
                    sns.First().IsMapped = false;
                    if (sns.First().ReferencePoints != null)
                        sns.First().ReferencePoints.Clear();
                    if (((VideoSensorMapInfo)sns.First()).ThumbReferencePoints != null)
                        ((VideoSensorMapInfo)sns.First()).ThumbReferencePoints.Clear();
                }
            }
        }

        /// <summary>
        /// Returns the first map in list order whose sensors include sensorId, or null if none
        /// does. A sensor placed on several maps resolves to the earliest of them.
        /// </summary>
        public static Map GetMapBySensorId(List<Map> maps, uint sensorId)
        {
            if (maps == null)
                return null;

            IEnumerable<IVideoSensor> sensor;
            foreach (Map map in maps)
                if (map.MapSensors != null && map.MapSensors.Count > 0)
                {
                    sensor = map.MapSensors.Where(s => s.Id == sensorId);
                    if (sensor != null && sensor.Count() > 0)
                        return map;
                }

            return null;
        }

        /// <summary>
        /// Returns the first sensor on the map with this Id, or null when the map, its sensor list
        /// or a match is missing.
        /// </summary>
        public static IVideoSensor GetSensorFromMap(Map map, uint sensorId)
        {
            if (map == null || map.MapSensors == null || map.MapSensors.Count == 0)
                return null;

            IEnumerable<IVideoSensor> sensor = map.MapSensors.Where(s => s.Id == sensorId);
            if (sensor != null && sensor.Count() > 0)
                return sensor.First();
            return null;

        }

        /// <summary>
        /// Builds the gateway record that CreateMap reads, with one reference point entry per map
        /// sensor in MapSensors order. Each sensor type is written as the enum default value, and a
        /// map without sensors leaves ReferencePoints unset.
        /// </summary>
        public static WSManager.ViGateway.GeoMap GetGeoMap(Map map)
        {
            if (map == null)
                return null;

            WSManager.ViGateway.GeoMap geoMap = new WSManager.ViGateway.GeoMap();

            geoMap.Id = map.MapId;
            geoMap.Name = map.MapName;
            geoMap.MapImage = map.MapImage;


            if (map.MapSensors != null && map.MapSensors.Count > 0)
            {
                VideoSensorMapInfo mapInfo;

                geoMap.ReferencePoints = new WSManager.ViGateway.GeoMapReferencePoint[map.MapSensors.Count];

                for (int i = 0; i < map.MapSensors.Count; i++)
                {
                    mapInfo = (VideoSensorMapInfo)map.MapSensors[i];

                    WSManager.ViGateway.GeoMapReferencePoint refPoint = new WSManager.ViGateway.GeoMapReferencePoint();
                    refPoint.SensorId = new WSManager.ViGateway.SensorId();
                    refPoint.SensorId.Id = mapInfo.Id;
                    refPoint.SensorId.Type = default(WSManager.ViGateway.GATEWAYSENSORTYPES);
                    // The entry goes into the array before its XML is set; both refer to the same
                    // object, so the assignment below still reaches the array.
                    geoMap.ReferencePoints[i] = refPoint;

                    // A sensor whose ReferencePoints is null gets a null XML string.
                    refPoint.ReferencePoints = XMLMapsManager.CreateReferencePointsXML(mapInfo.ReferencePoints);
                }
            }

            return geoMap;
        }

        /// <summary>
        /// Fits a width by height image inside a baseWidth by baseHeight box while keeping its
        /// aspect ratio. For 800 by 600 into 120 by 90, scale is 1.333, giving 120 by 90; 1600 by
        /// 400 gives 120 by 30. A portrait image takes the full base height, so 600 by 800 gives
        /// 67.5 by 90. A square image takes the smaller base side.
        /// </summary>
        public static Size CalculateImageSize(double width, double height, double baseWidth, double baseHeight)
        {
            Size imageSize = new Size();

            double scale = width / height;

            if (width > height)
            {
                imageSize.Width = baseWidth;
                imageSize.Height = imageSize.Width / scale;
                // A landscape image can still be too tall for the box: 800 by 600 into 120 by 60
                // first gives height 90, which is capped to 60 with width 80.
                if (imageSize.Height > baseHeight)
                {
                    imageSize.Height = baseHeight;
                    imageSize.Width = imageSize.Height * scale;
                }
            }
            else if (width < height)
            {
                imageSize.Height = baseHeight;
                imageSize.Width = imageSize.Height * scale;
            }
            else
            {
                if (baseWidth <= baseHeight)
                    imageSize.Width = imageSize.Height = baseWidth;
                else imageSize.Width = imageSize.Height = baseHeight;
            }

            return imageSize;
        }

        /// <summary>
        /// Fills MapQueryResultObjects with a copy of each query result whose instance boxes are
        /// moved into map coordinates through calc. Ids, birth and death times, the best-view
        /// instance and timestamps are copied unchanged. With no query results it returns before
        /// replacing MapQueryResultObjects or computing the polygon. Each result needs non-null
        /// ObjectInstances, and each instance needs a bounding box.
        /// </summary>
        public static void CalculateMapQueryResult(MapSensorsView mapView, ObjectMetaData metaData, ReferencePointsCalc calc)
        {
            if (metaData.QueryResultObjects == null || metaData.QueryResultObjects.Count == 0)
                return;

            metaData.MapQueryResultObjects = new List<WSManager.ViGateway.QueryResultObject>();

            WSManager.ViGateway.QueryResultObject mapQueryresult;
            WSManager.ViGateway.QueryResultObjectInstance mapQueryObjInst, instanceAtMap;
            Point p;
            foreach (WSManager.ViGateway.QueryResultObject queryResult in metaData.QueryResultObjects)
            {
                mapQueryresult = new WSManager.ViGateway.QueryResultObject();

                mapQueryresult.ObjectId = queryResult.ObjectId;
                mapQueryresult.ObjectBirthTime = queryResult.ObjectBirthTime;
                mapQueryresult.ObjectDeathTime = queryResult.ObjectDeathTime;
                mapQueryresult.ObjectInstanceOnBestView = queryResult.ObjectInstanceOnBestView;

                mapQueryresult.ObjectInstances = new WSManager.ViGateway.QueryResultObjectInstance[queryResult.ObjectInstances.Count()];

                for (int i = 0; i < queryResult.ObjectInstances.Count(); i++)
                {
                    mapQueryObjInst = queryResult.ObjectInstances[i];
                    instanceAtMap = new WSManager.ViGateway.QueryResultObjectInstance();

                    instanceAtMap.Timestamp = mapQueryObjInst.Timestamp;
                    instanceAtMap.BoundingBox = new WSManager.ViGateway.Box();

                    // Only the top-left and bottom-right corners are warped, so the result stays
                    // an axis-aligned box whatever the warp does to the other corners. Coordinates
                    // are narrowed to float for the gateway Box.
                    p = calc.WarpPoint(new Point(mapQueryObjInst.BoundingBox.Left, mapQueryObjInst.BoundingBox.Top));
                    instanceAtMap.BoundingBox.Left = (float)p.X;
                    instanceAtMap.BoundingBox.Top = (float)p.Y;

                    p = calc.WarpPoint(new Point(mapQueryObjInst.BoundingBox.Right, mapQueryObjInst.BoundingBox.Bottom));
                    instanceAtMap.BoundingBox.Right = (float)p.X;
                    instanceAtMap.BoundingBox.Bottom = (float)p.Y;

                    mapQueryresult.ObjectInstances[i] = instanceAtMap;
                }
                metaData.MapQueryResultObjects.Add(mapQueryresult);
            }

            // The sensor polygon is warped with the same calc, right after the objects.
            CalculateMapPolygon(mapView, metaData, calc);
        }

        /// <summary>
        /// Warps each point of the sensor's Polygon into map coordinates and stores them in
        /// MapPolygon, index for index. Nothing is done in MapsView mode, or when the polygon is
        /// missing or empty, so any earlier MapPolygon stays in place.
        /// </summary>
        public static void CalculateMapPolygon(MapSensorsView mapsView, ObjectMetaData metaData, ReferencePointsCalc calc)
        {
            if (mapsView == MapSensorsView.MapsView || metaData.Sensor.Polygon == null || metaData.Sensor.Polygon.Points == null || !metaData.Sensor.Polygon.Points.Any())
                return;

            metaData.Sensor.MapPolygon = new System.Windows.Point[metaData.Sensor.Polygon.Points.Count()];
            for (int i = 0; i < metaData.Sensor.Polygon.Points.Count(); i++)
            {
                metaData.Sensor.MapPolygon[i] = calc.WarpPoint(new Point(metaData.Sensor.Polygon.Points[i].X, metaData.Sensor.Polygon.Points[i].Y));
            }
        }

        /// <summary>
        /// Draws a cross centred on point, with arms crossLength long. An arm is left out when the
        /// point lies within length of that edge of size. With size 120 by 90 and length 4, X 2
        /// gets no left arm, since 2 &gt; 4 fails, and X 117 gets no right arm, since 117 &lt; 116
        /// fails. The figure is unfilled, and the path returns to the centre before the vertical
        /// arms.
        /// </summary>
        public static void DrawReferencePoint(StreamGeometry streamGeometry, Point point, Size size, uint length, double crossLength)
        {
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                ctx.BeginFigure(new Point(point.X, point.Y), false, true);
                if (point.X < (int)size.Width - length)
                    ctx.LineTo(new Point(point.X + crossLength, point.Y), true /* is stroked */, false /* is smooth join */);
                if (point.X > length)
                    ctx.LineTo(new Point(point.X - crossLength, point.Y), true /* is stroked */, false /* is smooth join */);

                ctx.LineTo(new Point(point.X, point.Y), true /* is stroked */, false /* is smooth join */);
                if (point.Y < (int)size.Height - length)
                    ctx.LineTo(new Point(point.X, point.Y + crossLength), true /* is stroked */, false /* is smooth join */);
                if (point.Y > length)
                    ctx.LineTo(new Point(point.X, point.Y - crossLength), true /* is stroked */, false /* is smooth join */);

                ctx.Close();
            }
        }

        /// <summary>
        /// Wraps the cross in a new StreamGeometry and adds it to pathGeometry, so repeated calls
        /// build up one cross per point.
        /// </summary>
        public static void DrawReferencePoint(PathGeometry pathGeometry, Point point, Size size, uint length, double crossLength)
        {
            StreamGeometry stG = new StreamGeometry();

            DrawReferencePoint(stG, point, size, length, crossLength);

            pathGeometry.AddGeometry(stG);
        }

        /// <summary>
        /// Redraws thumbnail crosses for every sensor on every map. maps must not be null, and each
        /// map sensor must be a VideoSensorMapInfo.
        /// </summary>
        public static void DrawSensorsReferencePoints(ObservableCollection<Map> maps)
        {
            foreach (Map map in maps)
            {
                if (map.MapSensors != null && map.MapSensors.Count > 0)
                {
                    foreach (VideoSensorMapInfo sensor in map.MapSensors)
                        DrawSensorReferencePoints(sensor);
                }
            }
        }

        /// <summary>
        /// Empties the thumbnail geometry and then draws one cross per reference pair, so a sensor
        /// without points ends up with empty geometry. Sensor points are fractions of the image:
        /// with the default 120 by 90 size, 0.5, 0.5 lands at 60, 45.
        /// </summary>
        public static void DrawSensorReferencePoints(VideoSensorMapInfo sensor)
        {
            if (sensor.ThumbReferencePoints == null)
                sensor.ThumbReferencePoints = new PathGeometry();
            else sensor.ThumbReferencePoints.Clear();

            if (sensor.ReferencePoints == null)
                return;

            BitmapFrame ms;
            Point p;
            foreach (ReferencePointsPair rp in sensor.ReferencePoints)
            {
                ms = DataUtils.ByteToBitmapFrame(sensor.ReferenceImage);
                // RefImageSize is refit to the reference image's ratio, using its current value as
                // the box. Repeating this for later pairs gives the same size, because the box
                // already has that ratio; a 4:3 image stays 120 by 90.
                sensor.RefImageSize = CalculateImageSize(ms.Width, ms.Height, sensor.RefImageSize.Width, sensor.RefImageSize.Height);
                p = new Point(rp.SensorRefPoint.X * sensor.RefImageSize.Width, rp.SensorRefPoint.Y * sensor.RefImageSize.Height);
                DrawReferencePoint(sensor.ThumbReferencePoints, p, sensor.RefImageSize, 4, 0.5);
            }
        }

        /// <summary>
        /// Rebuilds map.MapReferencePoints with a cross of arm length 1.5 at each map point of the
        /// given sensor, scaled by MapImageSize. It returns before touching the geometry when the
        /// sensor is absent or has no points, and then the crosses of a sensor shown earlier stay
        /// visible.
        /// </summary>
        public static void DrawMapReferencePointsFoSensor(Map map, uint sensorId)
        {

            if (map == null || map.MapSensors == null || map.MapSensors.Count == 0)
                return;

            IEnumerable<IVideoSensor> refSensor = map.MapSensors.Where(s => s.Id == sensorId);
            if (refSensor == null || refSensor.Count() == 0)
                return;

            VideoSensorMapInfo sensor = (VideoSensorMapInfo)refSensor.First();

            if (sensor.ReferencePoints == null)
                return;

            if (map.MapReferencePoints == null)
                map.MapReferencePoints = new PathGeometry();
            else map.MapReferencePoints.Clear();

            Point p;
            foreach (ReferencePointsPair rp in sensor.ReferencePoints)
            {
                p = new Point(rp.MapRefPoint.X * map.MapImageSize.Width, rp.MapRefPoint.Y * map.MapImageSize.Height);
                DrawReferencePoint(map.MapReferencePoints, p, map.MapImageSize, 4, 1.5);
            }
        }

        /// <summary>
        /// Builds a warp from the pairs and maps one point; a new ReferencePointsCalc is made on
        /// every call, so nothing is kept between calls.
        /// </summary>
        public static Point CalculatePoint(Point point, List<ReferencePointsPair> list)
        {
            ReferencePointsCalc calc = new ReferencePointsCalc(list);
            return calc.WarpPoint(point);
        }
    }

    /// <summary>
    /// One match between a position in the sensor's reference image and the same place on the map;
    /// the drawing code scales both by their image sizes.
    /// </summary>
    public class ReferencePointsPair
    {
        public ReferencePointsPair() { }

        public ReferencePointsPair(Point sensorRefPoint, Point mapRefPoint)
        {
            this.SensorRefPoint = sensorRefPoint;
            this.MapRefPoint = mapRefPoint;
        }

        public Point SensorRefPoint { get; set; }

        public Point MapRefPoint { get; set; }
    }

    /// <summary>
    /// Event data that hands one Map to handlers through a public field.
    /// </summary>
    public class MapSettingsEventArgs : EventArgs
    {
        public Map Map_;

        public MapSettingsEventArgs(Map map)
        {
            this.Map_ = map;
        }
    }

    /// <summary>
    /// Event data carrying a sensor collection, stored by reference rather than copied.
    /// </summary>
    public class VideoSensorsEventArgs : EventArgs
    {
        public ObservableCollection<IVideoSensor> VideoSensors;

        public VideoSensorsEventArgs(ObservableCollection<IVideoSensor> videoSensors)
        {
            this.VideoSensors = videoSensors;
        }
    }

    public class MapsEventArgs : EventArgs
    {
        public List<Map> Maps;

        public MapsEventArgs(List<Map> maps)
        {
            this.Maps = maps;
        }
    }

    /// <summary>
    /// Event data naming a single sensor by its Id.
    /// </summary>
    public class MappedSensorEventArgs : EventArgs
    {
        public uint SensorID;

        public MappedSensorEventArgs(uint sensorID)
        {
            this.SensorID = sensorID;
        }
    }

}
