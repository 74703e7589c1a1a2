// Stand-in gateway's seed data (GatewayServer.xml): the system name, users, sites, sensors, agents,
// offline scenes, VMS records, geo-maps, reference images, search defaults, colour palette and
// recorded objects that the stand-in for the analytics gateway starts with.
using System;
using System.IO;
using System.Xml.Serialization;
using WSManager.ViGateway;

namespace GatewayServer
{
    [XmlRoot(Namespace = "urn:ViGateway")]
    [XmlType(Namespace = "urn:ViGateway")]
    public class GatewayData
    {
        public string SystemName;
        public User[] Users;
        public SiteInfo[] Sites;
        public VideoSensor[] Sensors;
        public Agent[] Agents;
        public Scene[] Scenes;
        public VmsRecord[] Vms;
        public GeoMap[] GeoMaps;
        public ReferenceImage[] ReferenceImages;
        public QueryDefaultCriteriaQueryType[] DefaultCriteria;
        public RgbColor[] ColorPalette;
        public StoredObject[] Objects;

        public static GatewayData Load(string file)
        {
            using (var stream = File.OpenRead(file))
                return (GatewayData)new XmlSerializer(typeof(GatewayData)).Deserialize(stream);
        }
    }

    /// <summary>An object the analytics saw on a sensor, with its class, lifetime and box.</summary>
    [XmlType(Namespace = "urn:ViGateway")]
    public class StoredObject
    {
        [XmlAttribute] public uint Sensor;
        [XmlAttribute] public ulong Id;
        [XmlAttribute] public ObjectClass Class;
        [XmlAttribute] public DateTime Birth;
        [XmlAttribute] public DateTime Death;
        [XmlAttribute] public float Left;
        [XmlAttribute] public float Top;
        [XmlAttribute] public float Right;
        [XmlAttribute] public float Bottom;

        public QueryResultObject ToResult()
        {
            QueryResultObjectInstance first = Instance(Birth), last = Instance(Death);
            return new QueryResultObject
            {
                ObjectId = Id,
                DetectorType = DetectorType.DetectorTypeMotion,
                ObjectBirthTime = first.Timestamp,
                ObjectDeathTime = last.Timestamp,
                TotalObjectInstances = 2,
                ObjectInstances = new[] { first, last },
                ObjectInstanceOnEvent = first,
                ObjectInstanceOnBestView = first,
                DebugObjectCharacteristics = new MetadataObjectCharacteristics { Classification = Class }
            };
        }

        private QueryResultObjectInstance Instance(DateTime time)
        {
            return new QueryResultObjectInstance
            {
                Timestamp = new Time { Value = time },
                BoundingBox = new Box { Left = Left, Top = Top, Right = Right, Bottom = Bottom },
                FootForPanoramicImage = new FootPoint { x = (Left + Right) / 2, y = Bottom }
            };
        }
    }
}
