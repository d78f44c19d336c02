/*
 * Registers the URL patterns the web application serves with the ASP.NET route table when Run is
 * called. These cover image handlers, versioned static assets, pages, account flows, JSON APIs
 * and, last, WCF service routes read from an embedded XML resource. PrismApplication.Start finds
 * this class by reflection through IAppInitializer and calls Run during startup, after storage,
 * caching and the native service are set up. The route table tries routes in the order they were
 * added, so the order of the Add calls decides which handler wins when two patterns match the same
 * URL. Any exception thrown here leaves Run and ends startup with the NotReady state.
 */
using System;
using System.IO;
using System.ServiceModel.Activation;
using System.Web.Routing;
using System.Xml.Linq;
using Maestro.Web;
using Prism.Service;
using Prism.Web.Server.Routing;
using Prism.Web.Server.Widget;
using HttpRouteHandler = Prism.Web.Server.Routing.HttpRouteHandler;

namespace Prism.Web.Application.Init
{
    using HandlerType = Prism.Web.Server.Routing.HandlerType;

    /// <summary>
    /// Implements IAppInitializer so that PrismApplication.Start can find it by reflection, create
    /// it with its parameterless constructor and call Run.
    /// </summary>
    public class InitAppRoutes : IAppInitializer
    {
        public const string UniqueName = "RouteRegistrer";

        public string Name
        {
            get { return UniqueName; }
        }

