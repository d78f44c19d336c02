/*
 * Emits a JavaScript assignment of prism.ext._<id> for the dashboard id in the route. The assigned
 * object has one member function per script that Scripting.GetAllDashboardScripts returns for the
 * current user. Each member is the script key, then BaseScript, then the script body and a closing
 * brace.
 */
using System;
using System.Web;
using System.IO;
using Prism.Web.AppServices.StorageLogic;
using static Prism.Web.AppServices.AppControllers;
using Prism.Runtime.Base.Tools;
using Prism.Web.AppServices.Http.Session;
using Prism.Web.Server.Routing;

namespace Maestro.Web
{
    public class DashboardScriptHttpHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
    {
        #region IHttpHandler Members

        /// <summary>
        /// The leading ':' turns "key" into "key:function ext(ctx){"; the function's brace is left
        /// open for ProcessRequest to close after the script body. require sorts module names, then
        /// calls ctx._lzyldpsh before loading and ctx._lzyldend once loading finishes.
        /// </summary>
        private static readonly string BaseScript = ":function ext(ctx){" +
                "var require=function(){" +
                    "var ms=Array.prototype.slice.call(arguments, 0).sort();" +
                    "ctx._lzyldpsh(ms);" +
                    "$$requireJS(ms,function(){ctx._lzyldend(ms);})};" +
                "var requireCSS=function(){$$requireCSS(arguments)};" +
                "var on=function(e,c) {ctx.on(e,c);};";

        public void ProcessRequest(System.Web.HttpContext context)
        {
            try
            {
                object Id;
                // A missing or non-string id returns before any output; the finally block still
                // completes the request.
                if (!this.RequestContext.RouteData.Values.TryGetValue("id", out Id) || Id as string == null)
                    return;
                this.PrepareResponse(context, "text/javascript");
                var id = (string)Id;
                using (var sw = new StreamWriter(context.Response.OutputStream))
                {
                    sw.Write("prism.ext._");
                    sw.Write(id);
                    sw.Write("={");

                    var scrips = Scripting.GetAllDashboardScripts(CurrentUser.UserID, id);
                    var last = scrips.Count - 1;
                    int i = 0;
                    foreach (var p in scrips)
                    {
                        sw.Write(p.Key);
                        sw.WriteLine(BaseScript);
                        sw.Write(p.Value);
                        sw.Write("}");
                        // Commas go only between members: with three scripts, last is 2 and commas
                        // follow entries 0 and 1, giving {a:...},{b:...},{c:...} without a
                        // trailing comma.
                        if (i++ < last)
                            sw.Write(",");
                    }
                    sw.Write("};");
                    sw.Flush();
                }
            }
            catch (System.Exception e)
            {
                Logger.Instance.AppendException(e, "DashboardScriptHttpHandler");
            }
            finally
            {
                System.Web.HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
        }

         #endregion
    }
}
