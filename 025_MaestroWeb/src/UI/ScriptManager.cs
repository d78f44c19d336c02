/*
 * Subclass of Telerik RadScriptManager whose constructor turns on the ASP.NET AJAX framework and
 * script combining, and turns off view state for the manager itself. Each override only calls its
 * base method, so lifecycle and rendering behave as in RadScriptManager.
 */
using System;
using System.Web;
using System.Web.UI;
using Telerik.Web.UI;

namespace Maestro.Web.UI
{
    public class ScriptManager : RadScriptManager
    {
        public ScriptManager()
        {
            // Because these defaults are set in the constructor, attributes applied from markup
            // afterwards can still override them.
            this.AjaxFrameworkMode = AjaxFrameworkMode.Enabled;
            this.EnableScriptCombine = true;
            this.EnableViewState = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        protected override void OnResolveScriptReference(ScriptReferenceEventArgs e)
        {
            base.OnResolveScriptReference(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }

        protected override void RenderChildren(HtmlTextWriter writer)
        {
            base.RenderChildren(writer);
        }

        public override void RenderControl(HtmlTextWriter writer)
        {
            base.RenderControl(writer);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
        }

    }
}
