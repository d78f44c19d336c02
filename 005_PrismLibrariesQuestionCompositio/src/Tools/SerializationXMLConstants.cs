using System.Text;
using System.Xml;

namespace Prism.Libraries.QuestionComposition.Tools
{
    /// <summary>
    /// Shared settings for writing the descriptive XML of question objects.
    /// </summary>
    public static class SerializationXMLConstants
    {
        /// <summary>
        /// Indented UTF-8 XML without a declaration; a new instance on each call, so callers may
        /// change it.
        /// </summary>
        public static XmlWriterSettings DefaultXmlWriterSettings
        {
            get
            {
                return new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true, Encoding = Encoding.UTF8 };
            }
        }
    }
}
