/*
 * A SOAP RPC client proxy over HTTP for a routing service with seven operations, each taking one
 * string argument and returning one string. Each operation has a blocking form that passes its
 * name and a one-element argument array to Invoke and casts the first result to string. Each also
 * has a Begin/End pair built on BeginInvoke and EndInvoke. The endpoint is fixed in the
 * constructor from a value the static constructor reads first, since the runtime always runs the
 * static constructor before the first instance is built. Any structure inside the arguments or
 * results is the caller's to encode and parse.
 */
namespace daldavel.XMLRouteClient {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;

    /// <summary>
    /// The debugger steps over these members, designers open the class as code, and the binding
    /// ties every operation below to the named SOAP binding and its service namespace.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="XMLRouteClientSuperServerServiceSoapBinding", Namespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService")]
        public class ClientSuperserverImplService : System.Web.Services.Protocols.SoapHttpClientProtocol 
        {
            /// <summary>
            /// An appSettings entry named after this class gives the whole Url. It is read once,
            /// before any proxy is made: under Mono, making a proxy in a second AppDomain hides
            /// that domain's appSettings from later reads.
            /// </summary>
            private static string urlSetting = null;
            /// <summary>
            /// Runs once per AppDomain, before the first instance or static access, so every proxy
            /// in that domain shares the one value read here.
            /// </summary>
            static ClientSuperserverImplService() {
               // The key is the class's full name; when no such entry exists, AppSettings returns
               // null.
               urlSetting = System.Configuration.ConfigurationSettings.AppSettings["daldavel.XMLRouteClient.ClientSuperserverImplService"];
            }

            /// <summary>
            /// The flag only picks the scheme of the endpoint; host and path are the same for both.
            /// The appSettings entry, when present, gives the Url instead.
            /// Callers can still overwrite Url afterwards.
            /// </summary>
            public ClientSuperserverImplService(bool secure) {
               // Only a missing entry (null) reaches the secure flag; any value that is present
               // wins. For example, new ClientSuperserverImplService(false) with the entry set
               // still uses the configured Url, not the plain-http one.
               if(urlSetting != null)
               {
               this.Url = urlSetting;
               }
               else if(secure)
               {
               // The two literals differ only in scheme, so a host or path change must be made in
               // both.
               this.Url = "https://www.pelnotro.example/services/XMLRouteClientSuperServerService";
               }
               else {
                   this.Url = "http://www.pelnotro.example/services/XMLRouteClientSuperServerService";
               }  
            }
            
            /// <summary>
            /// RPC style wraps the request and response in elements in the service namespace; the
            /// return attribute names the result element createSessionReturn, which must match what
            /// the service sends.
            /// </summary>
            [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService", ResponseNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService")]
            [return: System.Xml.Serialization.SoapElementAttribute("createSessionReturn")]
            public string createSession(string arg) {
                // Invoke finds this method's SOAP metadata by the name string, so the string has
                // to match the C# method name exactly; renaming one without the other breaks the
                // call.
                object[] results = this.Invoke("createSession", new object[] {
                                                                                arg});
                // Index 0 holds the return value; a SOAP fault from the service is thrown by
                // Invoke as a SoapException before this line is reached.
                return ((string)(results[0]));
            }
            
            /// <summary>
            /// Returns at once; the callback runs when the reply arrives, and asyncState comes back
            /// unchanged through the IAsyncResult.
            /// </summary>
            public System.IAsyncResult BegincreateSession(string arg, System.AsyncCallback callback, object asyncState) {
                return this.BeginInvoke("createSession", new object[] {
                                                                          arg}, callback, asyncState);
            }
            
            /// <summary>
            /// Blocks until the request started by BegincreateSession completes, and rethrows any
            /// fault or transport error from it here.
            /// </summary>
            public string EndcreateSession(System.IAsyncResult asyncResult) {
                object[] results = this.EndInvoke(asyncResult);
                return ((string)(results[0]));
            }
            
