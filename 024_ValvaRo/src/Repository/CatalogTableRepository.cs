/*
 * Reads catalog table rows, mostly through a cloud whose table collection is loaded on demand.
 * Table names are matched with an ordinal comparison that ignores case.
 */
namespace ValvaRo.Repository
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public class CatalogTableRepository<TManager> : CatalogBaseRepository<psm_ctlg_table, TManager> where TManager : ObjectContextManager<PrismEntities> {
		public CatalogTableRepository(PrismEntities oContext) : base(oContext) { }

		public override psm_ctlg_cloud GetPreparedCloud(psm_ctlg_cloud rCloud) {
			if (!rCloud.psm_ctlg_table.IsLoaded) {
				rCloud.psm_ctlg_table.Load();
			}
			return rCloud;
		}

		public psm_ctlg_table GetTable(string cid, string name) {
			var rCloud = GetPreparedCloud(cid);
			if (rCloud == null) {
				return null;
			}

			// A request for "orders" finds a table named "ORDERS"; an unknown cloud or an
			// unmatched name gives null.
			return rCloud.psm_ctlg_table.FirstOrDefault(t => t.name.Equals(name, StringComparison.OrdinalIgnoreCase));
		}

		public IEnumerable<psm_ctlg_table> GetEnumerable() {
			return ObjectContext.psm_ctlg_table.AsEnumerable();
		}

		public IEnumerable<psm_ctlg_table> GetCloudTables(string cloudID, IEnumerable<string> tableNames) {
			// Filters the cloud's loaded tables in memory, keeping each table whose name equals
			// any of the given names, ignoring case.
			return GetCloudTables(cloudID).Where(t => tableNames.Any(tn => t.name.Equals(tn, StringComparison.OrdinalIgnoreCase)));
		}

		public IEnumerable<psm_ctlg_table> GetCloudTables(string id) {
			var rCloud = GetPreparedCloud(id);
			if (rCloud == null) {
				return EmptyEnumerable;
			}
			return rCloud.psm_ctlg_table;
		}
	}
}
