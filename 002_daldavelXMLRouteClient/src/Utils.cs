using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace daldavel.XMLRouteClient
{
	/// <summary>
	/// Wraps payloads for the string-based SOAP calls and maps server error codes to exceptions.
	/// </summary>
	public class Utils
	{
		/** give us a string back that we can resend or deserialize.
		 * Note:  this code has to be here and not in the proxy to
		 * fix an exception thrown that indicates that the xmlns 
		 * specified in the XmlRootAttribute does not match the xmlns
		 * result from the message->xml serialization.
		 */
		public static Object
			stringReaderToRequest(string resp, Type t) {
			Object o;
			try {
				XmlSerializer serializer = new XmlSerializer(typeof(Envelope));
				serializer.UnknownElement +=
					new System.Xml.Serialization.XmlElementEventHandler(
					serializer_UnknownElement);
				serializer.UnknownAttribute +=
					new System.Xml.Serialization.XmlAttributeEventHandler(
					serializer_UnknownAttribute);
				// The response is first read as an Envelope so the inner object can be
				// re-serialized under the exact root namespace of type t.
				Envelope e = (Envelope)serializer.Deserialize(new StringReader(resp));
				MemoryStream os = new MemoryStream();
				XmlTextWriter xtw = new  XmlTextWriter(os, null);
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces(); 
				ns.Add("","urn:daldavel.pelnotro.xmlroute");
				new XmlSerializer(t).Serialize(xtw,e.request,ns);
				os.Flush();
				System.Text.StringBuilder sb = new System.Text.StringBuilder(Encoding.ASCII.GetString(os.ToArray()));
				// Rewrites a namespace value with a stray leading colon into the plain urn form
				// before deserializing.
				StringReader sr = new StringReader(sb.Replace("xmlns=\":urn","xmlns=\"urn").ToString());
				o = new XmlSerializer(t).Deserialize(sr);
			}
			catch (InvalidOperationException e) {
				 Envelope e2;
				 XmlSerializer serializer = new XmlSerializer(typeof(Envelope));
					serializer.UnknownElement +=
						new System.Xml.Serialization.XmlElementEventHandler(
						serializer_UnknownElement);
					serializer.UnknownAttribute +=
						new System.Xml.Serialization.XmlAttributeEventHandler(
						serializer_UnknownAttribute);
				e2 = (Envelope)serializer.Deserialize(new StringReader(resp));
				if (e2.Body.Fault != null) {
					throw new GeneralException("ERROR911:"+e2.Body.Fault.faultstring);
				}
				else {
					throw new GeneralException(e.Message);
				}
			}
			return o;
		}

		/** give us a string back that we can resend or deserialize.
		 * Note:  this code has to be here and not in the proxy to
		 * fix an exception thrown that indicates that the xmlns 
		 * specified in the XmlRootAttribute does not match the xmlns
		 * result from the message->xml serialization.
		 */
		public static Object 
			stringReaderToResponse(string resp, Type t) {
			Object o;
			try {
				XmlSerializer serializer = new XmlSerializer(typeof(Envelope));
				serializer.UnknownElement +=
					new System.Xml.Serialization.XmlElementEventHandler(
					serializer_UnknownElement);
				serializer.UnknownAttribute +=
					new System.Xml.Serialization.XmlAttributeEventHandler(
					serializer_UnknownAttribute);
				// Same re-serialization path as stringReaderToRequest, but it reads the response
				// element.
				Envelope e = (Envelope)serializer.Deserialize(new StringReader(resp));
				MemoryStream os = new MemoryStream();
				XmlTextWriter xtw = new XmlTextWriter(os,null);
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces(); 
				ns.Add("","urn:daldavel.pelnotro.xmlroute");
				new XmlSerializer(t).Serialize(xtw,e.response,ns);
				 
				os.Flush();
				StringBuilder sb = new StringBuilder(Encoding.ASCII.GetString(os.ToArray()));
				StringReader sr = new StringReader(sb.Replace("xmlns=\":urn","xmlns=\"urn").ToString());
				o = new XmlSerializer(t).Deserialize(sr);
			}
			catch (InvalidOperationException e) {
				 Envelope e2;
				 XmlSerializer serializer = new XmlSerializer(typeof(Envelope));
					serializer.UnknownElement +=
						new System.Xml.Serialization.XmlElementEventHandler(
						serializer_UnknownElement);
					serializer.UnknownAttribute +=
						new System.Xml.Serialization.XmlAttributeEventHandler(
						serializer_UnknownAttribute);
				e2 = (Envelope)serializer.Deserialize(new StringReader(resp));
				if (e2.Body.Fault != null) {
					throw new GeneralException("ERROR911:"+e2.Body.Fault.faultstring);
				}
				else {
					throw new GeneralException(e.Message);
				}
			}
			return o;
		}

		public static StringWriter 
			requestToStringWriter(object o, Type t) {
			// This Envelope instance is never used; only the bare request XML is written.
			Envelope e = new Envelope();
			MemoryStream os = new MemoryStream();
			XmlTextWriter xtw = new XmlTextWriter(os,null);
			XmlSerializerNamespaces ns = new XmlSerializerNamespaces(); 
			ns.Add("","urn:daldavel.pelnotro.xmlroute");
			// An empty prefix makes urn:daldavel.pelnotro.xmlroute the default namespace, matching
			// the XmlRoot attributes.
			new XmlSerializer(t).Serialize(xtw,o,ns);
			os.Flush();
			// Decoded as ASCII, so non-ASCII payload characters would not survive this round trip.
			StringBuilder sb = new StringBuilder(Encoding.ASCII.GetString(os.ToArray()));
			StringWriter sw = new StringWriter();
			sw.Write(sb.Replace("xmlns=\":urn","xmlns=\"urn"));
			return sw;
		}
	
		/// <summary>
		/// Unknown elements are only logged, so schema extras do not abort deserialization.
		/// </summary>
		private static void serializer_UnknownElement(object sender, 
			XmlElementEventArgs e) 
		{		
			Console.WriteLine("Unknown Element: " + e.Element.Name + "\t" + e.Element.InnerXml);
			
						
		}
		
		private static void serializer_UnknownAttribute(object sender, 
			XmlAttributeEventArgs e) 
		{ 
			Console.WriteLine("Unknown attribute " 
				+ e.Attr.Name + "='" + e.Attr.Value + "'");	
		}
		public static void throwError(string errorCode, string errorMessage) {
		
			// For example, code _201 with text "x" gives "ERROR_201:x".
			string error = "ERROR"+errorCode+":"+errorMessage;
			// The codes must match errorCodeType names exactly, including the leading underscore.
			if (errorCode.Equals("_101") ||errorCode.Equals("_102") || errorCode.Equals("_111")) {
				throw new AccountStatusException(error);
			}
			if (errorCode.Equals("_201") || errorCode.Equals("_206") || errorCode.Equals("_207") || errorCode.Equals("_208")) {
				throw new SecurityException(error);
			}
			// Any code not listed above becomes a GeneralException.
			throw new GeneralException(error);
		}
	}
}
