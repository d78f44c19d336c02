/*
 * Turns one Property element into a Property built from its Name and Value attributes.
 */
namespace LanveRel.Repository.Common.Serialization
{
    using System.Xml;

    public class PropertyReader : ReaderBase
    {
        public PropertyReader()
        { }

        public override object Read(XmlTextReader xtr, object owner)
        {
            //Property Name
            xtr.MoveToAttribute("Name");
            string name = xtr.Value;

            //Property Value
            xtr.MoveToAttribute("Value");
            string value = xtr.Value;

            xtr.MoveToElement();

            // PropertyWriter writes this element with attributes only, so it is self-closing and
            // this call consumes it entirely; no end tag follows.
            xtr.ReadStartElement("Property");

            Property property = new Property(name, value);

            return property;
        }
    }
}
