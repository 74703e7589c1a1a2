/*
 * Defines the operations for connecting and logging in, licensing, the entity tree of system,
 * sites, agents and sensors, rules with their actions and schedules, Vms cameras, Ptz control,
 * discovery and admin settings. Most operations return void and hand their outcome to a
 * ResultCallback, so the caller's follow-up work belongs in that callback, not after the call. A
 * few members return values directly, such as GetRules(), GetRuleById, GetScheduleById and
 * SchedulesOverlap. Some long-running work comes as Start/Stop pairs. Some events are typed only
 * as EventHandler, so subscribers must cast their arguments.
 */
using System;
using System.Collections.Generic;
using BaseVideoPlugin;
using LogoFX.Async;
using MiraTia.Data.Contracts.Common_Data;
using MiraTia.Utils;
using WSManager;
using WSManager.ViGateway;

namespace MiraTia.Data.Contracts
{
    public interface IDataService
    {

        /// <summary>
        /// VmsConnected and VmsRemoved share the VmsConnectedEventHandler delegate, so one handler
        /// method can be attached to both; which event fired is known only from the subscription.
        /// </summary>
        event VmsConnectedEventHandler VmsConnected;
        event VmsConnectedEventHandler VmsRemoved;

        event EventHandler LoadTreeEvent;

        event VmsErrorEventHandler VmsErrorEvent;

        event EventHandler InitDataService;

        event AddAgentFailedEventHandler AddAgentFailed;

        event UpdateEventsHandler UpdateSensorAnalyticEvents;

        event AddEntityHandler RefreshChildren;

        /// <summary>
        /// SiteAdded shares AddEntityHandler with RefreshChildren and is a separate event from
        /// SiteAddedEvent, which uses EventHandler&lt;SiteAddedEventArgs&gt;; a handler attached to
        /// one receives nothing from the other.
        /// </summary>
        event AddEntityHandler SiteAdded;

        event MetaDataLatestEventHandler MetaDataLatest;

        event EventHandler<SensorMovementEventArgs> SensorMovementDone;
       
        event EventHandler ScanCompleted;

        event AddAgentsCompletedEventHandler AddedAgentsCompleted;

        event SystemMessageEventHandler NewSystemMessageEvent;
        
        /// <summary>
        /// Raised with a RuleMetadataEventArgs (in GarsaRen.Data, beside ObjectMetaData).
        /// </summary>
        event EventHandler RuleMetadataReady;

        event EventHandler<AgentAddedEventArgs> AgentAddedEvent;
        /// <summary>
        /// The three deletion events all use EntityDeletedEventArgs&lt;T&gt;, differing only in the
        /// type argument: IAgent, ISite or IVideoSensor.
        /// </summary>
        event EventHandler<EntityDeletedEventArgs<IAgent>> AgentDeletedEvent;
        event EventHandler<SiteAddedEventArgs> SiteAddedEvent;
        event EventHandler<EntityDeletedEventArgs<ISite>> SiteDeletedEvent;
        event EventHandler<EntityDeletedEventArgs<IVideoSensor>> VideoSensorDeletedEvent;
        
        event EventHandler CalibrationUpdatedEvent; 

        /// <summary>
        /// Raised with an EventPlaybackMetadataArgs (in GarsaRen.Data, beside ObjectMetaData).
        /// </summary>
        event EventHandler EventPlaybackMetadataRecievedEvent;
        event EventHandler<SkuLicenseEventArgs> LicenseLoadedEvent;
        event EventHandler<UnassignVmsCameraEventArgs> UnassignVmsCamera;
        event EventHandler ViASUpdatedEvent;

        event VmsRefreshedEventHandler VmsRefreshed;

        event EventHandler LbsDisconnectedEvent;

        event EventHandler<LbsConnectedEventArgs> LbsConnectedEvent;
        #region props

        /// <summary>
        /// TelreTo has the same ISystem type that GetSystem delivers through its callback.
        /// </summary>
        ISystem TelreTo { get; }

        ISettings ViSettings { get; }

