/*
 * Serves data-source descriptions and runs SQL or JAQL queries against a named source, with a
 * login check before each one. ExecuteSql and ExecuteJaql only build a query object: raw SQL goes
 * under "sql", while JAQL text is parsed as JSON, and empty text gives an empty object. Both hand
 * that object to Execute, which checks the login, sets datasource, format, offset and count on it,
 * and returns the JAQL query handler's stream. Errors are reported through Return with a status
 * code, and the method then returns null. One service instance handles concurrent calls.
 */
using System;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Activation;
using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Web.AppServices;

namespace Prism.Web.Server
{
    /// <summary>
    /// Data sources by name (IDatasourceService): their description, and SQL or JAQL queries run
    /// against them through the JAQL query handler (format json or csv, paged by offset/count).
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class DatasourceService : ServiceBase, IDatasourceService
    {
        public Stream GetDatasource(string name)
        {
            if (!CheckLoggedIn()) return null;
            object datasource = DynamicDatasourceSearch.GetDatasource(name);
            if (datasource == null)
            {
                Return(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "datasource"));
                return null;
            }
            return StreamOut(datasource);
        }

        public Stream GetDatasources(string prefix, string sortby)
        {
            if (!CheckLoggedIn()) return null;
            return StreamOut(DynamicDatasourceSearch.FindDatasources(prefix, default(sortby).ParseOrThis(sortby)).ToArray());
        }

        public Stream ExecuteSql(string name, string query, string format, int offset, int count)
        {
            var jaql = new obj();
            jaql["sql"] = query;
            return Execute(jaql, name, format, offset, count);
        }

        /// <summary>
        /// The JSON is parsed before Execute checks the login, so malformed text gets 400 with the
        /// parser's message whatever the session state.
        /// </summary>
        public Stream ExecuteJaql(string name, string query, string format, int offset, int count)
        {
            obj jaql;
            try
            {
                jaql = string.IsNullOrEmpty(query) ? new obj() : obj.FromJson(query);
            }
            catch (Exception ex)
            {
                Return(HttpStatusCode.BadRequest, ex.Message);
                return null;
            }
            return Execute(jaql, name, format, offset, count);
        }

        Stream Execute(obj jaql, string name, string format, int offset, int count)
        {
            if (!CheckLoggedIn()) return null;
            jaql["datasource"] = name;
            // A missing format falls back to json. Offset is set on every call, but a count of
            // zero or less adds no count key, so the handler's own limit applies.
            jaql["format"] = string.IsNullOrEmpty(format) ? "json" : format;
            jaql["offset"] = offset;
            if (count > 0) jaql["count"] = count;
            try
            {
                return JaqlQueryHandler.Create(jaql).Execute();
            }
            catch (DynamicUalException exc)
            {
                // DynamicUalException carries its own HTTP status in ErrorCode, which is cast
                // directly; any other exception becomes 500.
                Return((HttpStatusCode)exc.ErrorCode, exc.Message);
            }
            catch (Exception exc)
            {
                Return(HttpStatusCode.InternalServerError, exc.Message);
            }
            // Reached only after Return has reported an error.
            return null;
        }
    }
}
