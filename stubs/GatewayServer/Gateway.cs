// Stand-in for the analytics gateway's operations: each public method answers the proxy operation
// of the same name from the in-memory store, which the calls change (notification and metadata
// registrations, queries, geo-maps, reference images, deleted objects). Licence operations always
// answer "not licensed".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using WSManager.ViGateway;

namespace GatewayServer
{
    public class Gateway
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly GatewayData _data;
        private readonly List<GeoMap> _geoMaps;
        private readonly List<ReferenceImage> _referenceImages;
        private readonly List<StoredObject> _objects;
        private readonly object _sync = new object();

        private class Subscriber
        {
            public NotificationId[] Ids = new NotificationId[0];
            public readonly Queue<Notification> Queue = new Queue<Notification>();
        }
        private readonly Dictionary<int, Subscriber> _subscribers = new Dictionary<int, Subscriber>();
        private int _nextSubscriber = 1;
        private uint _nextNotification = 1;

        /// <summary>Metadata token: its sensor and the objects already sent on it.</summary>
        private class MetaDataToken
        {
            public uint Sensor;
            public readonly HashSet<ulong> Sent = new HashSet<ulong>();
        }
        private readonly Dictionary<uint, MetaDataToken> _metaDataTokens = new Dictionary<uint, MetaDataToken>();
        private uint _nextMetaDataToken = 1;

        private class QueryRun
        {
            public Query4Result[] Results;
            public QueryStatisticsResult[] Counts;
            public int Scanned;
            public int State;
            public bool Delivered;
        }
        private readonly Dictionary<uint, QueryRun> _queries = new Dictionary<uint, QueryRun>();
        private uint _nextQuery = 1;

        // Query states as the client's QueryResultsState numbers them.
        private const int Completed = 1, CompletedMaxEvents = 2, Stopped = 3;

        public List<string> ConnectedClients { get; private set; }

        public Gateway(GatewayData data)
        {
            _data = data;
            _geoMaps = (data.GeoMaps ?? new GeoMap[0]).ToList();
            _referenceImages = (data.ReferenceImages ?? new ReferenceImage[0]).ToList();
            _objects = (data.Objects ?? new StoredObject[0]).ToList();
            ConnectedClients = new List<string>();
        }

        public bool CheckUser(string name, string password)
        {
            return _data.Users.Any(u => u.Name == name && u.Password == password);
        }

        #region System and users

        public string SystemGetName()
        {
            return _data.SystemName;
        }

        public User[] UserGetAll()
        {
            return _data.Users;
        }

        public User UserGet(string name)
        {
            User user = _data.Users.FirstOrDefault(u => u.Name == name);
            if (user == null)
                throw new SoapFault("No user " + name);
            return user;
        }

        public void ClientConnected2(string type, string user, string version, string callInfo)
        {
            lock (_sync)
                ConnectedClients.Add(string.Join(" ", type, user, version, callInfo));
        }

        #endregion

        #region Sites, sensors and VMS

        public SiteInfo[] SiteGetAll()
        {
            return _data.Sites;
        }

        public VideoSensor[] VideoSensorGet(uint[] sensorids)
        {
            return _data.Sensors.Where(s => sensorids != null && sensorids.Contains(s.Id)).ToArray();
        }

        public VideoSensor[] VideoSensorGetFiltered(uint? siteid, bool siteidSpecified, int? status, bool statusSpecified,
            DateTime? fromaddedtime, bool fromaddedtimeSpecified, GATEWAYENVIRONMENTTYPES? environment, bool environmentSpecified,
            bool? hasrules, bool hasrulesSpecified, bool? isactive, bool isactiveSpecified, bool? hascalibration, bool hascalibrationSpecified,
            bool? instantsearchenabled, bool instantsearchenabledSpecified, bool? bienabled, bool bienabledSpecified, bool? aslon, bool aslonSpecified)
        {
            return _data.Sensors.Where(s => siteid == null || s.SiteId == siteid)
                .Where(s => hascalibration == null || s.HasCalibration == hascalibration)
                .Where(s => bienabled == null || s.EnableBI == bienabled)
                .ToArray();
        }

        public ReferenceImage[] VideoSensorGetReferenceImage(uint[] sensorids)
        {
            lock (_sync)
                return _referenceImages.Where(r => sensorids != null && sensorids.Contains(r.Frame.SensorId)).ToArray();
        }

