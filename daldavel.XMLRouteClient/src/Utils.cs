/*
 * Static helpers shared by the connector and the receiver: they serialize a request to XML text,
 * parse a reply back into a typed object, and map server error codes to exceptions.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;

namespace daldavel.XMLRouteClient{
	/// <summary>
	/// handy static util routines.
	/// </summary>
	public partial class Utils
	{		
		private Utils()
		{
			//noop
		}
		/// <summary>
		/// Compares the code case-sensitively; an unrecognised code still throws GeneralException,
		/// so the method never returns normally.
		/// </summary>
		public static void throwError(string code , string message){
			Exception ex = null;
			
			if(code.Equals("GENERAL")){
				ex = new GeneralException(message);
			}
			if(code.Equals("SECURITY")){
				ex = new SecurityException(message);
			}
			if(code.Equals("ACCOUNT_STATUS")){
				ex = new AccountStatusException(message);
			}
			if(ex == null){
				//last ditch effort, do not want it to pass silently.
				ex = new GeneralException(message);
			}
			throw ex;
		}
		/// <summary>
		/// Returns the writer itself, and callers call ToString for the XML; because a StringWriter
		/// reports UTF-16, the XML declaration names that encoding.
		/// </summary>
		public static StringWriter requestToStringWriter(object o, Type atype) 
		{
			// create the XMLSerializer object
			XmlSerializer xs = new XmlSerializer(atype);
			StringBuilder sb = new StringBuilder();
			StringWriter sw = new StringWriter(sb);
			xs.Serialize(sw ,o);
			return sw;
		}
		
		public static object stringReaderToResponse(string responseString , Type atype){
			TextReader tr = new StringReader(responseString);
			XmlSerializer xs = new XmlSerializer(atype);
			// A new serializer is built on every call, so the handlers for unknown elements and
			// attributes are attached each time, before Deserialize runs.
			xs.UnknownElement += new XmlElementEventHandler(serializer_UnknownElement);
			xs.UnknownAttribute += new XmlAttributeEventHandler(serializer_UnknownAttribute);
			object o = xs.Deserialize(tr);
			tr.Close();
			return o;
		}
	}
}