        public void Run()
        {
            //brand images
            RouteTable.Routes.Add("BrandImages", new Route("Brand/Images/{*ImageInfo}",
                new GenericRouteHandler<BrandImageHttpHandler>(HandlerType.None)));

            //dashboard widget images
            RouteTable.Routes.Add("Images", new Route("Images/{*ImageInfo}",
                new GenericRouteHandler<ImageHttpHandler>(HandlerType.None)));

            //client content and resources
            RouteTable.Routes.Add("views", new Route("{version}/views/{res}",
                new GenericAssetRouteHandler("text/html", null, c => c.RouteData.Values["res"].ToString())));

            // The {version} segment must be present for a match, but the resource lambda reads
            // only res; for example abc/styles/site.css serves site.css as text/css.
            RouteTable.Routes.Add("styles", new Route("{version}/styles/{res}",
                new GenericAssetRouteHandler("text/css", null, c => c.RouteData.Values["res"].ToString())));

            RouteTable.Routes.Add("scripts", new Route("{version}/scripts/{res}",
                new GenericAssetRouteHandler("text/javascript", null, c => c.RouteData.Values["res"].ToString())));

            // The catch-all {*id} lets this route match extension.js with or without further
            // segments after it, while the version and guid segments are required.
            RouteTable.Routes.Add("dashboardscripts", new Route("{version}/{guid}/scripts/dashboard/extension.js/{*id}",
                new GenericRouteHandler<DashboardScriptHttpHandler>(HandlerType.None)));

            //pages
            RouteTable.Routes.Add("Default",
                new Route("default.aspx", new GenericRouteHandler<DefaultPageHttpHandler>(HandlerType.PrintAssemblyVersion)));

            // An empty URL pattern matches the application root, so the root and default.aspx
            // share the same page handler.
            RouteTable.Routes.Add("Root",
                new Route(string.Empty, new GenericRouteHandler<DefaultPageHttpHandler>(HandlerType.PrintAssemblyVersion)));

            RouteTable.Routes.Add("Login", new Route("account/login",
                new GenericRouteHandler<LoginHttpHandler>(HandlerType.AspSessionStateEnabled)));

            // This literal path has one more segment than account/login, so the two login routes
            // never match the same URL.
            RouteTable.Routes.Add("ActiveDirectoryLogin", new Route("account/login/active_directory",
                new GenericRouteHandler<ActiveDirectoryLoginHttpHandler>(HandlerType.AspSessionStateEnabled)));

            RouteTable.Routes.Add("Logout", new Route("account/logout",
                new GenericRouteHandler<LogoutHttpHandler>(HandlerType.AspSessionStateEnabled)));

            RouteTable.Routes.Add("asplogin", new Route("login.aspx",
                new GenericRouteHandler<LoginHttpHandler>(HandlerType.AspSessionStateEnabled)));

            RouteTable.Routes.Add("UriResolver", new Route("resolve/{Service}/{*Params}",
                new GenericRouteHandler<UriResolverHttpHandler>(HandlerType.PrintAssemblyVersion)));

            RouteTable.Routes.Add("restart", new Route("restart",
                new GenericRouteHandler<HeartBeatHandler>(HandlerType.PrintAssemblyVersion)));

            //v2 apis
            RouteTable.Routes.Add("LoginAPI", new Route("login", new GenericRouteHandler<Login>(HandlerType.HttpAPI)));
            RouteTable.Routes.Add("LogoutAPI", new Route("logout", new GenericRouteHandler<Logout>(HandlerType.HttpAPI)));

            //dashboard web api: v1
            RouteTable.Routes.Add("widgetdataV1", new Route("widgetdata/{*params}",
                new HttpRouteHandler(new HttpHandler())));

            //dashboard web api: v2
            RouteTable.Routes.Add("widgetdataV2", new Route("api/widgetdata/{*params}",
                new HttpRouteHandler(new HttpHandler())));


            //server side html
            RouteTable.Routes.Add("dashboards", new Route("dashboards/{*Params}",
                new GenericRouteHandler("text/html", new DashboardsHttpHandler().ProcessRequest, false, true)));

            RouteTable.Routes.Add("dashboard", new Route("dashboard/{*args}",
                new GenericRouteHandler<DashboardHostHttpHandler>(HandlerType.AspSessionStateRequired)));

            RouteTable.Routes.Add("ActivationLinkHandler", new Route("account/activate/{Token}/{*Continue}",
                new GenericRouteHandler<AccountActivationLinkHandler>(HandlerType.AspSessionStateRequired)));

            RouteTable.Routes.Add("ActivationPage", new Route("account/activation/{*Token}",
                new GenericRouteHandler<AccountActivationRequestHttpHandler>(HandlerType.AspSessionStateRequired)));

            // With a single-segment {Token} and no default, this route takes account/recovery/abc.
            // Both account/recovery alone and account/recovery/a/b fall through to the catch-all
            // PasswordRecoveryFormPage route added below, because that route is tried later.
            RouteTable.Routes.Add("PasswordRecoveryLinkhandler", new Route("account/recovery/{Token}",
                new GenericRouteHandler<PasswordRecoveryLinkHandler>(HandlerType.AspSessionStateRequired)));

            RouteTable.Routes.Add("PasswordRecoveryRequestPage", new Route("account/recover",
                 new GenericRouteHandler<PasswordRecoveryHandler>(HandlerType.AspSessionStateRequired)));

            RouteTable.Routes.Add("PasswordRecoveryFormPage", new Route("account/recovery/{*Token}",
                new GenericRouteHandler<PasswordRecoveryFormHandler>(HandlerType.AspSessionStateRequired)));

            //wcf service endpoints
            var serviceHostFactory = new WebServiceHostFactory();

            // Service endpoints come from a resource embedded in this assembly, and every route
            // added from it shares the single WebServiceHostFactory created above.
            using (Stream serviceEndpointsStream = typeof(InitAppRoutes).Assembly.GetManifestResourceStream("Prism.Web.Application.Meta.Services.xml"))
            {
                var doc = XElement.Load(serviceEndpointsStream);
                // Only direct Service children of the root element are read, and each one supplies
                // the Route and Type attributes, which are read through GetAttString and
                // GetAttType.
                var serviesElms = doc.Elements("Service");
                foreach (var serviceElm in serviesElms)
                {
                    //The route would be rooted at the base address of this web project
                    RouteTable.Routes.Add(
                        new ServiceRoute(serviceElm.GetAttString("Route"), serviceHostFactory, serviceElm.GetAttType("Type")));
                }
            }
        }
    }
}
