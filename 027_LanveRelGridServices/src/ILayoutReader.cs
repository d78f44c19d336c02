/*
 * Reads one layout element from an XmlTextReader and exposes a Tag string.
 */
#region Using directives

#region .NET Framework 4

using System.Xml;

#endregion

#endregion

namespace LanveRel.GridServices
{
    public interface ILayoutReader
    {
        void ReadElement(XmlTextReader reader);
        string Tag { get; }

    }
}
