namespace MilestoneCorporateConnector.WebClient {
    using System;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    // Web reference "WebClient" to the management server's ServerCommandService: the two calls and
    // the data members the connector uses.

    /// <remarks/>
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ServerCommandServiceSoap", Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class ServerCommandService : SoapHttpClientProtocol {

        /// <remarks/>
        public ServerCommandService() {
            this.Url = global::MilestoneCorporateConnector.Properties.Settings.Default.MilestoneCorporateConnector_WebClient_ServerCommandService;
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/Login", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public LoginInfo Login(System.Guid instanceId, string currentToken) {
            object[] results = this.Invoke("Login", new object[] {
                        instanceId,
                        currentToken});
            return ((LoginInfo)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethodAttribute("http://videoos.net/2/XProtectCSServerCommand/GetConfiguration", RequestNamespace="http://videoos.net/2/XProtectCSServerCommand", ResponseNamespace="http://videoos.net/2/XProtectCSServerCommand", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public ConfigurationInfo GetConfiguration(string token) {
            object[] results = this.Invoke("GetConfiguration", new object[] {
                        token});
            return ((ConfigurationInfo)(results[0]));
        }
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class LoginInfo {
        /// <remarks/>
        public string Token;
        /// <remarks/>
        public TimeDuration TimeToLive;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class TimeDuration {
        /// <remarks/>
        public long MicroSeconds;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class ConfigurationInfo {
        /// <remarks/>
        public RecorderInfo[] Recorders;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class RecorderInfo {
        /// <remarks/>
        public string WebServerUri;
        /// <remarks/>
        public CameraInfo[] Cameras;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class CameraInfo {
        /// <remarks/>
        public Guid DeviceId;
        /// <remarks/>
        public string Name;
        /// <remarks/>
        public StreamInfo[] Streams;
    }

    /// <remarks/>
    [XmlType(Namespace="http://videoos.net/2/XProtectCSServerCommand")]
    public class StreamInfo {
        /// <remarks/>
        public string Name;
        /// <remarks/>
        public Guid StreamId;
    }
}
