/*
 * Configures the DotNetBar menu items and fills the top-docked toolbar and context-menu bar.
 */
#pragma warning disable 1591
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace Prism.Applications.Desktop.Common.AppWindow.Author
{

    public partial class AuthorWindow : AppWindowBase, Prism.Runtime.AES.Windows.IStatusBarHost, Prism.Runtime.Common.Controls.IWindow, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Every item must already be constructed, since each line dereferences its field.
        /// </summary>
        private void InitializeComponentPart6()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthorWindow));
            ((BaseItem)buttonItem101).Tooltip = "Fit both widget width and height to its content.";
            ((BaseItem)IAS_AutoSizeNone).BeginGroup = true;
            ((BaseItem)IAS_AutoSizeNone).GlobalName = "IAS_AutoSizeNone";
            IAS_AutoSizeNone.ImagePaddingHorizontal = 8;
            ((BaseItem)IAS_AutoSizeNone).Name = "IAS_AutoSizeNone";
            ((BaseItem)IAS_AutoSizeNone).Text = "&Disable";
            ((BaseItem)IAS_AutoSizeNone).Tooltip = "Disable both fit Width and Height.";
            labelItem172.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem172.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem172.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem172.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem172).Name = "labelItem172";
            labelItem172.PaddingBottom = 1;
            labelItem172.PaddingLeft = 10;
            labelItem172.PaddingTop = 1;
            labelItem172.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem172).Text = "Fit to Page";
            ((BaseItem)buttonItem28).GlobalName = "Element_FitToPage";
            buttonItem28.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem28.Image")));
            buttonItem28.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem28).Name = "buttonItem28";
            ((BaseItem)buttonItem28).Text = "Whole &Page";
            ((BaseItem)buttonItem28).Tooltip = "Fit selected widget to <b>page size</b>";
            ((BaseItem)buttonItem95).GlobalName = "Element_FitToVisibleArea";
            buttonItem95.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem95).Name = "buttonItem95";
            ((BaseItem)buttonItem95).Text = "Page &Visible Area";
            ((BaseItem)buttonItem95).Tooltip = "Fit selected widget to <b>Visible Area</b>";
            labelItem142.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem142.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem142.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem142.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem142).Name = "labelItem142";
            labelItem142.PaddingBottom = 1;
            labelItem142.PaddingLeft = 10;
            labelItem142.PaddingTop = 1;
            labelItem142.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem142).Text = "Desktop";
            ((BaseItem)buttonItem64).BeginGroup = true;
            buttonItem64.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem64).Name = "buttonItem64";
            ((BaseItem)buttonItem64).SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            Page_MoveToNextPage,
            Page_MoveToPreviousPage});
            ((BaseItem)buttonItem64).Text = "<b>Environment View</b> Commands";
            ((BaseItem)Page_MoveToNextPage).GlobalName = "Page_MoveToNextPage";
            Page_MoveToNextPage.ImagePaddingHorizontal = 8;
            ((BaseItem)Page_MoveToNextPage).Name = "Page_MoveToNextPage";
            ((BaseItem)Page_MoveToNextPage).Text = "(HIDDEN) move to next page";
            ((BaseItem)Page_MoveToPreviousPage).GlobalName = "Page_MoveToPreviousPage";
            Page_MoveToPreviousPage.ImagePaddingHorizontal = 8;
            ((BaseItem)Page_MoveToPreviousPage).Name = "Page_MoveToPreviousPage";
            ((BaseItem)Page_MoveToPreviousPage).Text = "(HIDDEN) move to previous page";
            labelItem143.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem143.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem143.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem143.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem143).Name = "labelItem143";
            labelItem143.PaddingBottom = 1;
            labelItem143.PaddingLeft = 10;
            labelItem143.PaddingTop = 1;
            labelItem143.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem143).Text = "Misc";
            ((BaseItem)Data).GlobalItem = false;
            ((BaseItem)Data).GlobalName = "Data";
            Data.ImagePaddingHorizontal = 8;
            ((BaseItem)Data).Name = "Data";
            ((BaseItem)Data).SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem116,
            RefreshSelectedWidgets,
            RefreshSheet,
            RefreshAllDocument,
            labelItem117});
            ((BaseItem)Data).Text = "<b>Data</b> - MainMenu (HIDDEN)";
            ((BaseItem)Data).Visible = false;
            labelItem116.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem116.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem116.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem116.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem116).Name = "labelItem116";
            labelItem116.PaddingBottom = 1;
            labelItem116.PaddingLeft = 10;
            labelItem116.PaddingTop = 1;
            labelItem116.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem116).Text = "Refresh";
            ((BaseItem)RefreshSelectedWidgets).Enabled = false;
            ((BaseItem)RefreshSelectedWidgets).GlobalName = "Sheet_RefreshWidgets";
            RefreshSelectedWidgets.ImagePaddingHorizontal = 8;
            ((BaseItem)RefreshSelectedWidgets).Name = "RefreshSelectedWidgets";
            ((BaseItem)RefreshSelectedWidgets).Text = "&Refresh <b>Selection</b>";
            ((BaseItem)RefreshSelectedWidgets).Tooltip = "<b>Refresh</b> data.";
            ((BaseItem)RefreshSheet).GlobalName = "Sheet_Refresh";
            RefreshSheet.ImagePaddingHorizontal = 8;
            ((BaseItem)RefreshSheet).Name = "RefreshSheet";
            ((BaseItem)RefreshSheet).Text = "Refresh <b>&Sheet</b>";
            ((BaseItem)RefreshSheet).Tooltip = "Refresh active sheet.";
            ((BaseItem)RefreshAllDocument).Enabled = false;
            RefreshAllDocument.ImagePaddingHorizontal = 8;
            ((BaseItem)RefreshAllDocument).Name = "RefreshAllDocument";
            ((BaseItem)RefreshAllDocument).Text = "Refresh <b>&All Sheets</b>";
            ((BaseItem)RefreshAllDocument).Tooltip = "Refresh entire document.";
            labelItem117.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem117.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem117.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem117.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem117).Name = "labelItem117";
            labelItem117.PaddingBottom = 1;
            labelItem117.PaddingLeft = 10;
            labelItem117.PaddingTop = 1;
            labelItem117.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem117).Text = "Data Sources";
            DataCommandsHiddenItem.ImagePaddingHorizontal = 8;
            ((BaseItem)DataCommandsHiddenItem).Name = "DataCommandsHiddenItem";
            ((BaseItem)DataCommandsHiddenItem).SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            Sheet_RefreshWidgets,
            EditWidgetData,
            WGT_RSELECTION,
            SwitchAxes});
            ((BaseItem)DataCommandsHiddenItem).Text = "<b>Data</b> Commands";
            ((BaseItem)Sheet_RefreshWidgets).Enabled = false;
            ((BaseItem)Sheet_RefreshWidgets).GlobalName = "Sheet_RefreshWidgets";
            Sheet_RefreshWidgets.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.arrow_refresh;
            Sheet_RefreshWidgets.ImagePaddingHorizontal = 8;
            ((BaseItem)Sheet_RefreshWidgets).Name = "Sheet_RefreshWidgets";
            ((BaseItem)Sheet_RefreshWidgets).Text = "Refresh";
            ((BaseItem)Sheet_RefreshWidgets).Tooltip = "<b>Refresh</b> data.";
            ((BaseItem)EditWidgetData).GlobalName = "EditWidgetData";
            EditWidgetData.ImagePaddingHorizontal = 8;
            ((BaseItem)EditWidgetData).Name = "EditWidgetData";
            ((BaseItem)EditWidgetData).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F4);
            ((BaseItem)EditWidgetData).Text = "&Data Layout Editor...";
            ((BaseItem)EditWidgetData).Tooltip = "Open the <b>Data Layout Editor</b>.";
            ((BaseItem)WGT_RSELECTION).GlobalName = "WGT_RSELECTION";
            WGT_RSELECTION.ImagePaddingHorizontal = 8;
            ((BaseItem)WGT_RSELECTION).Name = "WGT_RSELECTION";
            ((BaseItem)WGT_RSELECTION).Text = "Reset Selection";
            ((BaseItem)WGT_RSELECTION).Tooltip = "<b>Reset</b> the current Widget selection.";
            ((BaseItem)SwitchAxes).GlobalName = "SwitchAxes";
            SwitchAxes.Image = ((System.Drawing.Image)(resources.GetObject("SwitchAxes.Image")));
            SwitchAxes.ImagePaddingHorizontal = 8;
            ((BaseItem)SwitchAxes).Name = "SwitchAxes";
            ((BaseItem)SwitchAxes).Text = "Switch Axes";
            ((BaseItem)SwitchAxes).Tooltip = "<b>Switch</b> between rows and columns.";
            ((BaseItem)ENV_OpenViewerEnv).BeginGroup = true;
            ((BaseItem)ENV_OpenViewerEnv).GlobalName = "ENV_OpenViewerEnv";
            ENV_OpenViewerEnv.ImagePaddingHorizontal = 8;
            ((BaseItem)ENV_OpenViewerEnv).Name = "ENV_OpenViewerEnv";
            ((BaseItem)ENV_OpenViewerEnv).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F8);
            ((BaseItem)ENV_OpenViewerEnv).Text = "Launch Prism Viewer";
            ((BaseItem)ENV_OpenViewerEnv).Tooltip = "Open new <b>BI Studio Viewer</b> window";
            ((BaseItem)IntelliApp_ReportQuery).GlobalName = "IntelliApp_ReportQuery";
            IntelliApp_ReportQuery.ImagePaddingHorizontal = 8;
            ((BaseItem)IntelliApp_ReportQuery).Name = "IntelliApp_ReportQuery";
            ((BaseItem)IntelliApp_ReportQuery).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlShiftQ);
            ((BaseItem)IntelliApp_ReportQuery).Text = "IntelliApp_ReportQuery";
            ((BaseItem)buttonItem5).GlobalName = "modal:Prism.Applications.Desktop.Common.Controls.TestingWpfViews";
            buttonItem5.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem5).Name = "buttonItem5";
            ((BaseItem)buttonItem5).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlShiftT);
            ((BaseItem)buttonItem5).Text = "Testing Wpf Windows";
            ((System.Windows.Forms.Control)this._standartBar).AccessibleDescription = "TOOLBAR";
            ((System.Windows.Forms.Control)this._standartBar).AccessibleName = "TOOLBAR";
            ((System.Windows.Forms.Control)this._standartBar).AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this._standartBar.CanAutoHide = false;
            this._standartBar.CanCustomize = false;
            this._standartBar.CanDockBottom = false;
            this._standartBar.CanDockLeft = false;
            this._standartBar.CanDockRight = false;
            this._standartBar.CanDockTab = false;
            this._standartBar.CanHide = true;
            this._standartBar.CanReorderTabs = false;
            this._standartBar.CanUndock = false;
            this._standartBar.DockedBorderStyle = DevComponents.DotNetBar.eBorderType.SingleLine;
            this._standartBar.DockLine = 1;
            this._standartBar.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this._standartBar.DockTabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Left;
            this._standartBar.FadeEffect = true;
            ((System.Windows.Forms.Control)this._standartBar).Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._standartBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            buttonItem29,
            buttonItem30,
            buttonItem31,
            PDOC_Publish_Toolbar,
            buttonItem32,
            buttonItem33,
            PrismDoc_Insert,
            RemoveElements,
            buttonItem35,
            Widget_CopyVisualToClipboard,
            Widget_CopyDataToClipboard,
            buttonItem34,
            Paste_Toolbar,
            UndoItem,
            RedoItem,
            buttonItem42,
            buttonItem43,
            Page_SetZoom,
            ChangeFontName,
            ChangeFontSize,
            ChangeFontToBold,
            ChangeFontToItalic,
            ChangeFontToUnderline,
            TextAlignLeft,
            TextAlignCenter,
            TextAlignRight,
            IntelliTheme_UpdateOrigin,
            ChangeFontColor,
            ChangeBackColor,
            IntelliTheme_SetBorderColor,
            SetCommaStyle,
            SetCurrencyStyle,
            SetPercentageStyle,
            IncreaseDecimal,
            DecreaseDecimal,
            Sheet_RefreshItem});
            this._standartBar.Location = new System.Drawing.Point(0, 52);
            this._standartBar.Name = "_standartBar";
            this._standartBar.PaddingLeft = 0;
            this._standartBar.PaddingRight = 0;
            this._standartBar.RoundCorners = false;
            this._standartBar.SaveLayoutChanges = false;
            this._standartBar.SingleLineColor = System.Drawing.Color.DarkGray;
            this._standartBar.Size = new System.Drawing.Size(276, 125);
            this._standartBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this._standartBar.TabIndex = 3;
            this._standartBar.TabStop = false;
            ((System.Windows.Forms.Control)this._standartBar).Text = "TOOLBAR";
            this._standartBar.WrapItemsDock = true;
            this._standartBar.WrapItemsFloat = false;
            this._standartBar.PreRender += new DevComponents.DotNetBar.RenderBarEventHandler(this.StandartBar_PreRender);
            ((BaseItem)buttonItem29).GlobalItem = false;
            ((BaseItem)buttonItem29).GlobalName = "NewPrismDocument";
            buttonItem29.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.document;
            buttonItem29.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem29).Name = "buttonItem29";
            ((BaseItem)buttonItem29).Text = "&New";
            ((BaseItem)buttonItem29).Tooltip = "Start a <b>New</b> document";
            ((BaseItem)buttonItem30).GlobalItem = false;
            ((BaseItem)buttonItem30).GlobalName = "OpenPrismDocument";
            buttonItem30.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.folder_open_document;
            buttonItem30.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem30).Name = "buttonItem30";
            ((BaseItem)buttonItem30).Text = "&Open...";
            ((BaseItem)buttonItem30).Tooltip = "<b>Open</b> existing document";
            ((BaseItem)buttonItem31).GlobalName = "SavePrismDocument";
            buttonItem31.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.disk_black;
            buttonItem31.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem31).Name = "buttonItem31";
            ((BaseItem)buttonItem31).Text = "&Save";
            ((BaseItem)buttonItem31).Tooltip = "<b>Save</b> your document";
            ((BaseItem)PDOC_Publish_Toolbar).GlobalName = "PDOC_Publish";
            PDOC_Publish_Toolbar.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.globe;
            PDOC_Publish_Toolbar.ImagePaddingHorizontal = 8;
            ((BaseItem)PDOC_Publish_Toolbar).Name = "PDOC_Publish_Toolbar";
            ((BaseItem)PDOC_Publish_Toolbar).Text = "Publish";
            PDOC_Publish_Toolbar.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            ((BaseItem)PDOC_Publish_Toolbar).BeginGroup = true;
            ((BaseItem)PDOC_Publish_Toolbar).Tooltip = "Publish the document to Prism Web Server.";
            ((BaseItem)buttonItem32).BeginGroup = true;
            ((BaseItem)buttonItem32).GlobalItem = false;
            ((BaseItem)buttonItem32).GlobalName = "PrintAll";
            buttonItem32.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem32.Image")));
            buttonItem32.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem32).Name = "buttonItem32";
            ((BaseItem)buttonItem32).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlP);
            ((BaseItem)buttonItem32).Tag = "1";
            ((BaseItem)buttonItem32).Text = "&Print";
            ((BaseItem)buttonItem32).Tooltip = "<b>Print</b> entire document";
            ((BaseItem)buttonItem33).GlobalItem = false;
            ((BaseItem)buttonItem33).GlobalName = "PrintAll";
            buttonItem33.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem33.Image")));
            buttonItem33.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem33).Name = "buttonItem33";
            ((BaseItem)buttonItem33).Tag = "0";
            ((BaseItem)buttonItem33).Text = "Prin&t Pr&eview";
            ((BaseItem)buttonItem33).Tooltip = "<b>Print Preview</b> entire document";
            PrismDoc_Insert.AutoExpandOnClick = true;
            ((BaseItem)PrismDoc_Insert).BeginGroup = true;
            ((BaseItem)PrismDoc_Insert).GlobalItem = false;
            ((BaseItem)PrismDoc_Insert).GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.InsertMenuItem";
            PrismDoc_Insert.Image = ((System.Drawing.Image)(resources.GetObject("PrismDoc_Insert.Image")));
            PrismDoc_Insert.ImagePaddingHorizontal = 8;
            ((BaseItem)PrismDoc_Insert).Name = "PrismDoc_Insert";
            ((BaseItem)PrismDoc_Insert).SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem170,
            buttonItem96,
            buttonItem97});
            ((BaseItem)PrismDoc_Insert).Text = "&Insert";
            ((BaseItem)PrismDoc_Insert).Tooltip = "Insert new Question, Sheet or Widget";
            labelItem170.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem170.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem170.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem170.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem170).Name = "labelItem170";
            labelItem170.PaddingBottom = 1;
            labelItem170.PaddingLeft = 10;
            labelItem170.PaddingTop = 1;
            labelItem170.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem170).Text = "Pages";
            ((BaseItem)buttonItem96).GlobalItem = false;
            ((BaseItem)buttonItem96).GlobalName = "AddSheet";
            buttonItem96.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem96.Image")));
            buttonItem96.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem96).Name = "buttonItem96";
            ((BaseItem)buttonItem96).Text = "Sheet";
            ((BaseItem)buttonItem96).Tooltip = "Insert a new Sheet.";
            ((BaseItem)buttonItem97).GlobalName = "AddQuestion";
            buttonItem97.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem97.Image")));
            buttonItem97.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem97).Name = "buttonItem97";
            ((BaseItem)buttonItem97).Text = "Question";
            ((BaseItem)buttonItem97).Tooltip = "Insert a new Question.";
            ((BaseItem)RemoveElements).Enabled = false;
            ((BaseItem)RemoveElements).GlobalName = "RemoveElements";
            RemoveElements.Image = ((System.Drawing.Image)(resources.GetObject("RemoveElements.Image")));
            RemoveElements.ImagePaddingHorizontal = 8;
            ((BaseItem)RemoveElements).Name = "RemoveElements";
            ((BaseItem)RemoveElements).Text = "Delete";
            ((BaseItem)RemoveElements).Tooltip = "<b>Remove</b> selected widgets";
            ((BaseItem)buttonItem35).BeginGroup = true;
            ((BaseItem)buttonItem35).GlobalItem = false;
            ((BaseItem)buttonItem35).GlobalName = "Copy";
            buttonItem35.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem35.Image")));
            buttonItem35.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem35).Name = "buttonItem35";
            ((BaseItem)buttonItem35).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlC);
            ((BaseItem)buttonItem35).Text = "Copy";
            ((BaseItem)buttonItem35).Tooltip = "<b>Copy</b>.";
            ((BaseItem)Widget_CopyVisualToClipboard).GlobalName = "Widget_CopyVisualToClipboard";
            Widget_CopyVisualToClipboard.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.copy_as_image;
            Widget_CopyVisualToClipboard.ImagePaddingHorizontal = 8;
            ((BaseItem)Widget_CopyVisualToClipboard).Name = "Widget_CopyVisualToClipboard";
            ((BaseItem)Widget_CopyVisualToClipboard).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlShiftC);
            ((BaseItem)Widget_CopyVisualToClipboard).Text = "Copy as Image ";
            ((BaseItem)Widget_CopyVisualToClipboard).Tooltip = "<b>Copy</b> as image.";
            ((BaseItem)Widget_CopyVisualToClipboard).Click += new System.EventHandler(this.CopyWidgetVisualToClipboard_Click);
            ((BaseItem)Widget_CopyDataToClipboard).GlobalName = "Widget_CopyDataToClipboard";
            Widget_CopyDataToClipboard.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.copy_data;
            Widget_CopyDataToClipboard.ImagePaddingHorizontal = 8;
            ((BaseItem)Widget_CopyDataToClipboard).Name = "Widget_CopyDataToClipboard";
            ((BaseItem)Widget_CopyDataToClipboard).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlShiftD);
            ((BaseItem)Widget_CopyDataToClipboard).Text = "Copy Data-Behind";
            ((BaseItem)Widget_CopyDataToClipboard).Tooltip = "<b>Copy</b> values.";
            ((BaseItem)buttonItem34).BeginGroup = true;
            ((BaseItem)buttonItem34).GlobalItem = false;
            ((BaseItem)buttonItem34).GlobalName = "Cut";
            buttonItem34.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem34.Image")));
            buttonItem34.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem34).Name = "buttonItem34";
            ((BaseItem)buttonItem34).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            ((BaseItem)buttonItem34).Text = "Cut";
            ((BaseItem)buttonItem34).Tooltip = "<b>Cut</b>.";
            ((BaseItem)Paste_Toolbar).Enabled = false;
            ((BaseItem)Paste_Toolbar).GlobalName = "Paste";
            Paste_Toolbar.Image = ((System.Drawing.Image)(resources.GetObject("Paste_Toolbar.Image")));
            Paste_Toolbar.ImagePaddingHorizontal = 8;
            ((BaseItem)Paste_Toolbar).Name = "Paste_Toolbar";
            ((BaseItem)Paste_Toolbar).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlV);
            ((BaseItem)Paste_Toolbar).Text = "Paste";
            ((BaseItem)Paste_Toolbar).Tooltip = "<b>Paste</b>";
            ((BaseItem)UndoItem).BeginGroup = true;
            ((BaseItem)UndoItem).GlobalItem = false;
            UndoItem.Image = ((System.Drawing.Image)(resources.GetObject("UndoItem.Image")));
            UndoItem.ImagePaddingHorizontal = 8;
            ((BaseItem)UndoItem).Name = "UndoItem";
            ((PopupItem)UndoItem).PopupWidth = 150;
            ((BaseItem)UndoItem).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlZ);
            ((BaseItem)UndoItem).Text = "UndoItem";
            ((BaseItem)UndoItem).Tooltip = "<b>Undo</b>";
            ((BaseItem)RedoItem).GlobalItem = false;
            RedoItem.Image = ((System.Drawing.Image)(resources.GetObject("RedoItem.Image")));
            RedoItem.ImagePaddingHorizontal = 8;
            ((BaseItem)RedoItem).Name = "RedoItem";
            ((PopupItem)RedoItem).PopupWidth = 150;
            ((BaseItem)RedoItem).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlY);
            ((BaseItem)RedoItem).Text = "RedoItem";
            ((BaseItem)RedoItem).Tooltip = "<b>Redo</b>";
            ((BaseItem)buttonItem42).BeginGroup = true;
            ((BaseItem)buttonItem42).GlobalItem = false;
            ((BaseItem)buttonItem42).GlobalName = "ZoomIn";
            buttonItem42.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem42.Image")));
            buttonItem42.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem42).Name = "buttonItem42";
            ((BaseItem)buttonItem42).Text = "Zoom In";
            ((BaseItem)buttonItem42).Tooltip = "Zoom In";
            ((BaseItem)buttonItem43).GlobalItem = false;
            ((BaseItem)buttonItem43).GlobalName = "ZoomOut";
            buttonItem43.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem43.Image")));
            buttonItem43.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem43).Name = "buttonItem43";
            ((BaseItem)buttonItem43).Text = "Zoom Out";
            ((BaseItem)buttonItem43).Tooltip = "Zoom Out";
            this.Page_SetZoom.Caption = "SetZoom";
            this.Page_SetZoom.ComboWidth = 56;
            this.Page_SetZoom.DropDownHeight = 106;
            this.Page_SetZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.Page_SetZoom.DropDownWidth = 130;
            ((BaseItem)this.Page_SetZoom).GlobalItem = false;
            ((BaseItem)this.Page_SetZoom).GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.ZoomCombo";
            this.Page_SetZoom.ItemHeight = 14;
            ((BaseItem)this.Page_SetZoom).Name = "Page_SetZoom";
            ((BaseItem)this.Page_SetZoom).Tooltip = "Change the <b>Zoom</b> factor";
            ((BaseItem)this.ChangeFontName).BeginGroup = true;
            this.ChangeFontName.Caption = "FontNameList";
            ((BaseItem)this.ChangeFontName).Category = "Formating";
            this.ChangeFontName.ComboWidth = 140;
            this.ChangeFontName.DisplayMember = "Text";
            this.ChangeFontName.DropDownHeight = 106;
            this.ChangeFontName.DropDownWidth = 242;
            this.ChangeFontName.FontCombo = true;
            ((BaseItem)this.ChangeFontName).GlobalItem = false;
            ((BaseItem)this.ChangeFontName).GlobalName = "ChangeFontName";
            this.ChangeFontName.ItemHeight = 14;
            ((BaseItem)this.ChangeFontName).Name = "ChangeFontName";
            this.ChangeFontName.PreventEnterBeep = true;
            ((BaseItem)this.ChangeFontName).Tooltip = "Change the <b>Font name</b>";
            this.ChangeFontSize.Caption = "FontSize";
            ((BaseItem)this.ChangeFontSize).Category = "Formating";
            this.ChangeFontSize.ComboWidth = 60;
            this.ChangeFontSize.DisplayMember = "Text";
            this.ChangeFontSize.DropDownHeight = 106;
            this.ChangeFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            ((BaseItem)this.ChangeFontSize).GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.FontSize";
            this.ChangeFontSize.ItemHeight = 14;
            ((BaseItem)this.ChangeFontSize).Name = "ChangeFontSize";
            this.ChangeFontSize.PreventEnterBeep = true;
            ((BaseItem)this.ChangeFontSize).Tooltip = "Change the <b>Font size</b>";
            ((BaseItem)this.ChangeFontToBold).BeginGroup = true;
            ((BaseItem)this.ChangeFontToBold).Category = "Formating";
            ((BaseItem)this.ChangeFontToBold).GlobalItem = false;
            ((BaseItem)this.ChangeFontToBold).GlobalName = "ChangeFontToBold";
            this.ChangeFontToBold.Image = ((System.Drawing.Image)(resources.GetObject("ChangeFontToBold.Image")));
            this.ChangeFontToBold.ImagePaddingHorizontal = 8;
            ((BaseItem)this.ChangeFontToBold).Name = "ChangeFontToBold";
            ((BaseItem)this.ChangeFontToBold).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlB);
            ((BaseItem)this.ChangeFontToBold).Text = "ChangeFontToBold";
            ((BaseItem)this.ChangeFontToBold).Tooltip = "Mark text as <b>Bold</b>";
            ((BaseItem)this.ChangeFontToItalic).Category = "Formating";
            ((BaseItem)this.ChangeFontToItalic).GlobalItem = false;
            ((BaseItem)this.ChangeFontToItalic).GlobalName = "ChangeFontToItalic";
            this.ChangeFontToItalic.Image = ((System.Drawing.Image)(resources.GetObject("ChangeFontToItalic.Image")));
            this.ChangeFontToItalic.ImagePaddingHorizontal = 8;
            ((BaseItem)this.ChangeFontToItalic).Name = "ChangeFontToItalic";
            ((BaseItem)this.ChangeFontToItalic).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlI);
            ((BaseItem)this.ChangeFontToItalic).Text = "ChangeFontToItalic";
            ((BaseItem)this.ChangeFontToItalic).Tooltip = "<b>Italicize</b> text";
            ((BaseItem)this.ChangeFontToUnderline).Category = "Formating";
            ((BaseItem)this.ChangeFontToUnderline).GlobalItem = false;
            ((BaseItem)this.ChangeFontToUnderline).GlobalName = "ChangeFontToUnderline";
            this.ChangeFontToUnderline.Image = ((System.Drawing.Image)(resources.GetObject("ChangeFontToUnderline.Image")));
            this.ChangeFontToUnderline.ImagePaddingHorizontal = 8;
            ((BaseItem)this.ChangeFontToUnderline).Name = "ChangeFontToUnderline";
            ((BaseItem)this.ChangeFontToUnderline).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlU);
            ((BaseItem)this.ChangeFontToUnderline).Text = "ChangeFontToUnderline";
            ((BaseItem)this.ChangeFontToUnderline).Tooltip = "<b>Underline</b> text";
            ((BaseItem)this.TextAlignLeft).BeginGroup = true;
            ((BaseItem)this.TextAlignLeft).Category = "Formating";
            ((BaseItem)this.TextAlignLeft).GlobalItem = false;
            ((BaseItem)this.TextAlignLeft).GlobalName = "TextAlignLeft";
            this.TextAlignLeft.Image = ((System.Drawing.Image)(resources.GetObject("TextAlignLeft.Image")));
            this.TextAlignLeft.ImagePaddingHorizontal = 8;
            ((BaseItem)this.TextAlignLeft).Name = "TextAlignLeft";
            ((BaseItem)this.TextAlignLeft).Text = "Align Left";
            ((BaseItem)this.TextAlignLeft).Tooltip = "Align text to the <b>Left</b>";
            ((BaseItem)this.TextAlignCenter).Category = "Formating";
            ((BaseItem)this.TextAlignCenter).GlobalItem = false;
            ((BaseItem)this.TextAlignCenter).GlobalName = "TextAlignCenter";
            this.TextAlignCenter.Image = ((System.Drawing.Image)(resources.GetObject("TextAlignCenter.Image")));
            this.TextAlignCenter.ImagePaddingHorizontal = 8;
            ((BaseItem)this.TextAlignCenter).Name = "TextAlignCenter";
            ((BaseItem)this.TextAlignCenter).Text = "Align Center";
            ((BaseItem)this.TextAlignCenter).Tooltip = "<b>Center</b> text";
            ((BaseItem)this.TextAlignRight).Category = "Formating";
            ((BaseItem)this.TextAlignRight).GlobalItem = false;
            ((BaseItem)this.TextAlignRight).GlobalName = "TextAlignRight";
            this.TextAlignRight.Image = ((System.Drawing.Image)(resources.GetObject("TextAlignRight.Image")));
            this.TextAlignRight.ImagePaddingHorizontal = 8;
            ((BaseItem)this.TextAlignRight).Name = "TextAlignRight";
            ((BaseItem)this.TextAlignRight).Text = "Align Right";
            ((BaseItem)this.TextAlignRight).Tooltip = "Align text to the <b>Right</b>";
            ((BaseItem)IntelliTheme_UpdateOrigin).BeginGroup = true;
            ((ButtonItem)IntelliTheme_UpdateOrigin).ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            ((BaseItem)IntelliTheme_UpdateOrigin).CanCustomize = false;
            this.IntelliTheme_UpdateOrigin.DisplayStandardColors = false;
            ((BaseItem)IntelliTheme_UpdateOrigin).GlobalItem = false;
            ((BaseItem)IntelliTheme_UpdateOrigin).GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.ThemeOriginMenuItem";
            ((ButtonItem)IntelliTheme_UpdateOrigin).ImagePaddingHorizontal = 12;
            ((ButtonItem)IntelliTheme_UpdateOrigin).ImagePaddingVertical = 0;
            ((BaseItem)IntelliTheme_UpdateOrigin).Name = "IntelliTheme_UpdateOrigin";
            ((BaseItem)IntelliTheme_UpdateOrigin).Text = "Theme";
            ((BaseItem)IntelliTheme_UpdateOrigin).Tooltip = "Change the <b>color scheme</b> for <b>Selection</b> or the <b>Entire  page</b> when no selected widget";
            ((BaseItem)ChangeFontColor).AutoCollapseOnClick = false;
            ((BaseItem)ChangeFontColor).GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.FontColorItem";
            ((ButtonItem)ChangeFontColor).Image = ((System.Drawing.Image)(resources.GetObject("ChangeFontColor.Image")));
            ((ButtonItem)ChangeFontColor).ImagePaddingHorizontal = 8;
            ((BaseItem)ChangeFontColor).Name = "ChangeFontColor";
            ((BaseItem)ChangeFontColor).Text = "ChangeFontColor";
            ((BaseItem)ChangeFontColor).Tooltip = "Change the <b>Text</b> color";
            ((BaseItem)ChangeBackColor).AutoCollapseOnClick = false;
            ((BaseItem)ChangeBackColor).GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.BackColorItem";
            ((ButtonItem)ChangeBackColor).Image = ((System.Drawing.Image)(resources.GetObject("ChangeBackColor.Image")));
            ((ButtonItem)ChangeBackColor).ImagePaddingHorizontal = 8;
            ((BaseItem)ChangeBackColor).Name = "ChangeBackColor";
            ((BaseItem)ChangeBackColor).Text = "Change back color";
            ((BaseItem)ChangeBackColor).Tooltip = "Change the <b>Fill</b> color";
            ((BaseItem)IntelliTheme_SetBorderColor).AutoCollapseOnClick = false;
            ((BaseItem)IntelliTheme_SetBorderColor).GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.BorderColorItem";
            ((ButtonItem)IntelliTheme_SetBorderColor).Image = ((System.Drawing.Image)(resources.GetObject("IntelliTheme_SetBorderColor.Image")));
            ((ButtonItem)IntelliTheme_SetBorderColor).ImagePaddingHorizontal = 8;
            ((BaseItem)IntelliTheme_SetBorderColor).Name = "IntelliTheme_SetBorderColor";
            ((BaseItem)IntelliTheme_SetBorderColor).Text = "Change border color";
            ((BaseItem)IntelliTheme_SetBorderColor).Tooltip = "Change the <b>Widget border</b> color";
            ((BaseItem)SetCommaStyle).BeginGroup = true;
            ((BaseItem)SetCommaStyle).Category = "Formating";
            ((BaseItem)SetCommaStyle).GlobalName = "SetCommaStyle";
            SetCommaStyle.Image = ((System.Drawing.Image)(resources.GetObject("SetCommaStyle.Image")));
            SetCommaStyle.ImagePaddingHorizontal = 8;
            ((BaseItem)SetCommaStyle).Name = "SetCommaStyle";
            ((BaseItem)SetCommaStyle).Text = "Numeric";
            ((BaseItem)SetCommaStyle).Tooltip = "Format as Number with Thousands Seperator";
            ((BaseItem)SetCurrencyStyle).Category = "Formating";
            ((BaseItem)SetCurrencyStyle).GlobalName = "SetCurrencyStyle";
            SetCurrencyStyle.Image = ((System.Drawing.Image)(resources.GetObject("SetCurrencyStyle.Image")));
            SetCurrencyStyle.ImagePaddingHorizontal = 8;
            ((BaseItem)SetCurrencyStyle).Name = "SetCurrencyStyle";
            ((BaseItem)SetCurrencyStyle).Text = "Currency";
            ((BaseItem)SetCurrencyStyle).Tooltip = "Format as Currency";
            ((BaseItem)SetPercentageStyle).Category = "Formating";
            ((BaseItem)SetPercentageStyle).GlobalName = "SetPercentageStyle";
            SetPercentageStyle.Image = ((System.Drawing.Image)(resources.GetObject("SetPercentageStyle.Image")));
            SetPercentageStyle.ImagePaddingHorizontal = 8;
            ((BaseItem)SetPercentageStyle).Name = "SetPercentageStyle";
            ((BaseItem)SetPercentageStyle).Text = "Percentage";
            ((BaseItem)SetPercentageStyle).Tooltip = "Format as percentage";
            ((BaseItem)IncreaseDecimal).Category = "Formating";
            ((BaseItem)IncreaseDecimal).GlobalName = "IncreaseDecimal";
            IncreaseDecimal.Image = ((System.Drawing.Image)(resources.GetObject("IncreaseDecimal.Image")));
            IncreaseDecimal.ImagePaddingHorizontal = 8;
            ((BaseItem)IncreaseDecimal).Name = "IncreaseDecimal";
            ((BaseItem)IncreaseDecimal).Text = "Increase Decimal";
            ((BaseItem)IncreaseDecimal).Tooltip = "Increase Decimal";
            ((BaseItem)DecreaseDecimal).Category = "Formating";
            ((BaseItem)DecreaseDecimal).GlobalName = "DecreaseDecimal";
            DecreaseDecimal.Image = ((System.Drawing.Image)(resources.GetObject("DecreaseDecimal.Image")));
            DecreaseDecimal.ImagePaddingHorizontal = 8;
            ((BaseItem)DecreaseDecimal).Name = "DecreaseDecimal";
            ((BaseItem)DecreaseDecimal).Text = "Decrease Decimal";
            ((BaseItem)DecreaseDecimal).Tooltip = "Decrease Decimal";
            ((BaseItem)Sheet_RefreshItem).BeginGroup = true;
            ((BaseItem)Sheet_RefreshItem).GlobalItem = false;
            ((BaseItem)Sheet_RefreshItem).GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.RefreshMenuItem";
            Sheet_RefreshItem.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.arrow_refresh;
            Sheet_RefreshItem.ImagePaddingHorizontal = 8;
            ((BaseItem)Sheet_RefreshItem).Name = "Sheet_RefreshItem";
            ((BaseItem)Sheet_RefreshItem).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F5);
            ((BaseItem)Sheet_RefreshItem).Text = "Refresh Data";
            ((BaseItem)Sheet_RefreshItem).Tooltip = "Click to <b>Refresh</b> selection or <b>Expand</b> to  select <b>custom refresh</b>";
            ((Bar)this._contextMenuBars).AntiAlias = true;
            ((Bar)this._contextMenuBars).DockLine = 2;
            ((Bar)this._contextMenuBars).DockSide = DevComponents.DotNetBar.eDockSide.Top;
            ((Bar)this._contextMenuBars).Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            Canvas_MultiSelection,
            DesktopTab_ContextMenu,
            DesktopTab_QuestionContextMenu,
            DesktopTab_SheetContextMenu,
            SlicerElement_ContextMenu});
            ((Bar)this._contextMenuBars).Location = new System.Drawing.Point(0, 178);
            ((Bar)this._contextMenuBars).Name = "_contextMenuBars";
            ((Bar)this._contextMenuBars).Size = new System.Drawing.Size(210, 113);
            ((Bar)this._contextMenuBars).Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            ((Bar)this._contextMenuBars).TabIndex = 17;
            ((Bar)this._contextMenuBars).TabStop = false;
            this.Canvas_MultiSelection.AutoExpandOnClick = true;
            this.Canvas_MultiSelection.ForeColor = System.Drawing.Color.Navy;
            this.Canvas_MultiSelection.ImagePaddingHorizontal = 8;
            ((BaseItem)this.Canvas_MultiSelection).Name = "Canvas_MultiSelection";
            ((BaseItem)this.Canvas_MultiSelection).SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem122,
            buttonItem803,
            buttonItem804,
            labelItem121,
            buttonItem796,
            buttonItem789,
            buttonItem751});
            ((BaseItem)this.Canvas_MultiSelection).Text = "Canvas_MultiSelection";
            labelItem122.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem122.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem122.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem122.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem122).Name = "labelItem122";
            labelItem122.PaddingBottom = 1;
            labelItem122.PaddingLeft = 10;
            labelItem122.PaddingTop = 1;
            labelItem122.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem122).Text = "Clipboard";
            ((BaseItem)buttonItem803).GlobalItem = false;
            ((BaseItem)buttonItem803).GlobalName = "Copy";
            buttonItem803.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem803.Image")));
            buttonItem803.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem803).Name = "buttonItem803";
            ((BaseItem)buttonItem803).Text = "Copy";
            ((BaseItem)buttonItem803).Tooltip = "<b>Copy</b> selection to the <b>Clipboard</b>";
            ((BaseItem)buttonItem804).GlobalItem = false;
            ((BaseItem)buttonItem804).GlobalName = "Cut";
            buttonItem804.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem804.Image")));
            buttonItem804.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem804).Name = "buttonItem804";
            ((BaseItem)buttonItem804).Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlX);
            ((BaseItem)buttonItem804).Text = "Cut";
            ((BaseItem)buttonItem804).Tooltip = "Cut the selection from the document to the clipboard.";
            labelItem121.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem121.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem121.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem121.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem121).Name = "labelItem121";
            labelItem121.PaddingBottom = 1;
            labelItem121.PaddingLeft = 10;
            labelItem121.PaddingTop = 1;
            labelItem121.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem121).Text = "Layout";
            buttonItem796.AutoExpandOnClick = true;
            ((BaseItem)buttonItem796).GlobalName = "menu:Page_AlignElement";
            buttonItem796.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem796.Image")));
            buttonItem796.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem796).Name = "buttonItem796";
            ((BaseItem)buttonItem796).SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem125,
            buttonItem797,
            buttonItem798,
            buttonItem799,
            labelItem126,
            buttonItem800,
            buttonItem801,
            buttonItem802});
            ((BaseItem)buttonItem796).Text = "&Alignment";
            ((BaseItem)buttonItem796).Tooltip = "Change widget <b>alignments</b>.";
            labelItem125.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem125.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem125.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem125.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem125).Name = "labelItem125";
            labelItem125.PaddingBottom = 1;
            labelItem125.PaddingLeft = 10;
            labelItem125.PaddingTop = 1;
            labelItem125.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem125).Text = "Horizontal";
            ((BaseItem)buttonItem797).GlobalName = "Page_AlignLeft";
            buttonItem797.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem797.Image")));
            buttonItem797.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem797).Name = "buttonItem797";
            ((BaseItem)buttonItem797).Text = "Align Lefts";
            ((BaseItem)buttonItem797).Tooltip = "Aligns all selected widgets with the left-most widget.";
            ((BaseItem)buttonItem798).GlobalName = "Page_AlignCenter";
            buttonItem798.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem798.Image")));
            buttonItem798.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem798).Name = "buttonItem798";
            ((BaseItem)buttonItem798).Text = "Align Centers";
            ((BaseItem)buttonItem798).Tooltip = "Aligns all selected widget horizontal centers.";
            ((BaseItem)buttonItem799).GlobalName = "Page_AlignRight";
            buttonItem799.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem799.Image")));
            buttonItem799.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem799).Name = "buttonItem799";
            ((BaseItem)buttonItem799).Text = "Align Rights";
            ((BaseItem)buttonItem799).Tooltip = "Aligns all selected widgets with the right-most widget.";
            labelItem126.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem126.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem126.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem126.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem126).Name = "labelItem126";
            labelItem126.PaddingBottom = 1;
            labelItem126.PaddingLeft = 10;
            labelItem126.PaddingTop = 1;
            labelItem126.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem126).Text = "Vertical";
            ((BaseItem)buttonItem800).GlobalName = "Page_AlignTop";
            buttonItem800.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem800.Image")));
            buttonItem800.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem800).Name = "buttonItem800";
            ((BaseItem)buttonItem800).Text = "Align Tops";
            ((BaseItem)buttonItem800).Tooltip = "Aligns all selected widgets with the top-most widget.";
            ((BaseItem)buttonItem801).GlobalName = "Page_AlignMiddle";
            buttonItem801.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem801.Image")));
            buttonItem801.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem801).Name = "buttonItem801";
            ((BaseItem)buttonItem801).Text = "Align Centers";
            ((BaseItem)buttonItem801).Tooltip = "Aligns all selected widgets vertical centers.";
            ((BaseItem)buttonItem802).GlobalName = "Page_AlignBottom";
            buttonItem802.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem802.Image")));
            buttonItem802.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem802).Name = "buttonItem802";
            ((BaseItem)buttonItem802).Text = "Align Bottoms";
            ((BaseItem)buttonItem802).Tooltip = "Aligns all selected widgets with the bottom-most widget.";
            buttonItem789.AutoExpandOnClick = true;
            ((BaseItem)buttonItem789).GlobalName = "menu:Page_SetSpacing";
            buttonItem789.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem789.Image")));
            buttonItem789.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem789).Name = "buttonItem789";
            ((BaseItem)buttonItem789).SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            labelItem131,
            buttonItem790,
            buttonItem792,
            labelItem134,
            buttonItem791,
            buttonItem793});
            ((BaseItem)buttonItem789).Text = "&Spacing";
            ((BaseItem)buttonItem789).Tooltip = "Change widget <b>auto-spacing</b>.";
            labelItem131.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem131.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem131.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem131.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem131).Name = "labelItem131";
            labelItem131.PaddingBottom = 1;
            labelItem131.PaddingLeft = 10;
            labelItem131.PaddingTop = 1;
            labelItem131.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem131).Text = "Horizontal Spacing";
            ((BaseItem)buttonItem790).GlobalName = "Page_SetDefaultHorizontalSpacing";
            buttonItem790.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem790.Image")));
            buttonItem790.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem790).Name = "buttonItem790";
            ((BaseItem)buttonItem790).Text = "Minimal Spacing";
            ((BaseItem)buttonItem790).Tooltip = "Defines a minimal horizontal spacing between selected widgets.";
            ((BaseItem)buttonItem792).GlobalName = "Page_MakeEqualHorizontalSpacing";
            buttonItem792.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem792.Image")));
            buttonItem792.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem792).Name = "buttonItem792";
            ((BaseItem)buttonItem792).Text = "Same Spacing";
            ((BaseItem)buttonItem792).Tooltip = "Defines the same horizontal spacing between selected widgets.";
            labelItem134.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            labelItem134.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            labelItem134.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            labelItem134.ForeColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            ((BaseItem)labelItem134).Name = "labelItem134";
            labelItem134.PaddingBottom = 1;
            labelItem134.PaddingLeft = 10;
            labelItem134.PaddingTop = 1;
            labelItem134.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            ((BaseItem)labelItem134).Text = "Vertical Spacing";
            ((BaseItem)buttonItem791).GlobalName = "Page_SetDefaultVerticalSpacing";
            buttonItem791.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem791.Image")));
            buttonItem791.ImagePaddingHorizontal = 8;
            ((BaseItem)buttonItem791).Name = "buttonItem791";
            ((BaseItem)buttonItem791).Text = "Minimal Spacing";
            ((BaseItem)buttonItem791).Tooltip = "Defines a minimal vertical spacing between selected widgets.";
            ((BaseItem)buttonItem793).GlobalName = "Page_MakeEqualVerticalSpacing";
            buttonItem793.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem793.Image")));
            buttonItem793.ImagePaddingHorizontal = 8;
        }
    }
}
