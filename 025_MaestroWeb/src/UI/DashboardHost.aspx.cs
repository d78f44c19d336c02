/*
 * Hosts one dashboard in a page whose control tree is built entirely in code. PreInit creates the
 * head, body, form, script manager and dock layout. OnInit fills the layout through LoadCanvas,
 * turning each dashboard widget into a Container that wraps a RadDock and then publishes a
 * client-side WidgetContainer descriptor. A WebDashboardInstance added after the widgets carries
 * the data scope and the container ids. Widget controls derive from WidgetControlBase and are
 * bound to their container through IWidget.Init. OnPreRender adds the styles and scripts, and
 * Render writes a whitespace-stripped document straight to the response.
 */
namespace Maestro.Web.UI
{
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Telerik.Web.UI;
    using Prism.Runtime.Base;
    using Prism.Runtime.Base.Tools;
    using Prism.Service;
    using LanveRel.IntelliAppServices.Data;
    using System.Text.RegularExpressions;
    using System.IO;

    using Maestro.Core;
    using Maestro.Core.Helpers;
    using Maestro.Web.Components;
    using Maestro.Web;

    using Newtonsoft.Json;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSharing;
    using LanveRel.IntelliAppServices.Data.Panels;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Web.AppServices.StorageLogic;
    using System.Dynamic;
    using Prism.Libraries.QuestionComposition.Data.DynamicUal;
    using Maestro.Web.UI.Widgets;
    using Prism.Web;
    using Prism.Runtime.AES.Documents;
    using Prism.Web.AppServices.Caching;
    using Prism.Runtime.AES;

    public partial class DashboardHost : Page
    {
        /// <summary>
        /// Set in Page_PreInit; holds the form that holds the script manager and the dock layout.
        /// </summary>
        private HtmlGenericControl body;
        private HtmlForm form;

        /// <summary>
        /// Copied onto the WebDashboardInstance in LoadCanvas; the page itself does not read it.
        /// </summary>
        public bool PrintMode {
            get; private set;
        }

        public bool RenderToolbar {
            get; private set;
        }

        public IDashboardModel DashboardModel { get; private set; }

        public PrismDashboard Dashboard { get; private set; }

        public IUserModel Owner { get; private set; }

        /// <summary>
        /// Created with the page so Page_PreInit can place it in the form before any widget is
        /// added.
        /// </summary>
        protected ScriptManager ScriptManager = new ScriptManager();
        /// <summary>
        /// Receives one control per widget plus the WebDashboardInstance; LoadCanvas clears it
        /// before filling it.
        /// </summary>
        protected DockLayout DockLayout = new DockLayout();

        private string providerName = String.Empty;

        /// <summary>
        /// Every value the page needs arrives through this constructor, so the page is built in
        /// code rather than from markup.
        /// </summary>
        public DashboardHost(IUserModel owner, IDashboardModel dashboardmodel, PrismDashboard dashboard, bool rendertoolbar, bool printmode) {
            Dashboard = dashboard;
            Owner = owner;
            DashboardModel = dashboardmodel;
            RenderToolbar = rendertoolbar;
            PrintMode = printmode;
        }

        /// <summary>
        /// Builds head, body and form by hand: the head gets two meta tags, and the form gets the
        /// script manager and the dock layout, in that order. View state is turned off for both the
        /// page and the layout.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e) {
            this.DockLayout.EnableViewState = false;
            

            var head = new HtmlHead();
            var meta2 = new HtmlMeta();
            var meta3 = new HtmlMeta();
            meta2.Content = "IE=edge";
            meta2.HttpEquiv = "X-UA-Compatible";
            head.Controls.Add(meta2);
            meta3.Content = "TEXT/HTML; CHARSET=utf-8";
            meta3.HttpEquiv = "CONTENT-TYPE";
            head.Controls.Add(meta3);
            // The head is added as a direct child of the page so that Header is set; OnPreRender
            // and Render both return early when it is not.
            Controls.Add(head);
            
            this.body = new HtmlGenericControl("body");
            this.form = new HtmlForm();
            this.form.Controls.Add(this.ScriptManager);
            this.form.Controls.Add(this.DockLayout);
            this.body.Controls.Add(this.form);
            this.Controls.Add(this.body);
            this.EnableViewState = false;
        }

