/*
 * Runs named service commands against a user's stored dashboard. The static constructor first
 * collects handler types from two assemblies into a table keyed by name. ExecuteCore looks the
 * command up in that table, loads the dashboard and passes it, with the input, to a new handler
 * instance. It returns the handler's result together with the dashboard events raised while the
 * handler ran. During a run, a pivot or chart query whose hash is already in the widget result
 * cache is cancelled and reported as finished. The dashboard is saved back only when the handler
 * marks it dirty.
 */
namespace Prism.Web.AppServices.Dashboarding
{
    using LanveRel.InformationSharing.Documents;
    using Prism.Runtime.AES.Serialization;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.ObjectModel;
    using ValvaRo.Caching;
    using Prism.Service;
    using Prism.Web.AppServices.StorageLogic;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Linq;
    using System.Net;
    using System.Reflection;
    using Newtonsoft.Json;

    public static class Commands
    {
        /// <summary>
        /// Runs once before Commands is first used, so _handlers is filled before any ExecuteCore
        /// lookup.
        /// </summary>
        static Commands()
        {
            RegisterServiceHandlers();
        }

        /// <summary>
        /// Resolves the registration name of a handler from its attribute or its type name.
        /// </summary>
        private static string ResolveHandlerName(Type handlertype, ServiceHandlerAttribute declaration)
        {
            if (declaration != null && !string.IsNullOrEmpty(declaration.Name))
            {
                return declaration.Name;
            }

            string s = handlertype.Name;
            // Cuts the name at its last "handler", ignoring case, so "PivotQueryHandler" gives
            // "PivotQuery". The check i > 0 excludes index 0, so a type named just "Handler" keeps
            // its full name.
            int i = s.LastIndexOf("handler", StringComparison.OrdinalIgnoreCase);
            if (i > 0)
            {
                s = s.Substring(0, i);
            }

            return s;
        }

        /// <summary>
        /// Maps each lower-cased command name to its handler type; only the static constructor
        /// writes it and ExecuteCore reads it.
        /// </summary>
        private static Dictionary<string, Type> _handlers;

        private static void RegisterServiceHandlers()
        {
            _handlers = new Dictionary<string, Type>();

            Type reqtype = typeof(IRequestHandler);

            Assembly[] assmblies = new Assembly[] { Prism.Runtime.Base.Assemblies.Get("Prism.Service"), Prism.Runtime.Base.Assemblies.Get("Prism.Web.AppServices") };

            // Only types that implement IRequestHandler and carry ServiceHandlerAttribute are
            // registered. When two types resolve to the same lower-cased name, the later one
            // replaces the earlier one.
            var paths = assmblies.SelectMany(a => a.GetTypes()).Where(t => reqtype.IsAssignableFrom(t))
                    .Select(t => new { t = t, att = t.GetCustomAttributes(typeof(ServiceHandlerAttribute), false).OfType<ServiceHandlerAttribute>().FirstOrDefault() })
                    .Where(a => a.att != null)
                    .Select(a => new { type = a.t, att = a.att });

            foreach (var s in paths)
            {
                _handlers[(ResolveHandlerName(s.type, s.att)).ToLower()] = s.type;
            }
        }

        /// <summary>
        /// Cancels a pivot or chart query whose hash is already in the WidgetServerResult cache. In
        /// its place it raises a begin-update event and a query-end event carrying that hash, so
        /// listeners still see a complete update. It does nothing when the cache is absent or the
        /// widget gives no hash.
        /// </summary>
        private static void BeforeWidgetQueryHandler(object sender, CancelableArgs<WidgetDocumentX> e)
        {
            ObjectCache cached = AppCache.Get("WidgetServerResult");
            if (cached == null) return;
            string h = e.Args.GetHash();
            if (string.IsNullOrEmpty(h))
            {
                return;
            }
            // Currently only process 'pivotarg' and 'charttarg'.
            if ((!(e.Args is Prism.Service.PivotDocument)) && (!(e.Args is Prism.Service.ChartDocument)))
            {
                return;
            }

            e.Cancel = cached.Contains(h);
            if (e.Cancel)
            {
                e.Args.GetDashboard().RaiseDashboardEvent(new WidgetEventArgs("Widget_BeginUpdate", e.Args.DID, null));
                e.Args.GetDashboard().RaiseDashboardEvent(e.Args.GetWidgetQueryEndArgs(null, null, h));
            }
        }

        /// <summary>
        /// Loads the user's dashboard record and, when it exists, deserializes its psmx content
        /// with the token under the session user's name. dboard stays null when there is no record.
        /// </summary>
        internal static void GetDashboard(IUserModel user, string dashboardId, string token, out IDashboardModel userDashboard, out PrismDashboard dboard)
        {
            dboard = null;
            userDashboard = AppControllers.GetUserDashboardController().GetDashboard(user.id, dashboardId, false);
            if (userDashboard == null)
            {
                return;
            }

            // Following section deserializes dboard instance.
            dboard = DashboardManager.GetDashboard(token, userDashboard.psmx, Prism.Web.AppServices.Http.Session.CurrentUser.UserName, false);
        }