        bool IsFullSystem { get; set; }

        int AuthenticationType { get; set; }

        string User { get; set; }

        /// <summary>
        /// User and Password are settable properties; SetUserNamePassword also takes both values as
        /// arguments.
        /// </summary>
        string Password { get; set; }
 
        bool UpdateThumbnailsStopped { get; }

        uint SystemEntityId { get; set; }
        
        #endregion;


        /// <summary>
        /// Connect and Disconnect report completion through the non-generic ResultCallback, while
        /// most members use a ResultCallback&lt;T&gt; that carries a typed result.
        /// </summary>
        void Connect(ResultCallback callback);

        void Disconnect(ResultCallback callback);

        void CheckLicense(ResultCallback<LicenseStatus> callback);

        void CreateSKUResourcesReport(ResultCallback<IEnumerable<ISkuResourceInfo>> callback);

        void GetAvailableLicensesByGuids(string[] licenseName, ResultCallback<int[]> callback);

        void CreateSKUReport(bool isAllSku, ResultCallback<ILicenseInfo> callback);

        void GetLicenseResourcesAll(ResultCallback<ResourcesUsageReport> callback);

        void GetLicenseSerialNumber(ResultCallback<string> callback);

        void SetLicenseSerialNumber(string serialNumber, ResultCallback<bool> callback);

        void DeactivateLicense(ResultCallback<bool> callback);

        void ActivateLicenseKeys(string[] keys, ResultCallback<ActivationResult[]> callback);

        void GetSensorLicenseDescription(uint sensorId, bool hasLicenseIssue, ResultCallback<IEnumerable<string>> callback);

        void LicenseRuleIsAvailable(uint sensorId, string guid, ResultCallback<bool> callback);

        /// <summary>
        /// Plural form of LicenseRuleIsAvailable: it takes several guid strings for one sensor and
        /// receives a RuleAvailability2 array instead of a single bool.
        /// </summary>
        void LicenseRulesAreAvailable(uint sensorId, string[] guid, ResultCallback<RuleAvailability2[]> callback);

        void LoadLicenseFile(string licFile, string license, ResultCallback<bool> callback);

        void GenerateMachineId(ResultCallback<GenerateIdInfo> callback);

        void LicenseIsActivationServerAvailable(ResultCallback<bool> callback);

        void ActivateEvaluationLicense(UserInfo userInfo, ResultCallback<bool> callback);

        void ActivateLicense(string serialNumber, ResultCallback<bool> callback);

        void GetSystem(bool showAgents, ResultCallback<ISystem> callback);

        void GetSystemEntityById(ResultCallback<IEntity> callback);

        void CreateSite(ResultCallback<ISite> callback);

        void UpdateVideoSensor(IEntity entity, ResultCallback<IEntity> callback);

        void UpdateEntityName(IEntity entity, ResultCallback<IEntity> callback);

        void UpdateSensorsIsActive(uint[] ids, bool isActive, ResultCallback<bool> callback);  

        /// <summary>
        /// This overload takes a sensor id and IRule items; the overload below takes concrete Rule
        /// objects and no sensor id.
        /// </summary>
        void UpdateRules(uint sensorId, IEnumerable<IRule> rules, ResultCallback<bool> callback);

        /// <summary>
        /// Sends updates and additions for one sensor in a single call with one bool result, so
        /// there is no separate outcome for each list.
        /// </summary>
        void UpdateAndAddRules(uint sensorId, IEnumerable<IRule> rulesToUpdate, IEnumerable<IRule> rulesToAdd, ResultCallback<bool> callback);

        void UpdateRules(IEnumerable<Rule> rules, ResultCallback<bool> callback);

        void DeleteEntity(IEntity entity, ResultCallback<bool> callback);

        /// <summary>
        /// Agents are passed as a List&lt;IEntity&gt;, not as IAgent, so any entity type fits the
        /// signature.
        /// </summary>
        void DeleteAgents(List<IEntity> agents, ResultCallback<bool> callback);


