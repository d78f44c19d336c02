/*
 * Reads catalog process rows from the shared PrismEntities context, either across all rows or
 * through a cloud whose process collection is loaded on demand. The "last" helpers pick the
 * highest id and use -1 or null to mean that no process exists.
 */
namespace ValvaRo.Repository
{
	using System.Collections.Generic;
	using System.Linq;

	public class CatalogProcessRepository<TManager> : CatalogBaseRepository<psm_ctlg_process, TManager> where TManager : ObjectContextManager<PrismEntities> {
		public CatalogProcessRepository(PrismEntities oContext) : base(oContext) { }

		public override psm_ctlg_cloud GetPreparedCloud(psm_ctlg_cloud rCloud) {
			// Loads the collection only when it is not yet loaded, so repeated calls skip the
			// query; rCloud must not be null.
			if (!rCloud.psm_ctlg_process.IsLoaded) {
				rCloud.psm_ctlg_process.Load();
			}
			return rCloud;
		}

		public psm_ctlg_process GetProcess(int id) {
			return ObjectContext.psm_ctlg_process.FirstOrDefault(p => p.id == id);
		}

		public IEnumerable<psm_ctlg_process> GetEnumerable() {
			return ObjectContext.psm_ctlg_process.AsEnumerable();
		}

		public IEnumerable<psm_ctlg_process> GetCloudProcesses(string id) {
			var rCloud = GetPreparedCloud(id);
			if (rCloud == null) {
				return EmptyEnumerable;
			}
			return rCloud.psm_ctlg_process;
		}

		public int GetCloudLastProcessId(string cid) {
			var oProcessEnum = GetCloudProcesses(cid);
			// An empty cloud gives -1; for process ids 3, 7 and 5 the result is 7.
			if (oProcessEnum == null || oProcessEnum.Count() == 0) {
				return -1;
			}
			return oProcessEnum.Max(p => p.id);
		}

		public int GetLastProcessId() {
			if (Count() == 0) {
				return -1;
			}
			return ObjectContext.psm_ctlg_process.Max(p => p.id);
		}

		public psm_ctlg_process GetLastProcess() {
			var nId = GetLastProcessId();
			if (nId == -1) {
				return null;
			}
			return GetProcess(nId);
		}

		public int Count() {
			return ObjectContext.psm_ctlg_process.Count();
		}
	}
}
