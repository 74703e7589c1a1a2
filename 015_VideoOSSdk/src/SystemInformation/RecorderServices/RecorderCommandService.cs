namespace VideoOS.Sdk.SystemInformation.RecorderServices {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.1432")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="RecorderCommandServiceSoap", Namespace="http://videoos.net/2/XProtectCSRecorderCommand")]
    public class RecorderCommandService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback PTZMoveAbsoluteOperationCompleted;
        
        private System.Threading.SendOrPostCallback PTZMoveRelativeOperationCompleted;
        
        private System.Threading.SendOrPostCallback PTZMoveHomeOperationCompleted;
        
        private System.Threading.SendOrPostCallback PTZMoveStartOperationCompleted;
        
        private System.Threading.SendOrPostCallback PTZMoveStopOperationCompleted;
        
        private System.Threading.SendOrPostCallback PTZCenterOperationCompleted;
        
        private System.Threading.SendOrPostCallback PTZRectangleOperationCompleted;
        
        private System.Threading.SendOrPostCallback PTZGetAbsolutePositionOperationCompleted;
        
        private System.Threading.SendOrPostCallback PresetGetListOperationCompleted;
        
        private System.Threading.SendOrPostCallback PresetMoveToOperationCompleted;
        
        private System.Threading.SendOrPostCallback PresetSetOperationCompleted;
        
        private System.Threading.SendOrPostCallback OutputActivateOperationCompleted;
        
        private System.Threading.SendOrPostCallback OutputDeactivateOperationCompleted;
        
        private System.Threading.SendOrPostCallback OutputTriggerOperationCompleted;
        
        private System.Threading.SendOrPostCallback OutputGetStateOperationCompleted;
        
        private System.Threading.SendOrPostCallback SequencesGetTypesOperationCompleted;
        
        private System.Threading.SendOrPostCallback SequencesGetOperationCompleted;
        
        private System.Threading.SendOrPostCallback SequencesGetAroundOperationCompleted;
        
        private System.Threading.SendOrPostCallback SequencesGetAroundWithSpanOperationCompleted;
        
        private System.Threading.SendOrPostCallback TimeLineInformationGetOperationCompleted;
        
        private System.Threading.SendOrPostCallback SmartSearchStartOperationCompleted;
        
        private System.Threading.SendOrPostCallback SmartSearchCancelOperationCompleted;
        
        private System.Threading.SendOrPostCallback SmartSearchGetStatusOperationCompleted;
        
        private System.Threading.SendOrPostCallback SmartSearchGetResultOperationCompleted;
        
        private System.Threading.SendOrPostCallback ControlLiveStreamOperationCompleted;
        
        private System.Threading.SendOrPostCallback JPEGGetAtOperationCompleted;
        
        private System.Threading.SendOrPostCallback JPEGGetAtOrBeforeOperationCompleted;
        
        private System.Threading.SendOrPostCallback JPEGGetAtOrAfterOperationCompleted;
        
        private System.Threading.SendOrPostCallback InputGetStateOperationCompleted;

        private System.Threading.SendOrPostCallback StartRecordingOperationCompleted;

        private System.Threading.SendOrPostCallback SendDriverCommandOperationCompleted;

        private System.Threading.SendOrPostCallback MulticastStartOperationCompleted;

        private System.Threading.SendOrPostCallback MulticastContinueOperationCompleted;

        private System.Threading.SendOrPostCallback MulticastStopOperationCompleted;

        public RecorderCommandService() {
            this.Url = "http://videoos.net/2/XProtectCSRecorderCommand";
        }
        
        public event GetVersionCompletedEventHandler GetVersionCompleted;
        
        public event PTZMoveAbsoluteCompletedEventHandler PTZMoveAbsoluteCompleted;
        
        public event PTZMoveRelativeCompletedEventHandler PTZMoveRelativeCompleted;
        
        public event PTZMoveHomeCompletedEventHandler PTZMoveHomeCompleted;
        
        public event PTZMoveStartCompletedEventHandler PTZMoveStartCompleted;
        
        public event PTZMoveStopCompletedEventHandler PTZMoveStopCompleted;
        
        public event PTZCenterCompletedEventHandler PTZCenterCompleted;
        
        public event PTZRectangleCompletedEventHandler PTZRectangleCompleted;
        
        public event PTZGetAbsolutePositionCompletedEventHandler PTZGetAbsolutePositionCompleted;
        
        public event PresetGetListCompletedEventHandler PresetGetListCompleted;
        
        public event PresetMoveToCompletedEventHandler PresetMoveToCompleted;
        
        public event PresetSetCompletedEventHandler PresetSetCompleted;
        
        public event OutputActivateCompletedEventHandler OutputActivateCompleted;
        
        public event OutputDeactivateCompletedEventHandler OutputDeactivateCompleted;
        
        public event OutputTriggerCompletedEventHandler OutputTriggerCompleted;
        
        public event OutputGetStateCompletedEventHandler OutputGetStateCompleted;
        
        public event SequencesGetTypesCompletedEventHandler SequencesGetTypesCompleted;
        
        public event SequencesGetCompletedEventHandler SequencesGetCompleted;
        
        public event SequencesGetAroundCompletedEventHandler SequencesGetAroundCompleted;
        
        public event SequencesGetAroundWithSpanCompletedEventHandler SequencesGetAroundWithSpanCompleted;
        
        public event TimeLineInformationGetCompletedEventHandler TimeLineInformationGetCompleted;
        
        public event SmartSearchStartCompletedEventHandler SmartSearchStartCompleted;
        
        public event SmartSearchCancelCompletedEventHandler SmartSearchCancelCompleted;
        
        public event SmartSearchGetStatusCompletedEventHandler SmartSearchGetStatusCompleted;
        
        public event SmartSearchGetResultCompletedEventHandler SmartSearchGetResultCompleted;
        
        public event ControlLiveStreamCompletedEventHandler ControlLiveStreamCompleted;
        
        public event JPEGGetAtCompletedEventHandler JPEGGetAtCompleted;
        
        public event JPEGGetAtOrBeforeCompletedEventHandler JPEGGetAtOrBeforeCompleted;
        
        public event JPEGGetAtOrAfterCompletedEventHandler JPEGGetAtOrAfterCompleted;
        
        public event InputGetStateCompletedEventHandler InputGetStateCompleted;

		public event StartRecordingCompletedEventHandler StartRecordingCompleted;

        public event SendDriverCommandCompletedEventHandler SendDriverCommandCompleted;

        public event MulticastStartCompletedEventHandler MulticastStartCompleted;

        public event MulticastContinueCompletedEventHandler MulticastContinueCompleted;

        public event MulticastStopCompletedEventHandler MulticastStopCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/GetVersion", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int GetVersion() {
            object[] results = this.Invoke("GetVersion", new object[0]);
            return ((int)(results[0]));
        }
        
        public System.IAsyncResult BeginGetVersion(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetVersion", new object[0], callback, asyncState);
        }
        
        public int EndGetVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((int)(results[0]));
        }
        
        public void GetVersionAsync() {
            this.GetVersionAsync(null);
        }
        
        public void GetVersionAsync(object userState) {
            if ((this.GetVersionOperationCompleted == null)) {
                this.GetVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVersionOperationCompleted);
            }
            this.InvokeAsync("GetVersion", new object[0], this.GetVersionOperationCompleted, userState);
        }
        
        private void OnGetVersionOperationCompleted(object arg) {
            if ((this.GetVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVersionCompleted(this, new GetVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PTZMoveAbsolute", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PTZMoveAbsolute(string token, System.Guid deviceId, PTZArgs ptzArgs) {
            this.Invoke("PTZMoveAbsolute", new object[] {
                        token,
                        deviceId,
                        ptzArgs});
        }
        
        public System.IAsyncResult BeginPTZMoveAbsolute(string token, System.Guid deviceId, PTZArgs ptzArgs, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PTZMoveAbsolute", new object[] {
                        token,
                        deviceId,
                        ptzArgs}, callback, asyncState);
        }
        
        public void EndPTZMoveAbsolute(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PTZMoveAbsoluteAsync(string token, System.Guid deviceId, PTZArgs ptzArgs) {
            this.PTZMoveAbsoluteAsync(token, deviceId, ptzArgs, null);
        }
        
        public void PTZMoveAbsoluteAsync(string token, System.Guid deviceId, PTZArgs ptzArgs, object userState) {
            if ((this.PTZMoveAbsoluteOperationCompleted == null)) {
                this.PTZMoveAbsoluteOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPTZMoveAbsoluteOperationCompleted);
            }
            this.InvokeAsync("PTZMoveAbsolute", new object[] {
                        token,
                        deviceId,
                        ptzArgs}, this.PTZMoveAbsoluteOperationCompleted, userState);
        }
        
        private void OnPTZMoveAbsoluteOperationCompleted(object arg) {
            if ((this.PTZMoveAbsoluteCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PTZMoveAbsoluteCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PTZMoveRelative", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PTZMoveRelative(string token, System.Guid deviceId, PTZArgs ptzArgs) {
            this.Invoke("PTZMoveRelative", new object[] {
                        token,
                        deviceId,
                        ptzArgs});
        }
        
        public System.IAsyncResult BeginPTZMoveRelative(string token, System.Guid deviceId, PTZArgs ptzArgs, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PTZMoveRelative", new object[] {
                        token,
                        deviceId,
                        ptzArgs}, callback, asyncState);
        }
        
        public void EndPTZMoveRelative(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PTZMoveRelativeAsync(string token, System.Guid deviceId, PTZArgs ptzArgs) {
            this.PTZMoveRelativeAsync(token, deviceId, ptzArgs, null);
        }
        
        public void PTZMoveRelativeAsync(string token, System.Guid deviceId, PTZArgs ptzArgs, object userState) {
            if ((this.PTZMoveRelativeOperationCompleted == null)) {
                this.PTZMoveRelativeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPTZMoveRelativeOperationCompleted);
            }
            this.InvokeAsync("PTZMoveRelative", new object[] {
                        token,
                        deviceId,
                        ptzArgs}, this.PTZMoveRelativeOperationCompleted, userState);
        }
        
        private void OnPTZMoveRelativeOperationCompleted(object arg) {
            if ((this.PTZMoveRelativeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PTZMoveRelativeCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PTZMoveHome", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PTZMoveHome(string token, System.Guid deviceId) {
            this.Invoke("PTZMoveHome", new object[] {
                        token,
                        deviceId});
        }
        
        public System.IAsyncResult BeginPTZMoveHome(string token, System.Guid deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PTZMoveHome", new object[] {
                        token,
                        deviceId}, callback, asyncState);
        }
        
        public void EndPTZMoveHome(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PTZMoveHomeAsync(string token, System.Guid deviceId) {
            this.PTZMoveHomeAsync(token, deviceId, null);
        }
        
        public void PTZMoveHomeAsync(string token, System.Guid deviceId, object userState) {
            if ((this.PTZMoveHomeOperationCompleted == null)) {
                this.PTZMoveHomeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPTZMoveHomeOperationCompleted);
            }
            this.InvokeAsync("PTZMoveHome", new object[] {
                        token,
                        deviceId}, this.PTZMoveHomeOperationCompleted, userState);
        }
        
        private void OnPTZMoveHomeOperationCompleted(object arg) {
            if ((this.PTZMoveHomeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PTZMoveHomeCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PTZMoveStart", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PTZMoveStart(string token, System.Guid deviceId, PTZArgs ptzArgs) {
            this.Invoke("PTZMoveStart", new object[] {
                        token,
                        deviceId,
                        ptzArgs});
        }
        
        public System.IAsyncResult BeginPTZMoveStart(string token, System.Guid deviceId, PTZArgs ptzArgs, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PTZMoveStart", new object[] {
                        token,
                        deviceId,
                        ptzArgs}, callback, asyncState);
        }
        
        public void EndPTZMoveStart(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PTZMoveStartAsync(string token, System.Guid deviceId, PTZArgs ptzArgs) {
            this.PTZMoveStartAsync(token, deviceId, ptzArgs, null);
        }
        
        public void PTZMoveStartAsync(string token, System.Guid deviceId, PTZArgs ptzArgs, object userState) {
            if ((this.PTZMoveStartOperationCompleted == null)) {
                this.PTZMoveStartOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPTZMoveStartOperationCompleted);
            }
            this.InvokeAsync("PTZMoveStart", new object[] {
                        token,
                        deviceId,
                        ptzArgs}, this.PTZMoveStartOperationCompleted, userState);
        }
        
        private void OnPTZMoveStartOperationCompleted(object arg) {
            if ((this.PTZMoveStartCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PTZMoveStartCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PTZMoveStop", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PTZMoveStop(string token, System.Guid deviceId) {
            this.Invoke("PTZMoveStop", new object[] {
                        token,
                        deviceId});
        }
        
        public System.IAsyncResult BeginPTZMoveStop(string token, System.Guid deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PTZMoveStop", new object[] {
                        token,
                        deviceId}, callback, asyncState);
        }
        
        public void EndPTZMoveStop(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PTZMoveStopAsync(string token, System.Guid deviceId) {
            this.PTZMoveStopAsync(token, deviceId, null);
        }
        
        public void PTZMoveStopAsync(string token, System.Guid deviceId, object userState) {
            if ((this.PTZMoveStopOperationCompleted == null)) {
                this.PTZMoveStopOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPTZMoveStopOperationCompleted);
            }
            this.InvokeAsync("PTZMoveStop", new object[] {
                        token,
                        deviceId}, this.PTZMoveStopOperationCompleted, userState);
        }
        
        private void OnPTZMoveStopOperationCompleted(object arg) {
            if ((this.PTZMoveStopCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PTZMoveStopCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PTZCenter", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PTZCenter(string token, System.Guid deviceId, double refWidth, double refHeight, double centerX, double centerY, double zoom) {
            this.Invoke("PTZCenter", new object[] {
                        token,
                        deviceId,
                        refWidth,
                        refHeight,
                        centerX,
                        centerY,
                        zoom});
        }
        
        public System.IAsyncResult BeginPTZCenter(string token, System.Guid deviceId, double refWidth, double refHeight, double centerX, double centerY, double zoom, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PTZCenter", new object[] {
                        token,
                        deviceId,
                        refWidth,
                        refHeight,
                        centerX,
                        centerY,
                        zoom}, callback, asyncState);
        }
        
        public void EndPTZCenter(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PTZCenterAsync(string token, System.Guid deviceId, double refWidth, double refHeight, double centerX, double centerY, double zoom) {
            this.PTZCenterAsync(token, deviceId, refWidth, refHeight, centerX, centerY, zoom, null);
        }
        
        public void PTZCenterAsync(string token, System.Guid deviceId, double refWidth, double refHeight, double centerX, double centerY, double zoom, object userState) {
            if ((this.PTZCenterOperationCompleted == null)) {
                this.PTZCenterOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPTZCenterOperationCompleted);
            }
            this.InvokeAsync("PTZCenter", new object[] {
                        token,
                        deviceId,
                        refWidth,
                        refHeight,
                        centerX,
                        centerY,
                        zoom}, this.PTZCenterOperationCompleted, userState);
        }
        
        private void OnPTZCenterOperationCompleted(object arg) {
            if ((this.PTZCenterCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PTZCenterCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PTZRectangle", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PTZRectangle(string token, System.Guid deviceId, double refWidth, double refHeight, double left, double top, double bottom, double right) {
            this.Invoke("PTZRectangle", new object[] {
                        token,
                        deviceId,
                        refWidth,
                        refHeight,
                        left,
                        top,
                        bottom,
                        right});
        }
        
        public System.IAsyncResult BeginPTZRectangle(string token, System.Guid deviceId, double refWidth, double refHeight, double left, double top, double bottom, double right, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PTZRectangle", new object[] {
                        token,
                        deviceId,
                        refWidth,
                        refHeight,
                        left,
                        top,
                        bottom,
                        right}, callback, asyncState);
        }
        
        public void EndPTZRectangle(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PTZRectangleAsync(string token, System.Guid deviceId, double refWidth, double refHeight, double left, double top, double bottom, double right) {
            this.PTZRectangleAsync(token, deviceId, refWidth, refHeight, left, top, bottom, right, null);
        }
        
        public void PTZRectangleAsync(string token, System.Guid deviceId, double refWidth, double refHeight, double left, double top, double bottom, double right, object userState) {
            if ((this.PTZRectangleOperationCompleted == null)) {
                this.PTZRectangleOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPTZRectangleOperationCompleted);
            }
            this.InvokeAsync("PTZRectangle", new object[] {
                        token,
                        deviceId,
                        refWidth,
                        refHeight,
                        left,
                        top,
                        bottom,
                        right}, this.PTZRectangleOperationCompleted, userState);
        }
        
        private void OnPTZRectangleOperationCompleted(object arg) {
            if ((this.PTZRectangleCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PTZRectangleCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PTZGetAbsolutePosition", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public PTZArgs PTZGetAbsolutePosition(string token, System.Guid deviceId) {
            object[] results = this.Invoke("PTZGetAbsolutePosition", new object[] {
                        token,
                        deviceId});
            return ((PTZArgs)(results[0]));
        }
        
        public System.IAsyncResult BeginPTZGetAbsolutePosition(string token, System.Guid deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PTZGetAbsolutePosition", new object[] {
                        token,
                        deviceId}, callback, asyncState);
        }
        
        public PTZArgs EndPTZGetAbsolutePosition(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((PTZArgs)(results[0]));
        }
        
        public void PTZGetAbsolutePositionAsync(string token, System.Guid deviceId) {
            this.PTZGetAbsolutePositionAsync(token, deviceId, null);
        }
        
        public void PTZGetAbsolutePositionAsync(string token, System.Guid deviceId, object userState) {
            if ((this.PTZGetAbsolutePositionOperationCompleted == null)) {
                this.PTZGetAbsolutePositionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPTZGetAbsolutePositionOperationCompleted);
            }
            this.InvokeAsync("PTZGetAbsolutePosition", new object[] {
                        token,
                        deviceId}, this.PTZGetAbsolutePositionOperationCompleted, userState);
        }
        
        private void OnPTZGetAbsolutePositionOperationCompleted(object arg) {
            if ((this.PTZGetAbsolutePositionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PTZGetAbsolutePositionCompleted(this, new PTZGetAbsolutePositionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PresetGetList", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string[] PresetGetList(string token, System.Guid deviceId) {
            object[] results = this.Invoke("PresetGetList", new object[] {
                        token,
                        deviceId});
            return ((string[])(results[0]));
        }
        
        public System.IAsyncResult BeginPresetGetList(string token, System.Guid deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PresetGetList", new object[] {
                        token,
                        deviceId}, callback, asyncState);
        }
        
        public string[] EndPresetGetList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string[])(results[0]));
        }
        
        public void PresetGetListAsync(string token, System.Guid deviceId) {
            this.PresetGetListAsync(token, deviceId, null);
        }
        
        public void PresetGetListAsync(string token, System.Guid deviceId, object userState) {
            if ((this.PresetGetListOperationCompleted == null)) {
                this.PresetGetListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPresetGetListOperationCompleted);
            }
            this.InvokeAsync("PresetGetList", new object[] {
                        token,
                        deviceId}, this.PresetGetListOperationCompleted, userState);
        }
        
        private void OnPresetGetListOperationCompleted(object arg) {
            if ((this.PresetGetListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PresetGetListCompleted(this, new PresetGetListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PresetMoveTo", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PresetMoveTo(string token, System.Guid deviceId, string presetName) {
            this.Invoke("PresetMoveTo", new object[] {
                        token,
                        deviceId,
                        presetName});
        }
        
        public System.IAsyncResult BeginPresetMoveTo(string token, System.Guid deviceId, string presetName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PresetMoveTo", new object[] {
                        token,
                        deviceId,
                        presetName}, callback, asyncState);
        }
        
        public void EndPresetMoveTo(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PresetMoveToAsync(string token, System.Guid deviceId, string presetName) {
            this.PresetMoveToAsync(token, deviceId, presetName, null);
        }
        
        public void PresetMoveToAsync(string token, System.Guid deviceId, string presetName, object userState) {
            if ((this.PresetMoveToOperationCompleted == null)) {
                this.PresetMoveToOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPresetMoveToOperationCompleted);
            }
            this.InvokeAsync("PresetMoveTo", new object[] {
                        token,
                        deviceId,
                        presetName}, this.PresetMoveToOperationCompleted, userState);
        }
        
        private void OnPresetMoveToOperationCompleted(object arg) {
            if ((this.PresetMoveToCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PresetMoveToCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/PresetSet", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void PresetSet(string token, System.Guid deviceId, string presetName) {
            this.Invoke("PresetSet", new object[] {
                        token,
                        deviceId,
                        presetName});
        }
        
        public System.IAsyncResult BeginPresetSet(string token, System.Guid deviceId, string presetName, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("PresetSet", new object[] {
                        token,
                        deviceId,
                        presetName}, callback, asyncState);
        }
        
        public void EndPresetSet(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void PresetSetAsync(string token, System.Guid deviceId, string presetName) {
            this.PresetSetAsync(token, deviceId, presetName, null);
        }
        
        public void PresetSetAsync(string token, System.Guid deviceId, string presetName, object userState) {
            if ((this.PresetSetOperationCompleted == null)) {
                this.PresetSetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnPresetSetOperationCompleted);
            }
            this.InvokeAsync("PresetSet", new object[] {
                        token,
                        deviceId,
                        presetName}, this.PresetSetOperationCompleted, userState);
        }
        
        private void OnPresetSetOperationCompleted(object arg) {
            if ((this.PresetSetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.PresetSetCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/OutputActivate", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void OutputActivate(string token, System.Guid deviceId) {
            this.Invoke("OutputActivate", new object[] {
                        token,
                        deviceId});
        }
        
        public System.IAsyncResult BeginOutputActivate(string token, System.Guid deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("OutputActivate", new object[] {
                        token,
                        deviceId}, callback, asyncState);
        }
        
        public void EndOutputActivate(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void OutputActivateAsync(string token, System.Guid deviceId) {
            this.OutputActivateAsync(token, deviceId, null);
        }
        
        public void OutputActivateAsync(string token, System.Guid deviceId, object userState) {
            if ((this.OutputActivateOperationCompleted == null)) {
                this.OutputActivateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnOutputActivateOperationCompleted);
            }
            this.InvokeAsync("OutputActivate", new object[] {
                        token,
                        deviceId}, this.OutputActivateOperationCompleted, userState);
        }
        
        private void OnOutputActivateOperationCompleted(object arg) {
            if ((this.OutputActivateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.OutputActivateCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/OutputDeactivate", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void OutputDeactivate(string token, System.Guid deviceId) {
            this.Invoke("OutputDeactivate", new object[] {
                        token,
                        deviceId});
        }
        
        public System.IAsyncResult BeginOutputDeactivate(string token, System.Guid deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("OutputDeactivate", new object[] {
                        token,
                        deviceId}, callback, asyncState);
        }
        
        public void EndOutputDeactivate(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void OutputDeactivateAsync(string token, System.Guid deviceId) {
            this.OutputDeactivateAsync(token, deviceId, null);
        }
        
        public void OutputDeactivateAsync(string token, System.Guid deviceId, object userState) {
            if ((this.OutputDeactivateOperationCompleted == null)) {
                this.OutputDeactivateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnOutputDeactivateOperationCompleted);
            }
            this.InvokeAsync("OutputDeactivate", new object[] {
                        token,
                        deviceId}, this.OutputDeactivateOperationCompleted, userState);
        }
        
        private void OnOutputDeactivateOperationCompleted(object arg) {
            if ((this.OutputDeactivateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.OutputDeactivateCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/OutputTrigger", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void OutputTrigger(string token, System.Guid deviceId, TimeDuration duration) {
            this.Invoke("OutputTrigger", new object[] {
                        token,
                        deviceId,
                        duration});
        }
        
        public System.IAsyncResult BeginOutputTrigger(string token, System.Guid deviceId, TimeDuration duration, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("OutputTrigger", new object[] {
                        token,
                        deviceId,
                        duration}, callback, asyncState);
        }
        
        public void EndOutputTrigger(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void OutputTriggerAsync(string token, System.Guid deviceId, TimeDuration duration) {
            this.OutputTriggerAsync(token, deviceId, duration, null);
        }
        
        public void OutputTriggerAsync(string token, System.Guid deviceId, TimeDuration duration, object userState) {
            if ((this.OutputTriggerOperationCompleted == null)) {
                this.OutputTriggerOperationCompleted = new System.Threading.SendOrPostCallback(this.OnOutputTriggerOperationCompleted);
            }
            this.InvokeAsync("OutputTrigger", new object[] {
                        token,
                        deviceId,
                        duration}, this.OutputTriggerOperationCompleted, userState);
        }
        
        private void OnOutputTriggerOperationCompleted(object arg) {
            if ((this.OutputTriggerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.OutputTriggerCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/OutputGetState", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public IOState OutputGetState(string token, System.Guid deviceId) {
            object[] results = this.Invoke("OutputGetState", new object[] {
                        token,
                        deviceId});
            return ((IOState)(results[0]));
        }
        
        public System.IAsyncResult BeginOutputGetState(string token, System.Guid deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("OutputGetState", new object[] {
                        token,
                        deviceId}, callback, asyncState);
        }
        
        public IOState EndOutputGetState(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IOState)(results[0]));
        }
        
        public void OutputGetStateAsync(string token, System.Guid deviceId) {
            this.OutputGetStateAsync(token, deviceId, null);
        }
        
        public void OutputGetStateAsync(string token, System.Guid deviceId, object userState) {
            if ((this.OutputGetStateOperationCompleted == null)) {
                this.OutputGetStateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnOutputGetStateOperationCompleted);
            }
            this.InvokeAsync("OutputGetState", new object[] {
                        token,
                        deviceId}, this.OutputGetStateOperationCompleted, userState);
        }
        
        private void OnOutputGetStateOperationCompleted(object arg) {
            if ((this.OutputGetStateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.OutputGetStateCompleted(this, new OutputGetStateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/SequencesGetTypes", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SequenceType[] SequencesGetTypes(string token, System.Guid deviceId) {
            object[] results = this.Invoke("SequencesGetTypes", new object[] {
                        token,
                        deviceId});
            return ((SequenceType[])(results[0]));
        }
        
        public System.IAsyncResult BeginSequencesGetTypes(string token, System.Guid deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SequencesGetTypes", new object[] {
                        token,
                        deviceId}, callback, asyncState);
        }
        
        public SequenceType[] EndSequencesGetTypes(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SequenceType[])(results[0]));
        }
        
        public void SequencesGetTypesAsync(string token, System.Guid deviceId) {
            this.SequencesGetTypesAsync(token, deviceId, null);
        }
        
        public void SequencesGetTypesAsync(string token, System.Guid deviceId, object userState) {
            if ((this.SequencesGetTypesOperationCompleted == null)) {
                this.SequencesGetTypesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSequencesGetTypesOperationCompleted);
            }
            this.InvokeAsync("SequencesGetTypes", new object[] {
                        token,
                        deviceId}, this.SequencesGetTypesOperationCompleted, userState);
        }
        
        private void OnSequencesGetTypesOperationCompleted(object arg) {
            if ((this.SequencesGetTypesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SequencesGetTypesCompleted(this, new SequencesGetTypesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/SequencesGet", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SequenceEntry[] SequencesGet(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime minTime, System.DateTime maxTime, int maxCount) {
            object[] results = this.Invoke("SequencesGet", new object[] {
                        token,
                        deviceId,
                        sequenceType,
                        minTime,
                        maxTime,
                        maxCount});
            return ((SequenceEntry[])(results[0]));
        }
        
        public System.IAsyncResult BeginSequencesGet(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime minTime, System.DateTime maxTime, int maxCount, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SequencesGet", new object[] {
                        token,
                        deviceId,
                        sequenceType,
                        minTime,
                        maxTime,
                        maxCount}, callback, asyncState);
        }
        
        public SequenceEntry[] EndSequencesGet(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SequenceEntry[])(results[0]));
        }
        
        public void SequencesGetAsync(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime minTime, System.DateTime maxTime, int maxCount) {
            this.SequencesGetAsync(token, deviceId, sequenceType, minTime, maxTime, maxCount, null);
        }
        
        public void SequencesGetAsync(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime minTime, System.DateTime maxTime, int maxCount, object userState) {
            if ((this.SequencesGetOperationCompleted == null)) {
                this.SequencesGetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSequencesGetOperationCompleted);
            }
            this.InvokeAsync("SequencesGet", new object[] {
                        token,
                        deviceId,
                        sequenceType,
                        minTime,
                        maxTime,
                        maxCount}, this.SequencesGetOperationCompleted, userState);
        }
        
        private void OnSequencesGetOperationCompleted(object arg) {
            if ((this.SequencesGetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SequencesGetCompleted(this, new SequencesGetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/SequencesGetAround", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SequenceEntry[] SequencesGetAround(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime centerTime, int maxCountBefore, int maxCountAfter) {
            object[] results = this.Invoke("SequencesGetAround", new object[] {
                        token,
                        deviceId,
                        sequenceType,
                        centerTime,
                        maxCountBefore,
                        maxCountAfter});
            return ((SequenceEntry[])(results[0]));
        }
        
        public System.IAsyncResult BeginSequencesGetAround(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime centerTime, int maxCountBefore, int maxCountAfter, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SequencesGetAround", new object[] {
                        token,
                        deviceId,
                        sequenceType,
                        centerTime,
                        maxCountBefore,
                        maxCountAfter}, callback, asyncState);
        }
        
        public SequenceEntry[] EndSequencesGetAround(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SequenceEntry[])(results[0]));
        }
        
        public void SequencesGetAroundAsync(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime centerTime, int maxCountBefore, int maxCountAfter) {
            this.SequencesGetAroundAsync(token, deviceId, sequenceType, centerTime, maxCountBefore, maxCountAfter, null);
        }
        
        public void SequencesGetAroundAsync(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime centerTime, int maxCountBefore, int maxCountAfter, object userState) {
            if ((this.SequencesGetAroundOperationCompleted == null)) {
                this.SequencesGetAroundOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSequencesGetAroundOperationCompleted);
            }
            this.InvokeAsync("SequencesGetAround", new object[] {
                        token,
                        deviceId,
                        sequenceType,
                        centerTime,
                        maxCountBefore,
                        maxCountAfter}, this.SequencesGetAroundOperationCompleted, userState);
        }
        
        private void OnSequencesGetAroundOperationCompleted(object arg) {
            if ((this.SequencesGetAroundCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SequencesGetAroundCompleted(this, new SequencesGetAroundCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/SequencesGetAroundWithSpan", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SequenceEntry[] SequencesGetAroundWithSpan(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter) {
            object[] results = this.Invoke("SequencesGetAroundWithSpan", new object[] {
                        token,
                        deviceId,
                        sequenceType,
                        centerTime,
                        maxTimeBefore,
                        maxCountBefore,
                        maxTimeAfter,
                        maxCountAfter});
            return ((SequenceEntry[])(results[0]));
        }
        
        public System.IAsyncResult BeginSequencesGetAroundWithSpan(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SequencesGetAroundWithSpan", new object[] {
                        token,
                        deviceId,
                        sequenceType,
                        centerTime,
                        maxTimeBefore,
                        maxCountBefore,
                        maxTimeAfter,
                        maxCountAfter}, callback, asyncState);
        }
        
        public SequenceEntry[] EndSequencesGetAroundWithSpan(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SequenceEntry[])(results[0]));
        }
        
        public void SequencesGetAroundWithSpanAsync(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter) {
            this.SequencesGetAroundWithSpanAsync(token, deviceId, sequenceType, centerTime, maxTimeBefore, maxCountBefore, maxTimeAfter, maxCountAfter, null);
        }
        
        public void SequencesGetAroundWithSpanAsync(string token, System.Guid deviceId, System.Guid sequenceType, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter, object userState) {
            if ((this.SequencesGetAroundWithSpanOperationCompleted == null)) {
                this.SequencesGetAroundWithSpanOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSequencesGetAroundWithSpanOperationCompleted);
            }
            this.InvokeAsync("SequencesGetAroundWithSpan", new object[] {
                        token,
                        deviceId,
                        sequenceType,
                        centerTime,
                        maxTimeBefore,
                        maxCountBefore,
                        maxTimeAfter,
                        maxCountAfter}, this.SequencesGetAroundWithSpanOperationCompleted, userState);
        }
        
        private void OnSequencesGetAroundWithSpanOperationCompleted(object arg) {
            if ((this.SequencesGetAroundWithSpanCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SequencesGetAroundWithSpanCompleted(this, new SequencesGetAroundWithSpanCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/TimeLineInformationGet", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public TimeLineInformationData[] TimeLineInformationGet(string token, System.Guid deviceId, System.Guid[] timeLineInformationTypes, System.DateTime timeLineInformationBeginTime, TimeDuration timeLineInformationInterval, int timeLineInformationCount) {
            object[] results = this.Invoke("TimeLineInformationGet", new object[] {
                        token,
                        deviceId,
                        timeLineInformationTypes,
                        timeLineInformationBeginTime,
                        timeLineInformationInterval,
                        timeLineInformationCount});
            return ((TimeLineInformationData[])(results[0]));
        }
        
        public System.IAsyncResult BeginTimeLineInformationGet(string token, System.Guid deviceId, System.Guid[] timeLineInformationTypes, System.DateTime timeLineInformationBeginTime, TimeDuration timeLineInformationInterval, int timeLineInformationCount, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("TimeLineInformationGet", new object[] {
                        token,
                        deviceId,
                        timeLineInformationTypes,
                        timeLineInformationBeginTime,
                        timeLineInformationInterval,
                        timeLineInformationCount}, callback, asyncState);
        }
        
        public TimeLineInformationData[] EndTimeLineInformationGet(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((TimeLineInformationData[])(results[0]));
        }
        
        public void TimeLineInformationGetAsync(string token, System.Guid deviceId, System.Guid[] timeLineInformationTypes, System.DateTime timeLineInformationBeginTime, TimeDuration timeLineInformationInterval, int timeLineInformationCount) {
            this.TimeLineInformationGetAsync(token, deviceId, timeLineInformationTypes, timeLineInformationBeginTime, timeLineInformationInterval, timeLineInformationCount, null);
        }
        
        public void TimeLineInformationGetAsync(string token, System.Guid deviceId, System.Guid[] timeLineInformationTypes, System.DateTime timeLineInformationBeginTime, TimeDuration timeLineInformationInterval, int timeLineInformationCount, object userState) {
            if ((this.TimeLineInformationGetOperationCompleted == null)) {
                this.TimeLineInformationGetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnTimeLineInformationGetOperationCompleted);
            }
            this.InvokeAsync("TimeLineInformationGet", new object[] {
                        token,
                        deviceId,
                        timeLineInformationTypes,
                        timeLineInformationBeginTime,
                        timeLineInformationInterval,
                        timeLineInformationCount}, this.TimeLineInformationGetOperationCompleted, userState);
        }
        
        private void OnTimeLineInformationGetOperationCompleted(object arg) {
            if ((this.TimeLineInformationGetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.TimeLineInformationGetCompleted(this, new TimeLineInformationGetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/SmartSearchStart", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Guid SmartSearchStart(string token, System.Guid deviceId, System.DateTime searchBeginTime, System.DateTime searchEndTime, int sensitivity, TimeDuration searchInterval, ImageMask searchMask, bool ignoreInitialMotion, Size resultMotionMaskSize) {
            object[] results = this.Invoke("SmartSearchStart", new object[] {
                        token,
                        deviceId,
                        searchBeginTime,
                        searchEndTime,
                        sensitivity,
                        searchInterval,
                        searchMask,
                        ignoreInitialMotion,
                        resultMotionMaskSize});
            return ((System.Guid)(results[0]));
        }
        
        public System.IAsyncResult BeginSmartSearchStart(string token, System.Guid deviceId, System.DateTime searchBeginTime, System.DateTime searchEndTime, int sensitivity, TimeDuration searchInterval, ImageMask searchMask, bool ignoreInitialMotion, Size resultMotionMaskSize, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SmartSearchStart", new object[] {
                        token,
                        deviceId,
                        searchBeginTime,
                        searchEndTime,
                        sensitivity,
                        searchInterval,
                        searchMask,
                        ignoreInitialMotion,
                        resultMotionMaskSize}, callback, asyncState);
        }
        
        public System.Guid EndSmartSearchStart(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((System.Guid)(results[0]));
        }
        
        public void SmartSearchStartAsync(string token, System.Guid deviceId, System.DateTime searchBeginTime, System.DateTime searchEndTime, int sensitivity, TimeDuration searchInterval, ImageMask searchMask, bool ignoreInitialMotion, Size resultMotionMaskSize) {
            this.SmartSearchStartAsync(token, deviceId, searchBeginTime, searchEndTime, sensitivity, searchInterval, searchMask, ignoreInitialMotion, resultMotionMaskSize, null);
        }
        
        public void SmartSearchStartAsync(string token, System.Guid deviceId, System.DateTime searchBeginTime, System.DateTime searchEndTime, int sensitivity, TimeDuration searchInterval, ImageMask searchMask, bool ignoreInitialMotion, Size resultMotionMaskSize, object userState) {
            if ((this.SmartSearchStartOperationCompleted == null)) {
                this.SmartSearchStartOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSmartSearchStartOperationCompleted);
            }
            this.InvokeAsync("SmartSearchStart", new object[] {
                        token,
                        deviceId,
                        searchBeginTime,
                        searchEndTime,
                        sensitivity,
                        searchInterval,
                        searchMask,
                        ignoreInitialMotion,
                        resultMotionMaskSize}, this.SmartSearchStartOperationCompleted, userState);
        }
        
        private void OnSmartSearchStartOperationCompleted(object arg) {
            if ((this.SmartSearchStartCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SmartSearchStartCompleted(this, new SmartSearchStartCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/SmartSearchCancel", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SmartSearchCancel(string token, System.Guid smartSearchId) {
            this.Invoke("SmartSearchCancel", new object[] {
                        token,
                        smartSearchId});
        }
        
        public System.IAsyncResult BeginSmartSearchCancel(string token, System.Guid smartSearchId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SmartSearchCancel", new object[] {
                        token,
                        smartSearchId}, callback, asyncState);
        }
        
        public void EndSmartSearchCancel(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void SmartSearchCancelAsync(string token, System.Guid smartSearchId) {
            this.SmartSearchCancelAsync(token, smartSearchId, null);
        }
        
        public void SmartSearchCancelAsync(string token, System.Guid smartSearchId, object userState) {
            if ((this.SmartSearchCancelOperationCompleted == null)) {
                this.SmartSearchCancelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSmartSearchCancelOperationCompleted);
            }
            this.InvokeAsync("SmartSearchCancel", new object[] {
                        token,
                        smartSearchId}, this.SmartSearchCancelOperationCompleted, userState);
        }
        
        private void OnSmartSearchCancelOperationCompleted(object arg) {
            if ((this.SmartSearchCancelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SmartSearchCancelCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/SmartSearchGetStatus", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SmartSearchStatus SmartSearchGetStatus(string token, System.Guid smartSearchId) {
            object[] results = this.Invoke("SmartSearchGetStatus", new object[] {
                        token,
                        smartSearchId});
            return ((SmartSearchStatus)(results[0]));
        }
        
        public System.IAsyncResult BeginSmartSearchGetStatus(string token, System.Guid smartSearchId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SmartSearchGetStatus", new object[] {
                        token,
                        smartSearchId}, callback, asyncState);
        }
        
        public SmartSearchStatus EndSmartSearchGetStatus(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SmartSearchStatus)(results[0]));
        }
        
        public void SmartSearchGetStatusAsync(string token, System.Guid smartSearchId) {
            this.SmartSearchGetStatusAsync(token, smartSearchId, null);
        }
        
        public void SmartSearchGetStatusAsync(string token, System.Guid smartSearchId, object userState) {
            if ((this.SmartSearchGetStatusOperationCompleted == null)) {
                this.SmartSearchGetStatusOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSmartSearchGetStatusOperationCompleted);
            }
            this.InvokeAsync("SmartSearchGetStatus", new object[] {
                        token,
                        smartSearchId}, this.SmartSearchGetStatusOperationCompleted, userState);
        }
        
        private void OnSmartSearchGetStatusOperationCompleted(object arg) {
            if ((this.SmartSearchGetStatusCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SmartSearchGetStatusCompleted(this, new SmartSearchGetStatusCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/SmartSearchGetResult", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SmartSearchResult SmartSearchGetResult(string token, System.Guid smartSearchId, bool continueSearch) {
            object[] results = this.Invoke("SmartSearchGetResult", new object[] {
                        token,
                        smartSearchId,
                        continueSearch});
            return ((SmartSearchResult)(results[0]));
        }
        
        public System.IAsyncResult BeginSmartSearchGetResult(string token, System.Guid smartSearchId, bool continueSearch, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SmartSearchGetResult", new object[] {
                        token,
                        smartSearchId,
                        continueSearch}, callback, asyncState);
        }
        
        public SmartSearchResult EndSmartSearchGetResult(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SmartSearchResult)(results[0]));
        }
        
        public void SmartSearchGetResultAsync(string token, System.Guid smartSearchId, bool continueSearch) {
            this.SmartSearchGetResultAsync(token, smartSearchId, continueSearch, null);
        }
        
        public void SmartSearchGetResultAsync(string token, System.Guid smartSearchId, bool continueSearch, object userState) {
            if ((this.SmartSearchGetResultOperationCompleted == null)) {
                this.SmartSearchGetResultOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSmartSearchGetResultOperationCompleted);
            }
            this.InvokeAsync("SmartSearchGetResult", new object[] {
                        token,
                        smartSearchId,
                        continueSearch}, this.SmartSearchGetResultOperationCompleted, userState);
        }
        
        private void OnSmartSearchGetResultOperationCompleted(object arg) {
            if ((this.SmartSearchGetResultCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SmartSearchGetResultCompleted(this, new SmartSearchGetResultCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/ControlLiveStream", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ControlLiveStream(string token, System.Guid clientID, System.Guid controlID, LiveStreamDevice[] devices) {
            this.Invoke("ControlLiveStream", new object[] {
                        token,
                        clientID,
                        controlID,
                        devices});
        }
        
        public System.IAsyncResult BeginControlLiveStream(string token, System.Guid clientID, System.Guid controlID, LiveStreamDevice[] devices, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("ControlLiveStream", new object[] {
                        token,
                        clientID,
                        controlID,
                        devices}, callback, asyncState);
        }
        
        public void EndControlLiveStream(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void ControlLiveStreamAsync(string token, System.Guid clientID, System.Guid controlID, LiveStreamDevice[] devices) {
            this.ControlLiveStreamAsync(token, clientID, controlID, devices, null);
        }
        
        public void ControlLiveStreamAsync(string token, System.Guid clientID, System.Guid controlID, LiveStreamDevice[] devices, object userState) {
            if ((this.ControlLiveStreamOperationCompleted == null)) {
                this.ControlLiveStreamOperationCompleted = new System.Threading.SendOrPostCallback(this.OnControlLiveStreamOperationCompleted);
            }
            this.InvokeAsync("ControlLiveStream", new object[] {
                        token,
                        clientID,
                        controlID,
                        devices}, this.ControlLiveStreamOperationCompleted, userState);
        }
        
        private void OnControlLiveStreamOperationCompleted(object arg) {
            if ((this.ControlLiveStreamCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ControlLiveStreamCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/JPEGGetAt", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public JPEGData JPEGGetAt(string token, System.Guid deviceId, System.DateTime time) {
            object[] results = this.Invoke("JPEGGetAt", new object[] {
                        token,
                        deviceId,
                        time});
            return ((JPEGData)(results[0]));
        }
        
        public System.IAsyncResult BeginJPEGGetAt(string token, System.Guid deviceId, System.DateTime time, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("JPEGGetAt", new object[] {
                        token,
                        deviceId,
                        time}, callback, asyncState);
        }
        
        public JPEGData EndJPEGGetAt(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((JPEGData)(results[0]));
        }
        
        public void JPEGGetAtAsync(string token, System.Guid deviceId, System.DateTime time) {
            this.JPEGGetAtAsync(token, deviceId, time, null);
        }
        
        public void JPEGGetAtAsync(string token, System.Guid deviceId, System.DateTime time, object userState) {
            if ((this.JPEGGetAtOperationCompleted == null)) {
                this.JPEGGetAtOperationCompleted = new System.Threading.SendOrPostCallback(this.OnJPEGGetAtOperationCompleted);
            }
            this.InvokeAsync("JPEGGetAt", new object[] {
                        token,
                        deviceId,
                        time}, this.JPEGGetAtOperationCompleted, userState);
        }
        
        private void OnJPEGGetAtOperationCompleted(object arg) {
            if ((this.JPEGGetAtCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.JPEGGetAtCompleted(this, new JPEGGetAtCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/JPEGGetAtOrBefore", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public JPEGData JPEGGetAtOrBefore(string token, System.Guid deviceId, System.DateTime time) {
            object[] results = this.Invoke("JPEGGetAtOrBefore", new object[] {
                        token,
                        deviceId,
                        time});
            return ((JPEGData)(results[0]));
        }
        
        public System.IAsyncResult BeginJPEGGetAtOrBefore(string token, System.Guid deviceId, System.DateTime time, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("JPEGGetAtOrBefore", new object[] {
                        token,
                        deviceId,
                        time}, callback, asyncState);
        }
        
        public JPEGData EndJPEGGetAtOrBefore(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((JPEGData)(results[0]));
        }
        
        public void JPEGGetAtOrBeforeAsync(string token, System.Guid deviceId, System.DateTime time) {
            this.JPEGGetAtOrBeforeAsync(token, deviceId, time, null);
        }
        
        public void JPEGGetAtOrBeforeAsync(string token, System.Guid deviceId, System.DateTime time, object userState) {
            if ((this.JPEGGetAtOrBeforeOperationCompleted == null)) {
                this.JPEGGetAtOrBeforeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnJPEGGetAtOrBeforeOperationCompleted);
            }
            this.InvokeAsync("JPEGGetAtOrBefore", new object[] {
                        token,
                        deviceId,
                        time}, this.JPEGGetAtOrBeforeOperationCompleted, userState);
        }
        
        private void OnJPEGGetAtOrBeforeOperationCompleted(object arg) {
            if ((this.JPEGGetAtOrBeforeCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.JPEGGetAtOrBeforeCompleted(this, new JPEGGetAtOrBeforeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/JPEGGetAtOrAfter", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public JPEGData JPEGGetAtOrAfter(string token, System.Guid deviceId, System.DateTime time) {
            object[] results = this.Invoke("JPEGGetAtOrAfter", new object[] {
                        token,
                        deviceId,
                        time});
            return ((JPEGData)(results[0]));
        }
        
        public System.IAsyncResult BeginJPEGGetAtOrAfter(string token, System.Guid deviceId, System.DateTime time, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("JPEGGetAtOrAfter", new object[] {
                        token,
                        deviceId,
                        time}, callback, asyncState);
        }
        
        public JPEGData EndJPEGGetAtOrAfter(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((JPEGData)(results[0]));
        }
        
        public void JPEGGetAtOrAfterAsync(string token, System.Guid deviceId, System.DateTime time) {
            this.JPEGGetAtOrAfterAsync(token, deviceId, time, null);
        }
        
        public void JPEGGetAtOrAfterAsync(string token, System.Guid deviceId, System.DateTime time, object userState) {
            if ((this.JPEGGetAtOrAfterOperationCompleted == null)) {
                this.JPEGGetAtOrAfterOperationCompleted = new System.Threading.SendOrPostCallback(this.OnJPEGGetAtOrAfterOperationCompleted);
            }
            this.InvokeAsync("JPEGGetAtOrAfter", new object[] {
                        token,
                        deviceId,
                        time}, this.JPEGGetAtOrAfterOperationCompleted, userState);
        }
        
        private void OnJPEGGetAtOrAfterOperationCompleted(object arg) {
            if ((this.JPEGGetAtOrAfterCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.JPEGGetAtOrAfterCompleted(this, new JPEGGetAtOrAfterCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/InputGetState", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public IOState InputGetState(string token, System.Guid deviceId) {
            object[] results = this.Invoke("InputGetState", new object[] {
                        token,
                        deviceId});
            return ((IOState)(results[0]));
        }
        
        public System.IAsyncResult BeginInputGetState(string token, System.Guid deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("InputGetState", new object[] {
                        token,
                        deviceId}, callback, asyncState);
        }
        
        public IOState EndInputGetState(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((IOState)(results[0]));
        }
        
        public void InputGetStateAsync(string token, System.Guid deviceId) {
            this.InputGetStateAsync(token, deviceId, null);
        }
        
        public void InputGetStateAsync(string token, System.Guid deviceId, object userState) {
            if ((this.InputGetStateOperationCompleted == null)) {
                this.InputGetStateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnInputGetStateOperationCompleted);
            }
            this.InvokeAsync("InputGetState", new object[] {
                        token,
                        deviceId}, this.InputGetStateOperationCompleted, userState);
        }
        
        private void OnInputGetStateOperationCompleted(object arg) {
            if ((this.InputGetStateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.InputGetStateCompleted(this, new InputGetStateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/StartRecording", RequestNamespace="http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace="http://videoos.net/2/XProtectCSRecorderCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool StartRecording(string token, System.Guid deviceId, long recordingTimeMicroSeconds) {
            object[] results = this.Invoke("StartRecording", new object[] {
                        token,
                        deviceId,
                        recordingTimeMicroSeconds});
            return ((bool)(results[0]));
        }

        public System.IAsyncResult BeginStartRecording(string token, System.Guid deviceId, long recordingTimeMicroSeconds, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("StartRecording", new object[] {
                        token,
                        deviceId,
                        recordingTimeMicroSeconds}, callback, asyncState);
        }
        
        public bool EndStartRecording(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((bool)(results[0]));
        }
        
        public void StartRecordingAsync(string token, System.Guid deviceId, long recordingTimeMicroSeconds) {
            this.StartRecordingAsync(token, deviceId, recordingTimeMicroSeconds, null);
        }
        
        public void StartRecordingAsync(string token, System.Guid deviceId, long recordingTimeMicroSeconds, object userState) {
            if ((this.StartRecordingOperationCompleted == null)) {
                this.StartRecordingOperationCompleted = new System.Threading.SendOrPostCallback(this.OnStartRecordingOperationCompleted);
            }
            this.InvokeAsync("StartRecording", new object[] {
                        token,
                        deviceId,
                        recordingTimeMicroSeconds}, this.StartRecordingOperationCompleted, userState);
        }
        
        private void OnStartRecordingOperationCompleted(object arg) {
            if ((this.StartRecordingCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.StartRecordingCompleted(this, new StartRecordingCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/SendDriverCommand", RequestNamespace = "http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace = "http://videoos.net/2/XProtectCSRecorderCommand", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void SendDriverCommand(string token, System.Guid deviceId, string command) {
            this.Invoke("SendDriverCommand", new object[] {
                        token,
                        deviceId,
                        command});
        }

        public System.IAsyncResult BeginSendDriverCommand(string token, System.Guid deviceId, string command, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SendDriverCommand", new object[] {
                        token,
                        deviceId,
                        command}, callback, asyncState);
        }

        public void EndSendDriverCommand(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }

        public void SendDriverCommandAsync(string token, System.Guid deviceId, string command) {
            this.SendDriverCommandAsync(token, deviceId, command, null);
        }

        public void SendDriverCommandAsync(string token, System.Guid deviceId, string command, object userState) {
            if ((this.SendDriverCommandOperationCompleted == null)) {
                this.SendDriverCommandOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendDriverCommandOperationCompleted);
            }
            this.InvokeAsync("SendDriverCommand", new object[] {
                        token,
                        deviceId,
                        command}, this.SendDriverCommandOperationCompleted, userState);
        }

        private void OnSendDriverCommandOperationCompleted(object arg) {
            if ((this.SendDriverCommandCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SendDriverCommandCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/MulticastStart", RequestNamespace = "http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace = "http://videoos.net/2/XProtectCSRecorderCommand", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public MulticastInfo[] MulticastStart(string token, System.Guid[] deviceIds) {
            object[] results = this.Invoke("MulticastStart", new object[] {
                        token,
                        deviceIds});
            return ((MulticastInfo[])(results[0]));
        }

        public System.IAsyncResult BeginMulticastStart(string token, System.Guid[] deviceIds, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MulticastStart", new object[] {
                        token,
                        deviceIds}, callback, asyncState);
        }

        public MulticastInfo[] EndMulticastStart(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((MulticastInfo[])(results[0]));
        }

        public void MulticastStartAsync(string token, System.Guid[] deviceIds) {
            this.MulticastStartAsync(token, deviceIds, null);
        }

        public void MulticastStartAsync(string token, System.Guid[] deviceIds, object userState) {
            if ((this.MulticastStartOperationCompleted == null)) {
                this.MulticastStartOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMulticastStartOperationCompleted);
            }
            this.InvokeAsync("MulticastStart", new object[] {
                        token,
                        deviceIds}, this.MulticastStartOperationCompleted, userState);
        }

        private void OnMulticastStartOperationCompleted(object arg) {
            if ((this.MulticastStartCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MulticastStartCompleted(this, new MulticastStartCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/MulticastContinue", RequestNamespace = "http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace = "http://videoos.net/2/XProtectCSRecorderCommand", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MulticastContinue(string token, System.Guid[] multicastSessionIds) {
            this.Invoke("MulticastContinue", new object[] {
                        token,
                        multicastSessionIds});
        }

        public System.IAsyncResult BeginMulticastContinue(string token, System.Guid[] multicastSessionIds, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MulticastContinue", new object[] {
                        token,
                        multicastSessionIds}, callback, asyncState);
        }

        public void EndMulticastContinue(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }

        public void MulticastContinueAsync(string token, System.Guid[] multicastSessionIds) {
            this.MulticastContinueAsync(token, multicastSessionIds, null);
        }

        public void MulticastContinueAsync(string token, System.Guid[] multicastSessionIds, object userState) {
            if ((this.MulticastContinueOperationCompleted == null)) {
                this.MulticastContinueOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMulticastContinueOperationCompleted);
            }
            this.InvokeAsync("MulticastContinue", new object[] {
                        token,
                        multicastSessionIds}, this.MulticastContinueOperationCompleted, userState);
        }

        private void OnMulticastContinueOperationCompleted(object arg) {
            if ((this.MulticastContinueCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MulticastContinueCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSRecorderCommand/MulticastStop", RequestNamespace = "http://videoos.net/2/XProtectCSRecorderCommand", ResponseNamespace = "http://videoos.net/2/XProtectCSRecorderCommand", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MulticastStop(string token, System.Guid[] multicastSessionIds) {
            this.Invoke("MulticastStop", new object[] {
                        token,
                        multicastSessionIds});
        }

        public System.IAsyncResult BeginMulticastStop(string token, System.Guid[] multicastSessionIds, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MulticastStop", new object[] {
                        token,
                        multicastSessionIds}, callback, asyncState);
        }

        public void EndMulticastStop(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }

        public void MulticastStopAsync(string token, System.Guid[] multicastSessionIds) {
            this.MulticastStopAsync(token, multicastSessionIds, null);
        }

        public void MulticastStopAsync(string token, System.Guid[] multicastSessionIds, object userState) {
            if ((this.MulticastStopOperationCompleted == null)) {
                this.MulticastStopOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMulticastStopOperationCompleted);
            }
            this.InvokeAsync("MulticastStop", new object[] {
                        token,
                        multicastSessionIds}, this.MulticastStopOperationCompleted, userState);
        }

        private void OnMulticastStopOperationCompleted(object arg) {
            if ((this.MulticastStopCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MulticastStopCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
} //VideoOS.Sdk.SystemInformation.RecorderServices
