using System;
using System.Web;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Dynamic;
using System.Net;

using Newtonsoft.Json;

using Prism.Web.Server;
using Prism.Web.Server.Routing;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
// (namespace Prism.Web.AppServices.Http.WebFormatter is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Http.WebFormatter;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.AppServices.Dashboarding.ServiceProxy;
using Prism.Web.AppServices.Dashboarding;
// (namespace Prism.Web.AppServices.Dashboard is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Dashboard;

using ValvaRo;
// (namespace Prism.Runtime.Base.Sessions is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Sessions;
using Prism.Runtime.Base.Tools;
using Logger = Prism.Runtime.Base.Tools.Logger;
// (namespace Prism.Runtime.Base.Users is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Users;
using Prism.Runtime.Base;
// (namespace Prism.PAS.Proxy is declared nowhere and nothing from it is used) using Prism.PAS.Proxy;
using Prism.PAS;

using Maestro.Core;
// (namespace Maestro.Core.Interfaces is declared nowhere and nothing from it is used) using Maestro.Core.Interfaces;
// (namespace Maestro.Core.Runtime is declared nowhere and nothing from it is used) using Maestro.Core.Runtime;
// (namespace Maestro.Core.Managers is declared nowhere and nothing from it is used) using Maestro.Core.Managers;
using Maestro.Core.Helpers;
// (namespace Maestro.AppServices.EElements is declared nowhere and nothing from it is used) using Maestro.AppServices.EElements;
// (namespace Maestro.Core.Core is declared nowhere and nothing from it is used) using Maestro.Core.Core;
using Prism.Runtime.Common.Resources;

using LanveRel.IntelliAppServices;
// (namespace LanveRel.IntelliAppServices.Visualization.Elements is declared nowhere and nothing from it is used) using LanveRel.IntelliAppServices.Visualization.Elements;
// (namespace Prism.Libraries.QuestionComposition.Visualization.Elements is declared nowhere and nothing from it is used) using Prism.Libraries.QuestionComposition.Visualization.Elements;
using Prism.Service;
// (namespace Prism.Runtime.Base.Sessions.SessionObjects is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Sessions.SessionObjects;
using Prism.Service.Widgets.Data;
using LanveRel.IntelliAppServices.Data;
// (namespace Prism.Runtime.Base.Elements is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Elements;
// (namespace LanveRel.InformationSourceManager.Engines.DotNet is declared nowhere and nothing from it is used) using LanveRel.InformationSourceManager.Engines.DotNet;
// (namespace LanveRel.IntelliAppServices.Dashboard.Elements is declared nowhere and nothing from it is used) using LanveRel.IntelliAppServices.Dashboard.Elements;
// (namespace Prism.Libraries.GenericPages.TagLib.Properties is declared nowhere and nothing from it is used) using Prism.Libraries.GenericPages.TagLib.Properties;
// (namespace LanveRel.InformationSourceManager.Abacus.Resources is declared nowhere and nothing from it is used) using LanveRel.InformationSourceManager.Abacus.Resources;

namespace Prism.Web.Server.Widget
{
    public class HttpHandler : HttpHandlerBase, System.Web.IHttpHandler
    {
        public static readonly Dictionary<ResponseTypes, string> ResponseFileExtensions = new[]
        {
            new {type=ResponseTypes.csv, ext="csv"},
            new {type=ResponseTypes.excel, ext="xlsx"},
            new {type=ResponseTypes.json, ext="json"},
            new {type=ResponseTypes.detailedjson, ext="json"},
        }.ToDictionary(item => item.type, item => item.ext);

        public static readonly Dictionary<ResponseTypes, string> ContentTypes = new[]
        {
            new {type=ResponseTypes.csv, ext="text/csv"},
            new {type=ResponseTypes.excel, ext="text/csv"},
            new {type=ResponseTypes.json, ext="application/json"},
            new {type=ResponseTypes.detailedjson, ext="application/json"},
        }.ToDictionary(item => item.type, item => item.ext);

        public static readonly Dictionary<char, bool> InvalidFilenameCharacters = Path.GetInvalidPathChars()
            .Union(Path.GetInvalidFileNameChars()).Union(new[] { '\'', ';', ')', '(', '{', '}', '@', '#', '$', '%', '!', ',', '.' }).Distinct()
            .ToDictionary(c => c, c => true);

        private void HandleDataRequest(HttpContext context, Request req)
        {
            using (DataTableResult result = ServiceDashboardTools.GetWidgetDataTable(Session.CurrentUser.UserID, Session.CurrentUser.UserName, req.DashboardID, req.WidgetID))
            {

                context.Response.ContentType = ContentTypes[req.ResponseType];

                if (req.IsDownload)
                {
                    // force csv file & make sure all response output cleared and buffer flushed before write custom header
                    // https://msdn.microsoft.com/en-us/library/system.web.httpresponse.clear(v=vs.110).aspx
                    // https://www.iana.org/assignments/media-types/application/force-download
                    context.Response.Clear();
                    string filename = result.DataTable.TableName.RemoveAll(InvalidFilenameCharacters);
                    if (filename.Length == 0)
                    {
                        filename = "widget";
                    }
                    else if (filename.Length > 32)
                    {
                        // aligning with the 31 character limitations of excel sheetname as it is part of the URL in Internet Explorer and hit the IE 255 character URL limitation
                        filename = filename.Substring(0, 32);
                    }
                    context.Response.AddHeader("Content-Disposition", string.Format("attachment; filename={0}.{1}", filename, ResponseFileExtensions[req.ResponseType]));
                }
                else if (req.ResponseType == ResponseTypes.csv || req.ResponseType == ResponseTypes.excel)
                {
                    context.Response.ContentType = "text/plain"; // for tableau on windows
                }
                switch (req.ResponseType)
                {
                    case ResponseTypes.excel:
                        result.DataTable.WriteExcel(context.Response.OutputStream);
                        break;
                    case ResponseTypes.csv:
                        result.DataTable.WriteCSV(context.Response.Output, ',');
                        break;
                    case ResponseTypes.json:
                        result.DataTable.ToJson(context.Response.Output);
                        break;
                    case ResponseTypes.detailedjson:
                        result.DataTable.ToJson(context.Response.Output);
                        break;
                }
            }
        }