        /// <summary>
        /// Runs after the child controls are initialized, so widget containers that LoadCanvas adds
        /// to the layout catch up to Init as they are added.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            try {
                LoadCanvas();
            } catch(Exception exc) {
                // HttpExceptions carry an intended status and are not logged; anything else is
                // logged before the generic error page is shown.
                if(!(exc is HttpException)) {
                    Prism.Runtime.Base.Tools.Logger.Instance.AppendException(exc, "DashboardHost.OnInit");
                }
                // Drops any widgets already added so that only the error resource reaches the
                // response.
                this.DockLayout.Controls.Clear();
                using(StreamWriter writer = new StreamWriter(HttpContext.Current.Response.OutputStream)) {
                    // 404, 403 and 401 each get their own error resource; any other HttpException
                    // code, such as 400, falls through to the 500 page.
                    if(exc is HttpException) {
                        var httpexc = (HttpException)exc;
                        if(httpexc.GetHttpCode() == 404) {
                            ClientApplication.WriteResource(writer, "error/404nobar");
                        } else if(httpexc.GetHttpCode() == 403) {
                            ClientApplication.WriteResource(writer, "error/403nobar");
                        } else if(httpexc.GetHttpCode() == 401) {
                            ClientApplication.WriteResource(writer, "error/401nobar");
                        } else {
                            ClientApplication.WriteResource(writer, "error/500nobar");
                        }
                    } else {
                        ClientApplication.WriteResource(writer, "error/500nobar");
                    }
                }
                // Ends the request here, so the normal render never runs after an error page has
                // been written.
                HttpContext.Current.Response.End();
            }
        }


        /// <summary>
        /// Adds three stylesheets and four scripts, all under the version-hash path, to the head
        /// that Page_PreInit created.
        /// </summary>
        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            if(this.Header == null) {
                return;
            }
            HtmlLink link = new HtmlLink();
            link.Href = this.ResolveUrl(string.Format("~/{0}/styles/html-reset.css/", CommonConstants.VersionHash));
            link.Attributes.Add("rel", "stylesheet");
            link.Attributes.Add("type", "text/css");
            this.Header.Controls.Add(link);

            link = new HtmlLink();
            link.Href = this.ResolveUrl(string.Format("~/{0}/styles/dashboard.css/", CommonConstants.VersionHash));
            link.Attributes.Add("rel", "stylesheet");
            link.Attributes.Add("type", "text/css");
            this.Header.Controls.Add(link);

            link = new HtmlLink();
            link.Href = this.ResolveUrl(string.Format("~/{0}/styles/dashboard_customresources.css/", CommonConstants.VersionHash));
            link.Attributes.Add("rel", "stylesheet");
            link.Attributes.Add("type", "text/css");
            this.Header.Controls.Add(link);

            HtmlGenericControl script = new HtmlGenericControl("script");
            script.Attributes.Add("type", "text/javascript");
            script.Attributes.Add("src", this.ResolveUrl(string.Format("~/{0}/scripts/lazy.js/", CommonConstants.VersionHash)));
            Header.Controls.Add(script);

            script = new HtmlGenericControl("script");
            script.Attributes.Add("type", "text/javascript");
            script.Attributes.Add("src", this.ResolveUrl(string.Format("~/{0}/scripts/dashboard.js/", CommonConstants.VersionHash)));
            this.Header.Controls.Add(script);

            script = new HtmlGenericControl("script");
            script.Attributes.Add("type", "text/javascript");
            // The extension script path has a segment built from a new GUID on every request,
            // followed by the dashboard id, so the URL differs from one render to the next.
            script.Attributes.Add("src", this.ResolveUrl(string.Format("~/{0}/{1}/scripts/dashboard/extension.js/{2}", CommonConstants.VersionHash, StringTools.ToCharactersOnlyKeepLength(Guid.NewGuid().ToString(),32), DashboardModel.id)));
            this.Header.Controls.Add(script);

            script = new HtmlGenericControl("script");
            script.Attributes.Add("type", "text/javascript");
            script.Attributes.Add("src", this.ResolveUrl(string.Format("~/{0}/scripts/dashboard_customresources.js", CommonConstants.VersionHash)));
            Header.Controls.Add(script);
        }

        /// <summary>
        /// Builds the dashboard's client instance and scope, then one container per widget. It does
        /// nothing when no dashboard was supplied.
        /// </summary>
        private void LoadCanvas() {
                if(this.Dashboard == null) {
                    return;
                }
                var dashboardHosting = new WebDashboardInstance();
                dashboardHosting.Token = Guid.NewGuid().ToString();
                dashboardHosting.RenderToolbar = this.RenderToolbar;
                dashboardHosting.PrintMode = this.PrintMode;
                // The client component id is the dashboard model id plus "wd"; for id 42 it is
                // "42wd".
                dashboardHosting.ComponentID = DashboardModel.id.ToString() + "wd";
                dashboardHosting.AppRelativeBaseUrl = this.Page.ResolveUrl("~/");

                dashboardHosting.Title = this.Dashboard.Title;
                dashboardHosting.DashboardID = this.DashboardModel.id;
                dashboardHosting.Token = this.Dashboard.Key;
                dashboardHosting.DID = this.DashboardModel.did;

                dashboardHosting.User = this.Owner;
                // The user viewing the page and the dashboard's owner can differ: User is the
                // constructor's owner, and Owner is looked up from the model.
                dashboardHosting.Owner = UserCache.Get(DashboardModel.owner);

                var datasources = Dashboard.Datasources;
                obj dynScope = null;
                // With exactly one datasource, the scope is that source's dynamic object built
                // from the slicers of all scope sets. With zero or several, it is an object keyed
                // by datasource title, each entry built only from the sets that GetSetsBy returns
                // for that source.
                if(datasources.Length == 1) {
                    var ualContext = new UalContext(datasources[0]);
                    dynScope = DynamicUalFactory.CreateDynamic(ualContext, Dashboard.Scope.Sets.Select(set => set.Slicer));
                } else {
                    dynScope = new obj();
                    foreach(var current in datasources) {
                        var ualContext = new UalContext(current);

                        dynScope[ current.Title ] = DynamicUalFactory.CreateDynamic(ualContext, this.Dashboard.Scope.GetSetsBy(current.DataSource).Select(set => set.Slicer));
                    }
                }
                dashboardHosting.Scope = dynScope;


                this.DockLayout.Controls.Clear();
                {
                    Control control = null;
                    // Model widgets are keyed by did. A duplicate did makes ToDictionary throw,
                    // and a dashboard widget whose DID has no model entry makes the lookup below
                    // throw.
                    var dict = this.DashboardModel.Widgets.ToDictionary(w => w.did, w => w);
                    foreach(var sourceWidget in Dashboard.Widgets)
                    {
                        // The result is cast to Container below, so the factory must return a
                        // Container or the cast throws.
                        control = WidgetFactory.CreateWidget(dashboardHosting, DashboardModel, dict[sourceWidget.DID],sourceWidget);
                        // The control is added before its id is read: joining the initialized
                        // layout runs Container.OnInit, which sets ContainerClientObjectID and the
                        // dock.
                        this.DockLayout.Controls.Add(control);
                        dashboardHosting.WidgetIDS.Add(((Container)control).ContainerClientObjectID);
                        ((Container)control).InitializeClientContainerObject(dashboardHosting);
                    }
                    // Added after all widgets, so WidgetIDS already lists every container when the
                    // instance renders.
                    this.DockLayout.Controls.Add(dashboardHosting);
            }
        }

        /// <summary>
        /// Renders into memory first so the markup can be minified. The writer passed in is not
        /// used; the result goes straight to the response stream.
        /// </summary>
        protected override void Render(HtmlTextWriter writer) {
            if(this.Header == null) {
                return;
            }
            using(MemoryStream stream = new MemoryStream()) {
                using(StreamWriter sw = new StreamWriter(stream)) {
                    HtmlTextWriter sic = new HtmlTextWriter(sw);
                    // The DOCTYPE and html element are written here because the page has no markup
                    // file to supply them.
                    sic.Write("<!DOCTYPE html PUBLIC '-//W3C//DTD XHTML 1.0 Transitional//EN' 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>");
                    sic.RenderBeginTag("html xmlns='http://www.w3.org/1999/xhtml'");
                    base.Render(sic);
                    sic.RenderEndTag();//html
                    sic.Flush();
                    stream.Position = 0;

                    string htmlString = string.Empty;
                    using(StreamReader reader = new StreamReader(stream)) {
                        htmlString = reader.ReadToEnd();
                        // Whitespace between tags is first collapsed to one space, then removed
                        // entirely: ">\n  <" becomes "> <" and then "><".
                        htmlString = REGEX_FOR_TAGS.Replace(htmlString, "> <");
                        htmlString = REGEX_FOR_BREAKS.Replace(htmlString, "><");
                        reader.Close();
                    }

                    // Compressor.Compress is called before the first write, so its setup is in
                    // place before any bytes go out.
                    Compressor.Compress(HttpContext.Current);
                    using(StreamWriter writer1 = new StreamWriter(HttpContext.Current.Response.OutputStream)) {
                        writer1.Write(htmlString.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// Matches zero or more whitespace characters between tags, so it also turns "&gt; &lt;"
        /// into "&gt;&lt;".
        /// </summary>
        private static readonly Regex REGEX_FOR_BREAKS = new Regex(@">[\s]*<", RegexOptions.Compiled);
        private static readonly Regex REGEX_FOR_TAGS = new Regex(@">\s+<", RegexOptions.Compiled);
    }

    #region Container
    /// <summary>
    /// Wraps one widget in a RadDock and publishes its client-side WidgetContainer. Its properties
    /// must be set before it joins the control tree, because OnInit reads WidgetDocument,
    /// WidgetControl, WidgetModel and ContainerState.
    /// </summary>
    public class Container : CompositeControl, IWidgetHost {
        protected RadDock dock = new Dock();
        /// <summary>
        /// Set in OnInit to UniqueID plus "Container". It is empty until the container is in the
        /// control tree.
        /// </summary>
        private string varContainerClientObj;
        IWidget _WidgetRef;
        /// <summary>
        /// Filled in by InitializeClientContainerObject and only then added to Controls.
        /// </summary>
        Maestro.Web.Components.WidgetContainer widgetContainer = new Maestro.Web.Components.WidgetContainer();

        public IWidgetModel WidgetModel { get; set; }
        public IDashboardModel DashboardModel { get; set; }

        public Maestro.Web.Components.WidgetContainer ClientSideWidget {
            get { return widgetContainer; }
        }

        public string WidgetType {
            get; set;
        }

        public string ContainerClientObjectID {
            get { return this.varContainerClientObj; }
        }
        /// <summary>
        /// Null whenever the hosting page is not a DashboardHost.
        /// </summary>
        private DashboardHost ParentPage {
            get {
                return this.Page as DashboardHost;
            }
        }
        public RadDock Dock {
            get {
                return this.dock;
            }
        }
        public Panel WidgetPanel {
            get { return this.dock.ContentContainer; }
        }

        public IWidget WidgetRef {
            get {
                return this._WidgetRef;
            }
        }
        public DockState ContainerState { get; set; }

        public WidgetControlBase WidgetControl { get; set; }

        public string DashboardClientComponentID { get; set; }

        /// <summary>
        /// Member-list and calendar documents host a supplied WidgetControl inside the dock, with
        /// ids derived from its ID. Every other document gets a dock id from UniqueID. The client
        /// object id is set before InitWidget because InitWidget writes it as a dock attribute.
        /// </summary>
        protected override void OnInit(EventArgs e) {
            base.OnInit(e);
            this.dock.EnableViewState = false;

            if(this.WidgetDocument is MemberListDocument || this.WidgetDocument is CalendarDocument) {
                WidgetControlBase widget = null;
                if(this.WidgetControl != null) {
                    try {
                        widget = this.WidgetControl;
                        widget.WidgetDocumentX = this.WidgetControl.WidgetDocumentX;
                        widget.URL = this.WidgetControl.URL;
                        widget.ID = this.WidgetControl.ID;
                    } catch(System.ArgumentNullException argumentNullException) {
                        Maestro.Core.Logger.Exception(argumentNullException);
                    }

                    if(widget != null) {
                        // For a WidgetControl ID of 7, the widget becomes "Widget7" and the dock
                        // "docWidget7".
                        widget.ID = ("Widget" + this.WidgetControl.ID.ToString());
                        this.dock.ID = "docWidget" + this.WidgetControl.ID.ToString();
                        this.dock.ContentContainer.Controls.Clear();
                        this.dock.ContentContainer.Controls.Add(widget);
                        this._WidgetRef = widget as IWidget;
                        // IWidget.Init must run here, before InitWidget adds the dock to Controls,
                        // because that add triggers the widget's own OnInit, which may read the
                        // host's Dock.
                        this._WidgetRef.Init(this);
                    }
                }
            } else {
                this.dock.ID = "docWidget" + this.UniqueID;
            }

            // UniqueName always comes from UniqueID, even when the dock ID came from the widget
            // control.
            this.dock.UniqueName = "docWidget" + this.UniqueID;

            this.varContainerClientObj = this.UniqueID + "Container";

            InitWidget();
        }

        /// <summary>
        /// Called by LoadCanvas after the container has joined the tree, so ClientID values and
        /// ContainerClientObjectID are final. It copies ids, title, type, url, options, metadata
        /// and selection into the client descriptor.
        /// </summary>
        public void InitializeClientContainerObject(WebDashboardInstance wd) {
            string elementid = string.Empty;
            string elementid2 = String.Empty;

            if(this.WidgetDocument is MemberListDocument || this.WidgetDocument is CalendarDocument) {
                // Element ids are found only when the first content control is a
                // WidgetControlBase. Otherwise WidgetUIElementClientID stays empty.
                if(this.dock.ContentContainer.Controls.Count > 0 && this.dock.ContentContainer.Controls[0] is WidgetControlBase) {
                    if(WidgetModel.widgetType == "selector/rangepicker") {
                        var datepickerfinder = this.dock.ContentContainer.Controls[0] as RangeDatePicker;
                        // A range picker exposes two inner widgets, and both client ids are joined
                        // with a comma, for example "a,b".
                        elementid = datepickerfinder.Widgets[0].ClientID + "," + datepickerfinder.Widgets[1].ClientID;
                        var elementid2tmp = datepickerfinder.Widgets[1].UniqueID + "," + datepickerfinder.Widgets[1].UniqueID;
                    } else {
                        elementid = (this.dock.ContentContainer.Controls[0] as WidgetControlBase).Widget.ClientID;
                        elementid2 = (this.dock.ContentContainer.Controls[0] as WidgetControlBase).Widget.UniqueID;
                    }
                }
            }

            widgetContainer.ComponentID = varContainerClientObj;
            widgetContainer.DID = WidgetDocument.DID;
            widgetContainer.Title = WidgetDocument.Title;
            widgetContainer.WidgetInstanceID = WidgetModel.id;
            widgetContainer.WidgetDockElementID = this.dock.ClientID;
            widgetContainer.WidgetPanelContainerID = this.dock.ContentContainer.ClientID;
            widgetContainer.WidgetUIElementClientID = elementid;
            widgetContainer.WebDashboardClientComponentID = wd.ComponentID;
            widgetContainer.WidgetType = WidgetType;
            widgetContainer.Url = WidgetModel.Get<String>("url");
            
            // Options are stored as JSON. The document's tooltip is injected into the parsed
            // object, so the client receives it among the options.
            if(!string.IsNullOrEmpty(WidgetDocument.Options)) {
                var opt = System.Dynamic.obj.FromJson(WidgetDocument.Options);
                opt["tooltip"] = WidgetDocument.Tooltip;
                widgetContainer.Options = opt;
            }

            if(WidgetDocument.Data != null) {
                if(this.WidgetDocument is MemberListDocument || this.WidgetDocument is CalendarDocument) {
                    // Metadata is built only for member-list and calendar documents. Selection is
                    // built for any document that has a selection panel.
                    widgetContainer.Metadata = DynamicMetadataFactory.CreateDynamic(WidgetDocument.Data, true);
                } 
                
                if(WidgetDocument.Data.SelectionPanel != null) {
                    widgetContainer.Selection = WidgetDocument.Data.SelectionPanel.ObjectToDynamic();
                }
            }

            // Added last so the descriptor holds every value before it renders.
            Controls.Add(widgetContainer);
        }

        /// <summary>
        /// Configures the dock with no default commands, no postback and no embedded skins or
        /// styles. It then tags it with the client object id and widget instance id, adds it to
        /// Controls, and applies title and layout.
        /// </summary>
        private void InitWidget() {
            this.dock.DefaultCommands = Telerik.Web.UI.Dock.DefaultCommands.None;
            this.dock.AutoPostBack = false;
            this.dock.EnableEmbeddedBaseStylesheet = false;
            this.dock.EnableEmbeddedSkins = false;
            this.dock.EnableRoundedCorners = false;

            this.dock.Attributes.Add("containerClientObj", varContainerClientObj);
            this.dock.Attributes.Add("widgetInstanceId", WidgetModel.id.ToString());
            // ContainerState.Top and Left are written only when a state exists, as InitLayout
            // also handles a null state.
            if(ContainerState != null) {
                this.dock.Attributes.Add("currentTop", ContainerState.Top.Value.ToString());
                this.dock.Attributes.Add("currentLeft", ContainerState.Left.Value.ToString());
            }

            Controls.Add(this.dock);

            // Read after the dock joins Controls, so ClientID reflects the naming containers above
            // it.
            dock.TitlebarContainer.Attributes.Add("dock_id", dock.ClientID);
            InitTite();
            
            InitLayout();

        }

        /// <summary>
        /// A saved state is applied with its title blanked, leaving the title to the showTitle and
        /// widgetTitle attributes. With no state the dock gets a resizable 150 by 150 pixel box at
        /// 200, 200.
        /// </summary>
        private void InitLayout() {
            if(this.ContainerState != null) {
                this.ContainerState.Title = "";
                this.dock.ApplyState(this.ContainerState);
            } else {
                this.dock.Width = new Unit(150, UnitType.Pixel);
                this.dock.Height = new Unit(150, UnitType.Pixel);
                this.dock.Left = new Unit(200, UnitType.Pixel);
                this.dock.Top = new Unit(200, UnitType.Pixel);
                this.dock.Resizable = true;
            }
        }

        public string TitleStyle { get; set; }


        /// <summary>
        /// Emits showTitle as "yes" or "no". The title text and optional style are added only when
        /// the title is shown.
        /// </summary>
        private void InitTite() {
            if(!this.WidgetDocument.ShowTitle) {
                this.dock.Attributes.Add("showTitle", "no");
                return;
            }

            this.dock.Attributes.Add("showTitle", "yes");
            this.dock.Attributes.Add("widgetTitle", WidgetDocument.Title);
            if(!string.IsNullOrEmpty(this.TitleStyle)) {
                this.dock.Attributes.Add("titleStyle", this.TitleStyle);
            }
        }

        public object WidgetStorageID { get; set; }


        public SelectionPanelBase SelectionPanel { get; set; }
        public Prism.Service.WidgetDocumentX WidgetDocument { get; set; }
    }

    /// <summary>
    /// Fills a dock content container with a single panel sized to 100 percent in both directions,
    /// with view state off.
    /// </summary>
    public class DockContentTemplate : ITemplate {
        #region ITemplate Members

        public void InstantiateIn(Control container) {
            Panel panel = new Panel();
            panel.Width = new Unit(100, UnitType.Percentage);
            panel.Height = new Unit(100, UnitType.Percentage);
            panel.EnableViewState = false;
            container.Controls.Add(panel);
        }

        #endregion
    }
    #endregion

    #region WidgetControls
    /// <summary>
    /// Base for widget controls hosted in a Container. A concrete widget supplies the control to
    /// show and the build, refresh and rebind steps.
    /// </summary>
    public abstract class WidgetControlBase : CompositeControl {
        /// <summary>
        /// Set by the widget's IWidget.Init, which Container.OnInit calls before the widget's own
        /// OnInit runs.
        /// </summary>
        public IWidgetHost _Host;

        protected Panel pnlMessageHolder;

        public WidgetDocumentX WidgetDocumentX { get; set; }
        public string URL { get; set; }
        public object ID { get; set; }

        protected DashboardHost ParentPage {
            get {
                return this.Page as DashboardHost;
            }
        }

        protected void Page_Load(object sender, EventArgs e) {
            this.BuildWidget();
        }

        public abstract void RaiseEvent(object sender, EventArgs e);
        public abstract void BuildWidget();
        public abstract void RefreshWidget();
        public abstract void RefreshWidget(WidgetDocumentX x);
        public abstract void RebindWidget();

        /// <summary>
        /// Container uses Widget.ClientID and Widget.UniqueID as the element ids sent to the
        /// client.
        /// </summary>
        public abstract Control Widget { get; }
        public abstract Control WidgetUIControl { get; }
    }



    #endregion

}
