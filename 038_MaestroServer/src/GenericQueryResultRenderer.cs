/*
 * Writes a widget's cached query result to the output stream as JSON, using the cache key built
 * from the token and widget ID. Error results are converted with AsJson, and other data is written
 * through its string form. Disposing the writer also closes outputStream, and the cache entry is
 * removed after writing.
 */
using System.Dynamic;
using System.IO;
using Newtonsoft.Json;
using Prism.Service;
using Prism.Web.Server;
// (namespace Prism.Runtime.Base.Api is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Api;
using LanveRel.IntelliAppServices.Data;

namespace Maestro.Server {
    public class GenericQueryResultRenderer : IWidgetQueryResultRenderer {
        public WidgetQueryResultRendererResult Render(Stream outputStream, string token, string dashboardID, string widgetdid, obj request) {
            string dataKey = ServiceStorage.GetWidgetQueryResultKey(token, widgetdid);

            object data = ServiceStorage.QueryResultCache.Get<object>(dataKey);
            
            if (data == null)
            {
                // On a cache miss nothing is written and null is returned in place of a result.
                return null;
            }

            if (data is IErrorResult)
            {
                data = JsonExtensions.AsJson(data);
            }

            using (var streamWriter = new StreamWriter(outputStream))
            {
                streamWriter.Write(data);

                streamWriter.Flush();
            }

            ServiceStorage.QueryResultCache.Remove(dataKey);

            return new WidgetQueryResultRendererResult("application/json");
        }
    }
}
