/*
 * Server control that describes one dashboard widget to a client-side
 * MaestroClient.WidgetContainer component. Like WebDashboardInstance, it registers itself with the
 * page's ScriptManager in OnPreRender and registers its descriptors in Render, and both steps
 * throw when there is no page or no ScriptManager. Identity and layout strings are stored in
 * ViewState through GetPropertyValue and SetPropertyValue, so they are kept across postbacks while
 * view state is enabled. The other properties are plain auto-properties that must be set again on
 * each request. GetScriptDescriptors copies both kinds into a single descriptor.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using Prism.Web.AppServices.StorageLogic;
using System.Dynamic;

namespace Maestro.Web.Components
{
    public class WidgetContainer : Control, IScriptControl
    {

        private Page _page;
        private ScriptManager _scriptManager;

        public WidgetContainer()
        {}

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            //register client control
            ScriptManager.RegisterScriptControl(this);
        }

        /// <summary>
        /// RegisterScriptDescriptors follows base.Render and depends on the RegisterScriptControl
        /// call made in OnPreRender.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            //register script descriptors
            ScriptManager.RegisterScriptDescriptors(this);
        }

        public string ComponentID
        {
            get
            {
                // Falls back to ClientID when no ID was stored or an empty one was. For example,
                // with nothing stored GetPropertyValue returns "" and the generated ClientID is
                // used.
                var componentID = GetPropertyValue("ComponentID", "");
                if (!string.IsNullOrEmpty(componentID)) return componentID;
                return ClientID;
            }
            set { SetPropertyValue("ComponentID", value); }
        }
        public string DID
        {
            get { return GetPropertyValue("DID", ""); }
            set { SetPropertyValue("DID", value); }
        }
        public string WidgetType { get; set; }

        public string DatasourceId { get; set; }

        public string Url { get; set; }

        public string WidgetUIElementClientID
        {
            get { return GetPropertyValue("WidgetUIElementClientID", ""); }
            set { SetPropertyValue("WidgetUIElementClientID", value); }
        }
        public string WebDashboardClientComponentID
        {
            get { return GetPropertyValue("WebDashboardClientComponentID", ""); }
            set { SetPropertyValue("WebDashboardClientComponentID", value); }
        }
        public string Title
        {
            get { return GetPropertyValue("Title", ""); }
            set { SetPropertyValue("Title", value); }
        }
        public string WidgetInstanceID
        {
            get { return GetPropertyValue("WidgetInstanceID", ""); }
            set { SetPropertyValue("WidgetInstanceID", value); }
        }
        public string WidgetPanelContainerID
        {
            get { return GetPropertyValue("WidgetPanelContainerID", ""); }
            set { SetPropertyValue("WidgetPanelContainerID", value); }
        }
        public string WidgetDockElementID
        {
            get { return GetPropertyValue("WidgetDockElementID", ""); }
            set { SetPropertyValue("WidgetDockElementID", value); }
        }
        public string AppRelativeBaseUrl
        {
            get { return GetPropertyValue("AppRelativeBaseUrl", ""); }
            set { SetPropertyValue("AppRelativeBaseUrl", value); }
        }

        public obj Metadata { get; set; }

        public obj Selection { get; set; }

        public string Style { get; set; }

        public obj Options { get; set; }

        public bool AllowDataSelection { get; set; }

        /// <summary>
        /// Returns nullValue when the key is absent or holds null. Otherwise it casts, so a stored
        /// value of another type throws InvalidCastException.
        /// </summary>
        internal V GetPropertyValue<V>(string propertyName, V nullValue)
        {
            if (ViewState[propertyName] == null)
                return nullValue;
            else
                return (V)ViewState[propertyName];
        }

        /// <summary>
        /// Storing null makes a later GetPropertyValue treat the key as missing and return its
        /// nullValue.
        /// </summary>
        internal void SetPropertyValue<V>(string propertyName, V value)
        {
            ViewState[propertyName] = value;
        }

        internal ScriptManager ScriptManager
        {
            get
            {
                // Resolved once and cached in _scriptManager. A page without a ScriptManager makes
                // this throw on first use, which is OnPreRender.
                if (_scriptManager == null)
                {
                    Page page = ContainingPage;
                    _scriptManager = ScriptManager.GetCurrent(page);

                    //script manager is required
                    if (_scriptManager == null)
                        throw new InvalidOperationException("Script Manager Required On The Page For Container Control");
                }
                return _scriptManager;
            }
        }

        internal Page ContainingPage
        {
            get
            {
                if (_page == null)
                {
                    // Caches Page on first access, and throws InvalidOperationException while the
                    // control is not attached to a page.
                    Page page = Page;
                    //control must be attached to a page
                    if (page == null)
                        throw new InvalidOperationException("Page Cannot Be Null");
                    _page = page;
                }
                return _page;
            }
        }

        #region IScriptControl Members

        IEnumerable<ScriptDescriptor> IScriptControl.GetScriptDescriptors()
        {
            var scriptDescriptor = new ScriptComponentDescriptor("MaestroClient.WidgetContainer");
            // _id goes through the ComponentID fallback, so the client component gets ClientID
            // when no ID was assigned.
            scriptDescriptor.AddProperty("_id", ComponentID);
            scriptDescriptor.AddProperty("clientSideControlID", WidgetUIElementClientID);
            scriptDescriptor.AddProperty("title", Title);
            scriptDescriptor.AddProperty("did", DID);
            scriptDescriptor.AddProperty("dockElementId", WidgetDockElementID);
            scriptDescriptor.AddProperty("widgetType", WidgetType);
            scriptDescriptor.AddProperty("allowDataSelection", AllowDataSelection);
            // Style, Options, Metadata, Selection and Url are left out of the descriptor when null
            // or empty. The ViewState-backed strings are sent even when empty.
            if (!string.IsNullOrEmpty(Style))
                scriptDescriptor.AddProperty("style", Style);
            if (Options != null)
                scriptDescriptor.AddProperty("options", Options.ToJson());
            if (Metadata != null)
                scriptDescriptor.AddProperty("metadata", Metadata.ToJson());
            if (Selection != null)
                scriptDescriptor.AddProperty("selection", Selection.ToJson());
            scriptDescriptor.AddProperty("widgetInstanceID", WidgetInstanceID);
            scriptDescriptor.AddProperty("_widgetPanelContainerID", WidgetPanelContainerID);
            scriptDescriptor.AddProperty("_appRelativeBaseUrl", AppRelativeBaseUrl);
            if (!string.IsNullOrEmpty(Url))
                scriptDescriptor.AddProperty("url", Url);
            yield return scriptDescriptor;
        }

        /// <summary>
        /// The empty array means this control registers no script files of its own.
        /// </summary>
        IEnumerable<ScriptReference> IScriptControl.GetScriptReferences()
        {
            //return the Js components from here
            return new ScriptReference[]
            {
                
            };
        }
        #endregion
    }
}
