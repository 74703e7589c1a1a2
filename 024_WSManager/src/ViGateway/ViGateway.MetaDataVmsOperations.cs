#pragma warning disable 1591

namespace WSManager.ViGateway {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    
    
    public partial class ViGateway : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Maps the method to a document/literal wrapped SOAP exchange. The empty first argument
        /// leaves the SOAPAction value empty. The token is sent inside a MetaData-Query4GetResults
        /// element in the urn:ViGateway namespace, and the reply is read from
        /// MetaData-Query4GetResultsResponse. The return value comes from its TotalObjectsScanned
        /// child, and the out parameters come from children named State and results.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="MetaData-Query4GetResults", RequestNamespace="urn:ViGateway", ResponseElementName="MetaData-Query4GetResultsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("TotalObjectsScanned")]
        public int MetaDataQuery4GetResults(uint token, out int State, [System.Xml.Serialization.XmlElementAttribute("results")] out Query4Result[] results) {
            // Invoke finds this method by the name passed here, so the string has to stay equal to
            // the C# method name, not the hyphenated element name. It blocks until the reply
            // arrives and throws a SoapException when the service answers with a SOAP fault.
            object[] results1 = this.Invoke("MetaDataQuery4GetResults", new object[] {
                        token});
            // The reply array holds the return value first and then each out parameter in
            // declaration order, so index 0 is TotalObjectsScanned, 1 is State and 2 is results.
            // The local is called results1 because the out parameter already has the name results.
            State = ((int)(results1[1]));
            // Worked case: a reply with TotalObjectsScanned 500, State 1 and two results elements
            // gives the array [500, 1, Query4Result[2]]. This line then assigns the two-element
            // array, and the return below yields 500.
            results = ((Query4Result[])(results1[2]));
            return ((int)(results1[0]));
        }
        
        /// <summary>
        /// Convenience overload that forwards a null userState. It returns at once, and the outcome
        /// arrives only through MetaDataQuery4GetResultsCompleted.
        /// </summary>
        public void MetaDataQuery4GetResultsAsync(uint token) {
            this.MetaDataQuery4GetResultsAsync(token, null);
        }
        
