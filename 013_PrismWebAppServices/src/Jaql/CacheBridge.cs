/*
 * Builds a calculated member for the information source manager's cache from a stored metadata
 * item of type "calc". It returns null when no such item exists. Otherwise it resolves the data
 * source document and parses the item either from its ual text with a CalculatedMemberReader or
 * from its jaql JSON through UalFactory, using ual when both are set.
 */
using System;

using LanveRel.InformationSourceManager;
using Prism.Web.AppServices;
using System.Web;
using System.Dynamic;
using LanveRel.InformationSourceManager.Documents;

namespace Prism.Web.AppServices.Jaql
{
	public class CacheBridge : LanveRel.InformationSourceManager.Cache.ICacheBridge
	{
		public Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember GetCalculation(string dsdid, string dimid, string id)
		{
			var item = AppControllers.Datasource.GetMetadataItem("calc", dsdid, dimid, id);
			if (item == null)
			{
				return null;
			}

			var impl = InformationSourceManagerDocument.GetManager();
			var dataSourceDoc = impl.GetDataSource(dsdid);
			
			Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember assignable = null;
			if (!string.IsNullOrEmpty(item.ual))
			{
				var reader = new Prism.Libraries.QuestionComposition.Serialization.CalculatedMemberReader(
							dataSourceDoc.DataSource.ParentConnection.Session,
							dataSourceDoc.DataSource.Name);
				assignable = (Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember)reader.Read(item.ual, impl.SCMAP.GenerateSC(dataSourceDoc));
			}
			else if (!string.IsNullOrEmpty(item.jaql))
			{
				obj jaql = obj.FromJson(item.jaql);

                assignable = (Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember)Prism.Libraries.QuestionComposition.Data.DynamicUal.UalFactory.GetAssignable(jaql,
					new Prism.Libraries.QuestionComposition.Data.DynamicUal.UalContext(dataSourceDoc));
			}
			else
			{
				// An item with neither ual nor jaql throws NotImplementedException rather than
				// returning null.
				throw new NotImplementedException();
			}

			return assignable;
		}

	}
}
