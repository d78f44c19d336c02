/*
 * Data source store keyed by dsdid that lists sources with optional XML, reads, replaces and
 * removes them, and looks up metadata items.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface IDatasourceController
    {
        IMetadataItemModel GetMetadataItem(string type, string dsdid, string dimid, string id);
        IEnumerable<IDataSourceModel> GetAll(bool includeDatasourceXml);
        void SetDatasourceXml(string dsdid, XElement root);
        XElement GetDatasourceXml(string dsdid);
        void Remove(string dsdid);
    }
}