        /// <summary>
        /// The address and port are passed apart from the entity; FindViAgentWithSameIpAndPort
        /// takes the port as a string instead of an int.
        /// </summary>
        void AddAgent(IEntity entity, string ipAddress, int port, ResultCallback<IEntity> callback);

        void AddSite(string siteName, ResultCallback<bool> callback);

        void Shutdown();

        /// <summary>
        /// Both event-loading operations come as Start/Stop pairs with no callback; the Stop calls
        /// take no arguments, although StartLoadingLatestRulesEvents is given a sensor id.
        /// </summary>
        void StartLoadingSensorEvents(EventQueryParameters parameters, bool realTimeEnabled);

        void StartLoadingLatestRulesEvents(uint sensorId);
        

        void StopLoadingSensorEvents();

        void StopLoadingLatestRulesEvents();

        void AddVmsConnectionInfo(IVmsConnectionInfo vmsConnectionInfo, ResultCallback<int> callback);        

        void UpdateVmsConnectionInfo(IVmsConnectionInfo vmsConnectionInfo, ResultCallback<int> callback);

        /// <summary>
        /// The updateTree flag also appears on UpdateAssignedSensors.
        /// </summary>
        void GetVmsCameras(uint vmsId, bool updateTree, ResultCallback<bool> callback);

        void UpdateCameraThumbnails(List<IVmsCamera> cameras, ResultCallback<bool> callback);

        void GetCameraThumbnails(ResultCallback<bool> callback);

        void GetSensorsRefImages(List<IVideoSensor> sensorsWithoutPicture, ResultCallback<bool> callback);

        void StopCameraThumbnails();

        void StopUpdateThumbnails();

        void GetSensorCalibrations(uint sensorId, ResultCallback<bool> callback);
        
        void InitRuleInfo(IRule rule, ResultCallback<bool> callback);

        /// <summary>
        /// Delivers an AssignCamerasResponse where UnassignCameras delivers only a bool.
        /// </summary>
        void AssignCameras(List<IVmsCamera> addedCameras, uint siteId, ResultCallback<AssignCamerasResponse> callback);

        void UnassignCameras(List<IVmsCamera> cameras, ResultCallback<bool> callback);

        void CleanVmss(ResultCallback<bool> callback);

        void RemoveVms(IVmsConnectionInfo vms, ResultCallback<bool> callback);

        void LoadEntity(IEntity entity, ResultCallback<bool> callback);
        void LoadSensorRules(IVideoSensor sensor, uint[] ruleId, ResultCallback<bool> callback);

        void FindViAgentWithSameIpAndPort(string ipAddress, string port, ResultCallback<bool> callback);

        void GetVideoSensorRefImage(IEntity entity, ResultCallback<bool> callback);

        /// <summary>
        /// MapSensor maps one id to one camera; MapSensorList takes a Dictionary&lt;uint,
        /// IVmsCamera&gt;, the same type MatchVmsCamerasToSensors delivers, so that result can be
        /// passed straight in.
        /// </summary>
        void MapSensor(uint id, IVmsCamera camera, ResultCallback<bool> callback);

        void MapSensorList(Dictionary<uint, IVmsCamera> mappingDictionary, ResultCallback<bool> callback);

        void UnmapSensors(IEnumerable<IVmsCamera> cameras, ResultCallback<bool> callback);

        void AddRule(uint sensorId, IRule rule, ResultCallback<bool> callback);

        void AddRuleToPreset(IPtzPreset preset, IRule rule, ResultCallback<bool> callback);

        void RemoveRules(uint sensorId, uint[] rules, ResultCallback<bool> callback);

        void RemoveRulesFromPreset(IPtzPreset preset, uint[] rules, ResultCallback<bool> callback);

        void AgentMoveToSite(uint[] agentIds, uint siteId, ResultCallback<bool> callback);

        /// <summary>
        /// Sensors are given as two id arrays, vapSensorIds and embaddedSensor_AgentIds, and both
        /// move to the one siteId in a single call.
        /// </summary>
        void SensorsMoveToSite(uint[] vapSensorIds, uint[] embaddedSensor_AgentIds, uint siteId, ResultCallback<bool> callback);

