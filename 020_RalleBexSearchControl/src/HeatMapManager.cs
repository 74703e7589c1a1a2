/*
 * Builds a Rows×Columns heat map of where tracked objects went in a sensor image or on a map,
 * colours each cell, and collects the stretches of trail that fall inside each cell.
 * CalcCellOccupancy drives the work in order: it creates the cells, marks per sensor whether each
 * cell lies in that sensor's region (InitCountForRule), scores every object with one of three
 * occupancy passes, scales the scores onto a hue, and cuts each cell's trails through
 * GetInstancesForCell, AddNewTrail and the dwell-time filter. The passes share CellList and its
 * per-cell visit state, which PrepareCellList4Iteration resets after each trail. Rows, Columns,
 * Camera_Type and the trail pre/post times must be set before calculating, and the static
 * StopHeatMapCalculation flag, checked throughout, makes the calculation stop and return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WSManager;
using WSManager.ViGateway;
using log4net;
using RalleBex.Data;
using System.Windows;
using System.Windows.Media;
using Point = System.Windows.Point;

namespace RalleBex.SearchControl
{
    /// <summary>
    /// Holds one calculation's cells in CellList. Call ClearCells before calculating again, because
    /// CalcCellOccupancy appends a fresh set of cells without emptying the list, and the passes
    /// address cells by list position.
    /// </summary>
    public class HeatMapManager
    {
        private static ILog s_log = LogManager.GetLogger(typeof(HeatMapManager));
        /// <summary>
        /// Static, so one flag is shared by every HeatMapManager; once it is set, the loops below
        /// leave at their next check and CalcCellOccupancy returns null. Nothing in this class sets
        /// it back to false.
        /// </summary>
        public static bool StopHeatMapCalculation;

        private object lockHeatMapObject = new object();

        /// <summary>
        /// Cells in creation order. For a list that started empty, a cell's position equals the
        /// index handed to its constructor, which is what lets GetCellIndexesForInstance return
        /// positions that the passes use directly as CellList[index].
        /// </summary>
        List<HeatMapCellInfo> CellList;
        public HeatMapManager()
        {
            CellList = new List<HeatMapCellInfo>();
        }

        /// <summary>
        /// Grid size: Rows * Columns cells are created. If either is zero no cells exist, and
        /// CalcCellOccupancy returns null.
        /// </summary>
        public int Rows { get; set; }
        public int Columns { get; set; }
        public ObjectMetaData Metadata { get; set; }

        public TimeSpan CellOccupancyTime { get; set; }
        /// <summary>
        /// Chooses which part of an instance is tested against the cells: a fixed camera uses the
        /// lower third of the bounding box, a thermal camera the whole box, and any other type the
        /// single foot point.
        /// </summary>
        public CameraType Camera_Type { get; set; }
        public MapSensorsView MapSensorsView { get; set; }
        
        /// <summary>
        /// Both are milliseconds: AddNewTrail pads a cell trail with instances lying less than
        /// TrailPreTime before it or less than TrailPostTime after it.
        /// </summary>
        public uint TrailPostTime { get; set; }
        public uint TrailPreTime { get; set; }
        /// <summary>
        /// Set on each CalcCellOccupancy call. Besides picking the pass, it decides whether
        /// RemoveTrailsForDwellTime filters anything and which value the colours are scaled by.
        /// </summary>
        private HeatMapCalculationAlgorithm HeatMapCalculationAlgorithm { get; set; }
        /// <summary>
        /// In seconds
        /// </summary>
        private uint DwellTime { get; set; }

        /// <summary>
        /// Calculate for each cell the number of interest objects in a given time period
        /// </summary>
        public List<HeatMapCellInfo> CalcCellOccupancy(List<ObjectMetaDataInfoHeatMap> mdList, HeatMapCalculationAlgorithm alg, uint dwellTime, bool isDrawSurfacePlane, MapSensorsView mapsView)
        {
            try
            {
                // Both are kept in fields because the per-object passes and the trail dwell filter
                // read them instead of taking them as parameters.
                this.HeatMapCalculationAlgorithm = alg;
                DwellTime = dwellTime;

                #region Create Rows*Columns list of HeatMapCellInfo
                // Every cell gets its per-sensor region flags before any scoring.
                for (int i = 0; i < Rows * Columns; i++)
                {
                    if (StopHeatMapCalculation)
                        return null;

                    HeatMapCellInfo hmci = new HeatMapCellInfo(i, Rows, Columns);
                    // InitCountForRule returns false for a null or empty mdList or on a stop, so
                    // each of these yields null here as soon as the first cell is built.
                    if (!InitCountForRule(mdList, hmci, isDrawSurfacePlane, mapsView))
                        return null;

                    CellList.Add(hmci);
                }
                #endregion


                if (mdList == null)
                    return new List<HeatMapCellInfo>(CellList);


                bool flag = true;

                #region in loop for each metadata(person obj.), increment the rows*cols heat map cell, that the person has “gone through”

                // Each object adds to the cells its trails passed through. Because every pass
                // checks the cell's MetadataList first, one object raises a cell's ObjectCount at
                // most once per calculation.
                foreach (ObjectMetaDataInfoHeatMap md in mdList)
                {
                    if (StopHeatMapCalculation)
                        return null;

                    switch (this.HeatMapCalculationAlgorithm)
                    {
                        case HeatMapCalculationAlgorithm.ByDwellTime:
                            flag = CalcOccupancyForMetadataByDwellTime(md, mapsView);
                            break;
                        case HeatMapCalculationAlgorithm.ByNumOfPeople:
                            flag = CalcOccupancyForMetadataByNumOfPeople(md, mapsView);
                            break;
                        case HeatMapCalculationAlgorithm.ByTotalTime:
                            flag = CalcOccupancyForMetadataByTotalTime(md, mapsView);
                            break;
                    }
                    // One object that can't be scored, for example one with no query results for
                    // the chosen view, is skipped. A stopped calculation still returns null.
                    if (!flag)
                    {
                        if (StopHeatMapCalculation)
                            return null;
                        continue;
                    }
                }
                #endregion

                // No cells, for example with Rows or Columns at 0, gives null.
                if (!CellList.Any())
                    return null;

                #region parse the list of heat map cells to the interval 0-100 (for the color gradient)

                float value;
                float maxValue;

                // The scale reference is the highest score over all cells: accumulated seconds for
                // ByTotalTime, otherwise the object count. The Any check above keeps Max from
                // throwing on an empty list.
                if (this.HeatMapCalculationAlgorithm == HeatMapCalculationAlgorithm.ByTotalTime)
                    maxValue = (float)CellList.Max(c => c.AccumulatedTime.TotalSeconds);
                else
                    maxValue = CellList.Max(c => c.ObjectCount);
                foreach (HeatMapCellInfo cell in CellList)
                {
                    if (StopHeatMapCalculation)
                        return null;

                    // Uses the same measure as maxValue, so the hottest cell maps to hue 0.
                    if (this.HeatMapCalculationAlgorithm == HeatMapCalculationAlgorithm.ByTotalTime)
                        value = (float)cell.AccumulatedTime.TotalSeconds;
                    else
                        value = cell.ObjectCount;

                    #region interval 0-100 for linear HSV (Hue Saturation Value)
                    // Maps the cell's score onto a hue from 220 (blue) down to 0 (red), so the
                    // hottest cell is red. Example: with maxValue 10, a value of 0 gives hue 220,
                    // 5 gives 110 and 10 gives 0. If every cell scores 0, every cell gets hue 220.
                    float hue = maxValue > 0 ? (1 - (value / maxValue)) * 220 : 220;
                    float saturation = 1;
                    float brightness = 1;

                    Color rgbColor = DataUtils.HSVtoRGB(hue, saturation, brightness);
                    // Forces full opacity, whatever alpha HSVtoRGB returned.
                    Color color = Color.FromArgb(255, rgbColor.R, rgbColor.G, rgbColor.B);
                    cell.CellHeat = color;
                    #endregion


                    // Replaces the cell's whole-object entries with the pieces of trail inside
                    // this cell. A false result comes only from a stop request, and then the whole
                    // calculation returns null.
                    if (!InitCellTrails(cell, mapsView))
                    {
                        return null;
                    }
                    
                    //Order list for bundle
                    if (cell.MetadataList != null)
                        cell.MetadataList = new List<ObjectMetaDataInfoHeatMap>(cell.MetadataList.OrderBy(m => m.FirstObjectAppearance));
                }

                #endregion

                return CellList;
            }
            catch (Exception ex)
            {
                // Logs and rethrows, so exceptions still reach the caller; null is returned only
                // for a stop or for rejected input.
                s_log.Error("Calculate heat map error: " + ex);
                throw;
            }
        }

        /// <summary>
        /// Fills hmc.CountForRule with one flag per distinct sensor id in mdList, telling whether
        /// this cell overlaps that sensor's counting region. The region is a closed polygon
        /// (narrowed to the field of view when a surface plane is drawn and the polygon encloses
        /// it), or just the field of view when there is no closed polygon. With no closed polygon
        /// and no surface plane, the flag is true, so every cell counts. Returns false for null or
        /// empty input or on a stop.
        /// </summary>
        private bool InitCountForRule(List<ObjectMetaDataInfoHeatMap> mdList, HeatMapCellInfo hmc, bool isDrawSurfacePanel, MapSensorsView mapsView)
        {
            if (mdList == null)
                return false;

            // Distinct keeps each sensor id once, so the Add calls below never meet a duplicate
            // key.
            IEnumerable<uint> sensorIdList = mdList.Select(m => m.SensorId).Distinct();
            if (sensorIdList == null || sensorIdList.Count() == 0)
                    return false;

            hmc.CountForRule = new Dictionary<uint, bool>();

            foreach (uint sensorId in sensorIdList)
            {
                if (StopHeatMapCalculation)
                    return false;

                // Only the first metadata of each sensor supplies the polygon and the reference
                // points; the other entries of that sensor are not read here.
                IEnumerable<ObjectMetaDataInfoHeatMap> metadatas = mdList.Where(s => s.SensorId == sensorId);
                if (metadatas != null && metadatas.Count() != 0)
                {
                    // Sensor view compares sensor-image points with the cell polygon; map view
                    // uses the map polygon and the map-side reference points.
                    if (metadatas.First().Polygon != null && metadatas.First().Polygon.Closed)
                    {
                        //Check if polygons are intersect or not
                        if (mapsView == MapSensorsView.SensorView)
                        {
                            Point[] polygon = metadatas.First().Polygon.Points.Select(p => new Point((double)p.X, (double)p.Y)).ToArray();
                            if (isDrawSurfacePanel)
                            {
                                // When the drawn polygon encloses the whole field of view, the
                                // smaller field of view is tested instead of the polygon.
                                Point[] mapPolygon = CountForRuleByPolygon(metadatas.First().ReferencePoints, polygon);
                                if (!hmc.CountForRule.ContainsKey(sensorId))
                                    hmc.CountForRule.Add(sensorId, IsPolygonsIntersectOrFill(mapPolygon, hmc.CellPolygon));
                            }
                            else
                            {
                                
                                hmc.CountForRule.Add(sensorId, IsPolygonsIntersectOrFill(polygon, hmc.CellPolygon));
                            }
                        }
                        else
                        {
                            if (isDrawSurfacePanel)
                            {
                                // Needs at least four reference pairs; their map-side points form
                                // the field of view.
                                Point[] mapFieldOfView = new Point[4];
                                for (int i = 0; i < 4; i++)
                                    mapFieldOfView[i] = metadatas.First().ReferencePoints[i].MapRefPoint;
                                // Same rule as CountForRuleByPolygon, on the map side: if the map
                                // polygon encloses the field of view, the field of view is tested.
                                Point[] polygon = GetGeomteryFromPolygon(metadatas.First().MapPolygon).FillContains(GetGeomteryFromPolygon(mapFieldOfView)) ? mapFieldOfView : metadatas.First().MapPolygon;
                                if (!hmc.CountForRule.ContainsKey(sensorId))
                                    hmc.CountForRule.Add(sensorId, IsPolygonsIntersectOrFill(polygon, hmc.CellPolygon));
                            }
                            else
                            {
                                hmc.CountForRule.Add(sensorId, IsPolygonsIntersectOrFill(metadatas.First().MapPolygon, hmc.CellPolygon));
                            }
                        }
                    }
                    else
                    {
                        //Use only the field of view on sensor view and on map view
                        if (isDrawSurfacePanel)
                        {
                            if (mapsView == MapSensorsView.SensorView)
                            {
                                Point[] polygon = new Point[4];
                                for (int i = 0; i < 4; i++)
                                    polygon[i] = metadatas.First().ReferencePoints[i].SensorRefPoint;
                                if (!hmc.CountForRule.ContainsKey(sensorId))
                                    hmc.CountForRule.Add(sensorId, IsPolygonsIntersectOrFill(polygon, hmc.CellPolygon));
                            }
                            else
                            {
                                Point[] polygon = new Point[4];
                                for (int i = 0; i < 4; i++)
                                    polygon[i] = metadatas.First().ReferencePoints[i].MapRefPoint;
                                if (!hmc.CountForRule.ContainsKey(sensorId))
                                    hmc.CountForRule.Add(sensorId, IsPolygonsIntersectOrFill(polygon, hmc.CellPolygon));
                            }
                        }
                        else
                        {
                            // Without a closed polygon or a drawn surface there is no region to
                            // test, so this sensor's instances may count in every cell.
                            hmc.CountForRule.Add(sensorId, true);
                        }
                    }
                }
            }
            return true;
        }


        //Returns the field of view when the polygon contains it, otherwise the polygon
        private Point[] CountForRuleByPolygon(List<ReferencePointsPair> referencePoints, Point[] polygon)
        {
            // Holds at most four reference pairs, taking their sensor-side points; a slot without
            // a pair stays at the default point (0,0).
            Point[] fieldOfView = new Point[4];
            for (int i = 0; i < referencePoints.Count; i++)
            {
                fieldOfView[i] = referencePoints[i].SensorRefPoint;
            }

            StreamGeometry streamGeometryPolygon = GetGeomteryFromPolygon(polygon);
            StreamGeometry streamGeometryFOV = GetGeomteryFromPolygon(fieldOfView);

            // FillContains checks whether the polygon's filled area encloses the whole
            // field-of-view shape.
            if (streamGeometryPolygon.FillContains(streamGeometryFOV))
                return fieldOfView;
            return polygon;
        }

        /// <summary>
        /// Swaps each whole object in cell.MetadataList for the separate stretches of its trails
        /// that lie in this cell, each padded with pre and post instances and, in dwell-time mode,
        /// filtered by duration. Objects without query results for the view, or with no matching
        /// stretch, contribute nothing; if no stretch is found at all, the original list is kept.
        /// Returns false only when a stop was requested.
        /// </summary>
        private bool InitCellTrails(HeatMapCellInfo cell, MapSensorsView mapsView)
        {
            List<ObjectMetaDataInfoHeatMap> trailListToAdd = new List<ObjectMetaDataInfoHeatMap>();

            for (int i = 0; i < cell.MetadataList.Count; i++)
            {
                if (StopHeatMapCalculation)
                    return false;

                ObjectMetaDataInfoHeatMap metadata = cell.MetadataList[i];
                List<QueryResultObject> queryResultObjects;
                // Trails are read from the same view the cell was scored in.
                if (mapsView == MapSensorsView.MapView)
                    queryResultObjects = metadata.MapQueryResultObjects;
                else
                    queryResultObjects = metadata.QueryResultObjects;
                if (queryResultObjects != null)
                {
                    #region Create trails and remove them if less than dwell time
                    List<TrailResult> mdListToAdd = null;
                    QueryResultObjectInstance[] cameraTrailToCheck = null;
                    if (queryResultObjects.Count == 1) //Before hidden area
                    {
                        QueryResultObjectInstance[] camTrail1 = queryResultObjects.First().ObjectInstances;
                        if (camTrail1 == null)
                            continue;

                        // In map view queryResultObjects is MapQueryResultObjects itself, so
                        // copied instances keep the map trail's boxes; in sensor view this stays
                        // null and each instance keeps its own box.
                        if (mapsView == MapSensorsView.MapView)
                            cameraTrailToCheck = metadata.MapQueryResultObjects.First().ObjectInstances;

                        mdListToAdd = GetInstancesForCell(cell, camTrail1, cameraTrailToCheck, metadata.SensorId);
                        if (mdListToAdd == null)
                            return false;

                        // Each stretch inside the cell becomes its own entry, pairing the object's
                        // metadata with that stretch.
                        foreach (TrailResult trail in mdListToAdd)
                        {
                            if (StopHeatMapCalculation)
                                return false;

                            trailListToAdd.Add(new ObjectMetaDataInfoHeatMap
                                (
                                    metadata,
                                    trail.TrailResultObjectInstance
                                )
                            );
                        }
                    }
                    else//After hidden area
                    {
                        // Several trails for one object: the stretches from all of them are
                        // gathered first and turned into entries only after every trail was cut.
                        List<List<QueryResultObjectInstance>> trailListToAdd1 = new List<List<QueryResultObjectInstance>>();
                        foreach (QueryResultObject queryResultObj in queryResultObjects)
                        {
                            if (StopHeatMapCalculation)
                                return false;

                            if (queryResultObj.ObjectInstances != null)
                            {
                                if (mapsView == MapSensorsView.MapView)
                                    cameraTrailToCheck = metadata.MapQueryResultObjects[queryResultObjects.IndexOf(queryResultObj)].ObjectInstances;
                                mdListToAdd = GetInstancesForCell(cell, queryResultObj.ObjectInstances, cameraTrailToCheck, metadata.SensorId);
                                if (mdListToAdd == null)
                                    return false;

                                if (StopHeatMapCalculation)
                                    return false;

                                foreach (TrailResult trail in mdListToAdd)
                                {
                                    trailListToAdd1.Add(trail.TrailResultObjectInstance);
                                }

                            }
                        }
                        foreach (List<QueryResultObjectInstance> trail in trailListToAdd1)
                        {
                            trailListToAdd.Add(new ObjectMetaDataInfoHeatMap
                               (metadata, trail));
                        }
                    }
                    #endregion

                    if (StopHeatMapCalculation)
                        return false;
                }
            }

            //If at least one trail is in the cell, change the cell trail list to the trail list that calculate at InitCellTrails.
            if (trailListToAdd.Count != 0)
            {
                cell.MetadataList = trailListToAdd; 
            }
            return true;
        }

        /// <summary>
        /// Creates an arraylist of HeatViewLegend objects that hold information of what color and what range each
        /// legend cell represents - for populating the legend with colors/cells.
        /// </summary>
        public List<LegendCellInfo> CalcLegendInfo()
        {
            List<LegendCellInfo> legendCells = new List<LegendCellInfo>();
            // The divisor is 101 rather than 100, so the last entry stops just short of hue 0.
            float maxValue = 101;

            // Eleven entries for i = 1, 11, …, 101, each labelled with i. The hue is (1 - (i - 1)
            // / 101) * 220: i = 1 gives 220, the colour of a zero-score cell, i = 51 gives about
            // 111.1, and i = 101 gives about 2.2, near the red of the hottest cell.
            for (int i = 1; i <= maxValue; i += 10)
            {
                //index=  1   11  21   31   41  51   61   71   81   91   101
                //color=  red-----------------------blue
                float hue = (1 - ((float)(i - 1) / maxValue)) * 220;
                float saturation = 1;
                float brightness = 1;

                Color rgbColor = DataUtils.HSVtoRGB(hue, saturation, brightness);
                Color color = Color.FromArgb(255, rgbColor.R, rgbColor.G, rgbColor.B);
                var myBrush = new SolidColorBrush(color);
                var txt = i.ToString();

                legendCells.Add(new LegendCellInfo(txt, myBrush));
            }
            return legendCells;
        }



        #region Helpers
        //Count: Number of people per cell
        private static bool IsPolygonsIntersectOrFill(Point[] polygon1, Point[] polygon2)
        {
            // True when either polygon encloses the other or any pair of edges crosses. A null
            // polygon on either side counts as overlapping, so a missing shape never excludes a
            // cell.
            if (polygon1 != null && polygon2 != null)
            {
                var poly1Geometry = GetGeomteryFromPolygon(polygon1);
                var poly2Geometry = GetGeomteryFromPolygon(polygon2);

                // Containment is checked first because a polygon wholly inside the other has no
                // crossing edges.
                if (poly1Geometry.FillContains(poly2Geometry))
                    return true;

                if (poly2Geometry.FillContains(poly1Geometry))
                    return true;

                // The edges are taken between consecutive points, including the closing edge from
                // the last point back to the first.
                for (int i = 0; i < polygon1.Length; i++)
                {
                    for (int j = 0; j < polygon2.Length; j++)
                    {
                        if (IsLinesIntersect(polygon1[i], polygon1[(i + 1) % polygon1.Length],
                                             polygon2[j], polygon2[(j + 1) % polygon2.Length]))
                            return true;
                    }
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Segment test in parametric form: alpha and beta are the positions of the crossing along
        /// the two segments, and both must lie in 0..1. Example: (0,0)-(2,2) against (0,2)-(2,0)
        /// gives det -8, alpha 0.5 and beta 0.5, so they cross at (1,1). Touching at an endpoint
        /// gives 0 or 1 and still counts.
        /// </summary>
        public static bool IsLinesIntersect(Point start1, Point end1, Point start2, Point end2)
        {
            double det = (end1.X - start1.X) * (end2.Y - start2.Y) - (end1.Y - start1.Y) * (end2.X - start2.X);

            // A zero determinant means the directions are parallel; this includes collinear
            // overlapping segments, which this test reports as not crossing.
            if (det == 0)
            {
                //Colinear
                return false;
            }

            double alpha = ((start1.Y - start2.Y) * (end2.X - start2.X) - (start1.X - start2.X) * (end2.Y - start2.Y)) / det;
            double beta = ((start1.Y - start2.Y) * (end1.X - start1.X) - (start1.X - start2.X) * (end1.Y - start1.Y)) / det;

            if (alpha < 0 || alpha > 1 || beta < 0 || beta > 1)
                return false;
            return true;
        }
        #endregion

        /// <summary>
        /// Builds one filled, closed figure through the points in order, as FillContains needs for
        /// area tests. At least one point is required, because polygon[0] is read unconditionally.
        /// </summary>
        private static StreamGeometry GetGeomteryFromPolygon(Point[] polygon)
        {
            StreamGeometry streamGeometry = new StreamGeometry();
            using (StreamGeometryContext ctx = streamGeometry.Open())
            {
                PathFigure pathFig = new PathFigure();
                ctx.BeginFigure(polygon[0], true, true); // first_point
                for (int i = 1; i < polygon.Length; i++)
                {
                    // Each edge is stroked and not smooth-joined; closing the figure supplies the
                    // edge from the last point back to the first.
                    ctx.LineTo(polygon[i], true, false);
                }
            }
            return streamGeometry;
        }

        //Count: Number of people per cell
        private bool CalcOccupancyForMetadataByNumOfPeople(ObjectMetaDataInfoHeatMap metadata, MapSensorsView mapsView)
        {
            // Counts the object once in every cell any of its trails touched, following entries
            // and exits through the per-cell Visited flag. Example: instances covering cells {3},
            // then {3,4}, then {4} mark 3 visited, then 4, then count cell 3 when it is left; cell
            // 4, still visited when the trail ends, is counted after the loop.
            List<QueryResultObject> queryResultObjects;
            if (mapsView == MapSensorsView.MapView)
                queryResultObjects = metadata.MapQueryResultObjects;
            else
                queryResultObjects = metadata.QueryResultObjects;

            // A false result makes CalcCellOccupancy skip this object.
            if (metadata == null || queryResultObjects == null || queryResultObjects.Count == 0)
                return false;

            foreach (QueryResultObject queryResultObj in queryResultObjects)
            {
                if (StopHeatMapCalculation)
                    return false;

                if (queryResultObj.ObjectInstances != null)
                {
                    List<int> currentIndexes = new List<int>();     //List of all cell indexes occupied by the object in the current instance
                    List<int> previousIndexes = new List<int>();    //List of all cell indexes occupied by the object in the previous instance

                    foreach (QueryResultObjectInstance instance in queryResultObj.ObjectInstances)
                    {
                        if (StopHeatMapCalculation)
                            return false;

                        // GetCellIndexesForInstance returns null when an instance has no bounding
                        // box, and that instance is skipped.
                        currentIndexes = GetCellIndexesForInstance(instance, metadata.SensorId);
                        if (currentIndexes == null)
                            continue;

                        //Visit new indexes
                        IEnumerable<int> indexesDifference = currentIndexes.Except(previousIndexes);
                        // Cells entered in this instance become Visited and join previousIndexes.
                        foreach (int curr in indexesDifference)
                        {
                            CellList[curr].Visited = true;
                            previousIndexes.Add(curr);
                        }

                        //Visited - stopped visiting cells
                        IEnumerable<int> notInCurrent = previousIndexes.Except(currentIndexes);
                        // Cells held before but not now were just left; the object is counted
                        // there on leaving, unless that cell already lists it.
                        foreach (int curr in notInCurrent)
                        {
                            if (StopHeatMapCalculation)
                                return false;

                            CellList[curr].Visited = false;
                            if (!CellList[curr].MetadataList.Contains(metadata))
                            {
                                CellList[curr].ObjectCount += 1;
                                CellList[curr].MetadataList.Add(metadata);
                            }
                        }
                        // Drops the cells just left, so previousIndexes again equals the cells the
                        // object covers now.
                        previousIndexes.RemoveAll(e => notInCurrent.Contains(e));
                    }
                    //calculate heat map
                    IEnumerable<HeatMapCellInfo> cells = CellList.Where(c => c.Visited);

                    // Cells still visited when the trail ends were never left, so they are counted
                    // here.
                    foreach (HeatMapCellInfo cell in cells)
                    {
                        if (StopHeatMapCalculation)
                            return false;

                        if (!cell.MetadataList.Contains(metadata))
                        {
                            cell.ObjectCount += 1;
                            cell.MetadataList.Add(metadata);
                        }
                    }
                    // Resets Visited, FirstObjectStartTime and LastInstance on every cell, so the
                    // next trail or object starts from a blank state.
                    if (!PrepareCellList4Iteration())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clamps each edge into 0..1 in place, changing the instance's own box. Example: Left
        /// -0.05 and Right 1.2 become 0 and 1.
        /// </summary>
        private void FixBoxBorder(Box box)
        {
            if (box.Left < 0)
                box.Left = 0;

            if (box.Left > 1)
                box.Left = 1;


            if (box.Right < 0)
                box.Right = 0;

            if (box.Right > 1)
                box.Right = 1;


            if (box.Bottom < 0)
                box.Bottom = 0;

            if (box.Bottom > 1)
                box.Bottom = 1;


            if (box.Top < 0)
                box.Top = 0;

            if (box.Top > 1)
                box.Top = 1;
        }

        /// <summary>
        /// Like the count pass, but a cell counts the object only if one uninterrupted visit lasted
        /// at least DwellTime seconds. A visit runs from the instance that entered the cell to the
        /// last instance that still covered it. Example: entered at 10:00:00.000, last covered at
        /// 10:00:04.500, DwellTime 4: 4.5 s ≥ 4, so the cell counts the object. Separate short
        /// visits are not added together.
        /// </summary>
        private bool CalcOccupancyForMetadataByDwellTime(ObjectMetaDataInfoHeatMap metadata, MapSensorsView mapsView)
        {
            List<QueryResultObject> queryResultObjects;
            if (mapsView == MapSensorsView.MapView)
                queryResultObjects = metadata.MapQueryResultObjects;
            else
                queryResultObjects = metadata.QueryResultObjects;
            if (metadata == null || queryResultObjects == null || queryResultObjects.Count == 0)
                return false;

            List<int> currentIndexes;

            List<int> previousIndexes;

            foreach (QueryResultObject qro in queryResultObjects)
            {
                if (StopHeatMapCalculation)
                    return false;
                if (qro.ObjectInstances != null)
                {
                    currentIndexes = new List<int>();   //List of all cell indexes occupied by the object in the current instance
                    previousIndexes = new List<int>();  //List of all cell indexes occupied by the object in the previous instance
                    foreach (QueryResultObjectInstance qroi in qro.ObjectInstances)
                    {
                        if (StopHeatMapCalculation)
                            return false;
                        currentIndexes = GetCellIndexesForInstance(qroi, metadata.SensorId);
                        if (currentIndexes == null)
                            continue;
                        //Update cell visitation states
                        foreach (int index in currentIndexes)
                        {
                            // Tracks the latest instance covering each cell, so a visit ends at
                            // that instance rather than at the one that left the cell.
                            CellList[index].LastInstance = qroi;
                        }

                        IEnumerable<int> controllerDifference = currentIndexes.Except(previousIndexes);

                        foreach (int i in controllerDifference)
                        {
                            if (StopHeatMapCalculation)
                                return false;
                            CellList[i].Visited = true;
                            // A timestamp is its Value plus its MilliSeconds part. Resetting the
                            // start on each entry means re-entering a cell starts a new visit.
                            CellList[i].FirstObjectStartTime = qroi.Timestamp.Value.AddMilliseconds(qroi.Timestamp.MilliSeconds);
                            previousIndexes.Add(i);
                        }

                        IEnumerable<int> notInCurrent = previousIndexes.Except(currentIndexes);
                        foreach (int i in notInCurrent)
                        {
                            if (StopHeatMapCalculation)
                                return false;
                            CellList[i].Visited = false; //Mark the cell as unvisited here, because we might have out cell object
                            // Visit length is the last covering instance's time minus the entry
                            // time.
                            TimeSpan localSpan = CellList[i].LastInstance.Timestamp.Value.AddMilliseconds(CellList[i].LastInstance.Timestamp.MilliSeconds) - CellList[i].FirstObjectStartTime.Value;
                            if (localSpan.TotalSeconds >= this.DwellTime)
                            {
                                if (!CellList[i].MetadataList.Contains(metadata))
                                {
                                    CellList[i].ObjectCount += 1;
                                    CellList[i].MetadataList.Add(metadata);
                                }
                            }
                        }
                        previousIndexes.RemoveAll(e => notInCurrent.Contains(e));
                    }
                    //calculate heat map
                    IEnumerable<HeatMapCellInfo> cells = CellList.Where(c => c.Visited);

                    foreach (HeatMapCellInfo cell in cells)
                    {
                        if (StopHeatMapCalculation)
                            return false;
                        // Visits still open when the trail ends are judged up to the cell's last
                        // covering instance.
                        TimeSpan localSpan = cell.LastInstance.Timestamp.Value.AddMilliseconds(cell.LastInstance.Timestamp.MilliSeconds) - cell.FirstObjectStartTime.Value;
                        if (localSpan.TotalSeconds >= this.DwellTime)
                        {
                            if (!cell.MetadataList.Contains(metadata))
                            {
                                cell.ObjectCount += 1;
                                cell.MetadataList.Add(metadata);
                            }
                        }
                    }
                    if (!PrepareCellList4Iteration())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds each visit's length to the cell's AccumulatedTime and records the object in
        /// MetadataList, but leaves ObjectCount alone; in this mode the colours follow
        /// AccumulatedTime. Every visit is added, so an object that leaves and comes back adds both
        /// stays. Example: visits of 2 s and 3 s add 5 s.
        /// </summary>
        private bool CalcOccupancyForMetadataByTotalTime(ObjectMetaDataInfoHeatMap metadata, MapSensorsView mapsView)
        {
            List<QueryResultObject> qroList;
            if (mapsView == MapSensorsView.MapView)
                qroList = metadata.MapQueryResultObjects;
            else
                qroList = metadata.QueryResultObjects;

            if (metadata == null || qroList == null || qroList.Count == 0)
                return false;

            List<int> currIndexes;
            List<int> prevIndexes;

            foreach (QueryResultObject qro in qroList)
            {
                if (StopHeatMapCalculation)
                    return false;
                if (qro.ObjectInstances != null)
                {
                    currIndexes = new List<int>();
                    prevIndexes = new List<int>();
                    foreach (QueryResultObjectInstance qroi in qro.ObjectInstances)
                    {
                        if (StopHeatMapCalculation)
                            return false;
                        currIndexes = GetCellIndexesForInstance(qroi, metadata.SensorId);
                        if (currIndexes == null)
                            continue;

                        //Update cell visitation states
                        foreach (int index in currIndexes)
                        {
                            CellList[index].LastInstance = qroi;
                        }

                        IEnumerable<int> differenceCntrl = currIndexes.Except(prevIndexes);

                        foreach (int cindex in differenceCntrl)
                        {
                            if (StopHeatMapCalculation)
                                return false;
                            CellList[cindex].Visited = true;
                            CellList[cindex].FirstObjectStartTime = qroi.Timestamp.Value.AddMilliseconds(qroi.Timestamp.MilliSeconds);
                            prevIndexes.Add(cindex);
                        }

                        IEnumerable<int> notInCurrent = prevIndexes.Except(currIndexes);
                        foreach (int cindex in notInCurrent)
                        {
                            if (StopHeatMapCalculation)
                                return false;
                            CellList[cindex].Visited = false; //Mark the cell as unvisited here, because we might have out cell object
                            // A visit lacking an entry time, last instance or timestamp is skipped
                            // instead of added.
                            if (CellList[cindex].LastInstance != null && CellList[cindex].FirstObjectStartTime != null && CellList[cindex].LastInstance.Timestamp != null)
                            {

                                CellList[cindex].AccumulatedTime += CellList[cindex].LastInstance.Timestamp.Value.AddMilliseconds(CellList[cindex].LastInstance.Timestamp.MilliSeconds) - CellList[cindex].FirstObjectStartTime.Value;
                                if (!CellList[cindex].MetadataList.Contains(metadata))
                                {
                                    CellList[cindex].MetadataList.Add(metadata);
                                }
                            }
                        }
                        prevIndexes.RemoveAll(e => notInCurrent.Contains(e));


                    }

                    //calculate heat map
                    IEnumerable<HeatMapCellInfo> cells = CellList.Where(c => c.Visited);

                    foreach (HeatMapCellInfo cell in cells)
                    {
                        if (StopHeatMapCalculation)
                            return false;
                        // Visits open at the end of the trail are closed here and added the same
                        // way.
                        cell.AccumulatedTime += cell.LastInstance.Timestamp.Value.AddMilliseconds(cell.LastInstance.Timestamp.MilliSeconds) - cell.FirstObjectStartTime.Value;
                        if (!cell.MetadataList.Contains(metadata))
                        {
                            cell.MetadataList.Add(metadata);
                        }
                    }
                    if (!PrepareCellList4Iteration())
                        return false;
                }

            }
            return true;
        }

        /// <summary>
        /// Returns false only when a stop is requested during the reset.
        /// </summary>
        private bool PrepareCellList4Iteration()
        {
            foreach (HeatMapCellInfo cell in CellList)
            {
                if (StopHeatMapCalculation)
                    return false;
                cell.Visited = false;
                cell.FirstObjectStartTime = null;
                cell.LastInstance = null;
            }
            return true;
        }

        /// <summary>
        /// Return the list of indexes of cells occupied by a given object instance
        /// </summary>
        private List<int> GetCellIndexesForInstance(QueryResultObjectInstance inst, uint sensorId)
        {
            // An instance without a box gives null, which each pass treats as skipping that
            // instance.
            if (inst == null || inst.BoundingBox == null)
                return null;

            List<int> cindexList = new List<int>();

            //Get Column size
            float ColSize = 1 / (float)Columns;
            float RowSize = 1 / (float)Rows;

            // Clamping comes before the foot point is derived, so all comparisons use coordinates
            // within 0..1.
            FixBoxBorder(inst.BoundingBox);

            Box tmpBox = new Box();
            float footInPicScreen = 0f;
            if (Camera_Type == CameraType.FixedCam)
            {
                // Fixed camera: the tested band starts two thirds down the box. Example: Top 0.3
                // and Bottom 0.9 give 0.9 - 0.6 / 3 = 0.7, so only 0.7..0.9 is compared with the
                // cells.
                footInPicScreen = inst.BoundingBox.Bottom - (inst.BoundingBox.Bottom - inst.BoundingBox.Top) / 3f;
                tmpBox = inst.BoundingBox;
            }
            else if(Camera_Type == CameraType.Thermal)
            {
                // Thermal: Bottom - (Bottom - Top) is just Top, so the whole height of the box is
                // tested.
                footInPicScreen = inst.BoundingBox.Bottom - (inst.BoundingBox.Bottom - inst.BoundingBox.Top);
                tmpBox = inst.BoundingBox;
            }
            else
            {
                // Other camera types collapse the box to the single foot point, so the test
                // becomes point-in-cell.
                tmpBox.Top = inst.FootForPanoramicImage.y;
                tmpBox.Bottom = inst.FootForPanoramicImage.y;
                tmpBox.Left = inst.FootForPanoramicImage.x;
                tmpBox.Right = inst.FootForPanoramicImage.x;
                footInPicScreen = tmpBox.Top;
            }
            // Every cell is tested, so the result lists all overlapped cells, not just one.
            for (int i = 0; i < CellList.Count; i++)
            {
                if (IsObjectInstanceInCell(CellList[i], tmpBox, footInPicScreen, sensorId))
                    cindexList.Add(i);
            }

            return cindexList;
        }

        /// <summary>
        /// Cuts trail1 into runs of consecutive instances inside the cell; an instance outside ends
        /// the current run, which AddNewTrail then pads and stores. Each kept instance is a new
        /// object with the timestamp, and with the box taken from trail2 at the same index when
        /// given, so trail2 must be at least as long as trail1. Instances without a box are passed
        /// over without ending a run. Returns null only on a stop.
        /// </summary>
        private List<TrailResult> GetInstancesForCell(HeatMapCellInfo cell, QueryResultObjectInstance[] trail1, QueryResultObjectInstance[] trail2, uint sensorId)
        {
            List<TrailResult> newTrails = new List<TrailResult>();
            List<QueryResultObjectInstance> currTrail = new List<QueryResultObjectInstance>();

            for (int i = 0; i < trail1.Length; i++)
            {
                if (StopHeatMapCalculation)
                    return null;
                QueryResultObjectInstance qroi = trail1[i];
                if (qroi != null && qroi.BoundingBox != null)
                {
                    try
                    {
                        FixBoxBorder(qroi.BoundingBox);
                        Box tmpBox = new Box();
                        float footInPicScreen = 0f;
                        if (Camera_Type == CameraType.FixedCam)
                        {
                            footInPicScreen = qroi.BoundingBox.Bottom - (qroi.BoundingBox.Bottom - qroi.BoundingBox.Top) / 3f; tmpBox = qroi.BoundingBox;
                        }
                        else if (Camera_Type == CameraType.Thermal)
                        {
                            footInPicScreen = qroi.BoundingBox.Bottom - (qroi.BoundingBox.Bottom - qroi.BoundingBox.Top);
                            tmpBox = qroi.BoundingBox;
                        }
                        else
                        {
                            tmpBox.Top = qroi.FootForPanoramicImage.y;
                            tmpBox.Bottom = qroi.FootForPanoramicImage.y;
                            tmpBox.Left = qroi.FootForPanoramicImage.x;
                            tmpBox.Right = qroi.FootForPanoramicImage.x;
                            footInPicScreen = tmpBox.Top;
                        }

                        bool isInstanceInCell = IsObjectInstanceInCell(cell, tmpBox, footInPicScreen, sensorId);
                        if (isInstanceInCell)
                        {
                            QueryResultObjectInstance qroin = new QueryResultObjectInstance();
                            qroin.Timestamp = qroi.Timestamp;
                            // Only Timestamp and BoundingBox are copied into the new instance.
                            qroin.BoundingBox = trail2 != null ? trail2[i].BoundingBox : qroi.BoundingBox;

                            currTrail.Add(qroin);
                        }
                        else if (currTrail.Count > 0)
                        {
                            // The run is handed on before clearing, since AddNewTrail copies its
                            // instances into its own list.
                            AddNewTrail(trail1, currTrail, newTrails);
                            currTrail.Clear();
                        }
                    }
                    catch (Exception ex)
                    {
                        // An error on one instance is logged and only that instance is dropped.
                        s_log.Error("Calculate heatmap error: " + ex.Message);
                    }
                }
            }

            // Flushes a run that lasted to the end of the trail.
            if (currTrail != null && currTrail.Count > 0)
            {
                AddNewTrail(trail1, currTrail, newTrails);
            }
            // In dwell-time mode, runs that are too short are removed before returning.
            RemoveTrailsForDwellTime(newTrails);
            return newTrails;
        }
        /// <summary>
        /// Turns one run into a TrailResult padded with nearby instances from the full trail: those
        /// less than TrailPreTime ms before the run start and less than TrailPostTime ms after its
        /// end. PrevTimeAdded and PostTimeAdded record how much padding was added, so the dwell
        /// check can leave it out. If the run starts no later than the previous result ends, it is
        /// merged into that result instead of added as a new one.
        /// </summary>
        private void AddNewTrail(QueryResultObjectInstance[] trail, List<QueryResultObjectInstance> currTrail, List<TrailResult> newTrails)
        {
            List<QueryResultObjectInstance> beforeCurrTrail = new List<QueryResultObjectInstance>();
            List<QueryResultObjectInstance> afterCurrTrail = new List<QueryResultObjectInstance>();
            bool isNeedToAdd = false;
            TrailResult trailInnerTimeToAdd = new TrailResult();
            var trailStard = currTrail.First().Timestamp.Value;
            DateTime startTime = trailStard.AddMilliseconds(currTrail.First().Timestamp.MilliSeconds);
            try
            {
                if (newTrails.Count() > 0)
                {
                    if (startTime <= newTrails.Last().TrailResultObjectInstance.Last().Timestamp.Value.AddMilliseconds(newTrails.Last().TrailResultObjectInstance.Last().Timestamp.MilliSeconds))
                    {
                        // This reuses the previous result, so the appends below extend that
                        // existing result in place.
                        trailInnerTimeToAdd = newTrails.Last();

                        // Merging skips the pre padding, since the earlier result already covers
                        // that time.
                        isNeedToAdd = true;
                    }
                }
                foreach (QueryResultObjectInstance qroi in trail)
                {
                    try
                    {
                        if (StopHeatMapCalculation)
                        {
                            beforeCurrTrail.Clear();
                            afterCurrTrail.Clear();
                            return;
                        }
                        if (currTrail.Contains(qroi))
                            continue;
                        if (!isNeedToAdd)
                        {
                            // Example with TrailPreTime 2000 and a run starting at 10.0 s:
                            // instances at 8.5 s and 9.5 s become pre padding; one at 7.9 s is 2.1
                            // s early and does not; the run start itself gives zero and does not.
                            TimeSpan previousSpan = startTime - (qroi.Timestamp.Value.AddMilliseconds(qroi.Timestamp.MilliSeconds));
                            if (previousSpan < TimeSpan.FromMilliseconds(this.TrailPreTime) && previousSpan > TimeSpan.Zero)
                            {
                                beforeCurrTrail.Add(qroi);
                                continue;
                            }
                        }
                        DateTime lastCurrTrailTimeStamp = currTrail.Last().Timestamp.Value;
                        TimeSpan postSpan = qroi.Timestamp.Value.AddMilliseconds(qroi.Timestamp.MilliSeconds) - lastCurrTrailTimeStamp.AddMilliseconds(currTrail.Last().Timestamp.MilliSeconds);
                        // Post padding uses the same strict bounds, measured from the run's last
                        // instance.
                        if (postSpan < TimeSpan.FromMilliseconds(this.TrailPostTime) && postSpan > TimeSpan.Zero)
                        {
                            afterCurrTrail.Add(qroi);
                        }
                    }
                    catch (Exception ex)
                    {
                        s_log.Error("Error while adding trail for heatmap: ", ex);
                    }
                }
                if (beforeCurrTrail.Count > 0)
                {
                    // Measured to the first collected pre instance, which is the earliest when the
                    // trail is in time order. Example: run at 10.0 s and first pre instance at 8.5
                    // s add 1500 ms.
                    TimeSpan beforeSpan = currTrail.First().Timestamp.Value.AddMilliseconds(currTrail.First().Timestamp.MilliSeconds)
                                        - beforeCurrTrail.First().Timestamp.Value.AddMilliseconds(beforeCurrTrail.First().Timestamp.MilliSeconds);
                    trailInnerTimeToAdd.PrevTimeAdded += (uint)beforeSpan.TotalMilliseconds;
                }
                if (afterCurrTrail.Count > 0)
                {
                    // Example: a run ending at 15.0 s, TrailPostTime 1500 and instances at 15.5 s
                    // and 16.0 s add 1000 ms.
                    TimeSpan afterSpan = afterCurrTrail.Last().Timestamp.Value.AddMilliseconds(afterCurrTrail.Last().Timestamp.MilliSeconds)
                                        - currTrail.Last().Timestamp.Value.AddMilliseconds(currTrail.Last().Timestamp.MilliSeconds);
                    trailInnerTimeToAdd.PostTimeAdded += (uint)afterSpan.TotalMilliseconds;
                }
                // The stored list is pre padding, then the run, then post padding.
                beforeCurrTrail.AddRange(currTrail);
                beforeCurrTrail.AddRange(afterCurrTrail);
                if (newTrails.Count() == 0 || !isNeedToAdd)
                {
                    trailInnerTimeToAdd.TrailResultObjectInstance = beforeCurrTrail;
                    newTrails.Add(trailInnerTimeToAdd);
                }
                else
                {
                    // When merging, only instances timed after the existing result's last one are
                    // appended, so time the previous result already reaches is not added twice.
                    foreach (QueryResultObjectInstance qroi in beforeCurrTrail)
                    {
                        if (StopHeatMapCalculation)
                        {
                            beforeCurrTrail.Clear();
                            afterCurrTrail.Clear();
                            return;
                        }
                        if (qroi.Timestamp.Value.AddMilliseconds(qroi.Timestamp.MilliSeconds) > trailInnerTimeToAdd.TrailResultObjectInstance.Last().Timestamp.Value.AddMilliseconds(trailInnerTimeToAdd.TrailResultObjectInstance.Last().Timestamp.MilliSeconds))
                        {
                            trailInnerTimeToAdd.TrailResultObjectInstance.Add(qroi);
                        }
                    }
                    TimeSpan mergedPostSpan = trailInnerTimeToAdd.TrailResultObjectInstance.Last().Timestamp.Value.AddMilliseconds(trailInnerTimeToAdd.TrailResultObjectInstance.Last().Timestamp.MilliSeconds)
                                        - currTrail.Last().Timestamp.Value.AddMilliseconds(currTrail.Last().Timestamp.MilliSeconds);
                    // PostTimeAdded is recomputed as how far the merged result now runs past this
                    // run's last instance, floored at zero.
                    trailInnerTimeToAdd.PostTimeAdded = mergedPostSpan > TimeSpan.Zero ? (uint)mergedPostSpan.TotalMilliseconds : 0;
                }
            }
            catch (Exception ex)
            {
                s_log.Error("Error while adding trail for heatmap: ", ex);
            }
        }
        /// <summary>
        /// Only dwell-time mode filters.
        /// </summary>
        private void RemoveTrailsForDwellTime(List<TrailResult> newTrails)
        {
            if (this.HeatMapCalculationAlgorithm != HeatMapCalculationAlgorithm.ByDwellTime)
                return;

            if (newTrails == null || newTrails.Count() == 0)
                return;

            int i = 0;

            // The index advances only when a result is kept, because a removal shifts the next
            // result into the same slot.
            while(i < newTrails.Count)
            {
                if (!IsResultInDwellTime(newTrails[i]))
                    newTrails.Remove(newTrails[i]);
                else
                    i++;
            }
        }

        /// <summary>
        /// Judges the time spent in the cell without the padding. Example: instances from 8.5 s to
        /// 16.0 s with PrevTimeAdded 1500 and PostTimeAdded 1000 leave 10.0 s to 15.0 s, which is 5
        /// s; DwellTime 5 keeps it and DwellTime 6 removes it.
        /// </summary>
        private bool IsResultInDwellTime(TrailResult result)
        {
            if (result == null || result.TrailResultObjectInstance == null || result.TrailResultObjectInstance.Count == 0)
                return false;

            var dateTimeStarted = result.TrailResultObjectInstance.First().Timestamp.Value;
            DateTime start = dateTimeStarted.AddMilliseconds(result.TrailResultObjectInstance.First().Timestamp.MilliSeconds);
            DateTime end = result.TrailResultObjectInstance.Last().Timestamp.Value.AddMilliseconds(result.TrailResultObjectInstance.Last().Timestamp.MilliSeconds);
            // Moving the start forward by the pre padding and the end back by the post padding
            // leaves only the stay inside the cell.
            start = start.AddMilliseconds(result.PrevTimeAdded);
            end = end.AddMilliseconds(-result.PostTimeAdded);
            if (end - start < TimeSpan.FromSeconds(this.DwellTime))
                return false;
            return true;
        }

        /// <summary>
        /// Empties every cell's entries, including their query result lists and instance arrays,
        /// then the cell list itself, so the next CalcCellOccupancy starts from no cells. Errors
        /// are logged rather than thrown, and clearing stops where one occurs.
        /// </summary>
        public void ClearCells()
        {
            try
            {
                if (CellList != null && CellList.Any())
                {
                    foreach (var cell in CellList)
                    {
                        if (cell.MetadataList != null && cell.MetadataList.Any())
                        {
                            foreach (var metadata in cell.MetadataList)
                            {
                                foreach (var qroMapObj in metadata.MapQueryResultObjects)
                                {
                                    qroMapObj.ObjectInstances = null;
                                }
                                metadata.MapQueryResultObjects.Clear();
                                foreach (var qroObj in metadata.QueryResultObjects)
                                {
                                    qroObj.ObjectInstances = null;
                                }
                                metadata.QueryResultObjects.Clear();
                            }
                            cell.MetadataList.Clear();
                        }
                    }
                    // Emptying the list lets the next calculation build the grid with positions
                    // from 0 again.
                    CellList.Clear();
                }
            }
            catch (Exception ex)
            {
                s_log.Error("ClearCells error: ", ex);
            }
        }

        //Trail
        public static bool IsObjectInstanceInCell(HeatMapCellInfo cell , Box box, float top, uint sensorId)
        {
            // Cells outside the sensor's counting region never match, and the lookup needs
            // sensorId to have an entry in the cell's CountForRule. The vertical range tested is
            // top to box.Bottom, the horizontal range box.Left to box.Right.
            if (StopHeatMapCalculation)
                return false;
            if (cell.CountForRule[sensorId])
            {
                // Together the four cases on each axis amount to the two ranges overlapping,
                // touching edges included. Example: a cell spanning 0.5..0.75 vertically and a
                // band of 0.7..0.9 overlap through the box-top case.
                if ((cell.Top <= top && cell.Bottom >= top) || //box top edge is inside cell
                    (cell.Top <= box.Bottom && cell.Bottom >= box.Bottom) ||  //box bottom edge is inside cell
                    (cell.Top >= top && cell.Bottom <= box.Bottom) || //cell is inside box
                    (cell.Top <= top && cell.Bottom >= box.Bottom)  //box is inside cell
                    )
                {
                    if ((cell.Left <= box.Left && cell.Right >= box.Left) || //box left edge is inside cell
                        (cell.Left <= box.Right && cell.Right >= box.Right) || //box right edge is inside cell
                        (cell.Left >= box.Left && cell.Right <= box.Right) || //cell is inside box
                        (cell.Left <= box.Left && cell.Right >= box.Right)  //box is inside cell
                        )
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
