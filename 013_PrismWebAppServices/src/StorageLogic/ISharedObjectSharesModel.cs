/*
 * Share list of an object, with checks for public access, a share id and a user's access.
 */
using System.Collections.Generic;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface ISharedObjectSharesModel
    {
        bool IsPublic();
        bool HasShare(string id);
        bool CheckAccess(string userid);
        IEnumerable<IShareModel> Shares { get; set; }
    }
}