        /// <summary>
        /// deleteByAgent chooses between two deletion modes; CheckIssuesWithDeleteVideoSensors
        /// takes the same uint[] of sensor ids and reports a List&lt;uint&gt;.
        /// </summary>
        void DeleteVideoSensors(bool deleteByAgent, uint[] sensorIds, ResultCallback<bool> callback);

        void CheckIssuesWithDeleteVideoSensors(uint[] sensorIds, ResultCallback<List<uint>> callback);

        /// <summary>
        /// Metadata retrieval is started and stopped per sensorId with no callback; singleSensor
        /// has no counterpart on the Stop side.
        /// </summary>
        void StartGettingMetaData(uint sensorId, bool singleSensor);

        void StopGettingMetaData(uint sensorId);

        void SaveSensorCalibrations(uint sensorId, ISensorCalibrationsInfo calibration, ResultCallback<bool> callback);

        /// <summary>
        /// Overload that applies one calibration to many sensor ids in a single call.
        /// </summary>
        void SaveSensorCalibrations(IEnumerable<uint> sensorIds, ISensorCalibrationsInfo calibration,
            ResultCallback<bool> callback);

        void SavePresetCalibrations(IPtzPreset preset, ISensorCalibrationsInfo calibration, ResultCallback<bool> callback);
       
        void GetNewRuleName(ResultCallback<string> callback);

        /// <summary>
        /// The uint scan id this callback delivers has the same type that DiscoveryStopScan and
        /// DiscoveryGetScanResults take. AddAgents then accepts IDiscoveryAgent items, the type
        /// those results hold, together with a site id.
        /// </summary>
        void DiscoveryStartScan(string addRange, string ports, string excludeIpListFile, bool resolveHostNames, ResultCallback<uint> callback);

        void DiscoveryStopScan(uint scanId, ResultCallback<bool> callback);

        void DiscoveryGetScanResults(uint scanId, ResultCallback<IEnumerable<IDiscoveryAgent>> callback);

        void AddAgents(IEnumerable<IDiscoveryAgent> agents, uint siteId, ResultCallback<bool> callback);

        /// <summary>
        /// GetAdminSettings and GetSystemSettings deliver the same ISystemAdminSettings type;
        /// SaveAdminSettings takes that type plus a CommonEnums.SaveAdminSettings option.
        /// </summary>
        void GetAdminSettings(ResultCallback<ISystemAdminSettings> callback);

        void GetSystemSettings(ResultCallback<ISystemAdminSettings> callback);

        void GetAdminEventsCount(ResultCallback<uint> callback);

        void SaveAdminSettings(ISystemAdminSettings settings, CommonEnums.SaveAdminSettings saveOptions, ResultCallback<bool> callback);

        void CaptureReferenceImages(uint[] sensorId, ResultCallback<bool> callback);

        void EnableDisableGarsaRen(uint[] sensorIds, bool enable, ResultCallback<bool> callback);

        void EnableDisableBI(uint[] sensorIds, bool enable, ResultCallback<bool> callback);

        void StartAsl(uint[] sensorIds, ResultCallback<bool> callback);

        void StopAsl(uint[] sensorIds, ResultCallback<bool> callback);

        void DeleteObjectMetadata(uint[] sensorIds, ResultCallback<bool> callback);

        void RefreshVmsCameras(IVmsConnectionInfo vms, ResultCallback<bool> callback);

        /// <summary>
        /// Takes no callback and returns void, so this member reports no completion or result.
        /// </summary>
        void UpdateAssignedSensors(List<IVmsCamera> cameraList, IList<IVideoSensor> allSensors,
            List<VmsAssignedSensorInformation> assignedSensors, bool updateTree );

        /// <summary>
        /// Bulk form: the BulkOperations argument drives the work across all given sensors, and the
        /// result arrives as a BulkOperationsResult.
        /// </summary>
        void UpdateSensors(IEnumerable<IVideoSensor> sensors, BulkOperations bulkOperations, ResultCallback<BulkOperationsResult> callback);
   
