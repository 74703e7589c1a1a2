/*
 * Collects the data a heat map needs for one tracked object: its query results, its map-projected
 * results, its first appearance time, the sensor's identity, the sensor's polygon, its map polygon
 * and its reference point pairs. The first constructor copies these from an ObjectMetaData and
 * builds new point arrays and pair objects. The second constructor derives a copy from an existing
 * heat map entry and replaces its query results with a single result built from a given trail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using WSManager.ViGateway;
using Point = System.Windows.Point;

namespace RalleBex.Data
{
    public class ObjectMetaDataInfoHeatMap
    {
        public List<QueryResultObject> QueryResultObjects;
        public List<QueryResultObject> MapQueryResultObjects;
        public DateTime FirstObjectAppearance;
        public ulong ObjectId;
        public uint SensorId;
        public string SensorName;
        /// <summary>
        /// Uses the gateway Point type, while MapPolygon uses System.Windows.Point through the
        /// alias at the top.
        /// </summary>
        public Polygon Polygon;
        public Point[] MapPolygon;
        public List<ReferencePointsPair> ReferencePoints;

        /// <summary>
        /// objectMetaData, its Sensor, QueryResultObjects and MapQueryResultObjects must be
        /// non-null; ToList copies both result sequences into new lists.
        /// </summary>
        public ObjectMetaDataInfoHeatMap(ObjectMetaData objectMetaData)
        {
            QueryResultObjects = objectMetaData.QueryResultObjects.ToList();
            MapQueryResultObjects = objectMetaData.MapQueryResultObjects.ToList();
            FirstObjectAppearance = objectMetaData.FirstObjectAppearance;
            ObjectId = objectMetaData.ObjectId;
            SensorId = objectMetaData.Sensor.Id;
            SensorName = objectMetaData.Sensor.Name;
            // A sensor without a polygon leaves Polygon null. The same holds for MapPolygon and
            // ReferencePoints below.
            if (objectMetaData.Sensor.Polygon != null)
            {
                Polygon = new Polygon();
                Polygon.Closed = objectMetaData.Sensor.Polygon.Closed;
                // The array is sized to the sensor's point count, and each slot gets a new point
                // with X and Y copied from the sensor point at the same index.
                Polygon.Points = new WSManager.ViGateway.Point[objectMetaData.Sensor.Polygon.Points.Count()];
                for (int i = 0; i < objectMetaData.Sensor.Polygon.Points.Count(); i++)
                {
                    Polygon.Points[i] = new WSManager.ViGateway.Point();
                    Polygon.Points[i].X = objectMetaData.Sensor.Polygon.Points[i].X;
                    Polygon.Points[i].Y = objectMetaData.Sensor.Polygon.Points[i].Y;
                }
            }
            if (objectMetaData.Sensor.MapPolygon != null)
            {
                MapPolygon = new Point[objectMetaData.Sensor.MapPolygon.Count()];
                for (int i = 0; i < objectMetaData.Sensor.MapPolygon.Count(); i++)
                {
                    // System.Windows.Point is a struct, so setting X and Y on the array element
                    // writes straight into the array slot.
                    MapPolygon[i] = new Point();
                    MapPolygon[i].X = objectMetaData.Sensor.MapPolygon.ElementAt(i).X;
                    MapPolygon[i].Y = objectMetaData.Sensor.MapPolygon.ElementAt(i).Y;
                }
            }
            if (objectMetaData.Sensor.ReferencePoints != null)
            {
                // One ReferencePointsPair is built per sensor entry from its sensor point and map
                // point, in the same order.
                ReferencePoints = new List<ReferencePointsPair>();
                for (int i = 0; i < objectMetaData.Sensor.ReferencePoints.Count(); i++)
                {
                    ReferencePoints.Add(new ReferencePointsPair(objectMetaData.Sensor.ReferencePoints[i].SensorRefPoint, objectMetaData.Sensor.ReferencePoints[i].MapRefPoint));
                }
            }
        }

        /// <summary>
        /// Polygon, MapPolygon and ReferencePoints are never assigned here, so the derived entry
        /// leaves them null; trails must be non-null.
        /// </summary>
        public ObjectMetaDataInfoHeatMap(ObjectMetaDataInfoHeatMap objectMetaData, List<QueryResultObjectInstance> trails)
        {
            QueryResultObjects = new List<QueryResultObject>();

                // The whole trail goes into one result: for example, 5 trail instances give
                // QueryResultObjects one entry holding 5 instances.
                var Result = new QueryResultObject();
                Result.ObjectInstances = trails.ToArray();
                QueryResultObjects.Add(Result);

            // The list reference is shared, so adding to or removing from it changes both entries.
            MapQueryResultObjects = objectMetaData.MapQueryResultObjects;
            FirstObjectAppearance = objectMetaData.FirstObjectAppearance;
            ObjectId = objectMetaData.ObjectId;
            SensorId = objectMetaData.SensorId;
            SensorName = objectMetaData.SensorName;
        }
    }
}
