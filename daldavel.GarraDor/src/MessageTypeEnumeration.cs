/*
 * Lists the message kinds, bound to a fixed XML namespace when serialized.
 */
using System.Xml.Serialization;
	
namespace daldavel.GarraDor {
	[System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
	public enum MessageTypeEnumeration {
		FILE_UPDATE,
		CHAT_MESSAGE,
		USER_CARD,
		ENCRYPTED_USER_CARD,
		UPDATE_ME
	}
} //namespace
