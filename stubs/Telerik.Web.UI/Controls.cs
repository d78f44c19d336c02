// Stand-in for Telerik.Web.UI (RadControls for ASP.NET AJAX): dock, tree view, menus, tool bar, text box,
// slider, tool tip, grid, list box and combo box controls rendering plain HTML.
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI
{
	/// <summary>Saved position, size and title of a dock.</summary>
	public class DockState
	{
		public string UniqueName { get; set; }
		public int Index { get; set; }
		public Unit Top { get; set; }
		public Unit Left { get; set; }
		public Unit Width { get; set; }
		public Unit Height { get; set; }
		public string Title { get; set; }
	}

	/// <summary>Dockable panel: an absolutely placed box with a title bar and a content area.</summary>
	public class RadDock : RadWebControl
	{
		/// <summary>
		/// Renders as a plain div holding the title and content panels, with no client script,
		/// unlike Telerik's RadDock, which drags, resizes and runs its commands through its own
		/// scripts; DefaultCommands, AutoPostBack and EnableRoundedCorners are only stored in this
		/// stub and change nothing in the markup.
		/// </summary>
		public RadDock() : base(HtmlTextWriterTag.Div)
		{
			DefaultCommands = Dock.DefaultCommands.All;
			TitlebarContainer = new Panel { CssClass = "rdTitleBar" };
			ContentContainer = new Panel { CssClass = "rdContent" };
		}

		public string Title { get; set; }
		public string UniqueName { get; set; }
		public Dock.DefaultCommands DefaultCommands { get; set; }
		public bool AutoPostBack { get; set; }
		public bool EnableRoundedCorners { get; set; }
		public bool Resizable { get; set; }
		public Unit Top { get; set; }
		public Unit Left { get; set; }
		public int Index { get; set; }
		public Panel TitlebarContainer { get; private set; }
		public Panel ContentContainer { get; private set; }

		/// <summary>Takes over the saved position, size, order and title.</summary>
		public void ApplyState(DockState state)
		{
			if (state.UniqueName != null) UniqueName = state.UniqueName;
			Index = state.Index;
			Top = state.Top;
			Left = state.Left;
			Width = state.Width;
			Height = state.Height;
			Title = state.Title;
		}

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			Controls.AddAt(0, TitlebarContainer);
			Controls.AddAt(1, ContentContainer);
		}

		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender(e);
			EnsureChildControls();
			if (!string.IsNullOrEmpty(Title) && TitlebarContainer.Controls.Count == 0)
				TitlebarContainer.Controls.Add(new LiteralControl(System.Web.HttpUtility.HtmlEncode(Title)));
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			if (!Top.IsEmpty || !Left.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Position, "absolute");
			if (!Top.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Top, Top.ToString());
			if (!Left.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Left, Left.ToString());
			if (UniqueName != null) writer.AddAttribute("data-uniquename", UniqueName);
			if (Resizable) writer.AddStyleAttribute("resize", "both");
			base.AddAttributesToRender(writer);
		}
	}

	/// <summary>Holds the docks of a page.</summary>
	public class RadDockLayout : Control
	{
	}

	public class RadTreeNode
	{
		public RadTreeNode() { Nodes = new List<RadTreeNode>(); }
		public RadTreeNode(string text, string value) : this() { Text = text; Value = value; }
		public string Text { get; set; }
		public string Value { get; set; }
		public List<RadTreeNode> Nodes { get; private set; }
	}

	/// <summary>Nested unordered list of the nodes.</summary>
	public class RadTreeView : RadWebControl
	{
		public RadTreeView() : base(HtmlTextWriterTag.Div) { Nodes = new List<RadTreeNode>(); }

		public List<RadTreeNode> Nodes { get; private set; }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			RenderNodes(writer, Nodes);
			base.RenderContents(writer);
		}

		private static void RenderNodes(HtmlTextWriter writer, List<RadTreeNode> nodes)
		{
			if (nodes.Count == 0) return;
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			foreach (var n in nodes)
			{
				if (n.Value != null) writer.AddAttribute("data-value", n.Value);
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				writer.WriteEncodedText(n.Text ?? string.Empty);
				RenderNodes(writer, n.Nodes);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}

	public class RadMenuItem
	{
		public RadMenuItem() { Items = new List<RadMenuItem>(); }
		public RadMenuItem(string text) : this() { Text = text; }
		public string Text { get; set; }
		public string Value { get; set; }
		public List<RadMenuItem> Items { get; private set; }
	}

	/// <summary>Context menu: a hidden list of the items, shown by client script.</summary>
	public class RadContextMenu : RadWebControl
	{
		public RadContextMenu() : base(HtmlTextWriterTag.Div) { Items = new List<RadMenuItem>(); Style[HtmlTextWriterStyle.Display] = "none"; }

		public List<RadMenuItem> Items { get; private set; }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			RenderItems(writer, Items);
		}

		private static void RenderItems(HtmlTextWriter writer, List<RadMenuItem> items)
		{
			if (items.Count == 0) return;
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			foreach (var i in items)
			{
				if (i.Value != null) writer.AddAttribute("data-value", i.Value);
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				writer.WriteEncodedText(i.Text ?? string.Empty);
				RenderItems(writer, i.Items);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}

	public class RadTreeViewContextMenu : RadContextMenu
	{
	}

	public class RadToolBarItem
	{
		public string Text { get; set; }
		public string ImageUrl { get; set; }
		public string CommandName { get; set; }
	}

	public class RadToolBarButton : RadToolBarItem
	{
	}

	/// <summary>A row of buttons.</summary>
	public class RadToolBar : RadWebControl
	{
		public RadToolBar() : base(HtmlTextWriterTag.Div) { Items = new List<RadToolBarItem>(); }

		public List<RadToolBarItem> Items { get; private set; }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			foreach (var i in Items)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Type, "button");
				if (i.CommandName != null) writer.AddAttribute("data-command", i.CommandName);
				writer.RenderBeginTag(HtmlTextWriterTag.Button);
				if (!string.IsNullOrEmpty(i.ImageUrl))
				{
					writer.AddAttribute(HtmlTextWriterAttribute.Src, ResolveClientUrl(i.ImageUrl));
					writer.AddAttribute(HtmlTextWriterAttribute.Alt, i.Text ?? string.Empty);
					writer.RenderBeginTag(HtmlTextWriterTag.Img);
					writer.RenderEndTag();
				}
				writer.WriteEncodedText(i.Text ?? string.Empty);
				writer.RenderEndTag();
			}
		}
	}

	/// <summary>
	/// Skin and EmptyMessage are only stored in this stub and the control renders as a plain
	/// ASP.NET TextBox, unlike Telerik's RadTextBox, which shows EmptyMessage inside the empty box
	/// and applies the skin.
	/// </summary>
	public class RadTextBox : TextBox
	{
		public string Skin { get; set; }
		public string EmptyMessage { get; set; }
	}

	/// <summary>Renders an input of type range.</summary>
	public class RadSlider : RadWebControl
	{
		/// <summary>
		/// Renders a native range input and does not read its value back on postback in this stub,
		/// unlike Telerik's RadSlider, which draws its own track and handle and keeps its value
		/// across postbacks.
		/// </summary>
		public RadSlider() : base(HtmlTextWriterTag.Input) { MaximumValue = 100; }

		public decimal Value { get; set; }
		public decimal MinimumValue { get; set; }
		public decimal MaximumValue { get; set; }

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "range");
			writer.AddAttribute("min", MinimumValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.AddAttribute("max", MaximumValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
			writer.AddAttribute(HtmlTextWriterAttribute.Value, Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			base.AddAttributesToRender(writer);
		}
	}

	/// <summary>A hidden element holding the tip text for the target control.</summary>
	public class RadToolTip : RadWebControl
	{
		public RadToolTip() : base(HtmlTextWriterTag.Div) { Style[HtmlTextWriterStyle.Display] = "none"; }

		public string Text { get; set; }
		public string TargetControlID { get; set; }

		protected override void RenderContents(HtmlTextWriter writer)
		{
			if (TargetControlID != null) writer.AddAttribute("data-target", TargetControlID);
			if (Text != null) writer.WriteEncodedText(Text);
			base.RenderContents(writer);
		}
	}

	public class GridBoundColumn : BoundField
	{
	}

	public class GridTemplateColumn : TemplateField
	{
	}

	/// <summary>Data grid rendered as an HTML table.</summary>
	public class RadGrid : GridView
	{
		/// <summary>
		/// Skin is only stored in this stub and the grid is the plain ASP.NET GridView, unlike
		/// Telerik's RadGrid, which brings its own MasterTableView, paging and client features.
		/// </summary>
		public string Skin { get; set; }
	}

	public class RadListBoxItem
	{
		public RadListBoxItem() { }
		public RadListBoxItem(string text, string value) { Text = text; Value = value; }
		public string Text { get; set; }
		public string Value { get; set; }
		public bool Selected { get; set; }
		public bool Checked { get; set; }
	}

	public enum ListBoxSelectionMode { Single, Multiple }

	/// <summary>List of items rendered as a select element (multiple when SelectionMode is Multiple) between the
	/// header and footer templates.</summary>
	public class RadListBox : RadWebControl
	{
		private readonly Dictionary<string, string> _client = new Dictionary<string, string>();

		public RadListBox() : base(HtmlTextWriterTag.Div) { Items = new List<RadListBoxItem>(); }

		public List<RadListBoxItem> Items { get; private set; }
		public ListBoxSelectionMode SelectionMode { get; set; }
		/// <summary>
		/// Only stored in this stub: no check boxes are drawn, and a Checked item is rendered as a
		/// selected option, while Telerik's RadListBox draws a check box beside each item.
		/// </summary>
		public bool CheckBoxes { get; set; }
		public ITemplate HeaderTemplate { get; set; }
		public ITemplate FooterTemplate { get; set; }
		public string OnClientLoad { get { return Client("load"); } set { _client["load"] = value; } }
		public string OnClientSelectedIndexChanged { get { return Client("selectedindexchanged"); } set { _client["selectedindexchanged"] = value; } }

		private string Client(string n) { string v; return _client.TryGetValue(n, out v) ? v : null; }

		private readonly PlaceHolder _header = new PlaceHolder();
		private readonly PlaceHolder _footer = new PlaceHolder();

		protected override void CreateChildControls()
		{
			base.CreateChildControls();
			if (HeaderTemplate != null) HeaderTemplate.InstantiateIn(_header);
			if (FooterTemplate != null) FooterTemplate.InstantiateIn(_footer);
			Controls.Add(_header);
			Controls.Add(_footer);
		}

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			Telerik.Web.ClientSettingsWriter.AddAttributes(writer, "client", _client);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			EnsureChildControls();
			_header.RenderControl(writer);
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			if (SelectionMode == ListBoxSelectionMode.Multiple) writer.AddAttribute("multiple", "multiple");
			writer.RenderBeginTag(HtmlTextWriterTag.Select);
			foreach (var i in Items)
			{
				writer.AddAttribute(HtmlTextWriterAttribute.Value, i.Value ?? i.Text ?? string.Empty);
				if (i.Selected || i.Checked) writer.AddAttribute(HtmlTextWriterAttribute.Selected, "selected");
				writer.RenderBeginTag(HtmlTextWriterTag.Option);
				writer.WriteEncodedText(i.Text ?? string.Empty);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
			_footer.RenderControl(writer);
		}
	}

	public class RadComboBoxItem
	{
		public RadComboBoxItem() { }
		public RadComboBoxItem(string text, string value) { Text = text; Value = value; }
		public string Text { get; set; }
		public string Value { get; set; }
		public bool Selected { get; set; }
	}

	/// <summary>Web service that feeds the items on demand.</summary>
	public class WebServiceSettings
	{
		public string Path { get; set; }
		public string Method { get; set; }
	}

	public enum AnimationType { None, Linear, InQuad, OutQuad, InOutQuad, Fade }

	public class AnimationSettings
	{
		public AnimationType Type { get; set; }
		public int Duration { get; set; }
	}

	/// <summary>Text input with a drop-down list of items; items may be requested from a web service.</summary>
	public class RadComboBox : RadWebControl
	{
		private readonly Dictionary<string, string> _client = new Dictionary<string, string>();

		public RadComboBox() : base(HtmlTextWriterTag.Div)
		{
			Items = new List<RadComboBoxItem>();
			WebServiceSettings = new WebServiceSettings();
			// The animations, the delays and every flag below except EnableLoadOnDemand and
			// AllowCustomText are only stored in this stub and change nothing in the markup,
			// unlike Telerik's RadComboBox, which animates and behaves by them.
			ExpandAnimation = new AnimationSettings();
			CollapseAnimation = new AnimationSettings();
		}

		public List<RadComboBoxItem> Items { get; private set; }
		public WebServiceSettings WebServiceSettings { get; private set; }
		public AnimationSettings ExpandAnimation { get; private set; }
		public AnimationSettings CollapseAnimation { get; private set; }
		public int ExpandDelay { get; set; }
		public int CollapseDelay { get; set; }
		public string Text { get; set; }
		public bool EnableLoadOnDemand { get; set; }
		public bool AllowCustomText { get; set; }
		public bool ShowDropDownOnTextboxClick { get; set; }
		public bool NoWrap { get; set; }
		public bool ShowWhileLoading { get; set; }
		public bool ShowMoreResultsBox { get; set; }
		public bool EnableVirtualScrolling { get; set; }
		public bool EnableScreenBoundaryDetection { get; set; }
		public bool MarkFirstMatch { get; set; }
		/// <summary>Height limit of the drop-down list.</summary>
		public Unit MaxHeight { get; set; }

		private string Client(string n) { string v; return _client.TryGetValue(n, out v) ? v : null; }

		public string OnClientItemsRequesting { get { return Client("itemsrequesting"); } set { _client["itemsrequesting"] = value; } }
		public string OnClientSelectedIndexChanged { get { return Client("selectedindexchanged"); } set { _client["selectedindexchanged"] = value; } }
		public string OnClientDropDownOpening { get { return Client("dropdownopening"); } set { _client["dropdownopening"] = value; } }
		public string OnClientDropDownClosing { get { return Client("dropdownclosing"); } set { _client["dropdownclosing"] = value; } }
		public string OnClientLoad { get { return Client("load"); } set { _client["load"] = value; } }
		public string OnClientTextChange { get { return Client("textchange"); } set { _client["textchange"] = value; } }
		public string OnClientKeyPressing { get { return Client("keypressing"); } set { _client["keypressing"] = value; } }

		protected override void AddAttributesToRender(HtmlTextWriter writer)
		{
			base.AddAttributesToRender(writer);
			if (!string.IsNullOrEmpty(WebServiceSettings.Path))
				writer.AddAttribute("data-service", ResolveClientUrl(WebServiceSettings.Path) + "/" + WebServiceSettings.Method);
			if (EnableLoadOnDemand) writer.AddAttribute("data-loadondemand", "true");
			Telerik.Web.ClientSettingsWriter.AddAttributes(writer, "client", _client);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
			writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
			writer.AddAttribute(HtmlTextWriterAttribute.Value, Text ?? string.Empty);
			if (!AllowCustomText) writer.AddAttribute(HtmlTextWriterAttribute.ReadOnly, "readonly");
			writer.RenderBeginTag(HtmlTextWriterTag.Input);
			writer.RenderEndTag();
			// MaxHeight is written as a fixed CSS height in this stub, so a short list still takes
			// the full height, while Telerik's RadComboBox lets the list grow only up to that
			// limit.
			if (!MaxHeight.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Height, MaxHeight.ToString());
			writer.AddStyleAttribute(HtmlTextWriterStyle.OverflowY, "auto");
			writer.RenderBeginTag(HtmlTextWriterTag.Ul);
			foreach (var i in Items)
			{
				writer.AddAttribute("data-value", i.Value ?? string.Empty);
				writer.RenderBeginTag(HtmlTextWriterTag.Li);
				writer.WriteEncodedText(i.Text ?? string.Empty);
				writer.RenderEndTag();
			}
			writer.RenderEndTag();
		}
	}

	/// <summary>The request a combo box sends to its web service.</summary>
	public class RadComboBoxContext : Dictionary<string, object>
	{
		/// <summary>Number of items the combo box holds already (the paging offset).</summary>
		public int NumberOfItems
		{
			get { object v; return TryGetValue("NumberOfItems", out v) && v != null ? Convert.ToInt32(v) : 0; }
			set { this["NumberOfItems"] = value; }
		}

		/// <summary>Text typed into the combo box.</summary>
		public string Text
		{
			get { object v; return TryGetValue("Text", out v) ? v as string : null; }
			set { this["Text"] = value; }
		}
	}

	/// <summary>One item of a web-service answer.</summary>
	public class RadComboBoxItemData
	{
		public string Text { get; set; }
		public string Value { get; set; }
		public RadComboBoxItemData() { Enabled = true; Attributes = new Dictionary<string, object>(); }

		public bool Enabled { get; set; }
		public Dictionary<string, object> Attributes { get; set; }
	}

	/// <summary>The web-service answer of a combo box.</summary>
	public class RadComboBoxData
	{
		public RadComboBoxItemData[] Items { get; set; }
		public string Message { get; set; }
		public bool EndOfItems { get; set; }
		/// <summary>Items the combo box holds after this answer.</summary>
		public int NumberOfItems { get; set; }
	}
}

namespace Telerik.Web.UI.Dock
{
	[Flags]
	public enum DefaultCommands
	{
		None = 0,
		Close = 1,
		ExpandCollapse = 2,
		PinUnpin = 4,
		All = 7
	}
}