        void GetSystemMessages(ISystemMessagesFilter messageFilter, ResultCallback<List<ISystemMessage>> callback);

        void GetRuleTemplates(ResultCallback<List<RuleTemplateRule>> callback);

        void GetColorPallette(ResultCallback<List<RgbColor>> callback);

        void AddUser(IUserInfo userInfo, ResultCallback<bool> callback);

        void ModifyUser(IUserInfo userInfo, ResultCallback<bool> callback);

        void RemoveUser(IUserInfo userInfo, ResultCallback<bool> callback);

        void GetReportingIntervalSeconds(ResultCallback<uint> callback);

        /// <summary>
        /// Vms ids are int here and in VmsPluginSupported but uint in GetVmsCameras, so callers
        /// moving an id between these members must convert it.
        /// </summary>
        VideoPlugin GetVmsPlaybackPlugin(int vmsId);

        bool VmsPluginSupported(int vmsId);

        void Init(ResultCallback<string> callback, bool primaryLbs);

        void Login(string gatewayPrimaryServerIP, string webServicePort, string gatewayUserName, string gatewayPassword, bool isWindowsCurrentUser, ResultCallback<bool> callback);

        void ExecuteMetadataQuery(uint sensorId, IRule rule, DateTime startDate, DateTime endDate, ResultCallback<bool> callback);

        /// <summary>
        /// This parameterless overload returns List&lt;IRule&gt; synchronously; GetRules(uint[],
        /// callback) and GetAllRules instead deliver concrete Rule[] through a callback.
        /// </summary>
        List<IRule> GetRules();

        List<IPtzPreset> GetPresetsForSensor(uint sensorId);

        IRule GetRuleById(uint id);
        /// <summary>
        /// Besides the id, this method takes a Type and an entity sequence, and it returns
        /// synchronously.
        /// </summary>
        IEntity GetEntityById(uint id, Type type, IEnumerable<IEntity> entityList);

        /// <summary>
        /// Takes no callback, so nothing in this signature carries the result.
        /// </summary>
        void GetEventPlaybackMetadata(uint eventId, uint sensorId);

        /// <summary>
        /// The four rule-action members all take the owning IRule first; deletion identifies
        /// actions by uint ids, not by IRuleAction objects.
        /// </summary>
        void GetRuleActions(IRule rule, ResultCallback<bool> callback);
        void UpdateRuleActions(IRule rule, IEnumerable<IRuleAction> ruleActions, ResultCallback<bool> callback);
        void AddRuleActions(IRule rule, IEnumerable<IRuleAction> ruleActions, ResultCallback<bool> callback);
        void DeleteRuleActions(IRule rule, uint[] ruleActionIds, ResultCallback<bool> callback);

        void DeleteObjectMetadataAll( ResultCallback<bool> callback);

        void DeleteAllStatistics( ResultCallback<bool> callback);

        void DeleteAllEvents( ResultCallback<bool> callback);

        /// <summary>
        /// The frame arrives as raw bytes in the callback; isShutdownMask is passed through with
        /// the sensor id.
        /// </summary>
        void GetVideoSensorsLiveFrames(uint sensorId, bool isShutdownMask, ResultCallback<byte[]> callback);

        void GetEventImagesAsync( IEnumerable<IAnalyticEvent> events, ResultCallback<bool> callback);

        void GetVisibleEventImagesAsync( IEnumerable<IAnalyticEvent> events, ResultCallback<bool> callback);

        void PasteRulesToSensor(IEnumerable<uint> sensorIds, IEnumerable<IRule> rules, ResultCallback<bool> callback);

        void CheckSensorsMetadata(uint[] sensorsIds, ResultCallback<VideoSensorHasMetadata[]> callback);

        void SetUserNamePassword( string user, string password);

        void GetRules(uint[] ruleIds, ResultCallback<Rule[]> callback);

        void SendClientConnectedMessage( ResultCallback<bool> callback);

