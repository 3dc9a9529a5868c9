/*
 * Error categories that XmlSerializer maps to XML by member name within the given namespace.
 */
namespace daldavel.XMLRouteClient {
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.xmlroute")]
	public enum errorCodeType
	{
		XML_VALIDATION,
		GENERAL,
		SECURITY,
		ACCOUNT_STATUS,
		OUT_OF_SYNC,
	}
}