        private void HandleHtmlRequest(HttpContext context, Request req)
        {
            WidgetHtmlRenderer renderer = new WidgetHtmlRenderer(req.DashboardID, req.WidgetID);
            renderer.Render(context.Response.Output);
        }

        public static IWidgetQueryResultRenderer Chart = (IWidgetQueryResultRenderer)Activator.CreateInstance(Assemblies.Get("Maestro.Server").GetType("Maestro.Server.ChartQueryResultRenderer"));
        public static IWidgetQueryResultRenderer List = (IWidgetQueryResultRenderer)Activator.CreateInstance(Assemblies.Get("Maestro.Server").GetType("Maestro.Server.ListQueryResultRenderer"));
        public static IWidgetQueryResultRenderer Kpi = (IWidgetQueryResultRenderer)Activator.CreateInstance(Assemblies.Get("Maestro.Server").GetType("Maestro.Server.KpiQueryResultRenderer"));
        public static IWidgetQueryResultRenderer Pivot = (IWidgetQueryResultRenderer)Activator.CreateInstance(Assemblies.Get("Maestro.Server").GetType("Maestro.Server.PivotQueryResultRenderer"));
        public static IWidgetQueryResultRenderer Generic = (IWidgetQueryResultRenderer)Activator.CreateInstance(Assemblies.Get("Maestro.Server").GetType("Maestro.Server.GenericQueryResultRenderer"));
        
        public void HandleNativeRequest(HttpContext context, Request req)
        {
            string token = null;
            string widgetdid = null;
            try
            {
                obj help = new obj(context.Request.Params);

                string dashboardid = help.GetString("dashboardid");
                if (dashboardid == null) throw new WebProtocolException(HttpStatusCode.BadRequest, "dashboardid is missing");

                token = help.GetString("token");
                if (token == null) throw new WebProtocolException(HttpStatusCode.BadRequest, "token is missing");

                var typedesc = help.GetString("type");
                if (typedesc == null) throw new WebProtocolException(HttpStatusCode.BadRequest, "type is missing");

                widgetdid = help.GetString("widgetdid");
                if (widgetdid == null) throw new WebProtocolException(HttpStatusCode.BadRequest, "widgetdid is missing");

                IWidgetQueryResultRenderer renderer = null;
                if (typedesc.StartsWith("kpi"))
                {
                    renderer = Kpi;
                }
                else if (typedesc.StartsWith("table/pivottable"))
                {
                    renderer = Pivot;
                }
                else if (typedesc.Equals("selector/listbox"))
                {
                    renderer = List;
                }
                else if (typedesc.StartsWith("pie/") || typedesc.StartsWith("chart"))
                {
                    renderer = Chart;
                }
                else
                {
                    renderer = Generic;
                }
                Compressor.Compress(context);

                WidgetQueryResultRendererResult formalities = renderer.Render(context.Response.OutputStream, token, dashboardid, widgetdid, help);
                if (formalities != null && !String.IsNullOrEmpty(formalities.ContentType))
                {
                    context.Response.ContentType = formalities.ContentType;
                }
            }
            finally
            {
                ServiceStorage.RemoveWidgetData(token, widgetdid);
            }
        }

        public void ProcessRequest(HttpContext context)
        {
            try
            {
                if (!ValidateLicensed(context))
                    return;

                if (Session.CurrentUser.IsAnonymous && !AppSecurity.AllowAnonymousAccess)
                {
                    context.RedirectToLogin(false);
                    return;
                }
                Request req = Request.Deserialize(context.Request);
                switch (req.ResponseType)
                {
                    case ResponseTypes.html:
                        HandleHtmlRequest(context, req);
                        break;
                    case ResponseTypes.native:
                        HandleNativeRequest(context, req);
                        break;
                    default:
                        HandleDataRequest(context, req);
                        break;
                }
            }
            catch (System.Web.HttpException hex)
            {
                context.Response.StatusCode = hex.GetHttpCode();
                context.Response.StatusDescription = hex.Message;
            }
            catch (Exception ex)
            {
                Logger.Instance.AppendException(ex, "WidgetDataHandler.ProcessRequest");
                context.Response.StatusCode = 500;
                context.Response.StatusDescription = ex.Message;
            }
            finally
            {
                context.Response.Expires = 0;
                context.Response.ExpiresAbsolute = DateTime.Now;
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
        }

        bool System.Web.IHttpHandler.IsReusable
        {
            get { return true; }
        }
    }
}
