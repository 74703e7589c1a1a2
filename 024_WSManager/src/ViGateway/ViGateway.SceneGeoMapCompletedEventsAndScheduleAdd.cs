/*
 * Exposes completion events for the scene, geo-map, sensor, agent discovery, log, statistics,
 * client connection, database and schedule operations of a SOAP client, and implements the
 * ScheduleAdd call in blocking and event-based asynchronous forms. Each event's add and remove
 * accessors edit a private delegate field, which that operation's completion callback reads before
 * raising it. For ScheduleAdd, the asynchronous path hands the request to InvokeAsync with a
 * cached callback, and that callback wraps the outcome and raises ScheduleAddCompleted through
 * scheduleAddCompleted. Handlers must be attached before the call finishes, or its outcome is
 * dropped.
 */
namespace WSManager.ViGateway {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;
    
    
    public partial class ViGateway : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event SceneGetAllCompletedEventHandler SceneGetAllCompleted {
            // The accessor only combines the handler into sceneGetAllCompleted, and every event
            // below follows the same delegate-field pattern, so subscribing the same handler twice
            // makes it run twice per completion.
            add { this.sceneGetAllCompleted += value; }
            // Removal takes out the last matching occurrence of the handler, and removing one that
            // was never added leaves the field unchanged.
            remove { this.sceneGetAllCompleted -= value; }
        }

        /// <remarks/>
        public event SceneGetCompletedEventHandler SceneGetCompleted {
            add { this.sceneGetCompleted += value; }
            remove { this.sceneGetCompleted -= value; }
        }

        /// <remarks/>
        public event SceneAddCompletedEventHandler SceneAddCompleted {
            add { this.sceneAddCompleted += value; }
            remove { this.sceneAddCompleted -= value; }
        }

        /// <remarks/>
        public event SceneDelCompletedEventHandler SceneDelCompleted {
            add { this.sceneDelCompleted += value; }
            remove { this.sceneDelCompleted -= value; }
        }

        /// <remarks/>
        public event SceneUpdateCompletedEventHandler SceneUpdateCompleted {
            add { this.sceneUpdateCompleted += value; }
            remove { this.sceneUpdateCompleted -= value; }
        }

        /// <remarks/>
        public event SceneStartIndexingCompletedEventHandler SceneStartIndexingCompleted {
            add { this.sceneStartIndexingCompleted += value; }
            remove { this.sceneStartIndexingCompleted -= value; }
        }
        
        /// <remarks/>
        public event SceneStopIndexingCompletedEventHandler SceneStopIndexingCompleted {
            add { this.sceneStopIndexingCompleted += value; }
            remove { this.sceneStopIndexingCompleted -= value; }
        }
        
        /// <remarks/>
        public event SceneStartPlaybackCompletedEventHandler SceneStartPlaybackCompleted {
            add { this.sceneStartPlaybackCompleted += value; }
            remove { this.sceneStartPlaybackCompleted -= value; }
        }
        
        /// <remarks/>
        public event SceneStopPlaybackCompletedEventHandler SceneStopPlaybackCompleted {
            add { this.sceneStopPlaybackCompleted += value; }
            remove { this.sceneStopPlaybackCompleted -= value; }
        }

        /// <remarks/>
        public event GeoMapGetCompletedEventHandler GeoMapGetCompleted {
            add { this.geoMapGetCompleted += value; }
            remove { this.geoMapGetCompleted -= value; }
        }

        /// <remarks/>
        public event GeoMapAddCompletedEventHandler GeoMapAddCompleted {
            add { this.geoMapAddCompleted += value; }
            remove { this.geoMapAddCompleted -= value; }
        }

        /// <remarks/>
        public event GeoMapUpdateCompletedEventHandler GeoMapUpdateCompleted {
            add { this.geoMapUpdateCompleted += value; }
            remove { this.geoMapUpdateCompleted -= value; }
        }

        /// <remarks/>
        public event GeoMapClearReferencePointsCompletedEventHandler GeoMapClearReferencePointsCompleted {
            add { this.geoMapClearReferencePointsCompleted += value; }
            remove { this.geoMapClearReferencePointsCompleted -= value; }
        }

        /// <remarks/>
        public event GeoMapDelCompletedEventHandler GeoMapDelCompleted {
            add { this.geoMapDelCompleted += value; }
            remove { this.geoMapDelCompleted -= value; }
        }

        /// <remarks/>
        public event SensorMoveToSiteCompletedEventHandler SensorMoveToSiteCompleted {
            add { this.sensorMoveToSiteCompleted += value; }
            remove { this.sensorMoveToSiteCompleted -= value; }
        }

        /// <remarks/>
        public event ForceDefinitionCompletedEventHandler ForceDefinitionCompleted {
            add { this.forceDefinitionCompleted += value; }
            remove { this.forceDefinitionCompleted -= value; }
        }

        /// <remarks/>
        public event AgentDiscoveryStartScanCompletedEventHandler AgentDiscoveryStartScanCompleted {
            add { this.agentDiscoveryStartScanCompleted += value; }
            remove { this.agentDiscoveryStartScanCompleted -= value; }
        }
        
