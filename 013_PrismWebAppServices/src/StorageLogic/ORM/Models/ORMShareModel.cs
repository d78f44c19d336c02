/*
 * Plain share model whose only data is a settable type string.
 */
using System;

namespace Prism.Web.AppServices.StorageLogic.ORM.Models
{
	public class ORMShareModel : IShareModel
	{
		public ORMShareModel()
		{
		}

		#region ShareModel implementation
        public String type { get; set; }
		#endregion
	}
}
