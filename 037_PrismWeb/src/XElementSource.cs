/*
 * Serves an in-memory XML element as a readable stream. It returns null when no element is set, so
 * the base reading methods throw.
 */
using System.IO;
using System.Xml.Linq;

namespace Prism.Web
{
    public class XElementSource : Source
    {
        private XElement _xml;

        public XElementSource() { }

        public XElementSource(XElement xml)
        {
            Xml = xml;
        }

        public XElement Xml
        {
            get { return _xml; }
            set { _xml = value; }
        }

        protected override Stream OpenReadCore()
        {
            if (_xml == null)
                return null;

            var stream = new MemoryStream();
            _xml.Save(stream);
            // Rewound so that readers start at the first byte of the serialized XML.
            stream.Position = 0;
            return stream;
        }

        public override string ToString()
        {
            if (_xml == null)
                return "null";

            return _xml.ToString();
        }
    }
}
