/*
 * Tag id list of an object, which can be replaced whole or edited one id at a time.
 */
using System.Collections.Generic;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface ISharedObjectTagsModel
    {
        void RemoveTag(string id);
        void AddTag(string id);
        IEnumerable<string> Tags { get; set; }

    }
}
