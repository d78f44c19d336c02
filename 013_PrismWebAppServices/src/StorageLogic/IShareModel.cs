/*
 * A share entry that exposes only its type, as a string.
 */
namespace Prism.Web.AppServices.StorageLogic
{
    public interface IShareModel
    {
        string type { get; set; }
    }
}
