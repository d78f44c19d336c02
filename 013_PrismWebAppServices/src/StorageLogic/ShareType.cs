/*
 * Share target kinds: public, a single user, or a group.
 */
namespace Prism.Web.AppServices.StorageLogic
{
    public enum ShareType
    {
        pub,
        user,
        group
    }
}
