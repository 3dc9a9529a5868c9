/*
 * Defines the XML shapes that XmlSerializer reads and writes in the
 * "urn:daldavel.pelnotro.folders" namespace: an account, a message envelope, directory and file
 * descriptors, users, user cards, and messages for file updates, chat and update requests. The
 * types do not nest one another. Directory and user lists, and a directory's readers, writers and
 * files, are plain arrays of string IDs. Disabling warning 1591 silences the compiler's demand for
 * XML doc comments on these public members.
 */
#pragma warning disable 1591

namespace daldavel.GarraDor {
    
    
    /// <summary>
    /// Serialization uses the XmlRoot element name, not the class name. Renaming the class leaves
    /// the XML unchanged, but editing the attribute string breaks existing documents.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    [System.Xml.Serialization.XmlRootAttribute("PelnotroAccount", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    public class PelnotroAccountType {
        
        public string objectID;
        
        public string accountName;
        
        public string publicKey;
        
        public string privateKey;
        
        public string encObjectID;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    [System.Xml.Serialization.XmlRootAttribute("MessageEnvelope", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    public class MessageEnvelopeType {
        
        /// <summary>
        /// XmlSerializer writes an enum as its member name in text. Renaming a member of
        /// MessageTypeEnumeration therefore changes the envelope format.
        /// </summary>
        public MessageTypeEnumeration messageClassName;
        
        public string messageBody;
        
        public string eMessageID;
        
        public string eMessageQualifier;
    }

    [System.Xml.Serialization.XmlRootAttribute("DirectoryCollection", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    public class DirectoryCollectionType {
        
        /// <summary>
        /// A flat XmlElement array writes each ID as a sibling &lt;directoryID&gt; element with no
        /// wrapper. If no such elements are present on read, the field stays null rather than
        /// becoming an empty array.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("directoryID")]
        public string[] directoryID;
    }

    [System.Xml.Serialization.XmlRootAttribute("DirectoryDescriptor", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    public class DirectoryDescriptorType {
        
        public string objectID;
        
        public string folderName;
        
        public string folderLocation;
        
        /// <summary>
        /// The three arrays below follow the same flat pattern. Any of them can come back null, so
        /// readers must check before iterating.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("readableByUserID")]
        public string[] readableByUserID;
        
        [System.Xml.Serialization.XmlElementAttribute("writableByUserID")]
        public string[] writableByUserID;
        
        [System.Xml.Serialization.XmlElementAttribute("fileID")]
        public string[] fileID;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    [System.Xml.Serialization.XmlRootAttribute("FileDescriptor", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    public class FileDescriptorType {
        
        public string objectID;
        
        public string fileName;

        /// <summary>
        /// A positiveInteger value mapped to a string is never parsed as a number. Any ordering
        /// must parse it first, because string order puts "10" before "9".
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string fileVersion;
        
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string fileSize;
        
        /// <summary>
        /// Written as xs:dateTime. The DateTime Kind decides whether a "Z", an offset or no zone
        /// appears.
        /// </summary>
        public System.DateTime lastModified;
    }

    [System.Xml.Serialization.XmlRootAttribute("UserDescriptor", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    public class UserDescriptorType {
        
        public string objectID;
        
        public string userName;
        
        public string publicKey;
        
        /// <summary>
        /// If the element is missing, each flag defaults to false. Nothing here stops a user from
        /// being both trusted and blocked.
        /// </summary>
        public bool trusted;
        
        public bool blocked;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    [System.Xml.Serialization.XmlRootAttribute("UserCollection", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    public class UserCollectionType {
        
        [System.Xml.Serialization.XmlElementAttribute("userID")]
        public string[] userID;
    }

    [System.Xml.Serialization.XmlRootAttribute("FileUpdate", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    public class FileUpdateMessageType {
        
        public string fileName;
        
        public string folderName;
        
        /// <summary>
        /// The bytes travel as base64 text, which takes four characters for every three bytes, so
        /// 300 bytes become 400 characters.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] fileData;
        
        /// <summary>
        /// This field has the same unparsed positiveInteger-as-string mapping as
        /// FileDescriptorType.fileVersion.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType="positiveInteger")]
        public string fileVersion;

        public string fromUserID;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    [System.Xml.Serialization.XmlRootAttribute("ChatMessage", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    public class ChatMessageType {
        
        public string message;
        
        public string from;
    }

    [System.Xml.Serialization.XmlRootAttribute("UserCard", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    public class UserCardType {
        /// <summary>
        /// The card carries the same ID, name and key as UserDescriptorType, but it has no trusted
        /// or blocked flags.
        /// </summary>
        public string userID;
        
        public string userName;
        
        public string publicKey;
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:daldavel.pelnotro.folders")]
    [System.Xml.Serialization.XmlRootAttribute("UpdateMeMessage", Namespace="urn:daldavel.pelnotro.folders", IsNullable=false)]
    public class UpdateMeMessageType {
        
        /// <summary>
        /// The requested folder is identified only by its name, not by a directory objectID.
        /// </summary>
        public string folderName;
    }
}

#pragma warning restore 1591
