/*
 * Handlers for XmlSerializer's UnknownElement and UnknownAttribute events that only print the
 * unexpected node to the console, so reading goes on past it.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace daldavel.XMLRouteClient
{
	public partial class Utils
	{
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
	}
}
