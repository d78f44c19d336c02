/*
 * Common shape of stored shared objects such as tags, dashboards and widgets. It holds identity
 * and ownership strings, created, last-updated and last-used times, a usage counter, and tag and
 * share sub-models.
 */
using System;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface ISharedObjectModel : IModel
    {
        string id { get; set; }
        string type { get; set; }
        string title { get; set; }
        string desc { get; set; }
        string did { get; set; }
        string owner { get; set; }
        string user { get; set; }
        string source { get; set; }

        DateTime created { get; set; }
        DateTime lastUpdated { get; set; }
        DateTime lastUsed { get; set; }
        long usageCount { get; set; }

        ISharedObjectTagsModel Tags { get; }
        ISharedObjectSharesModel Shares { get; }
    }
}
