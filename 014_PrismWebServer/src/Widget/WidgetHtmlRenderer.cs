/*
 * Writes a complete HTML page for one widget of a dashboard. Render loads the current user's
 * dashboard and finds the widget by did. It then writes the doctype, a head with shared resources,
 * the extension script, open-graph meta tags and oEmbed links, and finally a body. In the body, a
 * script defines a context object holding user, widget and dashboard JSON, followed by the
 * widget's container divs.
 */
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Web.AppServices;
// (namespace Prism.Web.AppServices.Application is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Application;
using Prism.Web.AppServices.Dashboarding.ServiceProxy;
using Prism.Web.AppServices.StorageLogic;
using Prism.Web.AppServices.StorageLogic.Serialization;
using System;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Web;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;

namespace Prism.Web.Server.Widget
{
    /// <summary>
    /// Represents an html renderer for fetching and rendering a full widget in html format
    /// </summary>
    public class WidgetHtmlRenderer
    {
        /// <summary>
        /// Gets the parent dashboard {id}
        /// </summary>
        public string DashboardID { get; private set; }

        /// <summary>
        /// Gets the widget's {did} value
        /// </summary>
        public string WidgetDID { get; private set; }

        /// <summary>
        /// Initializes a new instance of the WidgetHtmlRenderer class
        /// </summary>
        /// <param name="dashboardid">Parent dashboard ID</param>
        /// <param name="widgetdid">Widget's DID</param>
        public WidgetHtmlRenderer(string dashboardid, string widgetdid)
        {
            // Only widgetdid is checked; dashboardid is stored as given and passed to GetDashboard
            // unchanged.
            PrismNullArgumentException.VerifyNotNullOrEmpty(widgetdid, "widgetdid");

            WidgetDID = widgetdid;
            DashboardID = dashboardid;
        }

        /// <summary>
        /// Renders widget's html content into the output stream
        /// </summary>
        /// <param name="writer">Rendering output writer</param>
        public void Render(TextWriter writer)
        {

            // Without an HttpContext nothing is written, since the steps below read the request
            // URL, its security flag and its query string.
            if (HttpContext.Current == null)
            {
                return;
            }

            var isSecure = HttpContext.Current.Request.IsSecureConnection;

            IWidgetModel widget = null;
            IDashboardModel dashboard = null;

            // Held as dynamic so isOwner can be attached from the dashboard before it is embedded
            // in the page.
            dynamic userjson = Session.CurrentUser.GetTrimmed();

            var udashboards = AppControllers.GetUserDashboardController();

            // fetching widget
            dashboard = udashboards.GetDashboard(Session.CurrentUser.UserID, DashboardID, true);
            
            // Matches on did, not id; if several widgets share a did, the first wins.
            widget = dashboard.Widgets.FirstOrDefault(w => w.did == WidgetDID);

            if (widget == null)
            {
                // An unknown did ends the request with 404 before any HTML is written.
                throw new HttpException((int)System.Net.HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "widget"));
            }

            // get permissions
            userjson.isOwner = dashboard["isOwner"];

            RenderHeader(writer);

            writer.WriteLine("<head>");
            ClientApplication.WriteResource(writer, "widget.head.html");
            // The script URL carries the version hash, a segment built from a new Guid on every
            // render, and the dashboard id.
            writer.Write("<script type=\"text/javascript\" src=\"/{0}/{1}/scripts/dashboard/extension.js/{2} \"></script>", CommonConstants.VersionHash, Prism.Runtime.Base.Tools.StringTools.ToCharactersOnlyKeepLength(Guid.NewGuid().ToString(),32),dashboard.id);

            writer.RenderMetaTag(oEmbedHandler.FB_AppId_Property, oEmbedHandler.FB_AppId_Value);
            writer.RenderMetaTag(oEmbedHandler.OG_Title_Property, widget.title);
            writer.RenderMetaTag(oEmbedHandler.OG_SiteName_Property, oEmbedHandler.Provider_Name);

