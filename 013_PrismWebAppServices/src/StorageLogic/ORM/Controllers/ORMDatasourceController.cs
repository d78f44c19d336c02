/*
 * Serves datasource definitions from a relational repository, the DataSourceRepository of
 * RepositoryBase<MaestroObjectContextManager>, where a row's title acts as the dsdid. Reads turn
 * rows into ORMDatasourceModel through Convert. Writes find or create a row and then call
 * SaveAllObjectChanges. A null argument raises WebProtocolException with status BadGateway, and a
 * missing row raises NotFound. Metadata items are not supported.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Xml.Linq;
using ValvaRo;
using Prism.Web.AppServices.StorageLogic.ORM.Models;
using System.Net;
using System.Linq;

namespace Prism.Web.AppServices.StorageLogic.ORM.Controllers
{
    public class ORMDatasourceController : IDatasourceController
    {
        private ORMDatasourceModel Convert(psm_datasource dsource, Boolean includeXml)
        {
            // The row's title becomes dsdid, title is left empty and the numeric id becomes a
            // string formatted with Culture.Invariant; for example id 42 with title "sales" gives
            // dsdid "sales", title "" and id "42".
            ORMDatasourceModel model = new ORMDatasourceModel(new obj().Set("dsdid", dsource.title).Set("title", "").Set("id", dsource.id.ToString(Culture.Invariant)));
            // The xml is copied only on request, so listings can leave the full definition out.
            if (includeXml)
            {
                model.xml = dsource.xml;
            }

            return model;
        }
        
        #region IDatasourceController implementation

        public IMetadataItemModel GetMetadataItem(String type, String dsdid, String dimid, String id)
        {
            throw new NotImplementedException("the feature is not supported using rdbms");
        }
        public IEnumerable<IDataSourceModel> GetAll(Boolean includeDatasourceXml)
        {
            // Select is deferred, so Convert runs for each row only as the caller enumerates the
            // result.
            return RepositoryBase<MaestroObjectContextManager>.DataSourceRepository.FindAll().Select<psm_datasource, ORMDatasourceModel>((ds) => { return Convert(ds, includeDatasourceXml); });
        }

        public XElement GetDatasourceXml(String dsdid)
        {
            if (dsdid == null) throw new WebProtocolException(HttpStatusCode.BadGateway, String.Format(CommonResources.Error_NullArgument, "dsdid"));

            psm_datasource dsource = RepositoryBase<MaestroObjectContextManager>.DataSourceRepository.FindByName(dsdid);
            if (dsource == null) throw new WebProtocolException(HttpStatusCode.NotFound, String.Format(CommonResources.Error_NotFound, "datasource"));

            // Parse throws if the stored xml is not well formed.
            return XElement.Parse(dsource.xml);
        }

        public void SetDatasourceXml(String dsdid, XElement root)
        {
            if(dsdid == null) throw new WebProtocolException(HttpStatusCode.BadGateway, String.Format(CommonResources.Error_NullArgument, "dsdid"));
            if (root == null) throw new WebProtocolException(HttpStatusCode.BadGateway, String.Format(CommonResources.Error_NullArgument, "root"));
            
            psm_datasource dsource = RepositoryBase<MaestroObjectContextManager>.DataSourceRepository.FindByName(dsdid);
            // This is an upsert: a new row gets only its title here, and its xml is set below
            // before a single save.
            if (dsource == null)
            {
                dsource = new psm_datasource(){title=dsdid};
                RepositoryBase<MaestroObjectContextManager>.DataSourceRepository.Add(dsource); 
            }

            // DisableFormatting stores the element without added indentation or line breaks.
            dsource.xml = root.ToString(SaveOptions.DisableFormatting);
            RepositoryBase<MaestroObjectContextManager>.DataSourceRepository.SaveAllObjectChanges();
        }

        public void Remove(String dsdid)
        {
            if (dsdid == null) throw new WebProtocolException(HttpStatusCode.BadGateway, String.Format(CommonResources.Error_NullArgument, "dsdid"));

            psm_datasource dsource = RepositoryBase<MaestroObjectContextManager>.DataSourceRepository.FindByName(dsdid);
            if (dsource == null)  throw new WebProtocolException(HttpStatusCode.NotFound, String.Format(CommonResources.Error_NotFound, "datasource"));

            RepositoryBase<MaestroObjectContextManager>.DataSourceRepository.Delete(dsource);
            // Delete only marks the row; the removal reaches the store with this save.
            RepositoryBase<MaestroObjectContextManager>.DataSourceRepository.SaveAllObjectChanges();
        }

        #endregion
    }
}
