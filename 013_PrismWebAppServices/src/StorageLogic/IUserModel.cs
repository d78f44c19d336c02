/*
 * User record exposing profile fields, credentials, an optional active flag and a rules object. It
 * has permission checks for administration, delete, share and edit, and a Trim method that returns
 * an object.
 */
namespace Prism.Web.AppServices.StorageLogic
{
    public interface IUserModel : IModel
    {
        object rules { get; set; }
        string department { get; set; }
        string jobtitle { get; set; }
        string gender { get; set; }
        string id { get; set; }
        string firstname { get; set; }
        string lastname { get; set; }
        string username { get; set; }
        string password { get; set; }
        string email { get; set; }
        bool? active { get; set; }
        string lp { get; set; }
        bool IsAdministrator();
        bool CanDelete();
        bool CanShare();
        bool CanEdit();
        object Trim();
    }
}
