namespace VideoOS.Common.Proxy.Server {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServerCommandServiceSoap", Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DeviceInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DictionaryEntry[]))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GroupInfo))]
    public class ServerCommandService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback GetVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServerVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback LoginOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetSmartClientVersionOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetConfigurationOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetVmoServicesListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetViewGroupsOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetViewGroupDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetViewGroupDataOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomSettingDataGlobalOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCustomSettingDataUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetCustomSettingDataGlobalOperationCompleted;
        
        private System.Threading.SendOrPostCallback SetCustomSettingDataUserOperationCompleted;
        
        private System.Threading.SendOrPostCallback EventTriggerOperationCompleted;
        
        private System.Threading.SendOrPostCallback EventTriggerWithMetadataOperationCompleted;
        
        private System.Threading.SendOrPostCallback AlertsGetAroundWithSpanOperationCompleted;
        
        private System.Threading.SendOrPostCallback MatrixMonitorActivateCameraOperationCompleted;
        
        private System.Threading.SendOrPostCallback MatrixMonitorActivateScriptOperationCompleted;
        
        private System.Threading.SendOrPostCallback QueryChangesOperationCompleted;
        
        private System.Threading.SendOrPostCallback QueryRecorderInfoOperationCompleted;
        
        public ServerCommandService() {
            this.Url = "http://localhost/ServerAPIGenerator/ServerCommandService.asmx";
        }
        
        public event GetVersionCompletedEventHandler GetVersionCompleted;
        
        public event GetServerVersionCompletedEventHandler GetServerVersionCompleted;
        
        public event LoginCompletedEventHandler LoginCompleted;
        
        public event GetSmartClientVersionCompletedEventHandler GetSmartClientVersionCompleted;
        
        public event GetConfigurationCompletedEventHandler GetConfigurationCompleted;
        
        public event GetVmoServicesListCompletedEventHandler GetVmoServicesListCompleted;
        
        public event GetViewGroupsCompletedEventHandler GetViewGroupsCompleted;
        
        public event GetViewGroupDataCompletedEventHandler GetViewGroupDataCompleted;
        
        public event SetViewGroupDataCompletedEventHandler SetViewGroupDataCompleted;
        
        public event GetCustomSettingDataGlobalCompletedEventHandler GetCustomSettingDataGlobalCompleted;
        
        public event GetCustomSettingDataUserCompletedEventHandler GetCustomSettingDataUserCompleted;
        
        public event SetCustomSettingDataGlobalCompletedEventHandler SetCustomSettingDataGlobalCompleted;
        
        public event SetCustomSettingDataUserCompletedEventHandler SetCustomSettingDataUserCompleted;
        
        public event EventTriggerCompletedEventHandler EventTriggerCompleted;
        
        public event EventTriggerWithMetadataCompletedEventHandler EventTriggerWithMetadataCompleted;
        
        public event AlertsGetAroundWithSpanCompletedEventHandler AlertsGetAroundWithSpanCompleted;
        
        public event MatrixMonitorActivateCameraCompletedEventHandler MatrixMonitorActivateCameraCompleted;
        
        public event MatrixMonitorActivateScriptCompletedEventHandler MatrixMonitorActivateScriptCompleted;
        
        public event QueryChangesCompletedEventHandler QueryChangesCompleted;
        
