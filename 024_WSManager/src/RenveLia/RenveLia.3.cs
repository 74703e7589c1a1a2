namespace WSManager.ViGateway {
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    using System.ComponentModel;
    
    
    public partial class ViGateway : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event SceneGetAllCompletedEventHandler SceneGetAllCompleted {
            // Handlers are combined with delegate semantics. Adding the same handler twice makes
            // it run twice. Removing a handler that was never added does nothing. The same rules
            // apply to every event below.
            add { this.gm += value; }
            remove { this.gm -= value; }
        }

        /// <remarks/>
        public event SceneGetCompletedEventHandler SceneGetCompleted {
            add { this.gn += value; }
            remove { this.gn -= value; }
        }

        /// <remarks/>
        public event SceneAddCompletedEventHandler SceneAddCompleted {
            add { this.go += value; }
            remove { this.go -= value; }
        }

        /// <remarks/>
        public event SceneDelCompletedEventHandler SceneDelCompleted {
            add { this.gp += value; }
            remove { this.gp -= value; }
        }

        /// <remarks/>
        public event SceneUpdateCompletedEventHandler SceneUpdateCompleted {
            add { this.gq += value; }
            remove { this.gq -= value; }
        }

        /// <remarks/>
        public event SceneStartIndexingCompletedEventHandler SceneStartIndexingCompleted {
            add { this.gr += value; }
            remove { this.gr -= value; }
        }
        
        /// <remarks/>
        public event SceneStopIndexingCompletedEventHandler SceneStopIndexingCompleted {
            add { this.gs += value; }
            remove { this.gs -= value; }
        }
        
        /// <remarks/>
        public event SceneStartPlaybackCompletedEventHandler SceneStartPlaybackCompleted {
            add { this.gt += value; }
            remove { this.gt -= value; }
        }
        
        /// <remarks/>
        public event SceneStopPlaybackCompletedEventHandler SceneStopPlaybackCompleted {
            add { this.gu += value; }
            remove { this.gu -= value; }
        }

        /// <remarks/>
        public event GeoMapGetCompletedEventHandler GeoMapGetCompleted {
            add { this.gv += value; }
            remove { this.gv -= value; }
        }

        /// <remarks/>
        public event GeoMapAddCompletedEventHandler GeoMapAddCompleted {
            add { this.gw += value; }
            remove { this.gw -= value; }
        }

        /// <remarks/>
        public event GeoMapUpdateCompletedEventHandler GeoMapUpdateCompleted {
            add { this.gx += value; }
            remove { this.gx -= value; }
        }

        /// <remarks/>
        public event GeoMapClearReferencePointsCompletedEventHandler GeoMapClearReferencePointsCompleted {
            add { this.gy += value; }
            remove { this.gy -= value; }
        }

        /// <remarks/>
        public event GeoMapDelCompletedEventHandler GeoMapDelCompleted {
            add { this.gz += value; }
            remove { this.gz -= value; }
        }

        /// <remarks/>
        public event SensorMoveToSiteCompletedEventHandler SensorMoveToSiteCompleted {
            add { this.ha += value; }
            remove { this.ha -= value; }
        }

        /// <remarks/>
        public event ForceDefinitionCompletedEventHandler ForceDefinitionCompleted {
            add { this.hb += value; }
            remove { this.hb -= value; }
        }

        /// <remarks/>
        public event AgentDiscoveryStartScanCompletedEventHandler AgentDiscoveryStartScanCompleted {
            add { this.hc += value; }
            remove { this.hc -= value; }
        }
        
        /// <remarks/>
        public event AgentDiscoveryStopScanCompletedEventHandler AgentDiscoveryStopScanCompleted {
            add { this.hd += value; }
            remove { this.hd -= value; }
        }
        
        /// <remarks/>
        public event AgentDiscoveryGetScanResultsCompletedEventHandler AgentDiscoveryGetScanResultsCompleted {
            add { this.he += value; }
            remove { this.he -= value; }
        }

        /// <remarks/>
        public event LogGetFilteredCompletedEventHandler LogGetFilteredCompleted {
            add { this.hf += value; }
            remove { this.hf -= value; }
        }
        
        /// <remarks/>
        public event LogGetLogEntitiesCompletedEventHandler LogGetLogEntitiesCompleted {
            add { this.hg += value; }
            remove { this.hg -= value; }
        }
        
        /// <remarks/>
        public event LogDelCompletedEventHandler LogDelCompleted {
            add { this.hh += value; }
            remove { this.hh -= value; }
        }

        /// <remarks/>
        public event StatisticsDellAllCompletedEventHandler StatisticsDellAllCompleted {
            add { this.hi += value; }
            remove { this.hi -= value; }
        }

        /// <remarks/>
        public event ClientConnectedCompletedEventHandler ClientConnectedCompleted {
            add { this.hj += value; }
            remove { this.hj -= value; }
        }

        /// <remarks/>
        public event ClientConnected2CompletedEventHandler ClientConnected2Completed {
            add { this.hk += value; }
            remove { this.hk -= value; }
        }

        /// <remarks/>
        public event GetDBInformationCompletedEventHandler GetDBInformationCompleted {
            add { this.hl += value; }
            remove { this.hl -= value; }
        }

        /// <remarks/>
        public event SiteOverwriteSchedulesCompletedEventHandler SiteOverwriteSchedulesCompleted {
            add { this.hm += value; }
            remove { this.hm -= value; }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="Schedule-Add", RequestNamespace="urn:ViGateway", ResponseElementName="Schedule-AddResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("scheduleId")]
        public int ScheduleAdd([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] Schedule schedule, [System.Xml.Serialization.XmlElementAttribute("scheduleLines")] ScheduleLine[] scheduleLines) {
            // Invoke finds this method by the name "ScheduleAdd", so renaming the method breaks
            // the call. The array order must match the parameter order. The element names on the
            // wire ("Schedule-Add" and its response) come from the attribute above, not from this
            // string.
            object[] results = this.Invoke("ScheduleAdd", new object[] {
                        schedule,
                        scheduleLines});
            // The only return value is the "scheduleId" element, which is deserialized as an int,
            // so it sits at index 0 and unboxes directly.
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void ScheduleAddAsync(Schedule schedule, ScheduleLine[] scheduleLines) {
            // This overload passes a null userState, so handlers cannot tell these calls apart by
            // state.
            this.ScheduleAddAsync(schedule, scheduleLines, null);
        }
        
        /// <remarks/>
        public void ScheduleAddAsync(Schedule schedule, ScheduleLine[] scheduleLines, object userState) {
            // The callback is created on the first async call and reused for every later one, so
            // repeated calls allocate no new delegate.
            if ((this.ScheduleAddOperationCompleted == null)) {
                this.ScheduleAddOperationCompleted = new System.Threading.SendOrPostCallback(this.OnScheduleAddOperationCompleted);
            }
            // The completion is posted back through the synchronization context captured when the
            // call starts, so a UI caller gets it on its own thread. The call itself returns at
            // once.
            this.InvokeAsync("ScheduleAdd", new object[] {
                        schedule,
                        scheduleLines}, this.ScheduleAddOperationCompleted, userState);
        }
        
        private void OnScheduleAddOperationCompleted(object arg) {
            // With no handler attached, the completion is dropped silently, including any error or
            // cancellation it carries.
            if ((this.f != null)) {
                // The posted argument is always the InvokeCompletedEventArgs built by the async
                // invoke. Error and Cancelled are passed on unchanged for the handler to check.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.f(this, new ScheduleAddCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
