/*
 * Gives typed access to a datasource held in a dynamic obj with the entries xml, dsdid, title and
 * id. Each getter reads with Get<String> and each setter writes through the obj indexer. Values
 * set here and through the base class indexer therefore refer to the same entries.
 */
using System;
using System.Dynamic;

namespace Prism.Web.AppServices.StorageLogic.ORM.Models
{
    public class ORMDatasourceModel : ORMModelBase, IDataSourceModel
    {
		/// <summary>
		/// The properties cast DynamicModel to obj, so the model passed in must be one, as Convert
		/// in the controller builds it.
		/// </summary>
		public ORMDatasourceModel(Object model): base(model){
		}

        public String xml
        {
            get
            {
                return ((obj)DynamicModel).Get<String>("xml");
            }
            set
            {
                ((obj)DynamicModel)["xml"] = value;
            }
        }

        public String dsdid
        {
            get
            {
                return ((obj)DynamicModel).Get<String>("dsdid");
            }
            set
            {
                ((obj)DynamicModel)["dsdid"] = value;
            }
        }

        public String title
        {
            get
            {
                return ((obj)DynamicModel).Get<String>("title");
            }
            set
            {
                ((obj)DynamicModel)["title"] = value;
            }
        }

        public String id
        {
            get
            {
                return ((obj)DynamicModel).Get<String>("id");
            }
            set
            {
                ((obj)DynamicModel)["id"] = value;
            }
        }
    }
}
