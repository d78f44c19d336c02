using System.Collections.Generic;
using System.Linq;

// (namespace ValvaRo.JaqlServices is declared nowhere and nothing from it is used) using ValvaRo.JaqlServices;
// (namespace Prism.Service.Common.ServiceTypes is declared nowhere and nothing from it is used) using Prism.Service.Common.ServiceTypes;
using Prism.Web.AppServices;
using System.Xml.Linq;
using LanveRel.InformationSourceManager;
using Prism.Web.AppServices.StorageLogic;

namespace Prism.Web.AppServices.Jaql
{
	/// <summary>
	/// Exposes the MongoDB datasource store through IISS, which always reports both read and write
	/// access.
	/// </summary>
	public class DatasourceBridge : IISS
	{
		bool IISS.CanWrite
		{
			get { return true; }
		}

		bool IISS.CanRead
		{
			get { return true; }
		}

		IEnumerable<string> IISS.DatasourceIds
		{
			// Enumerates the datasource ids without loading each datasource's XML.
			get { return AppControllers.Datasource.GetAll(false).Select(m => m.dsdid); }
		}

		XElement IISS.GetDatasource(string dsdid)
		{
			return AppControllers.Datasource.GetDatasourceXml(dsdid);
		}

		void IISS.SetDatasource(string dsdid, XElement root)
		{
			AppControllers.Datasource.SetDatasourceXml(dsdid, root);
		}

		void IISS.Remove(string dsdid)
		{
			AppControllers.Datasource.Remove(dsdid);
		}

	}
}
