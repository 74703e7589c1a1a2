/*
 * Covers the client's data helpers. Reference points are round-tripped through map XML. A rule
 * template is built from server default criteria in metric and imperial units. A search query is
 * saved and reloaded as XML, and saved search results go through serialization. Lengths and areas
 * are converted between unit systems. Boxes are filled in between two object instances, a crop is
 * kept across frames, and sensor points are mapped onto a map through the perspective set by four
 * reference pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Formatters.Soap;
using RalleBex.Data;
using WSManager.ViGateway;
using Xunit;
using Point = System.Windows.Point;
using Rule = RalleBex.Data.Rule;

namespace Tests
{
    public class GarsaRenDataTests
    {
        [Fact]
        public void ReferencePointsXml_RoundTripsAndMalformedXmlGivesNull()
        {
            var pairs = new List<ReferencePointsPair>
            {
                new ReferencePointsPair(new Point(0.1, 0.2), new Point(0.25, 0.75)),
                new ReferencePointsPair(new Point(0.9, 0.5), new Point(0.5, 0.125))
            };

            // The pairs are written to XML and parsed back, and the points must come back equal by
            // value and in the same order.
            List<ReferencePointsPair> back = XMLMapsManager.GetReferencePoints(XMLMapsManager.CreateReferencePointsXML(pairs));

            Assert.Equal(pairs.Select(p => p.SensorRefPoint), back.Select(p => p.SensorRefPoint));
            Assert.Equal(pairs.Select(p => p.MapRefPoint), back.Select(p => p.MapRefPoint));
            // An empty string, a reference point with only part of a SensorPoint and no MapPoint,
            // and a null list all give null instead of throwing.
            Assert.Null(XMLMapsManager.GetReferencePoints(""));
            Assert.Null(XMLMapsManager.GetReferencePoints("<ReferencePoints><ReferencePoint><SensorPoint X=\"1\" /></ReferencePoint></ReferencePoints>"));
            Assert.Null(XMLMapsManager.CreateReferencePointsXML(null));
        }

        // Per object size s and preset p: height 10(s+1) +- 2, size 100(s+1) +- 5, dwell p.
        private static QueryDefaultCriteriaQueryType Defaults(QueryType type, params ObjectClass[] classes)
        {
            // DefaultCriteria nests classification, then size s (0 to 3), then preset p (0 to 2).
            // The distinct values per s and p let each range or dwell time in a built rule be
            // traced back to the entry it came from.
            return new QueryDefaultCriteriaQueryType
            {
                QueryType = type,
                DefaultCriteria = classes.Select(c => new QueryDefaultCriteriaClassification
                {
                    Classification = c,
                    DefaultCriteria = Enumerable.Range(0, 4).Select(s => new QueryDefaultCriteriaClassificationSize
                    {
                        DefaultCriteria = Enumerable.Range(0, 3).Select(p => new QueryDefaultCriteria
                        {
                            Criteria = new QueryCriteria
                            {
                                DwellTime = (uint)p,
                                Characteristics = new MetadataObjectCharacteristics { PortraitHeight = 10 * (s + 1), PortraitSize = 100 * (s + 1) },
                                Tolerance = new QueryTolerance { HeightTolerance = 2, SizeTolerance = 5 }
                            }
                        }).ToArray()
                    }).ToArray()
                }).ToArray()
            };
        }

        private static Dictionary<RuleType, Rule> CreateRules(UnitSystemEnum units)
        {
            var defaults = new[]
            {
                Defaults(QueryType.MotionDetection, ObjectClass.Person, ObjectClass.Vehicle),
                Defaults(QueryType.ObjectSearch, ObjectClass.Person, ObjectClass.Vehicle),
                Defaults(QueryType.TimeStoppedMonitor, ObjectClass.Vehicle),
                Defaults(QueryType.Crowding, ObjectClass.Person),
                Defaults(QueryType.Occupancy, ObjectClass.Person),
                Defaults(QueryType.ObjectRemovalbySize, ObjectClass.Object),
                Defaults(QueryType.ObjectRemoval, ObjectClass.Object),
                Defaults(QueryType.Any, ObjectClass.Unknown, ObjectClass.Object, ObjectClass.Person, ObjectClass.Vehicle),
                Defaults(QueryType.FaceRecognition),
                Defaults(QueryType.FaceRecognitionTest),
                // A query type the template has no rule for is skipped.
                Defaults(QueryType.LIVE_VIDEO, ObjectClass.Any)
            };
            // The unit system given to the constructor decides whether the height and size ranges
            // in the rules are metric or imperial.
            return new RuleXmlHelper(units).CreateRulesFromDefaults(defaults);
        }

        [Fact]
        public void RuleXmlHelper_BuildsTheShippedTemplateWithTheServerDefaults()
        {
            Dictionary<RuleType, Rule> rules = CreateRules(UnitSystemEnum.Metric);

            // Fifteen keys come back; one rule can be filed under more than one key, as NewObject
            // shows below.
            Assert.Equal(15, rules.Count);
            // The search control finds the template rules under its own names.
            Rule moving = rules[RuleType.NewObject];
            Assert.Equal(RuleType.PersonMoving, moving.RuleType);
            Assert.Equal(RuleObjectType.HUMAN, moving.ObjectType);
            Assert.True(moving.HasHeight && moving.HasSize && !moving.HasTime);
            Assert.Equal(0, moving.DefaultSubType);
            // Person ranges come from sizes 1, 3 and 0: a height range, then a size range.
            Assert.Equal(new[] { 18.0, 22, 195, 205, 38, 42, 395, 405, 8, 12, 95, 105 },
                moving.Tolerances[1].RangeParams.SelectMany(r => new[] { r.Min, r.Max }));

            // The Occupancy rule is filed under LoiteringSource. Its three tolerances take
            // DwellTime 0, 1 and 2 from the presets, and the first one's ranges are all for the
            // overhead camera.
            Rule occupancy = rules[RuleType.LoiteringSource];
            Assert.Equal(new uint[] { 2, 5, 10 }, occupancy.Tolerances.Select(t => t.NumOfPeople));
            Assert.Equal(new uint[] { 0, 1, 2 }, occupancy.Tolerances.Select(t => t.DwellTime));
            Assert.All(occupancy.Tolerances[0].RangeParams, r => Assert.Equal(CameraType.Overhead, r.CameraType));
            Assert.Equal(2, rules[RuleType.AnyAny].DefaultSubType);
            // FaceByImage holds the very same DefaultCriteria object as AnyAny, not a copy, so a
            // change through one shows in the other.
            Assert.Same(rules[RuleType.AnyAny].DefaultCriteria, rules[RuleType.FaceByImage].DefaultCriteria);

            // In imperial units the same size range is scaled by 10.7639, the square feet in a
            // square metre, so 195 becomes about 2098.96.
            RangeParam imperial = CreateRules(UnitSystemEnum.Imperial)[RuleType.PersonMoving].Tolerances[1].RangeParams[1];
            Assert.Equal(195 * 10.7639, imperial.Min, 2);
            Assert.Equal(205 * 10.7639, imperial.Max, 2);
        }

        [Fact]
        public void SearchQuery_XmlRoundTripAndAFileOfAnotherKindGivesNull()
        {
            string file = Path.GetTempFileName();
            try
            {
                // The query carries a start date, criteria and one sensor. The search-level fields
                // set around it must also survive the file.
                var query = new SearchQuery(new Query
                {
                    StartDate = new DateTime(2021, 3, 4, 5, 6, 7),
                    Criteria = new QueryCriteria { QueryType = QueryType.ObjectSearch, Tolerance = new QueryTolerance { SizeTolerance = 0.5f } },
                    Sensors = new[] { new QuerySensor { SensorId = 7 } }
                })
                {
                    QueryName = "Gate",
                    PastTimeInterval = "12",
                    VehicleSubType = VehicleRuleSubType.TRUCK,
                    SizeTolerance = 0.5f
                };
                // Written to the temporary file, then read back into a new SearchQuery whose
                // fields are compared one by one.
                QueryXMLHelper.SerializeQuery(file, query);

                SearchQuery back = QueryXMLHelper.DeserializeQuery(file);

                Assert.Equal("Gate", back.QueryName);
                Assert.Equal("12", back.PastTimeInterval);
                Assert.Equal(VehicleRuleSubType.TRUCK, back.VehicleSubType);
                Assert.Equal(query.Query.StartDate, back.Query.StartDate);
                Assert.Equal(QueryType.ObjectSearch, back.Query.Criteria.QueryType);
                Assert.Equal(7u, back.Query.Sensors.Single().SensorId);

                // A well-formed file with another root element gives null rather than an
                // exception.
                File.WriteAllText(file, "<SearchResults />");
                Assert.Null(QueryXMLHelper.DeserializeQuery(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void SearchResultsSerialize_SavesAndReadsBackTheResults()
        {
            // The save is made from live results, which need WPF; the saved form is filled here.
            var results = (SearchResultsSerialize)FormatterServices.GetUninitializedObject(typeof(SearchResultsSerialize));
            results.SearchResultsName = "Night";
            results.SearchResultsDescription = "door";
            var time = new Time { Value = new DateTime(2021, 1, 2, 3, 4, 5), MilliSeconds = 250 };
            var instance = new QueryResultObjectInstance { Timestamp = time, BoundingBox = new Box { Left = 0.1f, Top = 0.2f, Right = 0.3f, Bottom = 0.4f } };
            // GetUninitializedObject skips every constructor, so only the fields assigned below
            // are set and the rest keep their default values.
            var info = (ObjectMetaDataInfo)FormatterServices.GetUninitializedObject(typeof(ObjectMetaDataInfo));
            info.ObjectId = 42;
            info.SensorName = "Gate";
            info.ObjectColors = new[] { "#FF0000" };
            info.ColorPercents = new[] { 12.5f };
            info.ImageResolution = new System.Windows.Size(640, 480);
            info.QueryResultObjects = new[] { new QueryResultObject { ObjectId = 42, ObjectBirthTime = time, ObjectInstances = new[] { instance } } };
            info.EventBoxes = new[] { instance.BoundingBox };
            info.ObjectCharacteristics = new MetadataObjectCharacteristics { Classification = ObjectClass.Vehicle };
            results.MetaDataList = new[] { info };

            // Saved as the client saves it; Mono's SoapFormatter cannot read a DateTime back, so the
            // same object graph is read back through the binary formatter.
            new SoapFormatter().Serialize(new MemoryStream(), results);
            // The SOAP output above only has to be produced without error and is thrown away. This
            // binary stream is rewound to 0 before it is read.
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, results);
            stream.Position = 0;
            // Deserializing builds a separate graph, and the assertions follow it down to nested
            // instances and boxes.
            var back = (SearchResultsSerialize)new BinaryFormatter().Deserialize(stream);

            Assert.Equal("Night", back.SearchResultsName);
            Assert.Equal("door", back.SearchResultsDescription);
            ObjectMetaDataInfo item = back.MetaDataList.Single();
            Assert.Equal(42ul, item.ObjectId);
            Assert.Equal("#FF0000", item.ObjectColors.Single());
            Assert.Equal(640, item.ImageResolution.Width);
            Assert.Equal(ObjectClass.Vehicle, item.ObjectCharacteristics.Classification);
            Assert.Equal(0.3f, item.QueryResultObjects.Single().ObjectInstances.Single().BoundingBox.Right);
            Assert.Equal(0.4f, item.EventBoxes.Single().Bottom);
        }

        [Fact]
        public void ConvertUnit_ConvertsLengthsAndAreasBothWaysAndLeavesTimes()
        {
            // The system argument names the system the value is in. 2 metres of height become 2 ×
            // 3.28084 = 6.5617 feet, and 6.56167979 feet of Length go back to 2 metres.
            Assert.Equal(6.5617, UnitsCalcHelper.ConvertUnit(UnitTypeEnum.HEIGHT, UnitSystemEnum.METRIC, 2), 4);
            Assert.Equal(2, UnitsCalcHelper.ConvertUnit(UnitTypeEnum.Length, UnitSystemEnum.Imperial, 6.56167979), 6);
            // UnitTypeEnum.LENGTH, unlike Length, is scaled as an area: 2 × 10.7639 = 21.5278. In
            // imperial, 21.52782 returns to 2.
            Assert.Equal(21.5278, UnitsCalcHelper.ConvertUnit(UnitTypeEnum.LENGTH, UnitSystemEnum.Metric, 2), 4);
            Assert.Equal(2, UnitsCalcHelper.ConvertUnit(UnitTypeEnum.Area, UnitSystemEnum.IMPERIAL, 21.52782), 4);
            // A time of 90 is returned as 90, unconverted.
            Assert.Equal(90, UnitsCalcHelper.ConvertUnit(UnitTypeEnum.Time, UnitSystemEnum.Metric, 90));
        }

        [Fact]
        public void AddNewBoxes_FillsTheGapEveryIntervalAndSkipsAnEmptyGap()
        {
            var start = new QueryResultObjectInstance
            {
                Timestamp = new Time { Value = new DateTime(2021, 1, 1, 10, 0, 0), MilliSeconds = 100 },
                BoundingBox = new Box { Left = 0.1f, Top = 0.1f, Right = 0.2f, Bottom = 0.2f }
            };
            var end = new QueryResultObjectInstance
            {
                Timestamp = new Time { Value = new DateTime(2021, 1, 1, 10, 0, 0), MilliSeconds = 600 },
                BoundingBox = new Box { Left = 0.3f, Top = 0.1f, Right = 0.4f, Bottom = 0.2f }
            };
            var boxes = new List<QueryResultObjectInstance>();

            // The gap from 100 ms to 600 ms is filled with boxes at 300 and 500 ms. start is added
            // as the same object, not a copy, while end itself is not added.
            DataUtils.AddNewBoxes(start, end, boxes, DataUtils.BOXES_INTERVAL);

            Assert.Equal(3, boxes.Count);
            Assert.Same(start, boxes[0]);
            Assert.Equal(new uint[] { 100, 300, 500 }, boxes.Select(b => b.Timestamp.MilliSeconds));
            // Left climbs 0.1, 0.2, 0.3, so the box at 500 ms already has end's Left. Rounding to
            // four places absorbs float error, and Top, equal at both ends, stays 0.1.
            Assert.Equal(new[] { 0.1f, 0.2f, 0.3f }, boxes.Select(b => (float)Math.Round(b.BoundingBox.Left, 4)));
            Assert.All(boxes, b => Assert.Equal(0.1f, b.BoundingBox.Top));

            boxes.Clear();
            // With the instances swapped the gap runs backwards: only the first argument is added
            // and nothing is filled in.
            DataUtils.AddNewBoxes(end, start, boxes, DataUtils.BOXES_INTERVAL);
            Assert.Same(end, boxes.Single());
        }

        [Fact]
        public void CropBitmapByRectangle_KeepsTheCropOnALaterFrameWithoutBoxes()
        {
            var ptz = new WPFUtils.VirtualPTZParameters();
            ptz.InitVirtualPTZParameters(50, 50, 25, 80);
            var manager = new CropVideoManager(ptz);
            var box = new Box { Left = 0.4f, Top = 0.4f, Right = 0.5f, Bottom = 0.5f };
            using (var frame = new System.Drawing.Bitmap(1000, 1000))
            {
                // The first frame has a box; its cropped bitmap is disposed at once, because only
                // the rectangle the manager keeps matters.
                manager.CropBitmapByRectangle(frame, new List<Box> { box }, 200, 150).Dispose();
                System.Drawing.Rectangle crop = manager.CroppedRect;
                // The second frame has no boxes, so the manager reuses the earlier rectangle.
                // Unlike GetCroppedRectangle, the result is neither empty nor resized.
                using (System.Drawing.Bitmap cropped = manager.CropBitmapByRectangle(frame, new List<Box>(), 200, 150))
                {
                    Assert.Equal(crop, manager.CroppedRect);
                    Assert.Equal(crop.Size, cropped.Size);
                }
            }
        }

        [Fact]
        public void CalculatePoint_WarpsThroughThePerspectiveOfTheReferencePoints()
        {
            // Sensor corners map onto a trapezoid, as a tilted camera sees the ground.
            var pairs = new List<ReferencePointsPair>
            {
                new ReferencePointsPair(new Point(0, 0), new Point(0.4, 0)),
                new ReferencePointsPair(new Point(1, 0), new Point(0.6, 0)),
                new ReferencePointsPair(new Point(1, 1), new Point(1, 1)),
                new ReferencePointsPair(new Point(0, 1), new Point(0, 1))
            };

            // Each sensor corner must land on its own map corner to nine decimals.
            foreach (var pair in pairs)
            {
                Point p = MapUtils.CalculatePoint(pair.SensorRefPoint, pairs);
                Assert.Equal(pair.MapRefPoint.X, p.X, 9);
                Assert.Equal(pair.MapRefPoint.Y, p.Y, 9);
            }
            // The centre lands on the crossing of the mapped diagonals, nearer the far edge.
            Point centre = MapUtils.CalculatePoint(new Point(0.5, 0.5), pairs);
            // The mapped diagonals run from (0.4, 0) to (1, 1) and from (0.6, 0) to (0, 1). They
            // meet where 0.4 + 0.6t = 0.6 − 0.6t, so t = 1/6, giving (0.5, 1/6).
            Assert.Equal(0.5, centre.X, 9);
            Assert.Equal(1 / 6.0, centre.Y, 9);

            // Three pairs are too few to fix a perspective mapping, and the call throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => MapUtils.CalculatePoint(new Point(0.5, 0.5), pairs.Take(3).ToList()));
        }
    }
}
