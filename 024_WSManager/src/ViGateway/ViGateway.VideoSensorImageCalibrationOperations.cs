/*
 * Wraps the remote video-sensor SOAP operations as client methods: rules, frames, reference
 * images, calibrations, analytics activation, status history, object counts and Vms mapping. An
 * operation here normally comes in three forms. A blocking method calls Invoke and casts the
 * object array it returns. Two Async overloads exist, the shorter one forwarding a null userState.
 * The longer overload creates its SendOrPostCallback field on first use and passes it to
 * InvokeAsync; when the reply arrives, that callback unpacks InvokeCompletedEventArgs and raises
 * the matching completed event only if a handler is attached.
 */
namespace WSManager.ViGateway {
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    public partial class ViGateway : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Runs when an EnableBI call started through InvokeAsync finishes. The operation has no
        /// result, so the event gets plain AsyncCompletedEventArgs with only the error, the
        /// cancelled flag and the userState. With no subscriber the outcome, including any error,
        /// goes nowhere.
        /// </summary>
        private void OnVideoSensorEnableBIOperationCompleted(object arg) {
            if ((this.videoSensorEnableBICompleted != null)) {
                // The cast relies on InvokeAsync passing InvokeCompletedEventArgs to its callback.
                // A failed or faulted call does not throw here; the exception arrives in Error and
                // is handed on to the handler.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorEnableBICompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Wrapped literal style: the request is one element, VideoSensor-GetRules in urn:ViGateway,
        /// with each parameter as a child element. The server matches the XML element names, not
        /// the C# names, so a C# parameter rename is harmless but changing an XmlElement name
        /// breaks the call. The guid is IsNullable, so a null guid is sent as an element marked
        /// xsi:nil rather than left out.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetRules", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetRulesResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("rules")]
        public Rule[] VideoSensorGetRules([System.Xml.Serialization.XmlElementAttribute("sensor-ids")] SensorId[] sensorids, [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string guid) {
            // Invoke looks up this method by the name string and reads its SOAP attributes to
            // build the request, then blocks until the reply. A server fault surfaces as a
            // SoapException. The string must therefore stay equal to the C# method name, and the
            // array must list the arguments in parameter order.
            object[] results = this.Invoke("VideoSensorGetRules", new object[] {
                        sensorids,
                        guid});
            // Invoke returns the return value first, followed by any out or ref values. Here there
            // is only the rules element, already deserialized into a Rule array, so index 0 is the
            // whole result.
            return ((Rule[])(results[0]));
        }
        
        /// <summary>
        /// Passes a null userState, so handlers see UserState null. Callers that start several
        /// overlapping GetRules calls this way cannot tell which reply belongs to which request.
        /// </summary>
        public void VideoSensorGetRulesAsync(SensorId[] sensorids, string guid) {
            this.VideoSensorGetRulesAsync(sensorids, guid, null);
        }
        
        public void VideoSensorGetRulesAsync(SensorId[] sensorids, string guid, object userState) {
            // The delegate is built on the first async call and stored in the field. Later calls
            // reuse the same delegate rather than allocating a new one each time.
            if ((this.VideoSensorGetRulesOperationCompleted == null)) {
                this.VideoSensorGetRulesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetRulesOperationCompleted);
            }
            // InvokeAsync returns at once. The reply is posted to the callback through the
            // AsyncOperation captured at this moment, so in a UI application the completed event
            // runs on the thread that started the call. userState travels unchanged to the event
            // args.
            this.InvokeAsync("VideoSensorGetRules", new object[] {
                        sensorids,
                        guid}, this.VideoSensorGetRulesOperationCompleted, userState);
        }
        
        /// <summary>
        /// Hands the raw Results array to the typed VideoSensorGetRulesCompletedEventArgs, so
        /// handlers reach the rules without indexing. Error, Cancelled and UserState are passed
        /// along as they came from InvokeAsync.
        /// </summary>
        private void OnVideoSensorGetRulesOperationCompleted(object arg) {
            if ((this.videoSensorGetRulesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetRulesCompleted(this, new VideoSensorGetRulesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Request element VideoSensor-GetRulesBySensorExternalId. externalId is marked nullable,
        /// so a null id is sent as a nil element. statRulesOnly has no attribute, so its element
        /// takes the parameter name and is always present, false included.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetRulesBySensorExternalId", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetRulesBySensorExternalIdResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("rules")]
        public Rule[] VideoSensorGetRulesBySensorExternalId([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] string externalId, bool statRulesOnly) {
            // The two arguments go into the array in declaration order, the bool boxed. Reordering
            // them would pair the wrong value with each element.
            object[] results = this.Invoke("VideoSensorGetRulesBySensorExternalId", new object[] {
                        externalId,
                        statRulesOnly});
            // Index 0 holds the rules element of the reply, cast to a Rule array exactly as in
            // VideoSensorGetRules.
            return ((Rule[])(results[0]));
        }
        
        public void VideoSensorGetRulesBySensorExternalIdAsync(string externalId, bool statRulesOnly) {
            this.VideoSensorGetRulesBySensorExternalIdAsync(externalId, statRulesOnly, null);
        }
        
        /// <summary>
        /// Same pattern as the other Async overloads: a lazily created callback field and userState
        /// passed straight through to the completed event.
        /// </summary>
        public void VideoSensorGetRulesBySensorExternalIdAsync(string externalId, bool statRulesOnly, object userState) {
            if ((this.VideoSensorGetRulesBySensorExternalIdOperationCompleted == null)) {
                this.VideoSensorGetRulesBySensorExternalIdOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetRulesBySensorExternalIdOperationCompleted);
            }
            this.InvokeAsync("VideoSensorGetRulesBySensorExternalId", new object[] {
                        externalId,
                        statRulesOnly}, this.VideoSensorGetRulesBySensorExternalIdOperationCompleted, userState);
        }
        
        /// <summary>
        /// The typed event args receive the unindexed Results array. The handler reads the rule
        /// list from there, after the args check Error.
        /// </summary>
        private void OnVideoSensorGetRulesBySensorExternalIdOperationCompleted(object arg) {
            if ((this.videoSensorGetRulesBySensorExternalIdCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetRulesBySensorExternalIdCompleted(this, new VideoSensorGetRulesBySensorExternalIdCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Fetches frames for several sensors in one request. Each id becomes its own sibling
        /// sensor-ids element, with no wrapping element. For example, an array {3, 7} sends two
        /// sensor-ids elements, while a null or empty array sends none.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetFrame", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetFrameResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("frames")]
        public Frame[] VideoSensorGetFrame([System.Xml.Serialization.XmlElementAttribute("sensor-ids")] uint[] sensorids) {
            object[] results = this.Invoke("VideoSensorGetFrame", new object[] {
                        sensorids});
            // Repeated frames elements in the reply are gathered into a single Frame array at
            // index 0.
            return ((Frame[])(results[0]));
        }
        
        public void VideoSensorGetFrameAsync(uint[] sensorids) {
            this.VideoSensorGetFrameAsync(sensorids, null);
        }
        
        public void VideoSensorGetFrameAsync(uint[] sensorids, object userState) {
            // Callback field for GetFrame, created once and reused by every later async GetFrame
            // call on this instance.
            if ((this.VideoSensorGetFrameOperationCompleted == null)) {
                this.VideoSensorGetFrameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetFrameOperationCompleted);
            }
            this.InvokeAsync("VideoSensorGetFrame", new object[] {
                        sensorids}, this.VideoSensorGetFrameOperationCompleted, userState);
        }
        
        /// <summary>
        /// Results go unchanged into VideoSensorGetFrameCompletedEventArgs. Subscribers get the
        /// Frame array from there, not from this method.
        /// </summary>
        private void OnVideoSensorGetFrameOperationCompleted(object arg) {
            if ((this.videoSensorGetFrameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetFrameCompleted(this, new VideoSensorGetFrameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Single-sensor variant. It reports success through the succeeded element as the bool
        /// return value, and returns the frame as the string out parameter strFrame instead of a
        /// Frame object.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetFrameEx", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetFrameExResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("succeeded")]
        public bool VideoSensorGetFrameEx(uint sensorId, out string strFrame) {
            // Only sensorId goes into the request. An out parameter has no input value, so nothing
            // is sent for strFrame.
            object[] results = this.Invoke("VideoSensorGetFrameEx", new object[] {
                        sensorId});
            // Index 0 is the succeeded return value and index 1 is the strFrame element from the
            // reply. The out value is assigned before the return, as C# requires on every normal
            // exit.
            strFrame = ((string)(results[1]));
            return ((bool)(results[0]));
        }
        
        public void VideoSensorGetFrameExAsync(uint sensorId) {
            this.VideoSensorGetFrameExAsync(sensorId, null);
        }
        
        /// <summary>
        /// The async form has no out parameter. Both the success flag and the frame string come
        /// back only inside the Results array of the completed event.
        /// </summary>
        public void VideoSensorGetFrameExAsync(uint sensorId, object userState) {
            if ((this.VideoSensorGetFrameExOperationCompleted == null)) {
                this.VideoSensorGetFrameExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetFrameExOperationCompleted);
            }
            this.InvokeAsync("VideoSensorGetFrameEx", new object[] {
                        sensorId}, this.VideoSensorGetFrameExOperationCompleted, userState);
        }
        
        /// <summary>
        /// VideoSensorGetFrameExCompletedEventArgs receives both result slots at once, so the flag
        /// and the frame string stay together for the handler.
        /// </summary>
        private void OnVideoSensorGetFrameExOperationCompleted(object arg) {
            if ((this.videoSensorGetFrameExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetFrameExCompleted(this, new VideoSensorGetFrameExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same request shape as VideoSensorGetFrame, with sensor ids as repeated sensor-ids
        /// elements. The reply's ref-images elements become a ReferenceImage array.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetReferenceImage", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetReferenceImageResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("ref-images")]
        public ReferenceImage[] VideoSensorGetReferenceImage([System.Xml.Serialization.XmlElementAttribute("sensor-ids")] uint[] sensorids) {
            object[] results = this.Invoke("VideoSensorGetReferenceImage", new object[] {
                        sensorids});
            // Index 0 is the ref-images content. No out or ref values follow.
            return ((ReferenceImage[])(results[0]));
        }
        
        public void VideoSensorGetReferenceImageAsync(uint[] sensorids) {
            this.VideoSensorGetReferenceImageAsync(sensorids, null);
        }
        
        public void VideoSensorGetReferenceImageAsync(uint[] sensorids, object userState) {
            // One callback field per operation keeps completions of different operations apart,
            // even when several run at once on one client.
            if ((this.VideoSensorGetReferenceImageOperationCompleted == null)) {
                this.VideoSensorGetReferenceImageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetReferenceImageOperationCompleted);
            }
            this.InvokeAsync("VideoSensorGetReferenceImage", new object[] {
                        sensorids}, this.VideoSensorGetReferenceImageOperationCompleted, userState);
        }
        
        /// <summary>
        /// Results are handed to VideoSensorGetReferenceImageCompletedEventArgs unchanged, along
        /// with the error, cancelled flag and user state.
        /// </summary>
        private void OnVideoSensorGetReferenceImageOperationCompleted(object arg) {
            if ((this.videoSensorGetReferenceImageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetReferenceImageCompleted(this, new VideoSensorGetReferenceImageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// Has no return value. sensorids is a ref parameter: it is sent in the request, and the
        /// sensor-ids elements of the response are read back into it.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-CreateReferenceImage", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-CreateReferenceImageResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorCreateReferenceImage([System.Xml.Serialization.XmlElementAttribute("sensor-ids")] ref uint[] sensorids) {
            object[] results = this.Invoke("VideoSensorCreateReferenceImage", new object[] {
                        sensorids});
            // With a void return and a single ref parameter, index 0 holds the sensor-ids values
            // from the reply. The caller's variable is replaced by that array, whose length may
            // differ from the one sent.
            sensorids = ((uint[])(results[0]));
        }
        
        public void VideoSensorCreateReferenceImageAsync(uint[] sensorids) {
            this.VideoSensorCreateReferenceImageAsync(sensorids, null);
        }
        
        /// <summary>
        /// The async form cannot update the caller's variable. The array returned by the server is
        /// available only through VideoSensorCreateReferenceImageCompletedEventArgs.
        /// </summary>
        public void VideoSensorCreateReferenceImageAsync(uint[] sensorids, object userState) {
            if ((this.VideoSensorCreateReferenceImageOperationCompleted == null)) {
                this.VideoSensorCreateReferenceImageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorCreateReferenceImageOperationCompleted);
            }
            this.InvokeAsync("VideoSensorCreateReferenceImage", new object[] {
                        sensorids}, this.VideoSensorCreateReferenceImageOperationCompleted, userState);
        }
        
        /// <summary>
        /// Passes Results on so the handler can read the sensor-ids array that the synchronous form
        /// would have written into its ref argument.
        /// </summary>
        private void OnVideoSensorCreateReferenceImageOperationCompleted(object arg) {
            if ((this.videoSensorCreateReferenceImageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorCreateReferenceImageCompleted(this, new VideoSensorCreateReferenceImageCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// refimage is sent as xsd:hexBinary, two hex characters per byte. A 1000-byte image
        /// therefore becomes 2000 characters of element text, so payload size roughly doubles on
        /// the wire.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-AddReferenceImage", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-AddReferenceImageResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorAddReferenceImage([System.Xml.Serialization.XmlElementAttribute("sensor-ids")] uint[] sensorids, [System.Xml.Serialization.XmlElementAttribute("ref-image", DataType="hexBinary")] byte[] refimage) {
            // The operation defines no reply values, so the returned array is discarded. The call
            // still blocks until the reply and throws on a fault.
            this.Invoke("VideoSensorAddReferenceImage", new object[] {
                        sensorids,
                        refimage});
        }
        
        public void VideoSensorAddReferenceImageAsync(uint[] sensorids, byte[] refimage) {
            this.VideoSensorAddReferenceImageAsync(sensorids, refimage, null);
        }
        
        public void VideoSensorAddReferenceImageAsync(uint[] sensorids, byte[] refimage, object userState) {
            if ((this.VideoSensorAddReferenceImageOperationCompleted == null)) {
                this.VideoSensorAddReferenceImageOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorAddReferenceImageOperationCompleted);
            }
            this.InvokeAsync("VideoSensorAddReferenceImage", new object[] {
                        sensorids,
                        refimage}, this.VideoSensorAddReferenceImageOperationCompleted, userState);
        }
        
        /// <summary>
        /// No result to deliver, so plain AsyncCompletedEventArgs carries only Error, Cancelled and
        /// UserState. A handler must check Error itself to learn whether the image was stored.
        /// </summary>
        private void OnVideoSensorAddReferenceImageOperationCompleted(object arg) {
            if ((this.videoSensorAddReferenceImageCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorAddReferenceImageCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// sensor-id carries a single uint. metadata has no IsNullable setting, so a null string
        /// leaves the metadata element out entirely rather than sending it as nil.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-AddReferenceImageMetadata", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-AddReferenceImageMetadataResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorAddReferenceImageMetadata([System.Xml.Serialization.XmlElementAttribute("sensor-id")] uint sensorid, string metadata) {
            // Fire-and-wait call with nothing returned. Success is known only by the absence of an
            // exception.
            this.Invoke("VideoSensorAddReferenceImageMetadata", new object[] {
                        sensorid,
                        metadata});
        }
        
        public void VideoSensorAddReferenceImageMetadataAsync(uint sensorid, string metadata) {
            this.VideoSensorAddReferenceImageMetadataAsync(sensorid, metadata, null);
        }
        
        public void VideoSensorAddReferenceImageMetadataAsync(uint sensorid, string metadata, object userState) {
            // Lazily created callback, reused for every later AddReferenceImageMetadata async call
            // on this instance.
            if ((this.VideoSensorAddReferenceImageMetadataOperationCompleted == null)) {
                this.VideoSensorAddReferenceImageMetadataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorAddReferenceImageMetadataOperationCompleted);
            }
            this.InvokeAsync("VideoSensorAddReferenceImageMetadata", new object[] {
                        sensorid,
                        metadata}, this.VideoSensorAddReferenceImageMetadataOperationCompleted, userState);
        }
        
        private void OnVideoSensorAddReferenceImageMetadataOperationCompleted(object arg) {
            if ((this.videoSensorAddReferenceImageMetadataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorAddReferenceImageMetadataCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes a SensorId object rather than a bare uint. XmlSerializer writes it as the single
        /// sensor-id element. The reply's calibrations elements form the returned array.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetCalibrations", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetCalibrationsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("calibrations")]
        public Calibration[] VideoSensorGetCalibrations([System.Xml.Serialization.XmlElementAttribute("sensor-id")] SensorId sensorid) {
            object[] results = this.Invoke("VideoSensorGetCalibrations", new object[] {
                        sensorid});
            return ((Calibration[])(results[0]));
        }
        
        public void VideoSensorGetCalibrationsAsync(SensorId sensorid) {
            this.VideoSensorGetCalibrationsAsync(sensorid, null);
        }
        
        public void VideoSensorGetCalibrationsAsync(SensorId sensorid, object userState) {
            // Callback field for GetCalibrations, built on first use only.
            if ((this.VideoSensorGetCalibrationsOperationCompleted == null)) {
                this.VideoSensorGetCalibrationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetCalibrationsOperationCompleted);
            }
            this.InvokeAsync("VideoSensorGetCalibrations", new object[] {
                        sensorid}, this.VideoSensorGetCalibrationsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Typed VideoSensorGetCalibrationsCompletedEventArgs receives the Results array so
        /// handlers get the Calibration array.
        /// </summary>
        private void OnVideoSensorGetCalibrationsOperationCompleted(object arg) {
            if ((this.videoSensorGetCalibrationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetCalibrationsCompleted(this, new VideoSensorGetCalibrationsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Each Calibration is written as its own sibling calibrations element after sensor-id. A
        /// null or empty array sends the sensor-id element alone.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-AddCalibrations", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-AddCalibrationsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorAddCalibrations([System.Xml.Serialization.XmlElementAttribute("sensor-id")] SensorId sensorid, [System.Xml.Serialization.XmlElementAttribute("calibrations")] Calibration[] calibrations) {
            this.Invoke("VideoSensorAddCalibrations", new object[] {
                        sensorid,
                        calibrations});
        }
        
        /// <summary>
        /// Null userState. With several overlapping add calls, the replies cannot be matched to
        /// their requests.
        /// </summary>
        public void VideoSensorAddCalibrationsAsync(SensorId sensorid, Calibration[] calibrations) {
            this.VideoSensorAddCalibrationsAsync(sensorid, calibrations, null);
        }
        
        public void VideoSensorAddCalibrationsAsync(SensorId sensorid, Calibration[] calibrations, object userState) {
            if ((this.VideoSensorAddCalibrationsOperationCompleted == null)) {
                this.VideoSensorAddCalibrationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorAddCalibrationsOperationCompleted);
            }
            this.InvokeAsync("VideoSensorAddCalibrations", new object[] {
                        sensorid,
                        calibrations}, this.VideoSensorAddCalibrationsOperationCompleted, userState);
        }
        
        private void OnVideoSensorAddCalibrationsOperationCompleted(object arg) {
            if ((this.videoSensorAddCalibrationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorAddCalibrationsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes by id: each uint becomes a repeated calibration-ids element under the same
        /// sensor-id. An empty array sends no ids at all.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-DelCalibrations", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-DelCalibrationsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorDelCalibrations([System.Xml.Serialization.XmlElementAttribute("sensor-id")] SensorId sensorid, [System.Xml.Serialization.XmlElementAttribute("calibration-ids")] uint[] calibrationids) {
            this.Invoke("VideoSensorDelCalibrations", new object[] {
                        sensorid,
                        calibrationids});
        }
        
        public void VideoSensorDelCalibrationsAsync(SensorId sensorid, uint[] calibrationids) {
            this.VideoSensorDelCalibrationsAsync(sensorid, calibrationids, null);
        }
        
        public void VideoSensorDelCalibrationsAsync(SensorId sensorid, uint[] calibrationids, object userState) {
            // Same lazy callback creation as the other operations, here for DelCalibrations.
            if ((this.VideoSensorDelCalibrationsOperationCompleted == null)) {
                this.VideoSensorDelCalibrationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorDelCalibrationsOperationCompleted);
            }
            this.InvokeAsync("VideoSensorDelCalibrations", new object[] {
                        sensorid,
                        calibrationids}, this.VideoSensorDelCalibrationsOperationCompleted, userState);
        }
        
        private void OnVideoSensorDelCalibrationsOperationCompleted(object arg) {
            if ((this.videoSensorDelCalibrationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorDelCalibrationsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same request shape as VideoSensorAddCalibrations. Only the request element name,
        /// VideoSensor-UpdateCalibrations, tells the server which operation is meant.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-UpdateCalibrations", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-UpdateCalibrationsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorUpdateCalibrations([System.Xml.Serialization.XmlElementAttribute("sensor-id")] SensorId sensorid, [System.Xml.Serialization.XmlElementAttribute("calibrations")] Calibration[] calibrations) {
            this.Invoke("VideoSensorUpdateCalibrations", new object[] {
                        sensorid,
                        calibrations});
        }
        
        public void VideoSensorUpdateCalibrationsAsync(SensorId sensorid, Calibration[] calibrations) {
            this.VideoSensorUpdateCalibrationsAsync(sensorid, calibrations, null);
        }
        
        public void VideoSensorUpdateCalibrationsAsync(SensorId sensorid, Calibration[] calibrations, object userState) {
            if ((this.VideoSensorUpdateCalibrationsOperationCompleted == null)) {
                this.VideoSensorUpdateCalibrationsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorUpdateCalibrationsOperationCompleted);
            }
            this.InvokeAsync("VideoSensorUpdateCalibrations", new object[] {
                        sensorid,
                        calibrations}, this.VideoSensorUpdateCalibrationsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Update returns nothing, so completion carries only the error state, cancellation and
        /// userState.
        /// </summary>
        private void OnVideoSensorUpdateCalibrationsOperationCompleted(object arg) {
            if ((this.videoSensorUpdateCalibrationsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorUpdateCalibrationsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// sensor-id holds the SensorId, include-vqm holds includevqm, and activate and duration
        /// keep their parameter names. The three value-type elements are always present, even when
        /// false or 0.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-ActivateAnalytics", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-ActivateAnalyticsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorActivateAnalytics([System.Xml.Serialization.XmlElementAttribute("sensor-id")] SensorId sensorid, bool activate, [System.Xml.Serialization.XmlElementAttribute("include-vqm")] bool includevqm, int duration) {
            // Argument order in the array must match the parameter order, since Invoke pairs
            // values with parameters by position.
            this.Invoke("VideoSensorActivateAnalytics", new object[] {
                        sensorid,
                        activate,
                        includevqm,
                        duration});
        }
        
        public void VideoSensorActivateAnalyticsAsync(SensorId sensorid, bool activate, bool includevqm, int duration) {
            this.VideoSensorActivateAnalyticsAsync(sensorid, activate, includevqm, duration, null);
        }
        
        public void VideoSensorActivateAnalyticsAsync(SensorId sensorid, bool activate, bool includevqm, int duration, object userState) {
            if ((this.VideoSensorActivateAnalyticsOperationCompleted == null)) {
                this.VideoSensorActivateAnalyticsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorActivateAnalyticsOperationCompleted);
            }
            // All four values, plus the callback and userState, go to InvokeAsync. The event
            // reports only whether the call failed or was cancelled.
            this.InvokeAsync("VideoSensorActivateAnalytics", new object[] {
                        sensorid,
                        activate,
                        includevqm,
                        duration}, this.VideoSensorActivateAnalyticsOperationCompleted, userState);
        }
        
        private void OnVideoSensorActivateAnalyticsOperationCompleted(object arg) {
            if ((this.videoSensorActivateAnalyticsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorActivateAnalyticsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// from-time and to-time are xsd:dateTime. XmlSerializer writes a Utc value with Z, a Local
        /// value with the machine's offset, and an Unspecified value with no zone. The Kind of the
        /// DateTime values therefore affects which instants the server receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetStatusHistory", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetStatusHistoryResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("status-history")]
        public StatusHistory[] VideoSensorGetStatusHistory([System.Xml.Serialization.XmlElementAttribute("sensor-id")] uint sensorid, [System.Xml.Serialization.XmlElementAttribute("from-time")] System.DateTime fromtime, [System.Xml.Serialization.XmlElementAttribute("to-time")] System.DateTime totime) {
            object[] results = this.Invoke("VideoSensorGetStatusHistory", new object[] {
                        sensorid,
                        fromtime,
                        totime});
            // Index 0 holds the status-history elements of the reply, collected into a
            // StatusHistory array.
            return ((StatusHistory[])(results[0]));
        }
        
        public void VideoSensorGetStatusHistoryAsync(uint sensorid, System.DateTime fromtime, System.DateTime totime) {
            this.VideoSensorGetStatusHistoryAsync(sensorid, fromtime, totime, null);
        }
        
        public void VideoSensorGetStatusHistoryAsync(uint sensorid, System.DateTime fromtime, System.DateTime totime, object userState) {
            if ((this.VideoSensorGetStatusHistoryOperationCompleted == null)) {
                this.VideoSensorGetStatusHistoryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetStatusHistoryOperationCompleted);
            }
            // The DateTime values are boxed into the array unchanged. Their Kind is kept and
            // applied when the request is serialized.
            this.InvokeAsync("VideoSensorGetStatusHistory", new object[] {
                        sensorid,
                        fromtime,
                        totime}, this.VideoSensorGetStatusHistoryOperationCompleted, userState);
        }
        
        /// <summary>
        /// VideoSensorGetStatusHistoryCompletedEventArgs receives the raw Results for the handler
        /// to read the history array.
        /// </summary>
        private void OnVideoSensorGetStatusHistoryOperationCompleted(object arg) {
            if ((this.videoSensorGetStatusHistoryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetStatusHistoryCompleted(this, new VideoSensorGetStatusHistoryCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same sensor-id and time-window shape as VideoSensorGetStatusHistory, including the
        /// DateTime Kind rule. The reply's object-counts elements become an ObjectCounts array.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-GetObjectCounts", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-GetObjectCountsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("object-counts")]
        public ObjectCounts[] VideoSensorGetObjectCounts([System.Xml.Serialization.XmlElementAttribute("sensor-id")] uint sensorid, [System.Xml.Serialization.XmlElementAttribute("from-time")] System.DateTime fromtime, [System.Xml.Serialization.XmlElementAttribute("to-time")] System.DateTime totime) {
            object[] results = this.Invoke("VideoSensorGetObjectCounts", new object[] {
                        sensorid,
                        fromtime,
                        totime});
            // Index 0 is the only result: the object counts for the requested window.
            return ((ObjectCounts[])(results[0]));
        }
        
        public void VideoSensorGetObjectCountsAsync(uint sensorid, System.DateTime fromtime, System.DateTime totime) {
            this.VideoSensorGetObjectCountsAsync(sensorid, fromtime, totime, null);
        }
        
        public void VideoSensorGetObjectCountsAsync(uint sensorid, System.DateTime fromtime, System.DateTime totime, object userState) {
            if ((this.VideoSensorGetObjectCountsOperationCompleted == null)) {
                this.VideoSensorGetObjectCountsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorGetObjectCountsOperationCompleted);
            }
            this.InvokeAsync("VideoSensorGetObjectCounts", new object[] {
                        sensorid,
                        fromtime,
                        totime}, this.VideoSensorGetObjectCountsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Typed VideoSensorGetObjectCountsCompletedEventArgs receives Results, Error, Cancelled
        /// and UserState as given.
        /// </summary>
        private void OnVideoSensorGetObjectCountsOperationCompleted(object arg) {
            if ((this.videoSensorGetObjectCountsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorGetObjectCountsCompleted(this, new VideoSensorGetObjectCountsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <summary>
        /// None of the parameters has an XmlElement name, so the elements are sensorId,
        /// sourceStreamInfo, vmsId and name. A null sourceStreamInfo or name leaves that element
        /// out of the request.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-MapToVms", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-AttachToVmsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorMapToVms(uint sensorId, string sourceStreamInfo, uint vmsId, string name) {
            // The four values are sent in parameter order. Nothing comes back except a possible
            // fault, which is thrown here as an exception.
            this.Invoke("VideoSensorMapToVms", new object[] {
                        sensorId,
                        sourceStreamInfo,
                        vmsId,
                        name});
        }
        
        public void VideoSensorMapToVmsAsync(uint sensorId, string sourceStreamInfo, uint vmsId, string name) {
            this.VideoSensorMapToVmsAsync(sensorId, sourceStreamInfo, vmsId, name, null);
        }
        
        public void VideoSensorMapToVmsAsync(uint sensorId, string sourceStreamInfo, uint vmsId, string name, object userState) {
            // Callback for MapToVms, created once and then reused for every async call of this
            // operation.
            if ((this.VideoSensorMapToVmsOperationCompleted == null)) {
                this.VideoSensorMapToVmsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorMapToVmsOperationCompleted);
            }
            this.InvokeAsync("VideoSensorMapToVms", new object[] {
                        sensorId,
                        sourceStreamInfo,
                        vmsId,
                        name}, this.VideoSensorMapToVmsOperationCompleted, userState);
        }
        
        private void OnVideoSensorMapToVmsOperationCompleted(object arg) {
            if ((this.videoSensorMapToVmsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorMapToVmsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes only the sensor id, sent as an element named sensorId. The reply carries no
        /// values.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoSensor-UnMapFromVms", RequestNamespace="urn:ViGateway", ResponseElementName="VideoSensor-UnMapFromVmsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void VideoSensorUnMapFromVms(uint sensorId) {
            this.Invoke("VideoSensorUnMapFromVms", new object[] {
                        sensorId});
        }
        
        public void VideoSensorUnMapFromVmsAsync(uint sensorId) {
            this.VideoSensorUnMapFromVmsAsync(sensorId, null);
        }
        
        /// <remarks/>
        public void VideoSensorUnMapFromVmsAsync(uint sensorId, object userState) {
            // The last operation follows the same lazy callback pattern, creating its
            // SendOrPostCallback on the first async call.
            if ((this.VideoSensorUnMapFromVmsOperationCompleted == null)) {
                this.VideoSensorUnMapFromVmsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoSensorUnMapFromVmsOperationCompleted);
            }
            this.InvokeAsync("VideoSensorUnMapFromVms", new object[] {
                        sensorId}, this.VideoSensorUnMapFromVmsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Raises the unmap event with plain AsyncCompletedEventArgs. If no handler is attached,
        /// any error from the call is not seen by anyone.
        /// </summary>
        private void OnVideoSensorUnMapFromVmsOperationCompleted(object arg) {
            if ((this.videoSensorUnMapFromVmsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.videoSensorUnMapFromVmsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
