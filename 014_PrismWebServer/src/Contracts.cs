/*
 * Declares the WCF REST contracts the server exposes. Each [ServiceContract] interface maps HTTP
 * verbs and URI templates onto methods, and WCF binds each path or query variable to the parameter
 * with the same name. The bare body style means a Stream parameter receives the raw request body
 * and a Stream result goes out byte for byte, so the implementing classes parse and write JSON
 * themselves. Reads mostly use GET with query strings, and writes use POST, PUT or DELETE.
 * IWidgetQueryResultRenderer is a plain interface, not an HTTP endpoint.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Prism.Web.Server {
    #region Common

    /// <summary>
    /// Not marked as a service contract, so WCF exposes no route for it; implementations receive
    /// the target stream and ids as arguments and return a result object rather than a Stream.
    /// </summary>
    public interface IWidgetQueryResultRenderer {
        WidgetQueryResultRendererResult Render(Stream outputStream, string token, string dashboardID, string widgetDID, System.Dynamic.obj request);
    }

    /// <summary>
    /// Get returns a Stream, so the implementation controls the exact response bytes; the declared
    /// JSON response format only sets the default content type.
    /// </summary>
    [ServiceContract]
    public interface ILicenseService {
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/get")]
        [Description("Get license data")]
        Stream Get();

        /// <summary>
        /// With the bare body style the single Stream parameter receives the whole POST body
        /// unwrapped; the void return means a success sends back an empty body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
            BodyStyle = WebMessageBodyStyle.Bare,
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/set")]
        [Description("Set license data")]
        void Set(Stream input);
    }

    [ServiceContract]
    public interface IScriptingService {
        /// <summary>
        /// Both ids are bound from the query string by name; a variable left out of the request
        /// arrives as null, so implementations must cope with either id missing.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/get?dashboardid={dashboardid}&widgetid={widgetid}")]
        [Description("gets the dashboard/widget custom script")]
        Stream GetScript(string dashboardid, string widgetid);

        /// <summary>
        /// The script and the ids it belongs to all travel inside the POST body, since this
        /// template has no variables.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/set")]
        [Description("sets the custom script for the given input")]
        void SetScript(Stream s);
    }

    [ServiceContract]
    public interface ISecurityService {
        /// <summary>
        /// The value to decrypt is read from the query string, so the client must URL-encode it,
        /// and the result is streamed back as raw bytes.
        /// </summary>
        [OperationContract]
        [Description("verify user session authentication statue")]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/decryptsymmetric?hash={hash}")]
        Stream DecryptSymmetric(string hash);
    }

    [ServiceContract]
    public interface IStorageService {
        /// <summary>
        /// Returns a string rather than a Stream, so WCF serializes it as a quoted, escaped JSON
        /// string instead of passing the stored text through unchanged.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/get?key={key}")]
        [Description("gets the object stored by the given key")]
        string Get(string key);

        /// <summary>
        /// The bool result is serialized as a bare JSON true or false.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/contains?key={key}")]
        [Description("gets whether the storage contains an object matching the given key")]
        bool Contains(string key);

        /// <summary>
        /// Removal is bound to GET, not DELETE, so it is reached with a plain query-string request.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/del?key={key}")]
        [Description("removes the object matching the given key")]
        void Remove(string key);

        /// <summary>
        /// Key and value both come from the POST body; nothing is bound from the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare,
         RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json, UriTemplate = "/set")]
        [Description("sets the given inpu")]
        void Set(Stream input);
    }

    #endregion

    #region MetadataManagement

    [ServiceContract]
    public interface IObjectsService {
        /// <summary>
        /// /f/{id} and /f differ in segment count, so a request carrying an id never reaches
        /// GetFolders.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/f/{id}")]
        [Description("gets the folder matching the given id")]
        Stream GetFolder(string id);

        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/f")]
        [Description("get sibling dashboards by the given dashboard id")]
        Stream GetFolders();

        /// <summary>
        /// Shares the /f/{id} path with GetFolder; the HTTP method alone decides which of the two
        /// operations runs.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "DELETE", BodyStyle = WebMessageBodyStyle.Bare,
          ResponseFormat = WebMessageFormat.Json, UriTemplate = "/f/{id}")]
        [Description("deletes the folder matching the given id")]
        void DeleteFolder(string id);

        [OperationContract]
        [WebInvoke(Method = "DELETE", BodyStyle = WebMessageBodyStyle.Bare,
          ResponseFormat = WebMessageFormat.Json, UriTemplate = "/d/{id}")]
        [Description("deletes the dashboard matching the given id")]
        void DeleteDashboard(string id);

        /// <summary>
        /// [Obsolete] only warns C# callers at compile time; the route itself stays live for HTTP
        /// clients.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare,
         ResponseFormat = WebMessageFormat.Json, UriTemplate = "/bysibling/{dashboardid}")]
        [Description("get sibling dashboards by the given dashboard id")]
        [Obsolete("temporary support for old /dashboardid url along with tab navigation")]
        Stream dep_GetDashboardsBySibling(string dashboardid);

        /// <summary>
        /// Same parameters as Get below, reached under /get instead of the service's base address.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/get?offset={offset}&count={count}&type={type}&q={q}&sort={sort}")]
        [Description("gets the models shared with with the given query parameters")]
        [Obsolete("url canged to /o?<query params> instead of o/get?<query params>")]
        Stream dep_Get(int offset, int count, string type, string q, string sort);

        /// <summary>
        /// The template begins with '?', so it matches the base address itself. offset and count
        /// are ints, so a value that isn't an integer fails conversion before the implementation is
        /// called.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "?offset={offset}&count={count}&type={type}&q={q}&sort={sort}")]
        [Description("gets the models shared with with the given query parameters")]
        Stream Get(int offset, int count, string type, string q, string sort);

        /// <summary>
        /// The parameter order differs from the query-string order, which is harmless because
        /// binding goes by name, not position.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/tag?name={name}&id={id}&type={type}&offset={offset}&count={count}&sort={sort}")]
        [Description("gets the models shared with with the given query parameters")]
        Stream GetByTag(int offset, int count, string name, string id, string type, string sort);

        /// <summary>
        /// Both selectors come from the query string; the result is streamed back as raw JSON.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/share?type={type}&id={id}")]
        [Description("gets shared users by given type and id")]
        Stream GetShares(string type, string id);

        /// <summary>
        /// With a void return, a success yields an empty body, so callers learn the outcome from
        /// the status code alone.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/tag/checkaccess?id={id}")]
        [Description("checks access for the given tag id, return error response if cant access")]
        void CheckTagAccess(string id);

        /// <summary>
        /// Same pattern as CheckTagAccess, on its own literal path so the two never collide.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/dshbrd/checkaccess?id={id}")]
        [Description("checks access for the given dashboard id, return error response if cant access")]
        void CheckDashboardAccess(string id);

        /// <summary>
        /// The object id and its shares are read from the POST body, not the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/setshares")]
        [Description("sets the shares for a given object id")]
        void SetShares(Stream input);

        /// <summary>
        /// The type and id named in the description travel in the POST body here, not in the query
        /// string.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/remail")]
        [Description("re-emails shared users by type and id")]
        void Remail(Stream input);
    }

    #endregion

    #region Datasource

    /// <summary>
    /// UpdateDatasource, AddDatasource and DeleteDatasource set no body style or formats, so the
    /// endpoint's defaults apply; the Stream parameters still carry the raw body.
    /// </summary>
    [ServiceContract]
    public interface IMetadataService {
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/updatedatasource")]
        [Description("update the datasource definition")]
        void UpdateDatasource(Stream input);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "/adddatasource")]
        [Description("add datasource")]
        Stream AddDatasource(Stream input);

        [OperationContract]
        [WebInvoke(Method = "DELETE", UriTemplate = "/deletedatasource/{dsdid}")]
        [Description("delete the datasource matching the given id")]
        void DeleteDatasource(string dsdid);

        /// <summary>
        /// The query key q binds to the parameter called name, because the variable inside the
        /// braces decides the binding, not the query key.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/datasource?q={name}")]
        Stream GetDatasource(string name);

        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/datasources?q={prefix}&s={sortby}")]
        Stream GetDatasources(string prefix, string sortby);

        /// <summary>
        /// Query keys ds, q and l map to dsdid, name and level through the braces in the template.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/dimension?ds={dsdid}&q={name}&l={level}")]
        Stream GetDimension(string dsdid, string name, string level);

        /// <summary>
        /// withMerged is a string, so parsing it (for example true or false) is left to the
        /// implementation, while offset and count must be integers to bind.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/dimensions?ds={dsdid}&q={titleprefix}&t={type}&l={level}&s={sortby}&offset={offset}&count={count}&withMerged={withMerged}")]
        Stream GetDimensions(string dsdid, string titleprefix, string type, string level, string sortby, int offset, int count, string withMerged);

        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/aggs?ds={dsdid}&q={titleprefix}&t={type}&s={sortby}&offset={offset}&count={count}&withMerged={withMerged}")]
        Stream GetAggregations(string dsdid, string titleprefix, string type, string sortby, int offset, int count, string withMerged);

        /// <summary>
        /// Takes the union of the GetDimensions and GetAggregations filters, including level.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/all?ds={dsdid}&q={titleprefix}&t={type}&l={level}&s={sortby}&offset={offset}&count={count}&withMerged={withMerged}")]
        Stream GetMetadata(string dsdid, string titleprefix, string type, string level, string sortby, int offset, int count, string withMerged);
    }

    /// <summary>
    /// Offers path-style routes for datasources; /{name} is a single segment, so /{name}/sql and
    /// /{name}/jaql never collide with it.
    /// </summary>
    [ServiceContract]
    public interface IDatasourceService {
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/{name}")]
        Stream GetDatasource(string name);

        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "?q={prefix}&s={sortby}")]
        Stream GetDatasources(string prefix, string sortby);

        /// <summary>
        /// The query text rides in the query string, so clients must URL-encode it; format, offset
        /// and count are bound from their own keys.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/{name}/sql?offset={offset}&count={count}&format={format}&query={query}")]
        Stream ExecuteSql(string name, string query, string format, int offset, int count);

        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/{name}/jaql?offset={offset}&count={count}&format={format}&query={query}")]
        Stream ExecuteJaql(string name, string query, string format, int offset, int count);
    }

    #endregion

    #region Dashboard

    [ServiceContract]
    public interface IDashboardService {
        /// <summary>
        /// offset and count arrive here as strings, unlike the int parameters elsewhere, so
        /// conversion and defaults are up to the implementation.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "?q={query}&o={offset}&c={count}")]
        [Description("gets the dashboard json for the given id")]
        Stream GetDashboards(string query, string offset, string count);

        /// <summary>
        /// A single-segment template, so the deeper /{dashboardid}/... routes below never match it.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/{id}")]
        [Description("gets the dashboard json for the given id")]
        Stream GetDashboard(string id);

        [Obsolete]
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/getscope?id={id}")]
        [Description("gets the scope of the dashboard matching the given id")]
        Stream dep_GetScope(string id);

        [Obsolete]
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/execute")]
        [Description("Execute the given request")]
        Stream dep_Execute(Stream request);

        /// <summary>
        /// A GET ending in /layout fits both this template and the generic property one below;
        /// WCF's template table prefers the literal segment, so GetWidgetLayout handles it.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/{dashboardid}/widgets/{widgetid}/layout")]
        [Description("updates a single widget layout")]
        Stream GetWidgetLayout(string dashboardid, string widgetid);

        /// <summary>
        /// Any final segment other than layout is bound as property, so one route serves every
        /// widget property read.
        /// </summary>
        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/{dashboardid}/widgets/{widgetid}/{property}")]
        [Description("gets the property value matching value for the given widget/ property")]
        Stream GetWidgetPropertyValue(string dashboardid, string widgetid, string property);

        /// <summary>
        /// The Stream is the body and the two ids come from the path; WCF requires every non-Stream
        /// parameter to be bound from the template when the body is bare.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/{dashboardid}/widgets/{widgetid}")]
        [Description("set a widget properties values")]
        void SetWidgetPropertyValues(Stream values, string dashboardid, string widgetid);

        /// <summary>
        /// Same path shape as GetWidgetPropertyValue; the verb (PUT) separates the write from the
        /// read, and the body replaces that one property's value.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, ResponseFormat = WebMessageFormat.Json,
            UriTemplate = "/{dashboardid}/widgets/{widgetid}/{property}")]
        [Description("reset the widget property value with the given content")]
        void SetWidgetPropertyValue(Stream value, string dashboardid, string widgetid, string property);

        [OperationContract]
        [WebGet(BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/{id}/filters")]
        [Description("gets the filters of the dashboard matching the given id")]
        Stream GetFilters(string id);

        /// <summary>
        /// PUT and POST share the /{id}/filters path and are told apart only by the verb:
        /// ReplaceFilters is the PUT, SetFilters the POST.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/{id}/filters")]
        [Description("replace the filter for the given dashboard")]
        Stream ReplaceFilters(Stream filters, string id);


        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/{id}/filters")]
        [Description("updates the filter for the given dashboard")]
        Stream SetFilters(Stream filters, string id);

        /// <summary>
        /// The command is the last path segment, so one route dispatches every command; the request
        /// payload is the raw POST body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/{dashboardid}/exe/{command}")]
        [Description("Execute the given request")]
        Stream Execute(Stream request, string dashboardid, string command);

        /// <summary>
        /// A PUT with no body; the dashboard id in the path is all the input.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "PUT", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/{id}/restore")]
        [Description("restores the given dashboard id to it's original state")]
        void Restore(string id);
    }
    [ServiceContract]
    public interface IJaqlService {
        /// <summary>
        /// The whole query arrives as the raw POST body and the result streams back unchanged, with
        /// no URL variables.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", BodyStyle = WebMessageBodyStyle.Bare, RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json, UriTemplate = "/query")]
        [Description("executes the given JAQL query")]
        Stream Query(Stream query);
    }

    #endregion
}
