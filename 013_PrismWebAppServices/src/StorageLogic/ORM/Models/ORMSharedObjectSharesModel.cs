using System;
using System.Collections.Generic;
using System.Dynamic;

namespace Prism.Web.AppServices.StorageLogic.ORM.Models
{
    /// <summary>
    /// Share data for an ORMSharedObjectModel owner. Shares is a plain settable property.
    /// CheckAccess, IsPublic and HasShare return false for every input, so this model grants no
    /// access and reports no shares.
    /// </summary>
    public class ORMSharedObjectSharesModel : ISharedObjectSharesModel
    {
        private ORMSharedObjectModel _owner;

        internal ORMSharedObjectSharesModel(ORMSharedObjectModel owner)
        {
            _owner = owner;
        }

        #region ISharedObjectSharesModel implementation

        public IEnumerable<IShareModel> Shares { get; set; }
        public Boolean CheckAccess(String userid)
        {
            return false;
        }
        public Boolean IsPublic()
        {
            return false;
        }
        public Boolean HasShare(String id)
        {
            return false;
        }
        #endregion
    }
}