        /// <summary>
        /// Never returns false: a null record or dashboard raises a 404 instead.
        /// </summary>
        public static bool TryGetDashboard(IUserModel user, string dashboardId, string token, out IDashboardModel userDashboard, out PrismDashboard dboard)
        {
            userDashboard = null;
            dboard = null;
            GetDashboard(user, dashboardId, token, out userDashboard, out dboard);
            if (dboard == null || userDashboard == null)
            {
                throw new WebProtocolException(HttpStatusCode.NotFound, string.Format(Prism.Web.AppServices.CommonResources.Error_NotFound, "dashboard"));
            }

            return true;
        }

        /// <summary>
        /// Checks the arguments, resolves the handler and runs it on the loaded dashboard. Empty
        /// ids and unknown commands give a 400 error, and a missing dashboard gives a 404. An input
        /// "volatile" value of true stops the dashboard from being saved.
        /// </summary>
        internal static obj ExecuteCore(IUserModel user, obj input, string dashboardid, string command, out IDashboardModel userdboard)
        {
            if (string.IsNullOrEmpty(dashboardid)) throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(Prism.Web.AppServices.CommonResources.Error_NullArgument, "dashboardid"));
            if (string.IsNullOrEmpty(command)) throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(Prism.Web.AppServices.CommonResources.Error_NullArgument, "command"));


            Type handlertype;
            if (!_handlers.TryGetValue(command.ToLower(), out handlertype))
            {
                throw new WebProtocolException(HttpStatusCode.BadRequest, string.Format(Prism.Web.AppServices.CommonResources.Error_NotFound, command));            
            }

            obj output = new obj();
            bool volatiless = input.Get("volatile", false);

            userdboard = null;
            PrismDashboard dboard = null;
            // The dashboard event handler pushes each event here while the handler runs; a
            // concurrent stack accepts pushes from more than one thread.
            var dbevents = new ConcurrentStack<DashboardEventArgs>();

            // This is undesired behavior for some services. The function pointer is safe but the recipience
            // may be closed. Either declare locked scope properly or make sure the Event subscription is in the proper scope.
            EventHandler<DashboardEventArgs> pushEvents = (s, e) =>
            {
                dbevents.Push(e);
            };

            try
            {
                if (!TryGetDashboard(user, dashboardid, input.Get<string>("token"), out userdboard, out dboard)) return null;
                dboard.DashboardEvent += pushEvents;
                dboard.Environment.BeforeQuery += BeforeWidgetQueryHandler;

                // Creates a new instance for each request, so a handler type needs a public
                // parameterless constructor and keeps no state between commands.
                IRequestHandler handler = (IRequestHandler)Activator.CreateInstance(handlertype);
                HandlerResult hr = null;
                try
                {
                    // The handler receives the input properties plus the dashboard under PDI, the
                    // user under USER and the dashboard record under UDM.
                    var p = PropertyBag.FromInstance(input).Append("PDI", dboard).Append("USER", user).Append("UDM", userdboard);
                    hr = handler.HandleRequest(p);
                }
                catch (Exception ex)
                {
                    // A handler exception becomes an aborted result that carries its message, so
                    // the collected events are still returned.
                    hr = HandlerResult.Abort(handler, ex.Message);
                }

                output["result"] = hr.Result;

                // The stack lists the newest event first, so Reverse returns the events in the
                // order they were raised.
                output["events"] = dbevents.Reverse().ObjectToDynamic();
                // Saving happens only when the handler marked the dashboard dirty. It is saved
                // under the user argument, the same user it was loaded for.
                if (!volatiless && hr.IsDirty)
                {
                    AppControllers.GetUserDashboardController().SetPsmx(
                            user.id, dashboardid,
                            dboard.GetXml());
                }
            }
            finally
            {
                // Runs on every exit, including exceptions, so a loaded dashboard drops both
                // subscriptions and is disposed.
                if (dboard != null)
                {
                    dboard.DashboardEvent -= pushEvents;
                    dboard.Environment.BeforeQuery -= BeforeWidgetQueryHandler;
                    dboard.Dispose();
                }
            }

            return output;
        }

        /// <summary>
        /// Public entry point that passes its arguments unchanged to ExecuteCore.
        /// </summary>
        public static obj ExecuteServiceCommand(IUserModel user, obj input, string dashboardid, string command, out IDashboardModel userdashboard)
        {
            return ExecuteCore(user, input, dashboardid, command, out userdashboard);
        }

        public static obj ExecuteServiceCommand(IUserModel user, obj input, string dashboardid, string widgetid, string command)
        {
            return null;
        }
    }
}
