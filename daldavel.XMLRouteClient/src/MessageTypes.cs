/*
 * XML-serializable request and response classes for the routing protocol, all in one XML
 * namespace. Utils serializes each request root into the string argument of a proxy call and
 * parses each response root back from the returned string. Every response has the same shape: an
 * isError flag and an error element, plus fields for its own operation that matter only when
 * isError is false. A messageDescriptorType follows a message from end to end. It is sent in the
 * route request, repeated in the put, carried in notifications, used to get the body, and finally
 * confirmed.
 */
namespace daldavel.XMLRouteClient {
    using System.Xml.Serialization;
    
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    [System.Xml.Serialization.XmlRootAttribute("routeRequest", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    public class routeRequestType {
        public messageDescriptorType messageDescriptor;
        public string sessionID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class messageDescriptorType {
        public string identityFromID;
        public string identityToID;
        public string messageID;
    }
    
    [System.Xml.Serialization.XmlRootAttribute("routeRequestResponse", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class routeRequestResponseType {
        public bool isError;
        public errorResponseType error;
        public string targetURL;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class errorResponseType {
        public errorCodeType errorCode;
        public string errorMessage;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    [System.Xml.Serialization.XmlRootAttribute("notificationRequest", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    public class notificationRequestType {
        public string sessionID;
    }
    
    [System.Xml.Serialization.XmlRootAttribute("notificationResponse", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class notificationResponseType {
        public bool isError;
        public errorResponseType error;
        [System.Xml.Serialization.XmlElementAttribute("notification")]
        public notificationType[] notification;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class notificationType {
        public messageDescriptorType messageDescriptor;
        public string URL;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    [System.Xml.Serialization.XmlRootAttribute("findRequest", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    public class findRequestType {
        public string sessionID;
        public string query;
    }
    
    [System.Xml.Serialization.XmlRootAttribute("findResponse", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class findResponseType {
        public bool isError;
        public errorResponseType error;
        [System.Xml.Serialization.XmlElementAttribute("user")]
        public userInfoType[] user;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class userInfoType {
        public string identityID;
        public string identityName;
        public long secondsSinceLastSeen;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    [System.Xml.Serialization.XmlRootAttribute("putRequest", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    public class putRequestType {
        public payloadType payload;
        public messageDescriptorType messageDescriptor;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class payloadType {
        public string content;
    }
    
    [System.Xml.Serialization.XmlRootAttribute("putResponse", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class putResponseType {
        public bool isError;
        public errorResponseType error;
    }
    
    [System.Xml.Serialization.XmlRootAttribute("getRequest", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class getRequestType {
        public messageDescriptorType messageDescriptor;
    }
    
    [System.Xml.Serialization.XmlRootAttribute("getResponse", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class getResponseType {
        public bool isError;
        public errorResponseType error;
        public string messageID;
        public payloadType payload;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    [System.Xml.Serialization.XmlRootAttribute("confirmReceipt", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    public class confirmReceiptType {
        public messageDescriptorType messageDescriptor;
        public string sessionID;
    }
    
    [System.Xml.Serialization.XmlRootAttribute("confirmReceiptResponse", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class confirmReceiptResponseType {
        public bool isError;
        public errorResponseType error;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    [System.Xml.Serialization.XmlRootAttribute("createAccountRequest", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    public class createAccountRequestType {
        public string userName;
        public string userPassphrase;
    }
    
    [System.Xml.Serialization.XmlRootAttribute("createAccountResponse", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class createAccountResponseType {
        public bool isError;
        public errorResponseType error;
        public string identityID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    [System.Xml.Serialization.XmlRootAttribute("createSessionRequest", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    public class createSessionRequestType {
        public string identityID;
        public string userPassphrase;
    }
    
    [System.Xml.Serialization.XmlRootAttribute("createSessionResponse", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    public class createSessionResponseType {
        public bool isError;
        public errorResponseType error;
        public string sessionID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    [System.Xml.Serialization.XmlRootAttribute("accountStatusRequest", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    public class accountStatusRequestType {
        public string sessionID;
    }
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
    [System.Xml.Serialization.XmlRootAttribute("accountStatusResponse", Namespace="urn:daldavel.pelnotro.xmlroute", IsNullable=false)]
    public class accountStatusResponseType {
        public bool isError;
        public errorResponseType error;
        /// <summary>
        /// Typed as xs:nonNegativeInteger but held as a string, so a count such as 12 arrives as
        /// the text "12" and is handed to callers unchanged.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string freeMessages;
        [System.Xml.Serialization.XmlElementAttribute(DataType="nonNegativeInteger")]
        public string prepaidMessages;
    }
}