            [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService", ResponseNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService")]
            [return: System.Xml.Serialization.SoapElementAttribute("getNotificationsReturn")]
            public string getNotifications(string arg) {
                // Same pattern as createSession; only the operation name and result element
                // differ.
                object[] results = this.Invoke("getNotifications", new object[] {
                                                                                    arg});
                return ((string)(results[0]));
            }
            
            public System.IAsyncResult BegingetNotifications(string arg, System.AsyncCallback callback, object asyncState) {
                // The name must match getNotifications so BeginInvoke finds that method's
                // metadata.
                return this.BeginInvoke("getNotifications", new object[] {
                                                                              arg}, callback, asyncState);
            }
            
            public string EndgetNotifications(System.IAsyncResult asyncResult) {
                object[] results = this.EndInvoke(asyncResult);
                return ((string)(results[0]));
            }
            
            [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService", ResponseNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService")]
            [return: System.Xml.Serialization.SoapElementAttribute("confirmReceiptReturn")]
            public string confirmReceipt(string arg) {
                // A blocking call that holds the calling thread until the service replies or the
                // request times out.
                object[] results = this.Invoke("confirmReceipt", new object[] {
                                                                                  arg});
                return ((string)(results[0]));
            }
            
            public System.IAsyncResult BeginconfirmReceipt(string arg, System.AsyncCallback callback, object asyncState) {
                // Each pending call holds its own IAsyncResult, so several Begin calls may be in
                // flight on one proxy.
                return this.BeginInvoke("confirmReceipt", new object[] {
                                                                           arg}, callback, asyncState);
            }
            
            public string EndconfirmReceipt(System.IAsyncResult asyncResult) {
                object[] results = this.EndInvoke(asyncResult);
                return ((string)(results[0]));
            }
            
            [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService", ResponseNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService")]
            [return: System.Xml.Serialization.SoapElementAttribute("routeRequestReturn")]
            public string routeRequest(string arg) {
                // The routed payload and the service's answer both travel as one string each.
                object[] results = this.Invoke("routeRequest", new object[] {
                                                                                arg});
                return ((string)(results[0]));
            }
            
            public System.IAsyncResult BeginrouteRequest(string arg, System.AsyncCallback callback, object asyncState) {
                // Pass the returned IAsyncResult to EndrouteRequest to get the reply.
                return this.BeginInvoke("routeRequest", new object[] {
                                                                         arg}, callback, asyncState);
            }
            
            public string EndrouteRequest(System.IAsyncResult asyncResult) {
                object[] results = this.EndInvoke(asyncResult);
                return ((string)(results[0]));
            }
            
            [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService", ResponseNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService")]
            [return: System.Xml.Serialization.SoapElementAttribute("createAccountReturn")]
            public string createAccount(string arg) {
                // The whole account request is one string; the caller builds and parses it.
                object[] results = this.Invoke("createAccount", new object[] {
                                                                                 arg});
                return ((string)(results[0]));
            }
            
            public System.IAsyncResult BegincreateAccount(string arg, System.AsyncCallback callback, object asyncState) {
                // Pair with EndcreateAccount, which rethrows any error raised by this call.
                return this.BeginInvoke("createAccount", new object[] {
                                                                          arg}, callback, asyncState);
            }
            
            public string EndcreateAccount(System.IAsyncResult asyncResult) {
                object[] results = this.EndInvoke(asyncResult);
                return ((string)(results[0]));
            }
            
            [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService", ResponseNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService")]
            [return: System.Xml.Serialization.SoapElementAttribute("findUsersReturn")]
            public string findUsers(string arg) {
                // A search that finds nothing still returns whatever single string the service
                // sends.
                object[] results = this.Invoke("findUsers", new object[] {
                                                                             arg});
                return ((string)(results[0]));
            }
            
            public System.IAsyncResult BeginfindUsers(string arg, System.AsyncCallback callback, object asyncState) {
                // The same name-matching rule as the blocking findUsers applies.
                return this.BeginInvoke("findUsers", new object[] {
                                                                      arg}, callback, asyncState);
            }
            
            public string EndfindUsers(System.IAsyncResult asyncResult) {
                object[] results = this.EndInvoke(asyncResult);
                return ((string)(results[0]));
            }
            
            [System.Web.Services.Protocols.SoapRpcMethodAttribute("", RequestNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService", ResponseNamespace="http://www.pelnotro.com/services/XMLRouteClientSuperServerService")]
            [return: System.Xml.Serialization.SoapElementAttribute("getAccountStatusReturn")]
            public string getAccountStatus(string arg) {
                // Returns the service's status reply without parsing it.
                object[] results = this.Invoke("getAccountStatus", new object[] {
                                                                                    arg});
                return ((string)(results[0]));
            }
            
            public System.IAsyncResult BegingetAccountStatus(string arg, System.AsyncCallback callback, object asyncState) {
                // The last Begin/End pair; it follows the same convention as the six above.
                return this.BeginInvoke("getAccountStatus", new object[] {
                                                                              arg}, callback, asyncState);
            }
            
            public string EndgetAccountStatus(System.IAsyncResult asyncResult) {
                object[] results = this.EndInvoke(asyncResult);
                // The cast throws InvalidCastException if the result element holds something other
                // than a string.
                return ((string)(results[0]));
            }
        }
}