        /// <summary>
        /// Starts the request in the background and returns without waiting. userState is handed
        /// back in the completion event args, which lets a caller match a completion to the request
        /// that started it.
        /// </summary>
        public void MetaDataQuery4GetResultsAsync(uint token, object userState) {
            // The callback delegate is built on the first async call and kept in the field, so
            // later calls reuse the same delegate instead of creating a new one each time.
            if ((this.MetaDataQuery4GetResultsOperationCompleted == null)) {
                this.MetaDataQuery4GetResultsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMetaDataQuery4GetResultsOperationCompleted);
            }
            // InvokeAsync captures the current synchronization context through
            // AsyncOperationManager. In a UI application the completion handler below therefore
            // runs on the thread that started the call.
            this.InvokeAsync("MetaDataQuery4GetResults", new object[] {
                        token}, this.MetaDataQuery4GetResultsOperationCompleted, userState);
        }
        
        /// <summary>
        /// Runs when the background call finishes. arg is the library's InvokeCompletedEventArgs,
        /// whose Results array has the same layout as the one the blocking method unpacks.
        /// </summary>
        private void OnMetaDataQuery4GetResultsOperationCompleted(object arg) {
            // With no subscriber the outcome, including any Error or cancellation, is dropped
            // without notice.
            if ((this.MetaDataQuery4GetResultsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Passes the raw Results array plus Error, Cancelled and UserState to the
                // operation's own event args, and raises the event with this proxy as sender.
                this.MetaDataQuery4GetResultsCompleted(this, new MetaDataQuery4GetResultsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a Query and a polling interval as the elements query and interval-sec, and reads
        /// the token element of the reply. There are no out parameters, so the reply array holds
        /// only the return value.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="MetaData-QueryStatistics", RequestNamespace="urn:ViGateway", ResponseElementName="MetaData-QueryStatisticsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("token")]
        public uint MetaDataQueryStatistics(Query query, [System.Xml.Serialization.XmlElementAttribute("interval-sec")] uint intervalsec) {
            // The object array must follow the parameter order, query first and then intervalsec,
            // because Invoke pairs the values with the method's parameters by position.
            object[] results = this.Invoke("MetaDataQueryStatistics", new object[] {
                        query,
                        intervalsec});
            // A reply token of 7 arrives as results[0] = 7u. That is the value a caller would pass
            // as token to MetaDataQueryStatisticsGetResults or MetaDataQueryStop.
            return ((uint)(results[0]));
        }
        
        /// <summary>
        /// Forwards a null userState; the token then arrives through
        /// MetaDataQueryStatisticsCompleted instead of as a return value.
        /// </summary>
        public void MetaDataQueryStatisticsAsync(Query query, uint intervalsec) {
            this.MetaDataQueryStatisticsAsync(query, intervalsec, null);
        }
        
        public void MetaDataQueryStatisticsAsync(Query query, uint intervalsec, object userState) {
            // The delegate is created once per proxy instance and reused by every later
            // MetaDataQueryStatisticsAsync call.
            if ((this.MetaDataQueryStatisticsOperationCompleted == null)) {
                this.MetaDataQueryStatisticsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMetaDataQueryStatisticsOperationCompleted);
            }
            // The same two values are sent in the same order as in the blocking call, so the
            // service sees an identical request.
            this.InvokeAsync("MetaDataQueryStatistics", new object[] {
                        query,
                        intervalsec}, this.MetaDataQueryStatisticsOperationCompleted, userState);
        }
        
        private void OnMetaDataQueryStatisticsOperationCompleted(object arg) {
            // Nothing is raised when no handler is attached, so the token from an async statistics
            // query is lost unless someone subscribes before the call ends.
            if ((this.MetaDataQueryStatisticsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MetaDataQueryStatisticsCompleted(this, new MetaDataQueryStatisticsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Asks for statistics results by token, with a timeout sent alongside. The reply carries
        /// TotalObjectsScanned as the return value plus a results list. Unlike
        /// MetaDataQuery4GetResults there is no State element, so the results list sits one slot
        /// earlier in the reply array.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="MetaData-QueryStatisticsGetResults", RequestNamespace="urn:ViGateway", ResponseElementName="MetaData-QueryStatisticsGetResultsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("TotalObjectsScanned")]
        public int MetaDataQueryStatisticsGetResults(uint token, uint timeout, [System.Xml.Serialization.XmlElementAttribute("results")] out QueryStatisticsResult[] results) {
            // token and timeout go in signature order, because Invoke matches them to parameters
            // by position.
            object[] results1 = this.Invoke("MetaDataQueryStatisticsGetResults", new object[] {
                        token,
                        timeout});
            // Reply layout: index 0 is TotalObjectsScanned and index 1 is the
            // QueryStatisticsResult array. For example, [120, QueryStatisticsResult[3]] gives
            // results of length 3 and a return value of 120.
            results = ((QueryStatisticsResult[])(results1[1]));
            return ((int)(results1[0]));
        }
        
        public void MetaDataQueryStatisticsGetResultsAsync(uint token, uint timeout) {
            this.MetaDataQueryStatisticsGetResultsAsync(token, timeout, null);
        }
        
        /// <summary>
        /// Same lazy delegate setup as the other async starters, keyed to this operation's own
        /// field so completions of different operations never share a handler.
        /// </summary>
        public void MetaDataQueryStatisticsGetResultsAsync(uint token, uint timeout, object userState) {
            if ((this.MetaDataQueryStatisticsGetResultsOperationCompleted == null)) {
                this.MetaDataQueryStatisticsGetResultsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMetaDataQueryStatisticsGetResultsOperationCompleted);
            }
            this.InvokeAsync("MetaDataQueryStatisticsGetResults", new object[] {
                        token,
                        timeout}, this.MetaDataQueryStatisticsGetResultsOperationCompleted, userState);
        }
        
        private void OnMetaDataQueryStatisticsGetResultsOperationCompleted(object arg) {
            if ((this.MetaDataQueryStatisticsGetResultsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The statistics results reach subscribers only through
                // MetaDataQueryStatisticsGetResultsCompletedEventArgs, built from the raw Results
                // array.
                this.MetaDataQueryStatisticsGetResultsCompleted(this, new MetaDataQueryStatisticsGetResultsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends the token inside MetaData-QueryStop but reads the reply from an element named
        /// MetaData-QueryCancelResponse. The proxy recognises the reply only by the name given
        /// here, so the request and response names are set separately.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="MetaData-QueryStop", RequestNamespace="urn:ViGateway", ResponseElementName="MetaData-QueryCancelResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MetaDataQueryStop(uint token) {
            // The reply array is not used, because the operation declares no return or out values.
            // A SOAP fault still surfaces as an exception from Invoke.
            this.Invoke("MetaDataQueryStop", new object[] {
                        token});
        }
        
        public void MetaDataQueryStopAsync(uint token) {
            this.MetaDataQueryStopAsync(token, null);
        }
        
        /// <summary>
        /// Starts the stop request in the background. The caller learns of success or failure only
        /// from MetaDataQueryStopCompleted.
        /// </summary>
        public void MetaDataQueryStopAsync(uint token, object userState) {
            if ((this.MetaDataQueryStopOperationCompleted == null)) {
                this.MetaDataQueryStopOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMetaDataQueryStopOperationCompleted);
            }
            this.InvokeAsync("MetaDataQueryStop", new object[] {
                        token}, this.MetaDataQueryStopOperationCompleted, userState);
        }
        
        private void OnMetaDataQueryStopOperationCompleted(object arg) {
            if ((this.MetaDataQueryStopCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Stop has no result, so plain AsyncCompletedEventArgs is enough to carry Error,
                // Cancelled and UserState.
                this.MetaDataQueryStopCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same token-only stop pattern, using request element MetaData-Query3Stop and reply
        /// element MetaData-Query3CancelResponse.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="MetaData-Query3Stop", RequestNamespace="urn:ViGateway", ResponseElementName="MetaData-Query3CancelResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MetaDataQuery3Stop(uint token) {
            // Only the token is sent; a successful reply has no values to unpack.
            this.Invoke("MetaDataQuery3Stop", new object[] {
                        token});
        }
        
        public void MetaDataQuery3StopAsync(uint token) {
            this.MetaDataQuery3StopAsync(token, null);
        }
        
        public void MetaDataQuery3StopAsync(uint token, object userState) {
            if ((this.MetaDataQuery3StopOperationCompleted == null)) {
                this.MetaDataQuery3StopOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMetaDataQuery3StopOperationCompleted);
            }
            this.InvokeAsync("MetaDataQuery3Stop", new object[] {
                        token}, this.MetaDataQuery3StopOperationCompleted, userState);
        }
        
        private void OnMetaDataQuery3StopOperationCompleted(object arg) {
            if ((this.MetaDataQuery3StopCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // Like the other stop calls, completion carries no data beyond Error, Cancelled
                // and UserState.
                this.MetaDataQuery3StopCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same token-only stop pattern, using request element MetaData-Query4Stop and reply
        /// element MetaData-Query4CancelResponse.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="MetaData-Query4Stop", RequestNamespace="urn:ViGateway", ResponseElementName="MetaData-Query4CancelResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MetaDataQuery4Stop(uint token) {
            // Blocks until the service acknowledges the stop or a fault turns into an exception.
            this.Invoke("MetaDataQuery4Stop", new object[] {
                        token});
        }
        
        public void MetaDataQuery4StopAsync(uint token) {
            this.MetaDataQuery4StopAsync(token, null);
        }
        
        public void MetaDataQuery4StopAsync(uint token, object userState) {
            if ((this.MetaDataQuery4StopOperationCompleted == null)) {
                this.MetaDataQuery4StopOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMetaDataQuery4StopOperationCompleted);
            }
            this.InvokeAsync("MetaDataQuery4Stop", new object[] {
                        token}, this.MetaDataQuery4StopOperationCompleted, userState);
        }
        
        private void OnMetaDataQuery4StopOperationCompleted(object arg) {
            if ((this.MetaDataQuery4StopCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MetaDataQuery4StopCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Fetches objects for one sensor. sensorid is sent as sensor-id, and because of
        /// XmlElementAttribute each entry of objectids is written as its own flat object-ids
        /// element rather than inside a wrapper element. The returned array is read from repeated
        /// objects elements.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="MetaData-Get", RequestNamespace="urn:ViGateway", ResponseElementName="MetaData-GetResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("objects")]
        public QueryResultObject[] MetaDataGet([System.Xml.Serialization.XmlElementAttribute("sensor-id")] uint sensorid, [System.Xml.Serialization.XmlElementAttribute("object-ids")] ulong[] objectids) {
            // Sensor id first, then the id array, matching the signature order that Invoke relies
            // on.
            object[] results = this.Invoke("MetaDataGet", new object[] {
                        sensorid,
                        objectids});
            // The only value in the reply is the objects array at index 0.
            return ((QueryResultObject[])(results[0]));
        }
        
        public void MetaDataGetAsync(uint sensorid, ulong[] objectids) {
            this.MetaDataGetAsync(sensorid, objectids, null);
        }
        
        public void MetaDataGetAsync(uint sensorid, ulong[] objectids, object userState) {
            if ((this.MetaDataGetOperationCompleted == null)) {
                this.MetaDataGetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMetaDataGetOperationCompleted);
            }
            this.InvokeAsync("MetaDataGet", new object[] {
                        sensorid,
                        objectids}, this.MetaDataGetOperationCompleted, userState);
        }
        
        /// <summary>
        /// Completion for MetaDataGet. The objects array travels inside the Results array handed to
        /// MetaDataGetCompletedEventArgs.
        /// </summary>
        private void OnMetaDataGetOperationCompleted(object arg) {
            if ((this.MetaDataGetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MetaDataGetCompleted(this, new MetaDataGetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Same request shape as MetaDataGet, but the reply is a single objects-deleted count.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="MetaData-DeleteObjects", RequestNamespace="urn:ViGateway", ResponseElementName="MetaData-DeleteObjectsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("objects-deleted")]
        public uint MetaDataDeleteObjects([System.Xml.Serialization.XmlElementAttribute("sensor-id")] uint sensorid, [System.Xml.Serialization.XmlElementAttribute("object-ids")] ulong[] objectids) {
            object[] results = this.Invoke("MetaDataDeleteObjects", new object[] {
                        sensorid,
                        objectids});
            // For example, asking to delete ids [10, 11, 12] and getting 2 back returns 2u. The
            // code does not compare the count with the length of the id array.
            return ((uint)(results[0]));
        }
        
        public void MetaDataDeleteObjectsAsync(uint sensorid, ulong[] objectids) {
            this.MetaDataDeleteObjectsAsync(sensorid, objectids, null);
        }
        
        public void MetaDataDeleteObjectsAsync(uint sensorid, ulong[] objectids, object userState) {
            if ((this.MetaDataDeleteObjectsOperationCompleted == null)) {
                this.MetaDataDeleteObjectsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMetaDataDeleteObjectsOperationCompleted);
            }
            this.InvokeAsync("MetaDataDeleteObjects", new object[] {
                        sensorid,
                        objectids}, this.MetaDataDeleteObjectsOperationCompleted, userState);
        }
        
        private void OnMetaDataDeleteObjectsOperationCompleted(object arg) {
            if ((this.MetaDataDeleteObjectsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.MetaDataDeleteObjectsCompleted(this, new MetaDataDeleteObjectsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes metadata by an optional site, a sensor list and an optional time range, and
        /// reads a delayedDelete flag from the reply. Each nullable value travels with a bool of
        /// the same name plus Specified. XmlIgnoreAttribute keeps that flag out of the XML, and it
        /// tells the serializer whether to write the matching element at all. So siteidSpecified
        /// false omits site-id even when siteid has a value.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="MetaData-Del", RequestNamespace="urn:ViGateway", ResponseElementName="MetaData-DelResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("delayedDelete")]
        public bool MetaDataDel([System.Xml.Serialization.XmlElementAttribute("site-id", IsNullable=true)] System.Nullable<uint> siteid, [System.Xml.Serialization.XmlElementAttribute("site-id", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool siteidSpecified, [System.Xml.Serialization.XmlElementAttribute("sensor-ids")] uint[] sensorids, [System.Xml.Serialization.XmlElementAttribute("from-time", IsNullable=true)] System.Nullable<System.DateTime> fromtime, [System.Xml.Serialization.XmlElementAttribute("from-time", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool fromtimeSpecified, [System.Xml.Serialization.XmlElementAttribute("to-time", IsNullable=true)] System.Nullable<System.DateTime> totime, [System.Xml.Serialization.XmlElementAttribute("to-time", IsNullable=true)] [System.Xml.Serialization.XmlIgnoreAttribute()] bool totimeSpecified) {
            // All seven values go in signature order, flags included, because Invoke pairs them
            // with the method's parameters by position.
            object[] results = this.Invoke("MetaDataDel", new object[] {
                        siteid,
                        siteidSpecified,
                        sensorids,
                        fromtime,
                        fromtimeSpecified,
                        totime,
                        totimeSpecified});
            // Only delayedDelete comes back; there are no out parameters to read.
            return ((bool)(results[0]));
        }
        
        public void MetaDataDelAsync(System.Nullable<uint> siteid, bool siteidSpecified, uint[] sensorids, System.Nullable<System.DateTime> fromtime, bool fromtimeSpecified, System.Nullable<System.DateTime> totime, bool totimeSpecified) {
            this.MetaDataDelAsync(siteid, siteidSpecified, sensorids, fromtime, fromtimeSpecified, totime, totimeSpecified, null);
        }
        
        /// <summary>
        /// Takes the same seven values with the same meaning for each Specified flag, then passes
        /// them to InvokeAsync in the same order as the blocking call.
        /// </summary>
        public void MetaDataDelAsync(System.Nullable<uint> siteid, bool siteidSpecified, uint[] sensorids, System.Nullable<System.DateTime> fromtime, bool fromtimeSpecified, System.Nullable<System.DateTime> totime, bool totimeSpecified, object userState) {
            if ((this.MetaDataDelOperationCompleted == null)) {
                this.MetaDataDelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMetaDataDelOperationCompleted);
            }
            this.InvokeAsync("MetaDataDel", new object[] {
                        siteid,
                        siteidSpecified,
                        sensorids,
                        fromtime,
                        fromtimeSpecified,
                        totime,
                        totimeSpecified}, this.MetaDataDelOperationCompleted, userState);
        }
        
        private void OnMetaDataDelOperationCompleted(object arg) {
            if ((this.MetaDataDelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The delayedDelete flag reaches subscribers through
                // MetaDataDelCompletedEventArgs, built from the raw Results array.
                this.MetaDataDelCompleted(this, new MetaDataDelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Takes no arguments. The request is an empty MetaData-DelAll element, and the reply
        /// carries no values.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="MetaData-DelAll", RequestNamespace="urn:ViGateway", ResponseElementName="MetaData-DelAllResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void MetaDataDelAll() {
            // An empty array, not null, is passed because the method has no parameters to fill.
            this.Invoke("MetaDataDelAll", new object[0]);
        }
        
        public void MetaDataDelAllAsync() {
            this.MetaDataDelAllAsync(null);
        }
        
        public void MetaDataDelAllAsync(object userState) {
            if ((this.MetaDataDelAllOperationCompleted == null)) {
                this.MetaDataDelAllOperationCompleted = new System.Threading.SendOrPostCallback(this.OnMetaDataDelAllOperationCompleted);
            }
            // Also sends an empty argument array; completion is reported through
            // MetaDataDelAllCompleted.
            this.InvokeAsync("MetaDataDelAll", new object[0], this.MetaDataDelAllOperationCompleted, userState);
        }
        
        private void OnMetaDataDelAllOperationCompleted(object arg) {
            if ((this.MetaDataDelAllCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // No result to hand over, so the base AsyncCompletedEventArgs is used.
                this.MetaDataDelAllCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Reads every VMS record as repeated vmss elements. An error code from the reply's error
        /// element comes back through the out parameter, so the caller gets both from the same
        /// reply.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoManagementSystem-GetAll", RequestNamespace="urn:ViGateway", ResponseElementName="VideoManagementSystem-GetAllResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("vmss")]
        public VmsRecord[] VideoManagementSystemGetAll(out int error) {
            object[] results = this.Invoke("VideoManagementSystemGetAll", new object[0]);
            // Index 1 is the out error and index 0 the record array. Both come from the same
            // finished array, so the order of these two lines does not matter.
            error = ((int)(results[1]));
            return ((VmsRecord[])(results[0]));
        }
        
        public void VideoManagementSystemGetAllAsync() {
            this.VideoManagementSystemGetAllAsync(null);
        }
        
        public void VideoManagementSystemGetAllAsync(object userState) {
            if ((this.VideoManagementSystemGetAllOperationCompleted == null)) {
                this.VideoManagementSystemGetAllOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoManagementSystemGetAllOperationCompleted);
            }
            this.InvokeAsync("VideoManagementSystemGetAll", new object[0], this.VideoManagementSystemGetAllOperationCompleted, userState);
        }
        
        private void OnVideoManagementSystemGetAllOperationCompleted(object arg) {
            if ((this.VideoManagementSystemGetAllCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // The record array and error code reach subscribers together inside
                // VideoManagementSystemGetAllCompletedEventArgs.
                this.VideoManagementSystemGetAllCompleted(this, new VideoManagementSystemGetAllCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Reads one record by vmsId from the vms element, with the error code again returned
        /// through the out parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoManagementSystem-Get", RequestNamespace="urn:ViGateway", ResponseElementName="VideoManagementSystem-GetResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("vms")]
        public VmsRecord VideoManagementSystemGet(uint vmsId, out int error) {
            object[] results = this.Invoke("VideoManagementSystemGet", new object[] {
                        vmsId});
            // For a reply holding a record and error 0, the array is [VmsRecord, 0], so error
            // becomes 0 and the record is returned.
            error = ((int)(results[1]));
            return ((VmsRecord)(results[0]));
        }
        
        public void VideoManagementSystemGetAsync(uint vmsId) {
            this.VideoManagementSystemGetAsync(vmsId, null);
        }
        
        public void VideoManagementSystemGetAsync(uint vmsId, object userState) {
            if ((this.VideoManagementSystemGetOperationCompleted == null)) {
                this.VideoManagementSystemGetOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoManagementSystemGetOperationCompleted);
            }
            this.InvokeAsync("VideoManagementSystemGet", new object[] {
                        vmsId}, this.VideoManagementSystemGetOperationCompleted, userState);
        }
        
        private void OnVideoManagementSystemGetOperationCompleted(object arg) {
            if ((this.VideoManagementSystemGetCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VideoManagementSystemGetCompleted(this, new VideoManagementSystemGetCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// The roles are reversed compared with the Get calls: the return value is the error
        /// element, and the new identifier comes back through the out vmsId.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoManagementSystem-Add", RequestNamespace="urn:ViGateway", ResponseElementName="VideoManagementSystem-AddResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("error")]
        public int VideoManagementSystemAdd(VmsRecord vms, out uint vmsId) {
            object[] results = this.Invoke("VideoManagementSystemAdd", new object[] {
                        vms});
            // results[1] is vmsId and results[0] is the error code. For a reply of error 0 and
            // vmsId 42 the array is [0, 42u], so vmsId becomes 42 and 0 is returned.
            vmsId = ((uint)(results[1]));
            return ((int)(results[0]));
        }
        
        public void VideoManagementSystemAddAsync(VmsRecord vms) {
            this.VideoManagementSystemAddAsync(vms, null);
        }
        
        public void VideoManagementSystemAddAsync(VmsRecord vms, object userState) {
            if ((this.VideoManagementSystemAddOperationCompleted == null)) {
                this.VideoManagementSystemAddOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoManagementSystemAddOperationCompleted);
            }
            this.InvokeAsync("VideoManagementSystemAdd", new object[] {
                        vms}, this.VideoManagementSystemAddOperationCompleted, userState);
        }
        
        private void OnVideoManagementSystemAddOperationCompleted(object arg) {
            if ((this.VideoManagementSystemAddCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                // VideoManagementSystemAddCompletedEventArgs receives the Results array that holds
                // both the error code and the new vmsId.
                this.VideoManagementSystemAddCompleted(this, new VideoManagementSystemAddCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Sends a whole VmsRecord, and the reply carries only an error code; no record comes back.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoManagementSystem-Update", RequestNamespace="urn:ViGateway", ResponseElementName="VideoManagementSystem-UpdateResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("error")]
        public int VideoManagementSystemUpdate(VmsRecord vms) {
            // A single argument, the record, is passed in the array.
            object[] results = this.Invoke("VideoManagementSystemUpdate", new object[] {
                        vms});
            return ((int)(results[0]));
        }
        
        public void VideoManagementSystemUpdateAsync(VmsRecord vms) {
            this.VideoManagementSystemUpdateAsync(vms, null);
        }
        
        public void VideoManagementSystemUpdateAsync(VmsRecord vms, object userState) {
            if ((this.VideoManagementSystemUpdateOperationCompleted == null)) {
                this.VideoManagementSystemUpdateOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoManagementSystemUpdateOperationCompleted);
            }
            this.InvokeAsync("VideoManagementSystemUpdate", new object[] {
                        vms}, this.VideoManagementSystemUpdateOperationCompleted, userState);
        }
        
        private void OnVideoManagementSystemUpdateOperationCompleted(object arg) {
            if ((this.VideoManagementSystemUpdateCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VideoManagementSystemUpdateCompleted(this, new VideoManagementSystemUpdateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Deletes one record by vmsId. The reply's error element is returned as an int.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoManagementSystem-Del", RequestNamespace="urn:ViGateway", ResponseElementName="VideoManagementSystem-DelResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("error")]
        public int VideoManagementSystemDel(uint vmsId) {
            // The vmsId is the only request value; the error code is the only reply value.
            object[] results = this.Invoke("VideoManagementSystemDel", new object[] {
                        vmsId});
            return ((int)(results[0]));
        }
        
        public void VideoManagementSystemDelAsync(uint vmsId) {
            this.VideoManagementSystemDelAsync(vmsId, null);
        }
        
        public void VideoManagementSystemDelAsync(uint vmsId, object userState) {
            if ((this.VideoManagementSystemDelOperationCompleted == null)) {
                this.VideoManagementSystemDelOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoManagementSystemDelOperationCompleted);
            }
            this.InvokeAsync("VideoManagementSystemDel", new object[] {
                        vmsId}, this.VideoManagementSystemDelOperationCompleted, userState);
        }
        
        private void OnVideoManagementSystemDelOperationCompleted(object arg) {
            if ((this.VideoManagementSystemDelCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VideoManagementSystemDelCompleted(this, new VideoManagementSystemDelCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Links sensors to one VMS. Because of XmlElementAttribute, each VmsAddedSensorInformation
        /// is written as its own flat addedSensors element. The reply is an error code.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoManagementSystem-AssignSensorsToVms", RequestNamespace="urn:ViGateway", ResponseElementName="VideoManagementSystem-AssignSensorsToVmsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("error")]
        public int VideoManagementSystemAssignSensorsToVms(uint vmsId, [System.Xml.Serialization.XmlElementAttribute("addedSensors")] VmsAddedSensorInformation[] addedSensors) {
            // vmsId first and the sensor array second, matching the signature order.
            object[] results = this.Invoke("VideoManagementSystemAssignSensorsToVms", new object[] {
                        vmsId,
                        addedSensors});
            return ((int)(results[0]));
        }
        
        public void VideoManagementSystemAssignSensorsToVmsAsync(uint vmsId, VmsAddedSensorInformation[] addedSensors) {
            this.VideoManagementSystemAssignSensorsToVmsAsync(vmsId, addedSensors, null);
        }
        
        public void VideoManagementSystemAssignSensorsToVmsAsync(uint vmsId, VmsAddedSensorInformation[] addedSensors, object userState) {
            if ((this.VideoManagementSystemAssignSensorsToVmsOperationCompleted == null)) {
                this.VideoManagementSystemAssignSensorsToVmsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoManagementSystemAssignSensorsToVmsOperationCompleted);
            }
            this.InvokeAsync("VideoManagementSystemAssignSensorsToVms", new object[] {
                        vmsId,
                        addedSensors}, this.VideoManagementSystemAssignSensorsToVmsOperationCompleted, userState);
        }
        
        private void OnVideoManagementSystemAssignSensorsToVmsOperationCompleted(object arg) {
            if ((this.VideoManagementSystemAssignSensorsToVmsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VideoManagementSystemAssignSensorsToVmsCompleted(this, new VideoManagementSystemAssignSensorsToVmsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Lists the sensors linked to one VMS from repeated assignedSensors elements, with an
        /// error code through the out parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoManagementSystem-GetAssignedSensorsToVms", RequestNamespace="urn:ViGateway", ResponseElementName="VideoManagementSystem-GetAssignedSensorsToVmsResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("assignedSensors")]
        public VmsAssignedSensorInformation[] VideoManagementSystemGetAssignedSensorsToVms(uint vmsId, out int error) {
            object[] results = this.Invoke("VideoManagementSystemGetAssignedSensorsToVms", new object[] {
                        vmsId});
            // Index 1 is the error code and index 0 the sensor array, the same layout as the other
            // Get calls with an out error.
            error = ((int)(results[1]));
            return ((VmsAssignedSensorInformation[])(results[0]));
        }
        
        public void VideoManagementSystemGetAssignedSensorsToVmsAsync(uint vmsId) {
            this.VideoManagementSystemGetAssignedSensorsToVmsAsync(vmsId, null);
        }
        
        public void VideoManagementSystemGetAssignedSensorsToVmsAsync(uint vmsId, object userState) {
            if ((this.VideoManagementSystemGetAssignedSensorsToVmsOperationCompleted == null)) {
                this.VideoManagementSystemGetAssignedSensorsToVmsOperationCompleted = new System.Threading.SendOrPostCallback(this.OnVideoManagementSystemGetAssignedSensorsToVmsOperationCompleted);
            }
            this.InvokeAsync("VideoManagementSystemGetAssignedSensorsToVms", new object[] {
                        vmsId}, this.VideoManagementSystemGetAssignedSensorsToVmsOperationCompleted, userState);
        }
        
        private void OnVideoManagementSystemGetAssignedSensorsToVmsOperationCompleted(object arg) {
            if ((this.VideoManagementSystemGetAssignedSensorsToVmsCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.VideoManagementSystemGetAssignedSensorsToVmsCompleted(this, new VideoManagementSystemGetAssignedSensorsToVmsCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <summary>
        /// Reads the configuration list from repeated vmsConfigurationList elements, with an error
        /// code through the out parameter.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("", RequestElementName="VideoManagementSystem-GetVmsConfigurationList", RequestNamespace="urn:ViGateway", ResponseElementName="VideoManagementSystem-GetVmsConfigurationListResponse", ResponseNamespace="urn:ViGateway", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("vmsConfigurationList")]
        public VmsConfiguration[] VideoManagementSystemGetVmsConfigurationList(out int error) {
            // Called with an empty argument array. Index 0 of the reply is the configuration array
            // and index 1 the error code.
            object[] results = this.Invoke("VideoManagementSystemGetVmsConfigurationList", new object[0]);
            error = ((int)(results[1]));
            return ((VmsConfiguration[])(results[0]));
        }
    }
}

#pragma warning restore 1591