        /// <remarks/>
        public event AgentDiscoveryStopScanCompletedEventHandler AgentDiscoveryStopScanCompleted {
            add { this.agentDiscoveryStopScanCompleted += value; }
            remove { this.agentDiscoveryStopScanCompleted -= value; }
        }
        
        /// <remarks/>
        public event AgentDiscoveryGetScanResultsCompletedEventHandler AgentDiscoveryGetScanResultsCompleted {
            add { this.agentDiscoveryGetScanResultsCompleted += value; }
            remove { this.agentDiscoveryGetScanResultsCompleted -= value; }
        }

        /// <remarks/>
        public event LogGetFilteredCompletedEventHandler LogGetFilteredCompleted {
            add { this.logGetFilteredCompleted += value; }
            remove { this.logGetFilteredCompleted -= value; }
        }
        
        /// <remarks/>
        public event LogGetLogEntitiesCompletedEventHandler LogGetLogEntitiesCompleted {
            add { this.logGetLogEntitiesCompleted += value; }
            remove { this.logGetLogEntitiesCompleted -= value; }
        }
        
        /// <remarks/>
        public event LogDelCompletedEventHandler LogDelCompleted {
            add { this.logDelCompleted += value; }
            remove { this.logDelCompleted -= value; }
        }

        /// <remarks/>
        public event StatisticsDellAllCompletedEventHandler StatisticsDellAllCompleted {
            add { this.statisticsDellAllCompleted += value; }
            remove { this.statisticsDellAllCompleted -= value; }
        }

        /// <remarks/>
        public event ClientConnectedCompletedEventHandler ClientConnectedCompleted {
            add { this.clientConnectedCompleted += value; }
            remove { this.clientConnectedCompleted -= value; }
        }

        /// <remarks/>
        public event ClientConnected2CompletedEventHandler ClientConnected2Completed {
            add { this.clientConnected2Completed += value; }
            remove { this.clientConnected2Completed -= value; }
        }

        /// <remarks/>
        public event GetDBInformationCompletedEventHandler GetDBInformationCompleted {
            add { this.getDBInformationCompleted += value; }
            remove { this.getDBInformationCompleted -= value; }
        }

        /// <remarks/>
        public event SiteOverwriteSchedulesCompletedEventHandler SiteOverwriteSchedulesCompleted {
            add { this.siteOverwriteSchedulesCompleted += value; }
            remove { this.siteOverwriteSchedulesCompleted -= value; }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="Schedule-Add", RequestNamespace="urn:ViGateway", ResponseElementName="Schedule-AddResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("scheduleId")]
        public int ScheduleAdd([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] Schedule schedule, [System.Xml.Serialization.XmlElementAttribute("scheduleLines")] ScheduleLine[] scheduleLines) {
            // Invoke serializes schedule and then scheduleLines as children of the wrapped
            // Schedule-Add request element in the urn:ViGateway namespace, sends it and blocks
            // until the response arrives; a SOAP fault or transport error surfaces as an exception
            // thrown from here. Because schedule is marked IsNullable, a null schedule is sent as
            // an element marked nil rather than being left out.
            object[] results = this.Invoke("ScheduleAdd", new object[] {
                        schedule,
                        scheduleLines});
            // The wrapped Schedule-AddResponse maps to a single scheduleId element, so results[0]
            // is that value unboxed to int; a response whose scheduleId is 42 makes this method
            // return 42.
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void ScheduleAddAsync(Schedule schedule, ScheduleLine[] scheduleLines) {
            // Passing a null userState means handlers get null from UserState and cannot tell
            // overlapping calls apart; use the three-argument overload when that matters.
            this.ScheduleAddAsync(schedule, scheduleLines, null);
        }
        
        /// <remarks/>
        public void ScheduleAddAsync(Schedule schedule, ScheduleLine[] scheduleLines, object userState) {
            // The callback delegate is created only on first use and then cached in this field, so
            // later asynchronous calls reuse the same instance instead of allocating a new one.
            if ((this.ScheduleAddOperationCompleted == null)) {
                this.ScheduleAddOperationCompleted = new System.Threading.SendOrPostCallback(this.OnScheduleAddOperationCompleted);
            }
            // InvokeAsync returns at once. When the exchange ends, it posts the cached callback
            // through the synchronization context captured at this call, so a call made on a UI
            // thread has its handler run on that thread.
            this.InvokeAsync("ScheduleAdd", new object[] {
                        schedule,
                        scheduleLines}, this.ScheduleAddOperationCompleted, userState);
        }
        
        private void OnScheduleAddOperationCompleted(object arg) {
            // With no handler attached, the outcome, including any error, is discarded without
            // notice, because nothing else reads the result of an asynchronous call.
            if ((this.scheduleAddCompleted != null)) {
                // arg is the InvokeCompletedEventArgs built by InvokeAsync, which carries the raw
                // result array, the error, the cancel flag and the caller's state.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Results, Error, Cancelled and UserState are passed on unchanged with this client
                // as sender. When Error is set or the call was cancelled, Results does not hold a
                // usable scheduleId.
                this.scheduleAddCompleted(this, new ScheduleAddCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
