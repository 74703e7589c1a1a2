namespace WSManager.ViGateway {
    using System.Xml.Serialization;


    public partial class ViGateway : System.Web.Services.Protocols.SoapHttpClientProtocol {

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="Agent-MoveToSite", RequestNamespace="urn:ViGateway", ResponseElementName="Agent-MoveToSiteResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void AgentMoveToSite([System.Xml.Serialization.XmlElementAttribute("agent-id")] uint agentid, [System.Xml.Serialization.XmlElementAttribute("site-id")] uint siteid) {
            this.Invoke("AgentMoveToSite", new object[] {
                        agentid,
                        siteid});
        }

        /// <remarks/>
        public void AgentMoveToSiteAsync(uint agentid, uint siteid) {
            this.AgentMoveToSiteAsync(agentid, siteid, null);
        }

        /// <remarks/>
        public void AgentMoveToSiteAsync(uint agentid, uint siteid, object userState) {
            if ((this.AgentMoveToSiteOperationCompleted == null)) {
                this.AgentMoveToSiteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAgentMoveToSiteOperationCompleted);
            }
            this.InvokeAsync("AgentMoveToSite", new object[] {
                        agentid,
                        siteid}, this.AgentMoveToSiteOperationCompleted, userState);
        }

        private void OnAgentMoveToSiteOperationCompleted(object arg) {
            if ((this.agentMoveToSiteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.agentMoveToSiteCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-Get", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("sensors")]
        public VideoSensor[] VideoSensorGet([System.Xml.Serialization.XmlElementAttribute("sensor-ids")] uint[] sensorids) {
            object[] results = this.Invoke("VideoSensorGet", new object[] {
                        sensorids});
            return ((VideoSensor[])(results[0]));
        }

        /// <remarks/>
        public void VideoSensorGetAsync(uint[] sensorids) {
            this.VideoSensorGetAsync(sensorids, null);
        }

        /// <remarks/>
        public void VideoSensorGetAsync(uint[] sensorids, object userState) {
            if ((this.VideoSensorGetOperationCompleted == null)) {
                this.VideoSensorGetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetOperationCompleted);
            }
            this.InvokeAsync("VideoSensorGet", new object[] {
                        sensorids}, this.VideoSensorGetOperationCompleted, userState);
        }

        private void OnVideoSensorGetOperationCompleted(object arg) {
            if ((this.videoSensorGetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetCompleted(this, new VideoSensorGetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetSensorIdByHost", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetSensorIdByHostResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("sensor-id")]
        public SensorId VideoSensorGetSensorIdByHost(string host, uint port, uint channel) {
            object[] results = this.Invoke("VideoSensorGetSensorIdByHost", new object[] {
                        host,
                        port,
                        channel});
            return ((SensorId)(results[0]));
        }

        /// <remarks/>
        public void VideoSensorGetSensorIdByHostAsync(string host, uint port, uint channel) {
            this.VideoSensorGetSensorIdByHostAsync(host, port, channel, null);
        }

        /// <remarks/>
        public void VideoSensorGetSensorIdByHostAsync(string host, uint port, uint channel, object userState) {
            if ((this.VideoSensorGetSensorIdByHostOperationCompleted == null)) {
                this.VideoSensorGetSensorIdByHostOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetSensorIdByHostOperationCompleted);
            }
            this.InvokeAsync("VideoSensorGetSensorIdByHost", new object[] {
                        host,
                        port,
                        channel}, this.VideoSensorGetSensorIdByHostOperationCompleted, userState);
        }

        private void OnVideoSensorGetSensorIdByHostOperationCompleted(object arg) {
            if ((this.videoSensorGetSensorIdByHostCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetSensorIdByHostCompleted(this, new VideoSensorGetSensorIdByHostCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetFiltered", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetFilteredResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("sensor-infos")]
        public VideoSensor[] VideoSensorGetFiltered(
                    [System.Xml.Serialization.XmlElementAttribute("site-id", IsNullable=true)] System.Nullable<uint> siteid,
                    [System.Xml.Serialization.XmlElementAttribute("site-id", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool siteidSpecified,
                    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<int> status,
                    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool statusSpecified,
                    [System.Xml.Serialization.XmlElementAttribute("from-added-time", IsNullable=true)] System.Nullable<System.DateTime> fromaddedtime,
                    [System.Xml.Serialization.XmlElementAttribute("from-added-time", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool fromaddedtimeSpecified,
                    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] System.Nullable<GATEWAYENVIRONMENTTYPES> environment,
                    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool environmentSpecified,
                    [System.Xml.Serialization.XmlElementAttribute("has-rules", IsNullable=true)] System.Nullable<bool> hasrules,
                    [System.Xml.Serialization.XmlElementAttribute("has-rules", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool hasrulesSpecified,
                    [System.Xml.Serialization.XmlElementAttribute("is-active", IsNullable=true)] System.Nullable<bool> isactive,
                    [System.Xml.Serialization.XmlElementAttribute("is-active", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool isactiveSpecified,
                    [System.Xml.Serialization.XmlElementAttribute("has-calibration", IsNullable=true)] System.Nullable<bool> hascalibration,
                    [System.Xml.Serialization.XmlElementAttribute("has-calibration", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool hascalibrationSpecified,
                    [System.Xml.Serialization.XmlElementAttribute("instant-search-enabled", IsNullable=true)] System.Nullable<bool> instantsearchenabled,
                    [System.Xml.Serialization.XmlElementAttribute("instant-search-enabled", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool instantsearchenabledSpecified,
                    [System.Xml.Serialization.XmlElementAttribute("bi-enabled", IsNullable=true)] System.Nullable<bool> bienabled,
                    [System.Xml.Serialization.XmlElementAttribute("bi-enabled", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool bienabledSpecified,
                    [System.Xml.Serialization.XmlElementAttribute("asl-on", IsNullable=true)] System.Nullable<bool> aslon,
                    [System.Xml.Serialization.XmlElementAttribute("asl-on", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool aslonSpecified) {
            object[] results = this.Invoke("VideoSensorGetFiltered", new object[] {
                        siteid,
                        siteidSpecified,
                        status,
                        statusSpecified,
                        fromaddedtime,
                        fromaddedtimeSpecified,
                        environment,
                        environmentSpecified,
                        hasrules,
                        hasrulesSpecified,
                        isactive,
                        isactiveSpecified,
                        hascalibration,
                        hascalibrationSpecified,
                        instantsearchenabled,
                        instantsearchenabledSpecified,
                        bienabled,
                        bienabledSpecified,
                        aslon,
                        aslonSpecified});
            return ((VideoSensor[])(results[0]));
        }

        /// <remarks/>
        public void VideoSensorGetFilteredAsync(System.Nullable<uint> siteid, bool siteidSpecified, System.Nullable<int> status, bool statusSpecified, System.Nullable<System.DateTime> fromaddedtime, bool fromaddedtimeSpecified, System.Nullable<GATEWAYENVIRONMENTTYPES> environment, bool environmentSpecified, System.Nullable<bool> hasrules, bool hasrulesSpecified, System.Nullable<bool> isactive, bool isactiveSpecified, System.Nullable<bool> hascalibration, bool hascalibrationSpecified, System.Nullable<bool> instantsearchenabled, bool instantsearchenabledSpecified, System.Nullable<bool> bienabled, bool bienabledSpecified, System.Nullable<bool> aslon, bool aslonSpecified) {
            this.VideoSensorGetFilteredAsync(siteid, siteidSpecified, status, statusSpecified, fromaddedtime, fromaddedtimeSpecified, environment, environmentSpecified, hasrules, hasrulesSpecified, isactive, isactiveSpecified, hascalibration, hascalibrationSpecified, instantsearchenabled, instantsearchenabledSpecified, bienabled, bienabledSpecified, aslon, aslonSpecified, null);
        }

        /// <remarks/>
        public void VideoSensorGetFilteredAsync(System.Nullable<uint> siteid, bool siteidSpecified, System.Nullable<int> status, bool statusSpecified, System.Nullable<System.DateTime> fromaddedtime, bool fromaddedtimeSpecified, System.Nullable<GATEWAYENVIRONMENTTYPES> environment, bool environmentSpecified, System.Nullable<bool> hasrules, bool hasrulesSpecified, System.Nullable<bool> isactive, bool isactiveSpecified, System.Nullable<bool> hascalibration, bool hascalibrationSpecified, System.Nullable<bool> instantsearchenabled, bool instantsearchenabledSpecified, System.Nullable<bool> bienabled, bool bienabledSpecified, System.Nullable<bool> aslon, bool aslonSpecified, object userState) {
            if ((this.VideoSensorGetFilteredOperationCompleted == null)) {
                this.VideoSensorGetFilteredOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetFilteredOperationCompleted);
            }
            this.InvokeAsync("VideoSensorGetFiltered", new object[] {
                        siteid,
                        siteidSpecified,
                        status,
                        statusSpecified,
                        fromaddedtime,
                        fromaddedtimeSpecified,
                        environment,
                        environmentSpecified,
                        hasrules,
                        hasrulesSpecified,
                        isactive,
                        isactiveSpecified,
                        hascalibration,
                        hascalibrationSpecified,
                        instantsearchenabled,
                        instantsearchenabledSpecified,
                        bienabled,
                        bienabledSpecified,
                        aslon,
                        aslonSpecified}, this.VideoSensorGetFilteredOperationCompleted, userState);
        }

        private void OnVideoSensorGetFilteredOperationCompleted(object arg) {
            if ((this.videoSensorGetFilteredCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetFilteredCompleted(this, new VideoSensorGetFilteredCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetPtzPresets", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetPtzPresetsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("presets")]
        public PtzPreset[] VideoSensorGetPtzPresets([System.Xml.Serialization.XmlElementAttribute("sensor-id")] SensorId sensorid) {
            object[] results = this.Invoke("VideoSensorGetPtzPresets", new object[] {
                        sensorid});
            return ((PtzPreset[])(results[0]));
        }

        /// <remarks/>
        public void VideoSensorGetPtzPresetsAsync(SensorId sensorid) {
            this.VideoSensorGetPtzPresetsAsync(sensorid, null);
        }

        /// <remarks/>
        public void VideoSensorGetPtzPresetsAsync(SensorId sensorid, object userState) {
            if ((this.VideoSensorGetPtzPresetsOperationCompleted == null)) {
                this.VideoSensorGetPtzPresetsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetPtzPresetsOperationCompleted);
            }
            this.InvokeAsync("VideoSensorGetPtzPresets", new object[] {
                        sensorid}, this.VideoSensorGetPtzPresetsOperationCompleted, userState);
        }

        private void OnVideoSensorGetPtzPresetsOperationCompleted(object arg) {
            if ((this.videoSensorGetPtzPresetsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetPtzPresetsCompleted(this, new VideoSensorGetPtzPresetsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-UpdatePtzPreset", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-UpdatePtzPresetResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorUpdatePtzPreset(PtzPreset @params) {
            this.Invoke("VideoSensorUpdatePtzPreset", new object[] {
                        @params});
        }

        /// <remarks/>
        public void VideoSensorUpdatePtzPresetAsync(PtzPreset @params) {
            this.VideoSensorUpdatePtzPresetAsync(@params, null);
        }

        /// <remarks/>
        public void VideoSensorUpdatePtzPresetAsync(PtzPreset @params, object userState) {
            if ((this.VideoSensorUpdatePtzPresetOperationCompleted == null)) {
                this.VideoSensorUpdatePtzPresetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorUpdatePtzPresetOperationCompleted);
            }
            this.InvokeAsync("VideoSensorUpdatePtzPreset", new object[] {
                        @params}, this.VideoSensorUpdatePtzPresetOperationCompleted, userState);
        }

        private void OnVideoSensorUpdatePtzPresetOperationCompleted(object arg) {
            if ((this.videoSensorUpdatePtzPresetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorUpdatePtzPresetCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-AddPtzPreset", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-AddPtzPresetResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("preset-id")]
        public uint VideoSensorAddPtzPreset(PtzPreset @params) {
            object[] results = this.Invoke("VideoSensorAddPtzPreset", new object[] {
                        @params});
            return ((uint)(results[0]));
        }

        /// <remarks/>
        public void VideoSensorAddPtzPresetAsync(PtzPreset @params) {
            this.VideoSensorAddPtzPresetAsync(@params, null);
        }

        /// <remarks/>
        public void VideoSensorAddPtzPresetAsync(PtzPreset @params, object userState) {
            if ((this.VideoSensorAddPtzPresetOperationCompleted == null)) {
                this.VideoSensorAddPtzPresetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorAddPtzPresetOperationCompleted);
            }
            this.InvokeAsync("VideoSensorAddPtzPreset", new object[] {
                        @params}, this.VideoSensorAddPtzPresetOperationCompleted, userState);
        }

        private void OnVideoSensorAddPtzPresetOperationCompleted(object arg) {
            if ((this.videoSensorAddPtzPresetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorAddPtzPresetCompleted(this, new VideoSensorAddPtzPresetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-DeletePtzPreset", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-DeletePtzPresetResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorDeletePtzPreset([System.Xml.Serialization.XmlElementAttribute("preset-id")] uint presetid) {
            this.Invoke("VideoSensorDeletePtzPreset", new object[] {
                        presetid});
        }

        /// <remarks/>
        public void VideoSensorDeletePtzPresetAsync(uint presetid) {
            this.VideoSensorDeletePtzPresetAsync(presetid, null);
        }

        /// <remarks/>
        public void VideoSensorDeletePtzPresetAsync(uint presetid, object userState) {
            if ((this.VideoSensorDeletePtzPresetOperationCompleted == null)) {
                this.VideoSensorDeletePtzPresetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorDeletePtzPresetOperationCompleted);
            }
            this.InvokeAsync("VideoSensorDeletePtzPreset", new object[] {
                        presetid}, this.VideoSensorDeletePtzPresetOperationCompleted, userState);
        }

        private void OnVideoSensorDeletePtzPresetOperationCompleted(object arg) {
            if ((this.videoSensorDeletePtzPresetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorDeletePtzPresetCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-Update", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-UpdateResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorUpdate([System.Xml.Serialization.XmlElementAttribute("sensors")] VideoSensor[] sensors) {
            this.Invoke("VideoSensorUpdate", new object[] {
                        sensors});
        }

        /// <remarks/>
        public void VideoSensorUpdateAsync(VideoSensor[] sensors) {
            this.VideoSensorUpdateAsync(sensors, null);
        }

        /// <remarks/>
        public void VideoSensorUpdateAsync(VideoSensor[] sensors, object userState) {
            if ((this.VideoSensorUpdateOperationCompleted == null)) {
                this.VideoSensorUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorUpdateOperationCompleted);
            }
            this.InvokeAsync("VideoSensorUpdate", new object[] {
                        sensors}, this.VideoSensorUpdateOperationCompleted, userState);
        }

        private void OnVideoSensorUpdateOperationCompleted(object arg) {
            if ((this.videoSensorUpdateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorUpdateCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="PtzInterface-Update", RequestNamespace="urn:ViGateway", ResponseElementName="PtzInterface-UpdateResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PtzInterfaceUpdate([System.Xml.Serialization.XmlElementAttribute("sensors")] PtzInterface[] sensors) {
            this.Invoke("PtzInterfaceUpdate", new object[] {
                        sensors});
        }

        /// <remarks/>
        public void PtzInterfaceUpdateAsync(PtzInterface[] sensors) {
            this.PtzInterfaceUpdateAsync(sensors, null);
        }

        /// <remarks/>
        public void PtzInterfaceUpdateAsync(PtzInterface[] sensors, object userState) {
            if ((this.PtzInterfaceUpdateOperationCompleted == null)) {
                this.PtzInterfaceUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPtzInterfaceUpdateOperationCompleted);
            }
            this.InvokeAsync("PtzInterfaceUpdate", new object[] {
                        sensors}, this.PtzInterfaceUpdateOperationCompleted, userState);
        }

        private void OnPtzInterfaceUpdateOperationCompleted(object arg) {
            if ((this.ptzInterfaceUpdateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ptzInterfaceUpdateCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="PtzParams-Update", RequestNamespace="urn:ViGateway", ResponseElementName="PtzParams-UpdateResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PtzParamsUpdate(PtzParams @params) {
            this.Invoke("PtzParamsUpdate", new object[] {
                        @params});
        }

        /// <remarks/>
        public void PtzParamsUpdateAsync(PtzParams @params) {
            this.PtzParamsUpdateAsync(@params, null);
        }

        /// <remarks/>
        public void PtzParamsUpdateAsync(PtzParams @params, object userState) {
            if ((this.PtzParamsUpdateOperationCompleted == null)) {
                this.PtzParamsUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPtzParamsUpdateOperationCompleted);
            }
            this.InvokeAsync("PtzParamsUpdate", new object[] {
                        @params}, this.PtzParamsUpdateOperationCompleted, userState);
        }

        private void OnPtzParamsUpdateOperationCompleted(object arg) {
            if ((this.ptzParamsUpdateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ptzParamsUpdateCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="PtzParams-Get", RequestNamespace="urn:ViGateway", ResponseElementName="PtzParams-GetResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("params")]
        public PtzParams PtzParamsGet([System.Xml.Serialization.XmlElementAttribute("sensor-id")] uint sensorid) {
            object[] results = this.Invoke("PtzParamsGet", new object[] {
                        sensorid});
            return ((PtzParams)(results[0]));
        }

        /// <remarks/>
        public void PtzParamsGetAsync(uint sensorid) {
            this.PtzParamsGetAsync(sensorid, null);
        }

        /// <remarks/>
        public void PtzParamsGetAsync(uint sensorid, object userState) {
            if ((this.PtzParamsGetOperationCompleted == null)) {
                this.PtzParamsGetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPtzParamsGetOperationCompleted);
            }
            this.InvokeAsync("PtzParamsGet", new object[] {
                        sensorid}, this.PtzParamsGetOperationCompleted, userState);
        }

        private void OnPtzParamsGetOperationCompleted(object arg) {
            if ((this.ptzParamsGetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ptzParamsGetCompleted(this, new PtzParamsGetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-StartAsl", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-StartAslResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorStartAsl([System.Xml.Serialization.XmlElementAttribute("sensor-ids")] uint[] sensorids) {
            this.Invoke("VideoSensorStartAsl", new object[] {
                        sensorids});
        }

        /// <remarks/>
        public void VideoSensorStartAslAsync(uint[] sensorids) {
            this.VideoSensorStartAslAsync(sensorids, null);
        }

        /// <remarks/>
        public void VideoSensorStartAslAsync(uint[] sensorids, object userState) {
            if ((this.VideoSensorStartAslOperationCompleted == null)) {
                this.VideoSensorStartAslOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorStartAslOperationCompleted);
            }
            this.InvokeAsync("VideoSensorStartAsl", new object[] {
                        sensorids}, this.VideoSensorStartAslOperationCompleted, userState);
        }

        private void OnVideoSensorStartAslOperationCompleted(object arg) {
            if ((this.videoSensorStartAslCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorStartAslCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-StopAsl", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-StopAslResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorStopAsl([System.Xml.Serialization.XmlElementAttribute("sensor-ids")] uint[] sensorids) {
            this.Invoke("VideoSensorStopAsl", new object[] {
                        sensorids});
        }

        /// <remarks/>
        public void VideoSensorStopAslAsync(uint[] sensorids) {
            this.VideoSensorStopAslAsync(sensorids, null);
        }

        /// <remarks/>
        public void VideoSensorStopAslAsync(uint[] sensorids, object userState) {
            if ((this.VideoSensorStopAslOperationCompleted == null)) {
                this.VideoSensorStopAslOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorStopAslOperationCompleted);
            }
            this.InvokeAsync("VideoSensorStopAsl", new object[] {
                        sensorids}, this.VideoSensorStopAslOperationCompleted, userState);
        }

        private void OnVideoSensorStopAslOperationCompleted(object arg) {
            if ((this.videoSensorStopAslCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorStopAslCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-EnableMetadataRecording", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-MetadataRecordingResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorEnableMetadataRecording([System.Xml.Serialization.XmlElementAttribute("sensor-ids")] SensorId[] sensorids, bool enable) {
            this.Invoke("VideoSensorEnableMetadataRecording", new object[] {
                        sensorids,
                        enable});
        }

        /// <remarks/>
        public void VideoSensorEnableMetadataRecordingAsync(SensorId[] sensorids, bool enable) {
            this.VideoSensorEnableMetadataRecordingAsync(sensorids, enable, null);
        }

        /// <remarks/>
        public void VideoSensorEnableMetadataRecordingAsync(SensorId[] sensorids, bool enable, object userState) {
            if ((this.VideoSensorEnableMetadataRecordingOperationCompleted == null)) {
                this.VideoSensorEnableMetadataRecordingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorEnableMetadataRecordingOperationCompleted);
            }
            this.InvokeAsync("VideoSensorEnableMetadataRecording", new object[] {
                        sensorids,
                        enable}, this.VideoSensorEnableMetadataRecordingOperationCompleted, userState);
        }

        private void OnVideoSensorEnableMetadataRecordingOperationCompleted(object arg) {
            if ((this.videoSensorEnableMetadataRecordingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorEnableMetadataRecordingCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-EnableBI", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-EnableBIResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorEnableBI([System.Xml.Serialization.XmlElementAttribute("sensor-ids")] SensorId[] sensorids, bool enable) {
            this.Invoke("VideoSensorEnableBI", new object[] {
                        sensorids,
                        enable});
        }

        /// <remarks/>
        public void VideoSensorEnableBIAsync(SensorId[] sensorids, bool enable) {
            this.VideoSensorEnableBIAsync(sensorids, enable, null);
        }

        /// <remarks/>
        public void VideoSensorEnableBIAsync(SensorId[] sensorids, bool enable, object userState) {
            if ((this.VideoSensorEnableBIOperationCompleted == null)) {
                this.VideoSensorEnableBIOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorEnableBIOperationCompleted);
            }
            this.InvokeAsync("VideoSensorEnableBI", new object[] {
                        sensorids,
                        enable}, this.VideoSensorEnableBIOperationCompleted, userState);
        }
    }

    /// <remarks/>
    public delegate void VideoSensorGetCompletedEventHandler(object sender, VideoSensorGetCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class VideoSensorGetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal VideoSensorGetCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public VideoSensor[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((VideoSensor[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public delegate void VideoSensorGetSensorIdByHostCompletedEventHandler(object sender, VideoSensorGetSensorIdByHostCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class VideoSensorGetSensorIdByHostCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal VideoSensorGetSensorIdByHostCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public SensorId Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((SensorId)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public delegate void VideoSensorGetFilteredCompletedEventHandler(object sender, VideoSensorGetFilteredCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class VideoSensorGetFilteredCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal VideoSensorGetFilteredCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public VideoSensor[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((VideoSensor[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public delegate void VideoSensorGetPtzPresetsCompletedEventHandler(object sender, VideoSensorGetPtzPresetsCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class VideoSensorGetPtzPresetsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal VideoSensorGetPtzPresetsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public PtzPreset[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((PtzPreset[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public delegate void VideoSensorUpdatePtzPresetCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    public delegate void VideoSensorAddPtzPresetCompletedEventHandler(object sender, VideoSensorAddPtzPresetCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class VideoSensorAddPtzPresetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal VideoSensorAddPtzPresetCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public uint Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((uint)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public delegate void VideoSensorDeletePtzPresetCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    public delegate void VideoSensorUpdateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    public delegate void PtzInterfaceUpdateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    public delegate void PtzParamsUpdateCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    public delegate void PtzParamsGetCompletedEventHandler(object sender, PtzParamsGetCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PtzParamsGetCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        internal PtzParamsGetCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public PtzParams Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((PtzParams)(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public delegate void VideoSensorStartAslCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    public delegate void VideoSensorStopAslCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    public delegate void VideoSensorEnableMetadataRecordingCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <remarks/>
    public delegate void VideoSensorEnableBICompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
}
