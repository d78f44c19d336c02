/*
 * Declares XML persistence for an object. Serialize writes with an ssid, Deserialize reads with an
 * ssid and a string-to-string attribute dictionary, and GetAttributes takes a dictionary of that
 * same type.
 */
using System.Collections.Generic;
using System.Xml;

namespace Prism.Runtime.AES.Tools
{
    public interface Iobject 
    {
        void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid);
        void GetAttributes(Dictionary<string, string> attributes);
        void Serialize(XmlTextWriter writer, string ssid);
    }	
}
