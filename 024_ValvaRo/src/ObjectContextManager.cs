/*
 * Abstract base for types that supply an ObjectContext of type T, leaving creation and sharing of
 * instances to subclasses.
 */
using ValvaRo.Configuration;
using System.Configuration;
using System.Web;
using System.Data.EntityClient;
using System.Data.Objects;
using RenneTia.Shared.Configuration;
using Prism.Runtime.Common.Resources.Branding;
using ConfigHelper = ValvaRo.Configuration.ConfigHelper;

namespace ValvaRo
{
    /// <summary>
    /// Class that manages instances of Prism Entities
    /// </summary>
    public abstract class ObjectContextManager<T> where T : ObjectContext, new()
    {
        protected object _lockObject;

        public ObjectContextManager()
        {
            // The lock object exists only when constructed during an HTTP request; otherwise it
            // stays null.
            if (HttpContext.Current != null)
            {
                _lockObject = new object();
            }
        }

        public abstract T ObjectContext { get; }
    }
}