        /// <summary>The image becomes the reference image of each sensor, replacing the one it had.</summary>
        public void VideoSensorAddReferenceImage(uint[] sensorids, byte[] refimage)
        {
            lock (_sync)
                foreach (uint id in sensorids ?? new uint[0])
                {
                    _referenceImages.RemoveAll(r => r.Frame.SensorId == id);
                    _referenceImages.Add(new ReferenceImage { Frame = new Frame { SensorId = id, Data = refimage } });
                }
        }

        public VideoSensorHasMetadata[] VideoSensorHasMetadata(uint[] sensorids)
        {
            lock (_sync)
                return (sensorids ?? new uint[0]).Select(id => new VideoSensorHasMetadata { id = id, hasMetadata = _objects.Any(o => o.Sensor == id) }).ToArray();
        }

        public VmsRecord[] VideoManagementSystemGetAll(out int error)
        {
            error = 0;
            return _data.Vms;
        }

        public Agent[] AgentGetAll()
        {
            return _data.Agents;
        }

        public Scene[] SceneGetAll()
        {
            return _data.Scenes;
        }

        #endregion

        #region Notifications

        public int NotificationRegister(NotificationId[] notificationIds)
        {
            lock (_sync)
            {
                int token = _nextSubscriber++;
                _subscribers.Add(token, new Subscriber { Ids = notificationIds ?? new NotificationId[0] });
                return token;
            }
        }

        public void NotificationUpdateRegistration(int token, NotificationId[] notificationIds)
        {
            lock (_sync)
                GetSubscriber(token).Ids = notificationIds ?? new NotificationId[0];
        }

