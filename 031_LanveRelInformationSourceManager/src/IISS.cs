/*
 * Store of data-source XML keyed by dsdid that can get, set or remove an XElement root, list the
 * IDs, and report read and write access.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace LanveRel.InformationSourceManager
{
    public interface IISS
    {
        IEnumerable<string> DatasourceIds { get; }
        bool CanWrite { get; }
        bool CanRead { get; }
        XElement GetDatasource(string dsdid);
        void SetDatasource(string dsdid, XElement root);
        void Remove(string dsdid);
    }
}