        /// <summary>
        /// Message ids are Int32 here, unlike the uint ids used elsewhere, and completion uses the
        /// non-generic ResultCallback.
        /// </summary>
        void DeleteSystemMessages(IEnumerable<Int32> messageIdsToDelete, ResultCallback callback);

        uint GetDefaultRuleScheduleId();

        void MatchVmsCamerasToSensors(IEnumerable<IVmsCamera> vmsCameras, IEnumerable<IVideoSensor> sensorList, ResultCallback<Dictionary<uint, IVmsCamera>> callback);

        IRuleSchedule GetScheduleById(uint scheduleId);

        /// <summary>
        /// Adds or updates in one call and delivers a uint; DeleteSchedules delivers an
        /// IEnumerable&lt;uint&gt; instead of a bool.
        /// </summary>
        void AddOrUpdateSchedule(IRuleSchedule ruleSchedule, ResultCallback<uint> callback);

        void DeleteSchedules(IEnumerable<uint> scheduleIdsToDelete, ResultCallback<IEnumerable<uint>> callback);

        void ShowAllTracks(uint sensorId, bool show, ResultCallback<bool> callback);

        /// <summary>
        /// Both overloads return a bool and set overLappingDay, a nullable DayOfWeek that can hold
        /// no day at all; the first overload takes schedule ids, the second takes IRuleSchedule
        /// objects.
        /// </summary>
        bool SchedulesOverlap(uint firstScheduleId, uint secondScheduleId, out DayOfWeek? overLappingDay);

        bool SchedulesOverlap(IRuleSchedule first, IRuleSchedule second, out DayOfWeek? overLappingDay);

        /// <summary>
        /// Application server ids are int arrays here, while the site id stays uint.
        /// </summary>
        void AttachVapToSite(int[] vapIds, uint siteId, ResultCallback<bool> callback);

        void DetachVapFromSite(int[] vapIds, ResultCallback<bool> callback);

        void AttachViAsToSite(int[] viAsIds, uint siteId, ResultCallback<bool> callback);

        void DetachViASFromSite(int[] viAsIds, ResultCallback<bool> callback);

        void GetApplicationServers(ResultCallback<bool> callback);

        void DeleteApplicationServers(int[] ids, ResultCallback<bool> callback);

        /// <summary>
        /// The sensor id is an int here, unlike the uint sensor ids used elsewhere.
        /// </summary>
        void VideoSensorGetAssignedAs(int id, ResultCallback<IViAS> callback);

        void GetAllRules(ResultCallback<Rule[]> callback);

        void UpdatePtzInterface(IPtzInterface ptzInterface, ResultCallback<bool> callback);

        void UpdatePtzPreset(IPtzPreset ptzPreset, ResultCallback<bool> callback);

        void AddPtzPreset(IPtzPreset ptzPreset, ResultCallback<bool> callback);

        void DeletePtzPreset(IPtzPreset ptzPreset, ResultCallback<bool> callback);

        void GetPtzPresetsForSensor(uint sensorId, bool isLoadRule, ResultCallback<bool> callback);

        /// <summary>
        /// Ptz control and the speed test both take their instructions as an XML string.
        /// </summary>
        void ControlPtzCamera(string xml, ResultCallback<bool> callback);

        void RunPtzSpeedTest(string xml, ResultCallback<bool> callback);

        /// <summary>
        /// Takes the interface id, channel and timeTiAuto as separate arguments, with the same
        /// types that IPtzParams uses for PtzInterfaceId, ChannelAddress and TimeToAutomatic.
        /// </summary>
        void UpdatePtzParams(uint sensorId, uint InterfaceId, int channelId, int timeTiAuto, ResultCallback<bool> callback);

        void LoadPtzParamsForSensor(uint sensorId, ResultCallback<bool> callback);

        /// <summary>
        /// Manual mode starts with two XML strings, xml and loopXml; StopManualMode takes none.
        /// </summary>
        void StartManualMode(String xml, String loopXml);

        void StopManualMode();
    }
}