        public event QueryRecorderInfoCompletedEventHandler QueryRecorderInfoCompleted;
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/GetVersion", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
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
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/GetServerVersion", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetServerVersion() {
            object[] results = this.Invoke("GetServerVersion", new object[0]);
            return ((string)(results[0]));
        }
        
        public System.IAsyncResult BeginGetServerVersion(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetServerVersion", new object[0], callback, asyncState);
        }
        
        public string EndGetServerVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        public void GetServerVersionAsync() {
            this.GetServerVersionAsync(null);
        }
        
        public void GetServerVersionAsync(object userState) {
            if ((this.GetServerVersionOperationCompleted == null)) {
                this.GetServerVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServerVersionOperationCompleted);
            }
            this.InvokeAsync("GetServerVersion", new object[0], this.GetServerVersionOperationCompleted, userState);
        }
        
        private void OnGetServerVersionOperationCompleted(object arg) {
            if ((this.GetServerVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetServerVersionCompleted(this, new GetServerVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/Login", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public LoginInfo Login(System.Guid instanceId, string currentToken) {
            object[] results = this.Invoke("Login", new object[] {
                        instanceId,
                        currentToken});
            return ((LoginInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginLogin(System.Guid instanceId, string currentToken, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("Login", new object[] {
                        instanceId,
                        currentToken}, callback, asyncState);
        }
        
        public LoginInfo EndLogin(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((LoginInfo)(results[0]));
        }
        
        public void LoginAsync(System.Guid instanceId, string currentToken) {
            this.LoginAsync(instanceId, currentToken, null);
        }
        
        public void LoginAsync(System.Guid instanceId, string currentToken, object userState) {
            if ((this.LoginOperationCompleted == null)) {
                this.LoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnLoginOperationCompleted);
            }
            this.InvokeAsync("Login", new object[] {
                        instanceId,
                        currentToken}, this.LoginOperationCompleted, userState);
        }
        
        private void OnLoginOperationCompleted(object arg) {
            if ((this.LoginCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.LoginCompleted(this, new LoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/GetSmartClientVersion", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SmartClientVersion GetSmartClientVersion() {
            object[] results = this.Invoke("GetSmartClientVersion", new object[0]);
            return ((SmartClientVersion)(results[0]));
        }
        
        public System.IAsyncResult BeginGetSmartClientVersion(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetSmartClientVersion", new object[0], callback, asyncState);
        }
        
        public SmartClientVersion EndGetSmartClientVersion(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SmartClientVersion)(results[0]));
        }
        
        public void GetSmartClientVersionAsync() {
            this.GetSmartClientVersionAsync(null);
        }
        
        public void GetSmartClientVersionAsync(object userState) {
            if ((this.GetSmartClientVersionOperationCompleted == null)) {
                this.GetSmartClientVersionOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetSmartClientVersionOperationCompleted);
            }
            this.InvokeAsync("GetSmartClientVersion", new object[0], this.GetSmartClientVersionOperationCompleted, userState);
        }
        
        private void OnGetSmartClientVersionOperationCompleted(object arg) {
            if ((this.GetSmartClientVersionCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetSmartClientVersionCompleted(this, new GetSmartClientVersionCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/GetConfiguration", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ConfigurationInfo GetConfiguration(string token) {
            object[] results = this.Invoke("GetConfiguration", new object[] {
                        token});
            return ((ConfigurationInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginGetConfiguration(string token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetConfiguration", new object[] {
                        token}, callback, asyncState);
        }
        
        public ConfigurationInfo EndGetConfiguration(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ConfigurationInfo)(results[0]));
        }
        
        public void GetConfigurationAsync(string token) {
            this.GetConfigurationAsync(token, null);
        }
        
        public void GetConfigurationAsync(string token, object userState) {
            if ((this.GetConfigurationOperationCompleted == null)) {
                this.GetConfigurationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetConfigurationOperationCompleted);
            }
            this.InvokeAsync("GetConfiguration", new object[] {
                        token}, this.GetConfigurationOperationCompleted, userState);
        }
        
        private void OnGetConfigurationOperationCompleted(object arg) {
            if ((this.GetConfigurationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetConfigurationCompleted(this, new GetConfigurationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/GetVmoServicesList", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DictionaryEntry[] GetVmoServicesList() {
            object[] results = this.Invoke("GetVmoServicesList", new object[0]);
            return ((DictionaryEntry[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetVmoServicesList(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetVmoServicesList", new object[0], callback, asyncState);
        }
        
        public DictionaryEntry[] EndGetVmoServicesList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((DictionaryEntry[])(results[0]));
        }
        
        public void GetVmoServicesListAsync() {
            this.GetVmoServicesListAsync(null);
        }
        
        public void GetVmoServicesListAsync(object userState) {
            if ((this.GetVmoServicesListOperationCompleted == null)) {
                this.GetVmoServicesListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetVmoServicesListOperationCompleted);
            }
            this.InvokeAsync("GetVmoServicesList", new object[0], this.GetVmoServicesListOperationCompleted, userState);
        }
        
        private void OnGetVmoServicesListOperationCompleted(object arg) {
            if ((this.GetVmoServicesListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetVmoServicesListCompleted(this, new GetVmoServicesListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/GetViewGroups", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ViewGroupInfo[] GetViewGroups(string token) {
            object[] results = this.Invoke("GetViewGroups", new object[] {
                        token});
            return ((ViewGroupInfo[])(results[0]));
        }
        
        public System.IAsyncResult BeginGetViewGroups(string token, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetViewGroups", new object[] {
                        token}, callback, asyncState);
        }
        
        public ViewGroupInfo[] EndGetViewGroups(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ViewGroupInfo[])(results[0]));
        }
        
        public void GetViewGroupsAsync(string token) {
            this.GetViewGroupsAsync(token, null);
        }
        
        public void GetViewGroupsAsync(string token, object userState) {
            if ((this.GetViewGroupsOperationCompleted == null)) {
                this.GetViewGroupsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetViewGroupsOperationCompleted);
            }
            this.InvokeAsync("GetViewGroups", new object[] {
                        token}, this.GetViewGroupsOperationCompleted, userState);
        }
        
        private void OnGetViewGroupsOperationCompleted(object arg) {
            if ((this.GetViewGroupsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetViewGroupsCompleted(this, new GetViewGroupsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/GetViewGroupData", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ViewGroup GetViewGroupData(string token, System.Guid viewGroupId) {
            object[] results = this.Invoke("GetViewGroupData", new object[] {
                        token,
                        viewGroupId});
            return ((ViewGroup)(results[0]));
        }
        
        public System.IAsyncResult BeginGetViewGroupData(string token, System.Guid viewGroupId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetViewGroupData", new object[] {
                        token,
                        viewGroupId}, callback, asyncState);
        }
        
        public ViewGroup EndGetViewGroupData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((ViewGroup)(results[0]));
        }
        
        public void GetViewGroupDataAsync(string token, System.Guid viewGroupId) {
            this.GetViewGroupDataAsync(token, viewGroupId, null);
        }
        
        public void GetViewGroupDataAsync(string token, System.Guid viewGroupId, object userState) {
            if ((this.GetViewGroupDataOperationCompleted == null)) {
                this.GetViewGroupDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetViewGroupDataOperationCompleted);
            }
            this.InvokeAsync("GetViewGroupData", new object[] {
                        token,
                        viewGroupId}, this.GetViewGroupDataOperationCompleted, userState);
        }
        
        private void OnGetViewGroupDataOperationCompleted(object arg) {
            if ((this.GetViewGroupDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetViewGroupDataCompleted(this, new GetViewGroupDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/SetViewGroupData", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SetViewGroupDataResultType SetViewGroupData(string token, System.Guid viewGroupId, ViewGroupData viewGroupdata) {
            object[] results = this.Invoke("SetViewGroupData", new object[] {
                        token,
                        viewGroupId,
                        viewGroupdata});
            return ((SetViewGroupDataResultType)(results[0]));
        }
        
        public System.IAsyncResult BeginSetViewGroupData(string token, System.Guid viewGroupId, ViewGroupData viewGroupdata, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetViewGroupData", new object[] {
                        token,
                        viewGroupId,
                        viewGroupdata}, callback, asyncState);
        }
        
        public SetViewGroupDataResultType EndSetViewGroupData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SetViewGroupDataResultType)(results[0]));
        }
        
        public void SetViewGroupDataAsync(string token, System.Guid viewGroupId, ViewGroupData viewGroupdata) {
            this.SetViewGroupDataAsync(token, viewGroupId, viewGroupdata, null);
        }
        
        public void SetViewGroupDataAsync(string token, System.Guid viewGroupId, ViewGroupData viewGroupdata, object userState) {
            if ((this.SetViewGroupDataOperationCompleted == null)) {
                this.SetViewGroupDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetViewGroupDataOperationCompleted);
            }
            this.InvokeAsync("SetViewGroupData", new object[] {
                        token,
                        viewGroupId,
                        viewGroupdata}, this.SetViewGroupDataOperationCompleted, userState);
        }
        
        private void OnSetViewGroupDataOperationCompleted(object arg) {
            if ((this.SetViewGroupDataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetViewGroupDataCompleted(this, new SetViewGroupDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/GetCustomSettingDataGlobal", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CustomSetting GetCustomSettingDataGlobal(string token, System.Guid customSettingId) {
            object[] results = this.Invoke("GetCustomSettingDataGlobal", new object[] {
                        token,
                        customSettingId});
            return ((CustomSetting)(results[0]));
        }
        
        public System.IAsyncResult BeginGetCustomSettingDataGlobal(string token, System.Guid customSettingId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCustomSettingDataGlobal", new object[] {
                        token,
                        customSettingId}, callback, asyncState);
        }
        
        public CustomSetting EndGetCustomSettingDataGlobal(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CustomSetting)(results[0]));
        }
        
        public void GetCustomSettingDataGlobalAsync(string token, System.Guid customSettingId) {
            this.GetCustomSettingDataGlobalAsync(token, customSettingId, null);
        }
        
        public void GetCustomSettingDataGlobalAsync(string token, System.Guid customSettingId, object userState) {
            if ((this.GetCustomSettingDataGlobalOperationCompleted == null)) {
                this.GetCustomSettingDataGlobalOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomSettingDataGlobalOperationCompleted);
            }
            this.InvokeAsync("GetCustomSettingDataGlobal", new object[] {
                        token,
                        customSettingId}, this.GetCustomSettingDataGlobalOperationCompleted, userState);
        }
        
        private void OnGetCustomSettingDataGlobalOperationCompleted(object arg) {
            if ((this.GetCustomSettingDataGlobalCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomSettingDataGlobalCompleted(this, new GetCustomSettingDataGlobalCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/GetCustomSettingDataUser", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CustomSetting GetCustomSettingDataUser(string token, System.Guid customSettingId) {
            object[] results = this.Invoke("GetCustomSettingDataUser", new object[] {
                        token,
                        customSettingId});
            return ((CustomSetting)(results[0]));
        }
        
        public System.IAsyncResult BeginGetCustomSettingDataUser(string token, System.Guid customSettingId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCustomSettingDataUser", new object[] {
                        token,
                        customSettingId}, callback, asyncState);
        }
        
        public CustomSetting EndGetCustomSettingDataUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((CustomSetting)(results[0]));
        }
        
        public void GetCustomSettingDataUserAsync(string token, System.Guid customSettingId) {
            this.GetCustomSettingDataUserAsync(token, customSettingId, null);
        }
        
        public void GetCustomSettingDataUserAsync(string token, System.Guid customSettingId, object userState) {
            if ((this.GetCustomSettingDataUserOperationCompleted == null)) {
                this.GetCustomSettingDataUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCustomSettingDataUserOperationCompleted);
            }
            this.InvokeAsync("GetCustomSettingDataUser", new object[] {
                        token,
                        customSettingId}, this.GetCustomSettingDataUserOperationCompleted, userState);
        }
        
        private void OnGetCustomSettingDataUserOperationCompleted(object arg) {
            if ((this.GetCustomSettingDataUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetCustomSettingDataUserCompleted(this, new GetCustomSettingDataUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/SetCustomSettingDataGlobal", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SetCustomSettingResultType SetCustomSettingDataGlobal(string token, System.Guid customSettingId, CustomSettingData customSettingData, bool forceOverride) {
            object[] results = this.Invoke("SetCustomSettingDataGlobal", new object[] {
                        token,
                        customSettingId,
                        customSettingData,
                        forceOverride});
            return ((SetCustomSettingResultType)(results[0]));
        }
        
        public System.IAsyncResult BeginSetCustomSettingDataGlobal(string token, System.Guid customSettingId, CustomSettingData customSettingData, bool forceOverride, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetCustomSettingDataGlobal", new object[] {
                        token,
                        customSettingId,
                        customSettingData,
                        forceOverride}, callback, asyncState);
        }
        
        public SetCustomSettingResultType EndSetCustomSettingDataGlobal(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SetCustomSettingResultType)(results[0]));
        }
        
        public void SetCustomSettingDataGlobalAsync(string token, System.Guid customSettingId, CustomSettingData customSettingData, bool forceOverride) {
            this.SetCustomSettingDataGlobalAsync(token, customSettingId, customSettingData, forceOverride, null);
        }
        
        public void SetCustomSettingDataGlobalAsync(string token, System.Guid customSettingId, CustomSettingData customSettingData, bool forceOverride, object userState) {
            if ((this.SetCustomSettingDataGlobalOperationCompleted == null)) {
                this.SetCustomSettingDataGlobalOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetCustomSettingDataGlobalOperationCompleted);
            }
            this.InvokeAsync("SetCustomSettingDataGlobal", new object[] {
                        token,
                        customSettingId,
                        customSettingData,
                        forceOverride}, this.SetCustomSettingDataGlobalOperationCompleted, userState);
        }
        
        private void OnSetCustomSettingDataGlobalOperationCompleted(object arg) {
            if ((this.SetCustomSettingDataGlobalCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetCustomSettingDataGlobalCompleted(this, new SetCustomSettingDataGlobalCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/SetCustomSettingDataUser", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public SetCustomSettingResultType SetCustomSettingDataUser(string token, System.Guid customSettingId, CustomSettingData customSettingData, bool forceOverride) {
            object[] results = this.Invoke("SetCustomSettingDataUser", new object[] {
                        token,
                        customSettingId,
                        customSettingData,
                        forceOverride});
            return ((SetCustomSettingResultType)(results[0]));
        }
        
        public System.IAsyncResult BeginSetCustomSettingDataUser(string token, System.Guid customSettingId, CustomSettingData customSettingData, bool forceOverride, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("SetCustomSettingDataUser", new object[] {
                        token,
                        customSettingId,
                        customSettingData,
                        forceOverride}, callback, asyncState);
        }
        
        public SetCustomSettingResultType EndSetCustomSettingDataUser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((SetCustomSettingResultType)(results[0]));
        }
        
        public void SetCustomSettingDataUserAsync(string token, System.Guid customSettingId, CustomSettingData customSettingData, bool forceOverride) {
            this.SetCustomSettingDataUserAsync(token, customSettingId, customSettingData, forceOverride, null);
        }
        
        public void SetCustomSettingDataUserAsync(string token, System.Guid customSettingId, CustomSettingData customSettingData, bool forceOverride, object userState) {
            if ((this.SetCustomSettingDataUserOperationCompleted == null)) {
                this.SetCustomSettingDataUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetCustomSettingDataUserOperationCompleted);
            }
            this.InvokeAsync("SetCustomSettingDataUser", new object[] {
                        token,
                        customSettingId,
                        customSettingData,
                        forceOverride}, this.SetCustomSettingDataUserOperationCompleted, userState);
        }
        
        private void OnSetCustomSettingDataUserOperationCompleted(object arg) {
            if ((this.SetCustomSettingDataUserCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.SetCustomSettingDataUserCompleted(this, new SetCustomSettingDataUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/EventTrigger", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void EventTrigger(string token, System.Guid eventId) {
            this.Invoke("EventTrigger", new object[] {
                        token,
                        eventId});
        }
        
        public System.IAsyncResult BeginEventTrigger(string token, System.Guid eventId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EventTrigger", new object[] {
                        token,
                        eventId}, callback, asyncState);
        }
        
        public void EndEventTrigger(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void EventTriggerAsync(string token, System.Guid eventId) {
            this.EventTriggerAsync(token, eventId, null);
        }
        
        public void EventTriggerAsync(string token, System.Guid eventId, object userState) {
            if ((this.EventTriggerOperationCompleted == null)) {
                this.EventTriggerOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEventTriggerOperationCompleted);
            }
            this.InvokeAsync("EventTrigger", new object[] {
                        token,
                        eventId}, this.EventTriggerOperationCompleted, userState);
        }
        
        private void OnEventTriggerOperationCompleted(object arg) {
            if ((this.EventTriggerCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EventTriggerCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/EventTriggerWithMetadata", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void EventTriggerWithMetadata(string token, System.Guid eventId, KeyValue[] metadata) {
            this.Invoke("EventTriggerWithMetadata", new object[] {
                        token,
                        eventId,
                        metadata});
        }
        
        public System.IAsyncResult BeginEventTriggerWithMetadata(string token, System.Guid eventId, KeyValue[] metadata, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("EventTriggerWithMetadata", new object[] {
                        token,
                        eventId,
                        metadata}, callback, asyncState);
        }
        
        public void EndEventTriggerWithMetadata(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void EventTriggerWithMetadataAsync(string token, System.Guid eventId, KeyValue[] metadata) {
            this.EventTriggerWithMetadataAsync(token, eventId, metadata, null);
        }
        
        public void EventTriggerWithMetadataAsync(string token, System.Guid eventId, KeyValue[] metadata, object userState) {
            if ((this.EventTriggerWithMetadataOperationCompleted == null)) {
                this.EventTriggerWithMetadataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnEventTriggerWithMetadataOperationCompleted);
            }
            this.InvokeAsync("EventTriggerWithMetadata", new object[] {
                        token,
                        eventId,
                        metadata}, this.EventTriggerWithMetadataOperationCompleted, userState);
        }
        
        private void OnEventTriggerWithMetadataOperationCompleted(object arg) {
            if ((this.EventTriggerWithMetadataCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.EventTriggerWithMetadataCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/AlertsGetAroundWithSpan", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public AlertOccurrence[] AlertsGetAroundWithSpan(string token, System.Guid[] alertIds, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter) {
            object[] results = this.Invoke("AlertsGetAroundWithSpan", new object[] {
                        token,
                        alertIds,
                        centerTime,
                        maxTimeBefore,
                        maxCountBefore,
                        maxTimeAfter,
                        maxCountAfter});
            return ((AlertOccurrence[])(results[0]));
        }
        
        public System.IAsyncResult BeginAlertsGetAroundWithSpan(string token, System.Guid[] alertIds, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("AlertsGetAroundWithSpan", new object[] {
                        token,
                        alertIds,
                        centerTime,
                        maxTimeBefore,
                        maxCountBefore,
                        maxTimeAfter,
                        maxCountAfter}, callback, asyncState);
        }
        
        public AlertOccurrence[] EndAlertsGetAroundWithSpan(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((AlertOccurrence[])(results[0]));
        }
        
        public void AlertsGetAroundWithSpanAsync(string token, System.Guid[] alertIds, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter) {
            this.AlertsGetAroundWithSpanAsync(token, alertIds, centerTime, maxTimeBefore, maxCountBefore, maxTimeAfter, maxCountAfter, null);
        }
        
        public void AlertsGetAroundWithSpanAsync(string token, System.Guid[] alertIds, System.DateTime centerTime, TimeDuration maxTimeBefore, int maxCountBefore, TimeDuration maxTimeAfter, int maxCountAfter, object userState) {
            if ((this.AlertsGetAroundWithSpanOperationCompleted == null)) {
                this.AlertsGetAroundWithSpanOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAlertsGetAroundWithSpanOperationCompleted);
            }
            this.InvokeAsync("AlertsGetAroundWithSpan", new object[] {
                        token,
                        alertIds,
                        centerTime,
                        maxTimeBefore,
                        maxCountBefore,
                        maxTimeAfter,
                        maxCountAfter}, this.AlertsGetAroundWithSpanOperationCompleted, userState);
        }
        
        private void OnAlertsGetAroundWithSpanOperationCompleted(object arg) {
            if ((this.AlertsGetAroundWithSpanCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.AlertsGetAroundWithSpanCompleted(this, new AlertsGetAroundWithSpanCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/MatrixMonitorActivateCamera", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MatrixMonitorActivateCamera(string token, System.Guid matrixMonitorId, System.Guid deviceId) {
            this.Invoke("MatrixMonitorActivateCamera", new object[] {
                        token,
                        matrixMonitorId,
                        deviceId});
        }
        
        public System.IAsyncResult BeginMatrixMonitorActivateCamera(string token, System.Guid matrixMonitorId, System.Guid deviceId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MatrixMonitorActivateCamera", new object[] {
                        token,
                        matrixMonitorId,
                        deviceId}, callback, asyncState);
        }
        
        public void EndMatrixMonitorActivateCamera(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void MatrixMonitorActivateCameraAsync(string token, System.Guid matrixMonitorId, System.Guid deviceId) {
            this.MatrixMonitorActivateCameraAsync(token, matrixMonitorId, deviceId, null);
        }
        
        public void MatrixMonitorActivateCameraAsync(string token, System.Guid matrixMonitorId, System.Guid deviceId, object userState) {
            if ((this.MatrixMonitorActivateCameraOperationCompleted == null)) {
                this.MatrixMonitorActivateCameraOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMatrixMonitorActivateCameraOperationCompleted);
            }
            this.InvokeAsync("MatrixMonitorActivateCamera", new object[] {
                        token,
                        matrixMonitorId,
                        deviceId}, this.MatrixMonitorActivateCameraOperationCompleted, userState);
        }
        
        private void OnMatrixMonitorActivateCameraOperationCompleted(object arg) {
            if ((this.MatrixMonitorActivateCameraCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MatrixMonitorActivateCameraCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/MatrixMonitorActivateScript", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MatrixMonitorActivateScript(string token, System.Guid matrixMonitorId, string script) {
            this.Invoke("MatrixMonitorActivateScript", new object[] {
                        token,
                        matrixMonitorId,
                        script});
        }
        
        public System.IAsyncResult BeginMatrixMonitorActivateScript(string token, System.Guid matrixMonitorId, string script, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("MatrixMonitorActivateScript", new object[] {
                        token,
                        matrixMonitorId,
                        script}, callback, asyncState);
        }
        
        public void EndMatrixMonitorActivateScript(System.IAsyncResult asyncResult) {
            this.EndInvoke(asyncResult);
        }
        
        public void MatrixMonitorActivateScriptAsync(string token, System.Guid matrixMonitorId, string script) {
            this.MatrixMonitorActivateScriptAsync(token, matrixMonitorId, script, null);
        }
        
        public void MatrixMonitorActivateScriptAsync(string token, System.Guid matrixMonitorId, string script, object userState) {
            if ((this.MatrixMonitorActivateScriptOperationCompleted == null)) {
                this.MatrixMonitorActivateScriptOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMatrixMonitorActivateScriptOperationCompleted);
            }
            this.InvokeAsync("MatrixMonitorActivateScript", new object[] {
                        token,
                        matrixMonitorId,
                        script}, this.MatrixMonitorActivateScriptOperationCompleted, userState);
        }
        
        private void OnMatrixMonitorActivateScriptOperationCompleted(object arg) {
            if ((this.MatrixMonitorActivateScriptCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MatrixMonitorActivateScriptCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/QueryChanges", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Change[] QueryChanges(string token, System.DateTime changesFrom) {
            object[] results = this.Invoke("QueryChanges", new object[] {
                        token,
                        changesFrom});
            return ((Change[])(results[0]));
        }
        
        public System.IAsyncResult BeginQueryChanges(string token, System.DateTime changesFrom, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("QueryChanges", new object[] {
                        token,
                        changesFrom}, callback, asyncState);
        }
        
        public Change[] EndQueryChanges(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((Change[])(results[0]));
        }
        
        public void QueryChangesAsync(string token, System.DateTime changesFrom) {
            this.QueryChangesAsync(token, changesFrom, null);
        }
        
        public void QueryChangesAsync(string token, System.DateTime changesFrom, object userState) {
            if ((this.QueryChangesOperationCompleted == null)) {
                this.QueryChangesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnQueryChangesOperationCompleted);
            }
            this.InvokeAsync("QueryChanges", new object[] {
                        token,
                        changesFrom}, this.QueryChangesOperationCompleted, userState);
        }
        
        private void OnQueryChangesOperationCompleted(object arg) {
            if ((this.QueryChangesCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.QueryChangesCompleted(this, new QueryChangesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/QueryRecorderInfo", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RecorderInfo QueryRecorderInfo(string token, System.Guid recorderId) {
            object[] results = this.Invoke("QueryRecorderInfo", new object[] {
                        token,
                        recorderId});
            return ((RecorderInfo)(results[0]));
        }
        
        public System.IAsyncResult BeginQueryRecorderInfo(string token, System.Guid recorderId, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("QueryRecorderInfo", new object[] {
                        token,
                        recorderId}, callback, asyncState);
        }
        
        public RecorderInfo EndQueryRecorderInfo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((RecorderInfo)(results[0]));
        }
        
        public void QueryRecorderInfoAsync(string token, System.Guid recorderId) {
            this.QueryRecorderInfoAsync(token, recorderId, null);
        }
        
        public void QueryRecorderInfoAsync(string token, System.Guid recorderId, object userState) {
            if ((this.QueryRecorderInfoOperationCompleted == null)) {
                this.QueryRecorderInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnQueryRecorderInfoOperationCompleted);
            }
            this.InvokeAsync("QueryRecorderInfo", new object[] {
                        token,
                        recorderId}, this.QueryRecorderInfoOperationCompleted, userState);
        }
        
        private void OnQueryRecorderInfoOperationCompleted(object arg) {
            if ((this.QueryRecorderInfoCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.QueryRecorderInfoCompleted(this, new QueryRecorderInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}
