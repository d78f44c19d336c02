using System.Reflection;
using System.Xml;

namespace Scheduler
{
    /// <summary>
    /// Excluded from renaming so these names stay the same in stored XML.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public static class SerializationXMLConstants
    {
        /// <summary>
        /// The name of the data attribute
        /// </summary>
        public const string DATA = "data";

         /// <summary>
        /// The name of the attribute for the DSD Id
        /// </summary>
        public const string DSDID_ATT = "dsdid";

        /// <summary>
        /// The name of the attribute for the shared Id
        /// </summary>
        public const string SHAREDID_ATT = "sid";

        /// <summary>
        /// The name of the attribute for the assembly
        /// </summary>
        public const string ASSEMBLY_ATT = "assembly";

        /// <summary>
        /// The name of the attribute for the last modified date
        /// </summary>
        public const string LASTMODIFIED_ATT = "lm";

        /// <summary>
        /// The name of the attribute for the item name
        /// </summary>
        public const string NAME_ATT = "name";

        /// <summary>
        /// The name of the attribute for the item title
        /// </summary>
        public const string TITLE_ATT = "title";

        /// <summary>
        /// The name of the attribute for the item type
        /// </summary>
        public const string TYPE_ATT = "type";

        /// <summary>
        /// The name of the value attribute
        /// </summary>
        public const string VALUE_ATT = "value";

        /// <summary>
        /// The name of a key attribute
        /// </summary>
        public const string KEY_ATT = "key";

        /// <summary>
        /// The name of a index attribute
        /// </summary>
        public const string INDEX_ATT = "index";

        /// <summary>
        /// The name of a order attribute
        /// </summary>
        public const string ORDER_ATT = "order";

        /// <summary>
        /// The name of a count attribute
        /// </summary>
        public const string COUNT_ATT = "count";

        /// <summary>
        /// The name of a version attribute
        /// </summary>
        public const string VERSION_ATT = "version";

        /// <summary>
        /// The character for an empty string attribute
        /// </summary>
        public const string VALUE_EMPTY_ATT = "_";

        /// <summary>
        /// The size attribute
        /// </summary>
        public const string SIZE_ATT = "size";

        /// <summary>
        /// The autosize attribute
        /// </summary>
        public const string AUTOSIZE_ATT = "autosize";

        /// <summary>
        /// The isSpanned attribute
        /// </summary>
        public const string SPANNED_ATT = "isSpanned";

        /// <summary>
        /// The did attribute
        /// </summary>
        public const string DID_ATT = "did";

        /// <summary>
        /// The last updated attribute
        /// </summary>
        public const string LAST_UPDATED = "lu";

        /// <summary>
        /// The height attribute
        /// </summary>
        public const string HEIGHT = "height";

        /// <summary>
        /// The width attribute
        /// </summary>
        public const string WIDTH = "width";

        /// <summary>
        /// A new settings object is built on every call, so changes made by one caller never reach
        /// another.
        /// </summary>
        public static XmlWriterSettings DefaultXmlWriterSettings
        {
            get
            {
                return new XmlWriterSettings
                {
                    NewLineOnAttributes = false,
                    OmitXmlDeclaration = false
                };
            }
        }
    }
}
