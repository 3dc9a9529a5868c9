/*
 * Client proxy for a relay endpoint that stores and hands out message bodies. Both operations, put
 * and get, take one XML string and return one XML string. Each comes as a blocking call and as a
 * Begin/End pair, all built on the SoapHttpClientProtocol invoke machinery. Callers serialize a
 * request object to text, pass it in, and parse the returned text themselves, so the proxy knows
 * nothing of the message types. A new proxy is made for each relay address, which the routing
 * server hands out.
 */
namespace daldavel.XMLRouteClient {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="XMLRouteClientRelayServiceSoapBinding", Namespace="http://www.pelnotro.com/xmlroute-relay/services/XMLRouteClientRelayService")]
    public class ClientRelayImplService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// The service name is appended with no separator, so toURL must already end in a slash; a
        /// base ending in "services/" gives an address ending in
        /// "services/XMLRouteClientRelayService".
        /// </summary>
        public ClientRelayImplService( string toURL ) {
            this.Url = toURL+"XMLRouteClientRelayService";
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.pelnotro.com/xmlroute-relay/services/XMLRouteClientRelayService", ResponseNamespace="http://www.pelnotro.com/xmlroute-relay/services/XMLRouteClientRelayService")]
        [return: System.Xml.Serialization.SoapElementAttribute("putReturn")]
        public string put(string arg) {
            // Invoke sends an RPC-encoded call named "put" and returns the decoded response parts;
            // the only part is the serialized put response string.
            object[] results = this.Invoke("put", new object[] {
                        arg});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Starts the same put call without blocking; the returned IAsyncResult must later be
        /// passed to Endput to get the reply.
        /// </summary>
        public System.IAsyncResult Beginput(string arg, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("put", new object[] {
                        arg}, callback, asyncState);
        }
        
        /// <summary>
        /// EndInvoke waits for the call if it is still running, then the single string part is
        /// unpacked just as in put.
        /// </summary>
        public string Endput(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.pelnotro.com/xmlroute-relay/services/XMLRouteClientRelayService", ResponseNamespace="http://www.pelnotro.com/xmlroute-relay/services/XMLRouteClientRelayService")]
        [return: System.Xml.Serialization.SoapElementAttribute("getReturn")]
        public string get(string arg) {
            // Sends a serialized get request to the relay; the caller parses the returned string
            // into a get response.
            object[] results = this.Invoke("get", new object[] {
                        arg});
            return ((string)(results[0]));
        }
        
        /// <summary>
        /// Non-blocking form of get; the IAsyncResult must be handed to Endget to collect the
        /// result.
        /// </summary>
        public System.IAsyncResult Beginget(string arg, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("get", new object[] {
                        arg}, callback, asyncState);
        }
        
        public string Endget(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
    }
}
