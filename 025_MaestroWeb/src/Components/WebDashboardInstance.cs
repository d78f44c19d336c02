/*
 * Server control that passes dashboard settings to a client-side
 * MaestroClient.WebDashboardInstance component through ASP.NET AJAX. OnPreRender registers the
 * control with the page's ScriptManager, and Render then registers its descriptors, which makes
 * the framework call GetScriptDescriptors. Both steps use the lazily cached ScriptManager and
 * ContainingPage lookups, which throw if the control has no page or the page has no ScriptManager.
 * The properties are plain auto-properties, so the caller must set them on each request before
 * rendering.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Prism.Web.AppServices.StorageLogic;
using System.Dynamic;
using Newtonsoft.Json;

namespace Maestro.Web.Components
{
    public class WebDashboardInstance: Control, IScriptControl
    {
        private Page _page;
        private ScriptManager _scriptManager;

        public WebDashboardInstance()
        {
            // WidgetIDS has a private setter, so callers add IDs to this list instead of replacing
            // it; an untouched list serializes as [].
            WidgetIDS = new List<string>();
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            //register client control
            ScriptManager.RegisterScriptControl(this);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Descriptors are registered during Render, and ScriptManager throws here unless
            // RegisterScriptControl was called in OnPreRender first.
            base.Render(writer);
            //register script descriptors
            ScriptManager.RegisterScriptDescriptors(this);
        }

        public string ComponentID { get; set; }
        public string DashboardName { get; set; }
        public IUserModel Owner { get; set; }
        public obj Scope { get; set; }
        public IUserModel User { get; set; }
        public string DashboardID { get; set; }
        public string DID { get; set; }
        public string Title { get; set; }
        public List<string> WidgetIDS { get; private set; }
        public string AppRelativeBaseUrl { get; set; }
        public string Token { get; set; }
        public bool PrintMode { get; set; }
        public bool RenderToolbar { get; set; }

        #region IScriptControl Members

        IEnumerable<ScriptDescriptor> IScriptControl.GetScriptDescriptors()
        {
            // Only one descriptor is yielded. Because this is an iterator, the body runs when
            // ScriptManager enumerates it, so property values are read at that moment.
            var scriptDescriptor = new ScriptComponentDescriptor("MaestroClient.WebDashboardInstance");
            scriptDescriptor.AddProperty("_id", ComponentID);
            scriptDescriptor.AddProperty("title", Title);
            scriptDescriptor.AddProperty("renderToolbar", RenderToolbar);
            scriptDescriptor.AddProperty("print", PrintMode);
            // The list is sent as JSON text, e.g. a list holding w1 and w2 becomes ["w1","w2"].
            scriptDescriptor.AddProperty("widgetsids", JsonConvert.SerializeObject(WidgetIDS));
            scriptDescriptor.AddProperty("_appRelativeBaseUrl", AppRelativeBaseUrl);
            scriptDescriptor.AddProperty("token", Token);
            scriptDescriptor.AddProperty("dashboardid", DashboardID);
            scriptDescriptor.AddProperty("did", DID);
            // When User is null, userId, userEmail and userModel are all omitted.
            if(User != null)
            {
                scriptDescriptor.AddProperty("userId", User.id.ToString());
                scriptDescriptor.AddProperty("userEmail", User.email);
                // Trim's result is checked at runtime. A dobject or an obj is serialized with its
                // own ToJson, and any other type throws NotImplementedException out of the
                // descriptor enumeration.
                dynamic userModel = User.Trim();
                if (userModel is dobject)
                    scriptDescriptor.AddProperty("userModel", ((dobject) userModel).ToJson());
                else if (userModel is obj)
                    scriptDescriptor.AddProperty("userModel", ((obj)userModel).ToJson());
                else
                    throw new NotImplementedException();
            }
            if (Scope != null)
                scriptDescriptor.AddProperty("scope", Scope.ToJson());
            if(Owner != null)
            {
                scriptDescriptor.AddProperty("ownerId", Owner.id.ToString());
                scriptDescriptor.AddProperty("ownerEmail", Owner.email);
            }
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

        #region Private Parameters & Properties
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
                        throw new InvalidOperationException("Script Manager Required On The Page For Timer Control");
                }
                return _scriptManager;
            }
        }

        internal Page ContainingPage
        {
            get
            {
                // Caches Page on first access, and throws InvalidOperationException while the
                // control is not attached to a page.
                if (_page == null)
                {
                    Page page = Page;
                    //control must be attached to a page
                    if (page == null)
                        throw new InvalidOperationException("Page Cannot Be Null");
                    _page = page;
                }
                return _page;
            }
        }
        #endregion
    }



}
