/*
 * One manifest property: its Name, WriteAccessRights and UpdateType, each read from an XML
 * attribute.
 */
using System.Xml.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using ValvaRo.factories;
using ValvaRo.properites;


namespace ValvaRo.documents.properties
{
    public class ManifestProperty : XmlAble
    {
        public ManifestProperty()
        {
            //NOP
        }

        /// <summary>
        /// Fills the properties straight from the element by calling LoadXml.
        /// </summary>
        public ManifestProperty(XElement lmnt)
        {
            LoadXml(lmnt);
        }

        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public WriteAccessRights WriteAccessRights { get; set; }

        [XmlAttribute]
        public UpdateType UpdateType { get; set; }
    }
}
