/*
 * Builds server-side list selectors for a dashboard widget host: a drop-down combo whose items
 * load on demand from a web service, and a list box with a filter input header and a footer box
 * supplied by two ITemplate classes. Each widget receives its host in Init, which names and
 * configures the control and stamps identifying attributes on it. The later init phase adds the
 * control to the tree and cross-links it with the host's dock through client ids. Whether the
 * document's selection panel is multi-selection decides between single-selection client handlers
 * and multi-selection behaviour.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using Telerik.Web;
using Telerik.Web.UI;

using Prism.Service;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using Maestro.Core;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Libraries.QuestionComposition.Data;



namespace Maestro.Web.UI
{
    public class ComboBox : WidgetControlBase, IWidget
    {
        /// <summary>
        /// Created with the widget, so Init can configure it before OnInit adds it to the control
        /// tree; it is returned by both Widget and WidgetUIControl.
        /// </summary>
        protected Combo cbSelection = new Combo();

        public string ContainerID { get; set; }

        public override System.Web.UI.Control Widget
        {
            get { return cbSelection; }
        }

        public override System.Web.UI.Control WidgetUIControl
        {
            get
            {
                return cbSelection;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // The combo joins the tree first, so its client id carries the container prefix.
            this.Controls.Add(cbSelection);
            // _Host is assigned only in Init, so Init must have run before this init phase. The
            // combo and the dock then each carry the other's client id as an attribute, linking
            // them in both directions in the rendered markup.
            cbSelection.Attributes.Add("container_cid", _Host.Dock.ClientID);
            cbSelection.Attributes.Add("selectionBox_cid", cbSelection.ClientID);
            _Host.Dock.Attributes.Add("selectionBox_cid", cbSelection.ClientID);
        }

        public void Init(IWidgetHost host)
        {
            // The very first line that needs to run
            _Host = host;

            // Client ids derive from this: a widget model id of 42 gives the combo the ID cb42,
            // which the container then prefixes into its client id.
            cbSelection.ID = "cb" + host.WidgetModel.id.ToString();

            // The cast throws InvalidCastException unless the widget document is a
            // WidgetDocumentV2.
            WidgetDocumentV2 document = (WidgetDocumentV2)this.WidgetDocumentX;
            
            // A panel that does not implement IMultiSelectionPanel makes the as-cast null, the
            // conditional access then yields null, and null == true is false, so such panels count
            // as single selection.
            bool isMultiSelection = (document.Data.SelectionPanel as IMultiSelectionPanel)?.IsMultiSelection == true;
            // Only single-selection combos get a selected-index handler; multi-selection combos
            // are left without one.
            if (!isMultiSelection)
            {
                cbSelection.OnClientSelectedIndexChanged = "prism.widgets.combobox.onsingleselectionchange";
            }

            // configuration
            cbSelection.EnableEmbeddedSkins = true;
            cbSelection.EnableEmbeddedBaseStylesheet = true;
            cbSelection.Skin = "Windows7";

            // combo specific configuration
            cbSelection.ExpandAnimation.Type = AnimationType.None;
            cbSelection.CollapseAnimation.Type = AnimationType.None;
            cbSelection.CollapseDelay = 0;
            cbSelection.ExpandDelay = 0;

            cbSelection.ShowDropDownOnTextboxClick = true;

            cbSelection.NoWrap = true;
            cbSelection.ShowWhileLoading = true;
            // if the result set is big, we map show 'more results'
            cbSelection.ShowMoreResultsBox = true;

            // Typed text is kept even when it matches no item, and no items are added on the
            // server in this class; they are requested on demand through the web service settings
            // below.
            cbSelection.AllowCustomText = true;
            cbSelection.EnableLoadOnDemand = true;
            cbSelection.EnableVirtualScrolling = false;
            cbSelection.EnableScreenBoundaryDetection = true;
            cbSelection.MarkFirstMatch = true;

            // Percent sizes make the combo fill its host container; only the drop-down height is
            // capped, in pixels.
            cbSelection.Width = new Unit(100f, UnitType.Percentage);
            cbSelection.Height = new Unit(100f, UnitType.Percentage);
            cbSelection.MaxHeight = new Unit(312f, UnitType.Pixel);

            // client side events
            cbSelection.OnClientItemsRequesting = "prism.widgets.combobox.onitemsrequest";
            cbSelection.OnClientDropDownOpening = "prism.widgets.combobox.ondropdownopen";

            cbSelection.OnClientDropDownClosing = "prism.widgets.combobox.ondropdownclose";
            cbSelection.OnClientLoad = "prism.widgets.combobox.onload";

            cbSelection.OnClientTextChange = "prism.widgets.combobox.textchange";
            cbSelection.OnClientKeyPressing = "prism.widgets.combobox.keypress";

            // With load on demand enabled, item requests go to the FetchComboItems method at this
            // app-relative service path.
            cbSelection.WebServiceSettings.Path = @"~/ComboBoxService.svc";
            cbSelection.WebServiceSettings.Method = "FetchComboItems";

            // bool.ToString yields "True" or "False", so a single-selection combo renders
            // single="True".
            cbSelection.Attributes.Add("single", (!isMultiSelection).ToString());
            
            // These attributes put the widget model id, the dashboard key and the host's client
            // component id on the rendered combo.
            cbSelection.Attributes.Add("wk", host.WidgetModel.id.ToString());
            
            cbSelection.Attributes.Add("d_token", this._Host.WidgetDocument.GetDashboard().Key);
            cbSelection.Attributes.Add("d_compid", this._Host.DashboardClientComponentID.ToString());
        }

        public override void RaiseEvent(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Joins the captions of the current selection with the separator &lt;@&gt;. The cast
        /// throws unless the widget document is a MemberListDocument. A single-dimension panel
        /// yields its selected member captions and an MDT panel its distinct item names; in both
        /// cases "All" or "No Selection" replaces the list. Any other panel type leaves the list
        /// empty, and the method returns an empty string.
        /// </summary>
        private String GetComboSelectionMembers()
        {
            StringBuilder builder = new StringBuilder();

            IEnumerable<string> names = Enumerable.Empty<string>();

            MemberListDocument md = (MemberListDocument)this.WidgetDocumentX;
            if (md.Data.SelectionPanel is SingleDimensionSelectionPanel)
            {
                SingleDimensionSelectionPanel selectionPanel = (SingleDimensionSelectionPanel)md.Data.SelectionPanel;

                // All is checked before the empty case, so a panel that reports both shows All.
                if (selectionPanel.IsAllSelected)
                {
                    names = new string[] { "All" };
                }
                else if (selectionPanel.IsEmptyMemberSelected)
                {
                    names = new string[] { "No Selection" };
                }
                else
                {
                    // ToArray copies the selected members into an array; the caption projection
                    // itself runs lazily in the loop below.
                    names = selectionPanel.SelectedMembers.ToArray().Select(m => m.Caption);
                }
            }
            else if (md.Data.SelectionPanel is MDTSelectionPanel)
            {
                MDTSelectionPanel staPanel = (MDTSelectionPanel)md.Data.SelectionPanel;

                if (staPanel.IsAllSelected)
                {
                    names = new string[] { "All" };
                }
                else if (staPanel.IsEmpty)
                {
                    names = new string[] { "No Selection" };
                }
                else
                {
                    // Distinct drops repeated names, so two items both named A give a single A.
                    names = staPanel.Items.Select(item => item.Name).Distinct().ToArray();
                }
            }
            
            // Every name adds a trailing <@>, so once anything is appended the length exceeds 2
            // and the last three characters are that separator. Names A and B build A<@>B<@>,
            // which is trimmed to A<@>B; with no names the builder stays empty and nothing is
            // removed.
            foreach (string name in names)
            {
                builder.Append(name);
                builder.Append("<@>");
            }

            if (builder.Length > 2)
            {
                builder.Remove(builder.Length - 3, 3);
            }
            return builder.ToString();
        }

        public override void BuildWidget()
        {
        }

        public void AcceptEvent(object sender, System.EventArgs e)
        {
            throw new NotImplementedException();
        }

        public override void RefreshWidget(WidgetDocumentX x)
        {
            throw new NotImplementedException();
        }

        public override void RebindWidget()
        {
            throw new NotImplementedException();
        }

        public override void RenderControl(System.Web.UI.HtmlTextWriter writer)
        {
            base.RenderControl(writer);
        }

        /// <summary>
        /// Delegates to BuildWidget, which is empty here, so a parameterless refresh leaves the
        /// combo as Init configured it.
        /// </summary>
        public override void RefreshWidget()
        {
            BuildWidget();
        }
    }

    /// <summary>
    /// List-box selector built like the combo: Init configures the list box and its header and
    /// footer templates, and OnInit attaches it to the tree.
    /// </summary>
    public class ListBoxSelector : WidgetControlBase, IWidget
    {
        /// <summary>
        /// ListBoxX is assignable to RadListBox, since the templates below take it as one; both
        /// widget accessors return it.
        /// </summary>
        protected ListBoxX ListBox = new ListBoxX();

        public PrismDashboard PrismDashboard
        {
            get;
            set;
        }

        public override System.Web.UI.Control Widget
        {
            get { return ListBox; }
        }

        public override System.Web.UI.Control WidgetUIControl
        {
            get
            {
                return ListBox;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Reads _Host, so Init must have run first; no client id is read here, so the order of
            // these two lines does not change the attribute's value.
            ListBox.Attributes.Add("container_cid", _Host.Dock.ClientID);
            this.Controls.Add(ListBox);
        }
        
        public void Init(IWidgetHost host)
        {
            // The very first line that needs to run
            this._Host = host;

            // Requires a MemberListDocument; the multi-selection test falls back to single
            // selection exactly as the combo's does.
            MemberListDocument document = (MemberListDocument)this.WidgetDocumentX;
            bool isMultiSelection = (document.Data.SelectionPanel as IMultiSelectionPanel)?.IsMultiSelection == true;

            ListBox.ID = "lb" + host.WidgetModel.id.ToString();

            // configuration
            ListBox.EnableEmbeddedSkins = true;
            ListBox.EnableEmbeddedBaseStylesheet = true;
            ListBox.Skin = "Windows7";
            ListBox.Height = new Unit(100f, UnitType.Percentage);
            ListBox.Width = new Unit(100f, UnitType.Percentage);
            // Multiple selection mode is set in both cases; the flag only chooses between
            // checkboxes for multi-selection panels and a single-selection change handler
            // otherwise.
            ListBox.SelectionMode = ListBoxSelectionMode.Multiple;
            if (isMultiSelection)
            {
                ListBox.CheckBoxes = true;
            }
            else
            {
                ListBox.OnClientSelectedIndexChanged = "prism.widgets.listbox.onsingleselectionchanged";
            }

            // client side events
            ListBox.OnClientLoad = "prism.widgets.listbox.onload";

            // Carries the widget model id and component id like the combo, but this widget sets no
            // dashboard key attribute.
            ListBox.Attributes.Add("wk", host.WidgetModel.id.ToString());

            ListBox.Attributes.Add("d_compid", this._Host.DashboardClientComponentID.ToString());

            // Both templates keep a reference to this list box; the footer writes its box's id
            // back onto it as footerContainerId.
            ListBox.FooterTemplate = new FooterTemplate(ListBox);
            ListBox.HeaderTemplate = new HeaderTemplate(ListBox);
        }

        public override void RaiseEvent(object sender, EventArgs e)
        {
            throw new NotImplementedException();
        }

        public override void BuildWidget()
        {
            throw new NotImplementedException();
        }

        public void AcceptEvent(object sender, System.EventArgs e)
        {
            throw new NotImplementedException();
        }

        public override void RefreshWidget(WidgetDocumentX x)
        {
            throw new NotImplementedException();
        }

        public override void RebindWidget()
        {
            throw new NotImplementedException();
        }

        public override void RefreshWidget()
        {
            throw new NotImplementedException();
        }
    }

    public class FooterTemplate : ITemplate
    {
        private Telerik.Web.UI.RadListBox listBox;

        public FooterTemplate(RadListBox list)
        {
            this.listBox = list;
        }

        protected RadListBox ListBox
        {
            get
            {
                return this.listBox;
            }
        }

        /// <summary>
        /// Builds a more-results box holding a "select" link and an empty span, and records the
        /// box's id on the list box.
        /// </summary>
        public void InstantiateIn(Control container)
        {
            HtmlGenericControl more = new HtmlGenericControl("div");
            // With a container client id of X, the box gets the ID X_MoreResultsBox, and the same
            // string is stored below as footerContainerId, so the two values match.
            more.ID = container.ClientID + "_MoreResultsBox";
            more.Attributes["class"] = "rcbMoreResults";

            HtmlGenericControl footerImage = new HtmlGenericControl("a");
            footerImage.ID = "MoreResultsBoxImage";
            footerImage.InnerText = "select";

            HtmlGenericControl footerText = new HtmlGenericControl("span");

            more.Controls.Add(footerImage);
            more.Controls.Add(footerText);

            container.Controls.Add(more);

            listBox.Attributes.Add("footerContainerId", container.ClientID + "_MoreResultsBox");
        }
    }

    public class HeaderTemplate : ITemplate
    {
        private Telerik.Web.UI.RadListBox listBox;

        public HeaderTemplate(RadListBox list)
        {
            this.listBox = list;
        }

        protected RadListBox ListBox
        {
            get
            {
                return this.listBox;
            }
        }

        public void InstantiateIn(Control container)
        {
            
            // Adds a filter text box whose ID is the container client id plus _FilterInput, with
            // browser autocomplete off. The container is then cast to WebControl to set a white
            // background, so a container of any other type throws InvalidCastException.
            HtmlInputText input = new HtmlInputText();
            input.ID = container.ClientID + "_FilterInput";
            input.Attributes["autocomplete"] = "off";
            input.Attributes["class"] = "rcbInput";
            input.Style.Add(System.Web.UI.HtmlTextWriterStyle.Padding, "2px 1px");
            input.Style.Add(System.Web.UI.HtmlTextWriterStyle.FontSize, "8.25pt");
            input.Style.Add(System.Web.UI.HtmlTextWriterStyle.Display, "block");
            ((System.Web.UI.WebControls.WebControl)container).Style.Add(System.Web.UI.HtmlTextWriterStyle.BackgroundColor, "white");
            container.Controls.Add(input);
            
        }
    }
}
