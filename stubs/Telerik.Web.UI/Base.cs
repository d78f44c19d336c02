// Stand-in for Telerik.Web.UI (RadControls for ASP.NET AJAX): common base of the Rad controls (skin settings,
// client-side event handler names rendered as data- attributes) and the page-level infrastructure controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web
{
	/// <summary>Writes client-side settings (event handler names) as data- attributes of a control's element.</summary>
	public static class ClientSettingsWriter
	{
		public static void AddAttributes(HtmlTextWriter writer, string prefix, IEnumerable<KeyValuePair<string, string>> settings)
		{
			foreach (var kv in settings.Where(kv => !string.IsNullOrEmpty(kv.Value)))
				writer.AddAttribute("data-" + prefix + "-" + kv.Key.ToLowerInvariant(), kv.Value);
		}
	}
}

namespace Telerik.Web.UI
{
	/// <summary>Names of client-side (JavaScript) event handlers.</summary>
	public class ClientEvents
	{
		internal readonly Dictionary<string, string> Handlers = new Dictionary<string, string>();

		private string Get(string n) { string v; return Handlers.TryGetValue(n, out v) ? v : null; }

		public string OnLoad { get { return Get("OnLoad"); } set { Handlers["OnLoad"] = value; } }
		public string OnDateSelected { get { return Get("OnDateSelected"); } set { Handlers["OnDateSelected"] = value; } }
		public string OnDateClick { get { return Get("OnDateClick"); } set { Handlers["OnDateClick"] = value; } }
	}

	/// <summary>Skin settings shared by the Rad controls; the skin name becomes the CSS class "Rad*_Skin".</summary>
	public abstract class RadWebControl : WebControl
	{
		protected RadWebControl(HtmlTextWriterTag tag) : base(tag)
		{
			EnableEmbeddedSkins = true;
			EnableEmbeddedBaseStylesheet = true;
		}

		public virtual string Skin { get; set; }
		public bool EnableEmbeddedSkins { get; set; }
		public bool EnableEmbeddedBaseStylesheet { get; set; }

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			string css = GetType().Name;
			if (!string.IsNullOrEmpty(Skin)) css += " " + GetType().Name + "_" + Skin;
			if (!string.IsNullOrEmpty(CssClass)) css += " " + CssClass;
			writer.AddAttribute(HtmlTextWriterAttribute.Class, css);
			string saved = CssClass;
			CssClass = null;
			base.AddAttributesToRender(writer);
			CssClass = saved;
			var ce = ClientEventsOf();
			if (ce != null) Telerik.Web.ClientSettingsWriter.AddAttributes(writer, "client", ce.Handlers);
		}

		internal virtual ClientEvents ClientEventsOf() { return null; }
	}

	public class RadPane : RadWebControl
	{
		public RadPane() : base(HtmlTextWriterTag.Div) { }
	}

	public class RadSplitter : RadWebControl
	{
		public RadSplitter() : base(HtmlTextWriterTag.Div) { }
	}

	public class RadAjaxLoadingPanel : Panel
	{
		public string Skin { get; set; }
	}

	/// <summary>Renders its child controls as they are (a script block kept through partial updates).</summary>
	public class RadScriptBlock : Control
	{
	}

	public class RadAjaxManager : Control
	{
	}

	public class RadSkinManager : Control
	{
		public string Skin { get; set; }
	}

	public class RadWindowManager : RadWebControl
	{
		public RadWindowManager() : base(HtmlTextWriterTag.Div) { }
	}

	public class RadScriptManager : System.Web.UI.ScriptManager
	{
		/// <summary>Combine the framework's scripts into one request.</summary>
		public bool EnableScriptCombine { get; set; }
	}
}