        /// <summary>Returns what is queued for the token, waiting up to timeout ms for something to come.</summary>
        public Notification[] NotificationWaitForNotifications(int token, uint timeout)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeout);
            lock (_sync)
            {
                Subscriber subscriber = GetSubscriber(token);
                while (subscriber.Queue.Count == 0)
                {
                    TimeSpan left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        break;
                    Monitor.Wait(_sync, left);
                }
                Notification[] notifications = subscriber.Queue.ToArray();
                subscriber.Queue.Clear();
                return notifications;
            }
        }

        private Subscriber GetSubscriber(int token)
        {
            Subscriber subscriber;
            if (!_subscribers.TryGetValue(token, out subscriber))
                throw new SoapFault("Unknown notification token " + token);
            return subscriber;
        }

        /// <summary>Queues a notification for every token registered for this code and object.</summary>
        private void Notify(NotificationCode code, ObjectType type, uint objectId)
        {
            string id = objectId.ToString();
            foreach (Subscriber subscriber in _subscribers.Values)
            {
                if (!subscriber.Ids.Any(n => n.Code == code && n.ObjectType == type && (string.IsNullOrEmpty(n.ObjectId) || n.ObjectId == id)))
                    continue;
                subscriber.Queue.Enqueue(new Notification
                {
                    Id = _nextNotification++,
                    State = NotificationState.Raised,
                    Timestamp = (DateTime.UtcNow - Epoch).Ticks / 10,
                    NotificationXml = string.Format("<Notification Code=\"{0}\" ObjectType=\"{1}\" ObjectId=\"{2}\"/>", code, type, id)
                });
            }
            Monitor.PulseAll(_sync);
        }

        #endregion

        #region Latest metadata

        public MetaDataRegisterResult MetaDataRegister(uint sensorid)
        {
            lock (_sync)
            {
                uint token = _nextMetaDataToken++;
                _metaDataTokens.Add(token, new MetaDataToken { Sensor = sensorid });
                return new MetaDataRegisterResult { Token = token };
            }
        }

        public void MetaDataUnRegister(uint token)
        {
            lock (_sync)
                _metaDataTokens.Remove(token);
        }

        /// <summary>The sensor's objects not yet sent on this token, one XML string each.</summary>
        public MetaDataLatest[] MetaDataGetLatest(uint token)
        {
            lock (_sync)
            {
                MetaDataToken registration;
                if (!_metaDataTokens.TryGetValue(token, out registration))
                    throw new SoapFault("Unknown metadata token " + token);
                var latest = _objects.Where(o => o.Sensor == registration.Sensor && registration.Sent.Add(o.Id)).ToList();
                return latest.Select(o => new MetaDataLatest
                {
                    MetaDataXML = string.Format("<Object SensorId=\"{0}\" ObjectId=\"{1}\" Class=\"{2}\" Time=\"{3:o}\"/>", o.Sensor, o.Id, o.Class, o.Birth.ToUniversalTime())
                }).ToArray();
            }
        }

        #endregion

        #region Metadata queries

        public QueryDefaultCriteriaQueryType[] MetaDataQueryGetAllDefaultCriteria()
        {
            return _data.DefaultCriteria;
        }

        public RgbColor[] MetaDataQueryGetColorPalette()
        {
            return _data.ColorPalette;
        }

        public uint MetaDataQuery(Query query)
        {
            return MetaDataQuery4(query, null, false);
        }

        public uint MetaDataQuery4(Query query, Query2 query2, bool isQuery2)
        {
            lock (_sync)
            {
                int scanned;
                var found = Match(isQuery2 ? query2.StartDate : query.StartDate, isQuery2 ? query2.EndDate : query.EndDate,
                    isQuery2 ? query2.Sensors : query.Sensors,
                    isQuery2 ? query2.ObjectClass : (query.Criteria != null && query.Criteria.Characteristics != null ? query.Criteria.Characteristics.Classification : ObjectClass.Any),
                    out scanned);
                uint max = isQuery2 ? query2.ResultMaxEvents : query.MaxEvents;
                var run = new QueryRun { Scanned = scanned, State = Completed };
                if (max > 0 && found.Count > max)
                {
                    found = found.Take((int)max).ToList();
                    run.State = CompletedMaxEvents;
                }
                run.Results = found.GroupBy(o => o.Sensor).Select(g => new Query4Result
                {
                    SensorId = g.Key,
                    Completed = true,
                    Events = g.Select(o => new QueryResultEvent { EventTime = new Time { Value = o.Birth }, Objects = new[] { o.ToResult() } }).ToArray()
                }).ToArray();
                return AddQuery(run);
            }
        }

        /// <summary>All results come with the first call; later calls only repeat the state.</summary>
        public int MetaDataQuery4GetResults(uint token, out int State, out Query4Result[] results)
        {
            lock (_sync)
            {
                QueryRun run = GetQuery(token);
                State = run.State;
                results = run.Delivered || run.State == Stopped ? null : run.Results;
                run.Delivered = true;
                return run.Scanned;
            }
        }

        public void MetaDataQuery4Stop(uint token)
        {
            lock (_sync)
                GetQuery(token).State = Stopped;
        }

        /// <summary>Counts the matching objects of each sensor in intervals of intervalsec from the query's start.</summary>
        public uint MetaDataQueryStatistics(Query query, uint intervalsec)
        {
            lock (_sync)
            {
                int scanned;
                ObjectClass objectClass = query.Criteria != null && query.Criteria.Characteristics != null ? query.Criteria.Characteristics.Classification : ObjectClass.Any;
                var found = Match(query.StartDate, query.EndDate, query.Sensors, objectClass, out scanned);
                DateTime start = query.StartDate.ToUniversalTime();
                double interval = intervalsec == 0 ? Math.Max(1, (query.EndDate - query.StartDate).TotalSeconds) : intervalsec;
                int buckets = (int)Math.Ceiling((query.EndDate.ToUniversalTime() - start).TotalSeconds / interval);
                var run = new QueryRun { Scanned = scanned, State = Completed };
                run.Counts = (query.Sensors ?? new QuerySensor[0]).Select(s => new QueryStatisticsResult
                {
                    SensorId = s.SensorId,
                    Counts = Enumerable.Range(0, Math.Max(buckets, 1)).Select(i => new QueryStatisticsResultItem
                    {
                        Timestamp = start.AddSeconds(i * interval),
                        Count = (uint)found.Count(o => o.Sensor == s.SensorId && (int)((o.Birth.ToUniversalTime() - start).TotalSeconds / interval) == i)
                    }).ToArray()
                }).ToArray();
                return AddQuery(run);
            }
        }

        public int MetaDataQueryStatisticsGetResults(uint token, uint timeout, out QueryStatisticsResult[] results)
        {
            lock (_sync)
            {
                QueryRun run = GetQuery(token);
                results = run.Counts;
                return run.Scanned;
            }
        }

        public QueryResultObject[] MetaDataGet(uint sensorid, ulong[] objectids)
        {
            lock (_sync)
                return _objects.Where(o => o.Sensor == sensorid && objectids != null && objectids.Contains(o.Id)).Select(o => o.ToResult()).ToArray();
        }

        public uint MetaDataDeleteObjects(uint sensorid, ulong[] objectids)
        {
            lock (_sync)
                return (uint)_objects.RemoveAll(o => o.Sensor == sensorid && objectids != null && objectids.Contains(o.Id));
        }

        private List<StoredObject> Match(DateTime from, DateTime to, QuerySensor[] sensors, ObjectClass objectClass, out int scanned)
        {
            var ids = (sensors ?? new QuerySensor[0]).Select(s => s.SensorId).ToList();
            var onSensors = _objects.Where(o => ids.Contains(o.Sensor)).ToList();
            scanned = onSensors.Count;
            return onSensors.Where(o => o.Birth.ToUniversalTime() >= from.ToUniversalTime() && o.Birth.ToUniversalTime() <= to.ToUniversalTime())
                .Where(o => objectClass == ObjectClass.Any || o.Class == objectClass)
                .OrderBy(o => o.Birth).ToList();
        }

        private uint AddQuery(QueryRun run)
        {
            uint token = _nextQuery++;
            _queries.Add(token, run);
            return token;
        }

        private QueryRun GetQuery(uint token)
        {
            QueryRun run;
            if (!_queries.TryGetValue(token, out run))
                throw new SoapFault("Unknown query token " + token);
            return run;
        }

        #endregion

        #region Geo-maps

        public void GeoMapAdd(ref GeoMap geoMap)
        {
            lock (_sync)
            {
                geoMap.Id = _geoMaps.Count == 0 ? 1 : _geoMaps.Max(m => m.Id) + 1;
                _geoMaps.Add(geoMap);
                Notify(NotificationCode.EntityAdded, ObjectType.GeoMap, geoMap.Id);
            }
        }

        public GeoMap[] GeoMapGet(uint[] mapids, uint[] sensorids)
        {
            lock (_sync)
                return _geoMaps.Where(m => mapids == null || mapids.Contains(m.Id))
                    .Where(m => sensorids == null || (m.ReferencePoints ?? new GeoMapReferencePoint[0]).Any(p => sensorids.Contains(p.SensorId.Id)))
                    .ToArray();
        }

        public void GeoMapUpdate(uint mapid, byte[] mapImage, string name, GeoMapReferencePoint[] referencePoints)
        {
            lock (_sync)
            {
                GeoMap map = GetGeoMap(mapid);
                if (mapImage != null)
                    map.MapImage = mapImage;
                if (name != null)
                    map.Name = name;
                map.ReferencePoints = referencePoints;
                Notify(NotificationCode.EntityUpdated, ObjectType.GeoMap, mapid);
            }
        }

        public void GeoMapClearReferencePoints(uint mapid)
        {
            lock (_sync)
            {
                GetGeoMap(mapid).ReferencePoints = null;
                Notify(NotificationCode.EntityUpdated, ObjectType.GeoMap, mapid);
            }
        }

        public void GeoMapDel(uint[] mapids)
        {
            lock (_sync)
                foreach (uint id in mapids ?? new uint[0])
                {
                    _geoMaps.Remove(GetGeoMap(id));
                    Notify(NotificationCode.EntityDeleted, ObjectType.GeoMap, id);
                }
        }

        private GeoMap GetGeoMap(uint id)
        {
            GeoMap map = _geoMaps.FirstOrDefault(m => m.Id == id);
            if (map == null)
                throw new SoapFault("No geo-map " + id);
            return map;
        }

        #endregion

        #region Licence: nothing is licensed

        public bool LicenseIsActivationServerAvailable()
        {
            return false;
        }

        public bool LicenseActivateLicense(string serialNumber)
        {
            return false;
        }

        public bool LicenseActivateEvaluation(CustomerInfo customerInfo)
        {
            return false;
        }

        public bool LicenseSetLicenseSerialNumber(string serialNumber)
        {
            return false;
        }

        public void LicenseGetLicenseSerialNumber(out string serialNumber)
        {
            serialNumber = string.Empty;
        }

        public void LicenseApplyLicenseFile(string fileName, string content)
        {
            throw new SoapFault("The licence file is not accepted");
        }

        public LICENSEFILESTATE LicenseGetLicenseState(out SKUFile skuFile)
        {
            skuFile = new SKUFile { ErrorDescription = "No licence installed", Purchased = new SKUUsage[0] };
            return LICENSEFILESTATE.LICENSE_NONE;
        }

        public int LicenseCountUnits(string guid)
        {
            return 0;
        }

        public InstalltionCode[] LicenseGetInstallationCodes()
        {
            return new InstalltionCode[0];
        }

        public SKUFilesReport LicenseSKUGetAll()
        {
            return new SKUFilesReport { skusFiles = new SKUFile[0] };
        }

        public ResourcesUsageReport LicenseResourcesUsageSKUGetAll()
        {
            return new ResourcesUsageReport { sensors = new SensorResourcesUsage[0] };
        }

        public bool LicenseRuleIsAvailable(int sensorId, string guid, out bool isAvailable)
        {
            isAvailable = false;
            return false;
        }

        public bool LicenseRuleIsAvailableForSensors(int[] sensorIds, string guid)
        {
            return false;
        }

        #endregion
    }
}
