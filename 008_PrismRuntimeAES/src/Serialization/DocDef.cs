/*
 * Holds the identity of a stored document: its DID, last-modified ticks, full type name and
 * assembly short name, taken either from a live document or from the attributes of an XML element.
 */
using System;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Serialization.Compound;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using System.Xml;
using Prism.Runtime.Common.Tools;
using System.Reflection;

namespace Prism.Runtime.AES.Serialization
{
    public class DocDef
    {
        #region Members

        long _lastModified;
        string _did;
        string _type;
        string _assembly;

        #endregion

        #region Life time

        public DocDef(IDocument doc)
        {
            PrismNullArgumentException.VerifyNotNull(doc, "doc");
            _did = doc.DID;
            _lastModified = doc.LastModified;
            _type = doc.GetType().ToString();
            _assembly = Assemblies.GetShortName(doc.GetType().Assembly);
        }

        /// <summary>
        /// A reader positioned on a Grid element is moved one node first. Each attribute is
        /// optional, and missing ones leave null or 0, while a non-numeric lm makes long.Parse
        /// throw.
        /// </summary>
        public DocDef(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");

            if (reader.Name.Equals("Grid"))
                reader.Read();

            if (reader.MoveToAttribute("did"))
                _did = reader.Value;
            if (reader.MoveToAttribute("lm"))
                _lastModified = long.Parse(reader.Value);
            if (reader.MoveToAttribute("assembly"))
                _assembly = reader.Value;
            if (reader.MoveToAttribute("type"))
                _type = reader.Value;
        }

        #endregion

        #region Properties

        public string Type { get { return _type; } }
        public string Assembly { get { return _assembly; } }
        public string DID { get { return _did; } }
        public long LastModified { get { return _lastModified; } }

        #endregion
    }
}