            // add open-graph metadtata
            writer.RenderMetaTag(oEmbedHandler.OG_Type_Property, "fenbeno:widget");
            var oguprop = oEmbedHandler.OG_Url_Property;
            if (isSecure)
            {
                oguprop = oEmbedHandler.OG_Url_Secure_Property;
            }

            var ogimage = ApplicationUrls.Root + oEmbedHandler.WidgetThumbnail_Url;
            var ogurl = HttpContext.Current.Request.Url.AbsoluteUri;

            // The parameter is appended with &, so the current URL is expected to already hold a
            // query string: "...?did=a&wid=b" becomes "...?did=a&wid=b&ogr=1". A request already
            // marked as an open-graph redirect keeps its URL.
            if (!HttpContext.Current.IsOpenGraphRedirect())
            {
                ogurl += "&ogr=1";
            }

            writer.RenderMetaTag(oEmbedHandler.OG_Image_Property, ogimage);
            writer.RenderMetaTag(oguprop, ogurl);

            writer.WriteLine("<meta property=\"og:description\" content=\"FenbeNo Prism Widget\" />");

            writer.WriteLine("<link href=\"" + $"{ApplicationUrls.Root}oembed?url={HttpUtility.UrlEncode(HttpContext.Current.Request.Url.AbsoluteUri)}&format=xml" + "\" rel=\"alternate\" type=\"application/xml+oembed\" />");
            writer.WriteLine("<link href=\"" + $"{ApplicationUrls.Root}oembed?url={HttpUtility.UrlEncode(HttpContext.Current.Request.Url.AbsoluteUri)}&format=json" + "\" rel=\"alternate\" type=\"application/json+oembed\" />");

            writer.WriteLine("</head>");
            writer.WriteLine("<body>");

            // The context script is written only inside this callback, so the page holds it only
            // when Run invokes the callback.
            ServiceDashboardTools.Run(Session.CurrentUser.UserID, Session.CurrentUser.UserName, dashboard, widget, (psmx, widgetx) =>
            {
                widget.UpdateFrom(widgetx);
                object layout = dashboard.Layout.GetWidgetLayout(widget.id);
                if (!dobject.IsNullObject(layout))
                {
                    dobject.Set(widget.options, "layout", layout);
                }

                widget["stretch"] = HttpContext.Current.HasQueryParamValue("stretch", "1", true);
                dashboard["token"] = psmx.Key;

                // The dashboard copy drops psmx, layout and widgets, so the embedded dashboard
                // JSON carries none of them; the widget is serialized separately.
                var cdashboard = dashboard.RemoveAttributes("psmx", "layout", "widgets");

                string json_widget = widget.ToJson(SerializationSettings.Default);
                string json_dashboard = cdashboard.ToJson(SerializationSettings.Default);

                // Doubled braces are literal, so the line prints var context = { user: ...,
                // widget: ..., dashboard: ... };.
                writer.WriteLine($"<script type=\"text/javascript\">var context = {{ user: {userjson}, widget: {json_widget}, dashboard: {json_dashboard} }}; </script>");
            });

            // Ids come from the did: did "w1" yields wr_w1 for the outer div and wc_w1 for the
            // inner one.
            writer.WriteLine($"<div id=\"wr_{widget.did}\" class=\"wr\"><div id=\"wc_{widget.did}\" class=\"wc\"></div></div>");

            writer.WriteLine("</body>");

            writer.WriteLine("</html>");
        }

        /// <summary>
        /// Opens the document with the doctype and an html element declaring the og namespace;
        /// Render calls it before writing the head.
        /// </summary>
        private void RenderHeader(TextWriter writer)
        {
            writer.WriteLine("<!DOCTYPE html>");
            writer.WriteLine("<html xmlns=\"http://www.w3.org/1999/xhtml\" xmlns:og=\"http://ogp.me/ns#\">");
        }

    }
}
