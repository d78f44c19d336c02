using System;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
using Prism.Runtime.Base.ObjectModel;
using Prism.Web.AppServices.Caching;
using ValvaRo.Caching;
using Xunit;

namespace Prism.Service.Tests
{
    // The headless service as the web parts start it (ServiceApp.Init), a data source "Sales"
    // (table Orders: Region, Product, Amount) and dashboards written by the service's own writer.
    static class ServiceHost
    {
        static DataSourceDocument _sales;

        public static DataSourceDocument Sales
        {
            get
            {
                if (ServiceApp.Instance == null)
                {
                    new ServiceApp().Init();
                    // The caches of the web application the service runs in (its cache.config, in memory).
                    AppCache.RegisterServiceType("InMemory", typeof(InMemoryCache));
                    AppCache.Load(XElement.Parse("<Cache><CacheServices><Service Name='InMemoryDefault' Provider='InMemory' /></CacheServices><CachedObjects /></Cache>"));
                }
                if (_sales == null)
                {
                    var cloud = new Cloud { Name = "Sales" };
                    var orders = new Table(cloud, "Orders");
                    orders.Columns.Add(new Column(orders, ColumnType.Base, "Region", SqlDbType.NVarChar));
                    orders.Columns.Add(new Column(orders, ColumnType.Base, "Product", SqlDbType.NVarChar));
                    orders.Columns.Add(new Column(orders, ColumnType.Base, "Amount", SqlDbType.Decimal));
                    cloud.Tables.Add(orders);
                    _sales = DataSourceDocument.CreateDatasource(cloud.Views.First());
                }
                return _sales;
            }
        }

        public static obj Json(string json)
        {
            return obj.FromJson(json);
        }

        public static object Slicer(string dimension)
        {
            return UalFactory.GetAssignable(Json("{\"dim\":\"" + dimension + "\"}"), new UalContext(Sales));
        }

        public static void Add(WidgetDocumentX widget, string panel, string jaql, DataSourceDocument source = null)
        {
            widget.Data.Panels[panel].AddRange(UalFactory.GetAssignables(Json(jaql), new UalContext(source ?? Sales)));
        }

        // Sheet "Overview": a pivot of Amount by Region and a member list of Product.
        public static string DashboardXml()
        {
            Assert.NotNull(Sales);
            var doc = new PrismDocument(new ServiceEnvironment()) { Title = "Sales" };
            var sheet = new SheetDocument("Overview", doc);
            var pivot = new PivotDocument("Amount by region", sheet);
            Add(pivot, "ROWS", "{\"dim\":\"[Orders.Region]\"}");
            Add(pivot, "MEASURES", "{\"dim\":\"[Orders.Amount]\",\"agg\":\"sum\"}");
            var list = new MemberListDocument("Products", sheet);
            Add(list, "ROWS", "{\"dim\":\"[Orders.Product]\"}");
            return Xml(doc);
        }

        // The dashboard's xml as the service writes it; the document's environment is closed.
        public static string Xml(PrismDocument doc)
        {
            var text = new StringWriter();
            using (var writer = new XmlTextWriter(text))
                new ServicePrismDocumentWriter(doc).Serialize(writer);
            ServiceApp.Instance.CloseEnvironment(doc.GetEnvironment());
            return text.ToString();
        }

        public static PrismDashboard NewDashboard()
        {
            return DashboardManager.CreateDashboard(Guid.NewGuid().ToString(), DashboardXml(), "bob", true);
        }

        // A client command as the web service runs it: the handler is the type whose
        // ServiceHandler name (or type name without "Handler") matches, ignoring case; the request
        // carries the client's json and the dashboard as "PDI".
        public static Type HandlerType(string command)
        {
            return typeof(IRequestHandler).Assembly.GetTypes()
                .Where(t => typeof(IRequestHandler).IsAssignableFrom(t))
                .Select(t => new { t, att = t.GetCustomAttribute<ServiceHandlerAttribute>(false) })
                .Where(a => a.att != null)
                .Where(a => string.Equals(a.att.Name ?? NameWithoutHandler(a.t.Name), command, StringComparison.OrdinalIgnoreCase))
                .Select(a => a.t)
                .SingleOrDefault();
        }

        static string NameWithoutHandler(string typeName)
        {
            int i = typeName.LastIndexOf("Handler", StringComparison.OrdinalIgnoreCase);
            return i > 0 ? typeName.Substring(0, i) : typeName;
        }

        public static HandlerResult Run(string command, PrismDashboard dashboard, string json)
        {
            var handler = (IRequestHandler)Activator.CreateInstance(HandlerType(command));
            return handler.HandleRequest(PropertyBag.FromInstance(Json(json)).Append("PDI", dashboard));
        }
    }
}
