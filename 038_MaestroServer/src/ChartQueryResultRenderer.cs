/*
 * Writes one widget's query result to the output stream as JSON. It looks the result up in the
 * shared query result cache under a key built from the token and widget ID, and runs the query
 * synchronously when nothing is cached. Error results are turned into JSON before writing, and the
 * cache entry is removed afterwards, so a later call for the same widget must query again.
 */
using System.Dynamic;
using System.IO;
using Newtonsoft.Json;
using Prism.Web.Server;
// (namespace Prism.Runtime.Base.Api is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Api;
using Prism.Service;
using LanveRel.IntelliAppServices.Data;

namespace Maestro.Server {
    public class ChartQueryResultRenderer : IWidgetQueryResultRenderer {
        public WidgetQueryResultRendererResult Render(Stream outputStream, string token, string dashboardID, string widgetdid, obj request) {
            string dataKey = ServiceStorage.GetWidgetQueryResultKey(token, widgetdid);

            object data = ServiceStorage.QueryResultCache.Get<object>(dataKey);

            if (data == null) {
                data = IxvizaHelpers.QuerySync(dashboardID, token, widgetdid);
            }

            if (data is IErrorResult) {
                data = JsonExtensions.AsJson(data);
            }

            // Disposing the writer also closes outputStream.
            using (var streamWriter = new StreamWriter(outputStream)) {
                streamWriter.Write(data);

                streamWriter.Flush();
            }

            ServiceStorage.QueryResultCache.Remove(dataKey);

            return new WidgetQueryResultRendererResult("application/json");
        }
    }
}
