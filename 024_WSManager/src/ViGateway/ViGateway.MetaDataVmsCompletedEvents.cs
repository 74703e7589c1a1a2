namespace WSManager.ViGateway {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.18408")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="ViGateway", Namespace="urn:ViGateway")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmsSensorThumbnailInfo))]
    public partial class ViGateway : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public event MetaDataMultipleSensorsGetLatestCompletedEventHandler MetaDataMultipleSensorsGetLatestCompleted;
        
        /// <remarks/>
        public event MetaDataQueryGetDefaultCriteriaCompletedEventHandler MetaDataQueryGetDefaultCriteriaCompleted;
        
        /// <remarks/>
        public event MetaDataQueryGetAllDefaultCriteriaCompletedEventHandler MetaDataQueryGetAllDefaultCriteriaCompleted;
        
        /// <remarks/>
        public event MetaDataQueryGetColorPaletteCompletedEventHandler MetaDataQueryGetColorPaletteCompleted;
        
        /// <remarks/>
        public event MetaDataQueryCompletedEventHandler MetaDataQueryCompleted;
        
        /// <remarks/>
        public event MetaDataQuery2CompletedEventHandler MetaDataQuery2Completed;
        
        /// <remarks/>
        public event MetaDataQuery3CompletedEventHandler MetaDataQuery3Completed;
        
        /// <remarks/>
        public event MetaDataQuery4CompletedEventHandler MetaDataQuery4Completed;
        
        /// <remarks/>
        public event MetaDataQueryGetResultsCompletedEventHandler MetaDataQueryGetResultsCompleted;
        
        /// <remarks/>
        public event MetaDataQuery3GetResultsCompletedEventHandler MetaDataQuery3GetResultsCompleted;
        
        /// <remarks/>
        public event MetaDataQuery4GetResultsCompletedEventHandler MetaDataQuery4GetResultsCompleted;
        
        /// <remarks/>
        public event MetaDataQueryStatisticsCompletedEventHandler MetaDataQueryStatisticsCompleted;
        
        /// <remarks/>
        public event MetaDataQueryStatisticsGetResultsCompletedEventHandler MetaDataQueryStatisticsGetResultsCompleted;
        
        /// <remarks/>
        public event MetaDataQueryStopCompletedEventHandler MetaDataQueryStopCompleted;
        
        /// <remarks/>
        public event MetaDataQuery3StopCompletedEventHandler MetaDataQuery3StopCompleted;
        
        /// <remarks/>
        public event MetaDataQuery4StopCompletedEventHandler MetaDataQuery4StopCompleted;
        
        /// <remarks/>
        public event MetaDataGetCompletedEventHandler MetaDataGetCompleted;
        
        /// <remarks/>
        public event MetaDataDeleteObjectsCompletedEventHandler MetaDataDeleteObjectsCompleted;
        
        /// <remarks/>
        public event MetaDataDelCompletedEventHandler MetaDataDelCompleted;
        
        /// <remarks/>
        public event MetaDataDelAllCompletedEventHandler MetaDataDelAllCompleted;
        
        /// <remarks/>
        public event VideoManagementSystemGetAllCompletedEventHandler VideoManagementSystemGetAllCompleted;
        
        /// <remarks/>
        public event VideoManagementSystemGetCompletedEventHandler VideoManagementSystemGetCompleted;
        
        /// <remarks/>
        public event VideoManagementSystemAddCompletedEventHandler VideoManagementSystemAddCompleted;
        
        /// <remarks/>
        public event VideoManagementSystemUpdateCompletedEventHandler VideoManagementSystemUpdateCompleted;
        
        /// <remarks/>
        public event VideoManagementSystemDelCompletedEventHandler VideoManagementSystemDelCompleted;
        
        /// <remarks/>
        public event VideoManagementSystemAssignSensorsToVmsCompletedEventHandler VideoManagementSystemAssignSensorsToVmsCompleted;
    }
}
