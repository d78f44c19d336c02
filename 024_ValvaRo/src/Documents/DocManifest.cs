/*
 * Holds a manifest's Type and a table of ManifestProperty entries keyed by name, built from the
 * Properties child element when the manifest loads from XML.
 */
using System.Collections;
using System.Xml.Linq;
using System.Xml.Serialization;
using Prism.Runtime.Base.ObjectModel;
using ValvaRo.documents.properties;
using ValvaRo.factories;
using ValvaRo;

namespace ValvaRo.Documents
{
    public class DocManifest : XmlAble
    {
        private Hashtable _properties;

        [XmlAttribute]
        public virtual string Type { get; set; }

        /// <summary>
        /// Stays null until LoadXml runs.
        /// </summary>
        public Hashtable Properties
        {
            get
            {
                return _properties;
            }
        }

        /// <summary>
        /// Returns null when no property has that name.
        /// </summary>
        public ManifestProperty Property(string name)
        {
            return (ManifestProperty)_properties[name];
        }

        /// <summary>
        /// Rebuilds the table on each load. A missing Properties element throws
        /// NullReferenceException, and two properties with the same Name make Hashtable.Add throw
        /// ArgumentException.
        /// </summary>
        public override void LoadXml(XElement root)
        {
            base.LoadXml(root);

            _properties = new Hashtable();

            ManifestProperty property = null;
            foreach (XElement element in root.Element("Properties").Elements())
            {
                property = new ManifestProperty(element);
                _properties.Add(property.Name, property);
            }
        }

    }
}
