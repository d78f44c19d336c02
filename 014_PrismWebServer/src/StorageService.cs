/*
 * Exposes a logged-in user's key/value storage as a WCF web service that forwards each call to
 * AppControllers.Storage. Every operation first checks login, answering Unauthorized with a
 * default result, and runs the storage call inside RunSafe.
 */
using System;
using System.Dynamic;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.IO;

using Prism.Web.AppServices;
using AppControllers = Prism.Web.AppServices.AppControllers;

namespace Prism.Web.Server
{
    /// <summary>
    /// Single instance with multiple concurrency means all requests share this object at once, so
    /// results are kept in locals, never fields.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single,
                    ConcurrencyMode = ConcurrencyMode.Multiple,
                    UseSynchronizationContext = false)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class StorageService : ServiceBase, IStorageService
    {
        public string Get(string key)
        {
            if (!CheckLoggedIn())
            {
                // The status is set and the method still returns normally, so callers see null
                // alongside the 401.
                Return(HttpStatusCode.Unauthorized);
                return null;
            }
            string result = null;
            // The lambda assigns the captured local; if RunSafe does not run it to completion the
            // initial null is returned.
            RunSafe(() => { result = AppControllers.Storage.Get(key); });
            return result;
        }

        public bool Contains(string key)
        {
            if (!CheckLoggedIn())
            {
                Return(HttpStatusCode.Unauthorized);
                return false;
            }
            bool result = false;
            RunSafe(() => { result = AppControllers.Storage.Contains(key); });
            return result;
        }

        public void Remove(string key)
        {
            if (!CheckLoggedIn())
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }
            RunSafe(() => AppControllers.Storage.Remove(key));
        }

        public void Set(Stream input)
        {
            if (!CheckLoggedIn())
            {
                Return(HttpStatusCode.Unauthorized);
                return;
            }

            RunSafe(() =>
                {
                    // The request body is parsed into a dynamic object whose key and data strings
                    // are read before storing.
                    dynamic o = StreamInV2(input);
                    string key = o.GetString("key");
                    string data = o.GetString("data");
                    AppControllers.Storage.Set(key, data);
                });
        }
    }
}
