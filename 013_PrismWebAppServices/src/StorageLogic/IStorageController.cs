/*
 * Plain string key-value store with get, existence check, remove and set.
 */
namespace Prism.Web.AppServices.StorageLogic
{
    public interface IStorageController
    {
        string Get(string key);
        bool Contains(string key);
        void Remove(string key);
        void Set(string key, string data);
    }
}
