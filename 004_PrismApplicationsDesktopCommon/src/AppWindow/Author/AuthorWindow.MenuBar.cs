/*
 * Builds part of the author window's DotNetBar menu system: it creates items, sets the bar
 * manager's colors, dock sites and shortcuts, and fills the File, Edit, View, Insert and Format
 * menus.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;

using Prism;
using DevComponents.DotNetBar.Layout;
using System.Linq;
using System.Windows;
using System.Runtime.ExceptionServices;
using Prism.Applications.Desktop.Common.Controls;
using Prism.Runtime.Common.Resources;

namespace Prism.Applications.Desktop.Common.AppWindow.Author
{
    public partial class AuthorWindow : AppWindowBase, Prism.Runtime.AES.Windows.IStatusBarHost
    {
        #region InitializeComponentPart3

        /// <summary>
        /// Layout is suspended and the bars enter initialization before properties are set. The
        /// preview items reuse the print items' GlobalName values and differ only by Tag, "0"
        /// versus "1".
        /// </summary>
        private void InitializeComponentPart3()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthorWindow));

            this.buttonItem1018 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1019 = new DevComponents.DotNetBar.ButtonItem();

            this.buttonItem1020 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1021 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1022 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1023 = new DevComponents.DotNetBar.ButtonItem();

            this.labelItem292 = new DevComponents.DotNetBar.LabelItem();
            this.comboBoxItem130 = new DevComponents.DotNetBar.ComboBoxItem();
            this.labelItem293 = new DevComponents.DotNetBar.LabelItem();

            this.buttonItem1025 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1026 = new DevComponents.DotNetBar.ButtonItem();

            this.buttonItem1027 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1028 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1029 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1030 = new DevComponents.DotNetBar.ButtonItem();

            this.labelItem294 = new DevComponents.DotNetBar.LabelItem();
            this.comboBoxItem131 = new DevComponents.DotNetBar.ComboBoxItem();
            this.labelItem295 = new DevComponents.DotNetBar.LabelItem();


            this.buttonItem1032 = new DevComponents.DotNetBar.ButtonItem();

            this.labelItem296 = new DevComponents.DotNetBar.LabelItem();
            this.comboBoxItem132 = new DevComponents.DotNetBar.ComboBoxItem();
            this.labelItem297 = new DevComponents.DotNetBar.LabelItem();
            this.comboBoxItem133 = new DevComponents.DotNetBar.ComboBoxItem();
            this.labelItem298 = new DevComponents.DotNetBar.LabelItem();

            this.buttonItem1034 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem299 = new DevComponents.DotNetBar.LabelItem();
            this.comboBoxItem134 = new DevComponents.DotNetBar.ComboBoxItem();
            //
            // _manager
            //

            this._topDockSite.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._menuBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._standartBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._contextMenuBars)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.contextMenuBar2)).BeginInit();
            this.SuspendLayout();

            this._manager.AllowUserBarCustomize = false;
            this._manager.AlwaysShowFullMenus = true;
            this._manager.AutoDispatchShortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.Del));
            this._manager.AutoDispatchShortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.F2));
            this._manager.BottomDockSite = this.barBottomDockSite;
            this._manager.ColorScheme.BarBackground = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this._manager.ColorScheme.BarBackground2 = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(0)));
            this._manager.ColorScheme.BarCaptionBackground = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
            this._manager.ColorScheme.BarCaptionBackground2 = System.Drawing.Color.Empty;
            this._manager.ColorScheme.BarCaptionInactiveBackground = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(0)), ((System.Byte)(64)));
            this._manager.ColorScheme.BarCaptionInactiveText = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(192)));
            this._manager.ColorScheme.BarDockedBorder = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(255)), ((System.Byte)(240)));
            this._manager.ColorScheme.BarFloatingBorder = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(0)));
            this._manager.ColorScheme.BarPopupBorder = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
            this._manager.ColorScheme.BarStripeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(255)), ((System.Byte)(255)));
            this._manager.ColorScheme.CustomizeBackground = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(0)));
            this._manager.ColorScheme.CustomizeBackground2 = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(64)), ((System.Byte)(0)));
            this._manager.ColorScheme.DockSiteBackColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(64)), ((System.Byte)(64)));
            this._manager.ColorScheme.ItemExpandedBackground2 = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
            this._manager.ColorScheme.ItemExpandedBorder = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(0)), ((System.Byte)(0)));
            this._manager.ColorScheme.MenuBarBackground = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(64)), ((System.Byte)(64)));
            this._manager.ColorScheme.MenuBorder = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0)));
            this._manager.ColorScheme.PanelBackground = System.Drawing.Color.FromArgb(((System.Byte)(64)), ((System.Byte)(0)), ((System.Byte)(0)));
            this._manager.ColorScheme.PanelBackground2 = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(64)), ((System.Byte)(64)));
            this._manager.ColorScheme.PanelBorder = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(64)));
            this._manager.ColorScheme.PanelText = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(192)), ((System.Byte)(255)));

            this._manager.DefinitionName = "";
            this._manager.DispatchShortcuts = true;
            this._manager.EnableFullSizeDock = false;
            this._manager.LeftDockSite = this.barLeftDockSite;
            this._manager.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            this._manager.MdiSystemItemVisible = false;
            this._manager.ParentForm = this;
            this._manager.RightDockSite = this.barRightDockSite;
            this._manager.ShowCustomizeContextMenu = false;
            this._manager.ShowShortcutKeysInToolTips = true;
            this._manager.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this._manager.ToolbarBottomDockSite = this.barBottomDockSite;
            this._manager.ToolbarLeftDockSite = this.barLeftDockSite;
            this._manager.ToolbarRightDockSite = this.barRightDockSite;
            this._manager.ToolbarTopDockSite = this._topDockSite;
            this._manager.TopDockSite = this.barTopDockSite;
            this._manager.UseGlobalColorScheme = true;
            // 
            // barBottomDockSite
            // 
            this.barBottomDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barBottomDockSite.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barBottomDockSite.Location = new System.Drawing.Point(0, 262);
            this.barBottomDockSite.Name = "barBottomDockSite";
            this.barBottomDockSite.Size = new System.Drawing.Size(284, 0);
            this.barBottomDockSite.TabIndex = 12;
            this.barBottomDockSite.TabStop = false;
            // 
            // barLeftDockSite
            // 
            this.barLeftDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barLeftDockSite.Dock = System.Windows.Forms.DockStyle.Left;
            this.barLeftDockSite.Location = new System.Drawing.Point(0, 291);
            this.barLeftDockSite.Margin = new System.Windows.Forms.Padding(0);
            this.barLeftDockSite.Name = "barLeftDockSite";
            this.barLeftDockSite.Size = new System.Drawing.Size(0, 0);
            this.barLeftDockSite.TabIndex = 0;
            this.barLeftDockSite.TabStop = false;
            // 
            // barRightDockSite
            // 
            this.barRightDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barRightDockSite.Dock = System.Windows.Forms.DockStyle.Right;
            this.barRightDockSite.Location = new System.Drawing.Point(284, 291);
            this.barRightDockSite.Name = "barRightDockSite";
            this.barRightDockSite.Size = new System.Drawing.Size(0, 0);
            this.barRightDockSite.TabIndex = 10;
            this.barRightDockSite.TabStop = false;
            // 
            // _topDockSite
            // 
            this._topDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this._topDockSite.Controls.Add(this._menuBar);
            this._topDockSite.Controls.Add(this._standartBar);
            this._topDockSite.Controls.Add(this._contextMenuBars);
            this._topDockSite.Dock = System.Windows.Forms.DockStyle.Top;
            this._topDockSite.Location = new System.Drawing.Point(0, 0);
            this._topDockSite.Name = "_topDockSite";
            this._topDockSite.Size = new System.Drawing.Size(284, 291);
            this._topDockSite.TabIndex = 15;
            this._topDockSite.TabStop = false;
            // 
            // _menuBar
            // 
            this._menuBar.AccessibleDescription = "DotNetBar Bar (_menuBar)";
            this._menuBar.AccessibleName = "DotNetBar Bar";
            this._menuBar.AccessibleRole = System.Windows.Forms.AccessibleRole.MenuBar;
            this._menuBar.AlwaysDisplayKeyAccelerators = true;
            this._menuBar.AntiAlias = true;
            this._menuBar.BarType = DevComponents.DotNetBar.eBarType.MenuBar;
            this._menuBar.CanCustomize = false;
            this._menuBar.CanDockBottom = false;
            this._menuBar.CanDockLeft = false;
            this._menuBar.CanDockRight = false;
            this._menuBar.CanDockTab = false;
            this._menuBar.CanUndock = false;
            this._menuBar.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this._menuBar.FadeEffect = true;
            this._menuBar.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this._menuBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem2,
            this.buttonItem8,
            this.buttonItem10,
            this.InsertMenu_MainMenu,
            this.Format_MenuItem,
            this.DataRoot,
            this.Help,
            this.HiddenCommands});
            this._menuBar.ItemSpacing = 5;
            this._menuBar.Location = new System.Drawing.Point(0, 0);
            this._menuBar.MenuBar = true;
            this._menuBar.Name = "_menuBar";
            this._menuBar.Size = new System.Drawing.Size(284, 51);
            this._menuBar.Stretch = true;
            this._menuBar.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this._menuBar.TabIndex = 2;
            this._menuBar.TabStop = false;
            this._menuBar.Text = "Menu Bar";
            this._menuBar.WrapItemsDock = true;
            this._menuBar.WrapItemsFloat = false;
            this._menuBar.PreRender += new DevComponents.DotNetBar.RenderBarEventHandler(this._menuBar_PreRender);
            this._menuBar.PostRender += new DevComponents.DotNetBar.RenderBarEventHandler(this.MenuBar_PostRender);

            // 
            // buttonItem2
            // 
            this.buttonItem2.GlobalName = "menu:File";
            this.buttonItem2.ImagePaddingHorizontal = 8;
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem104,
                    this.NewPrismDocument,
                    this.OpenPrismDocument,
                    this.ENV_OpenInViewer,
                    this.OpenRecentButtonMenu,
                    this._currDocLabel,
                    this.PDOC_Publish_Menu,
                    this.PDOC_EditPrismDocumentScheduledCommand,
                    this.PDOC_ShowDocumentProperties,
                    this.SavePrismDocument,
                    this.SaveAsPrismDocument,
                    this.SaveQuestionToRepository,
                    this.ClosePrismDocument,
                    this.labelItem206,
                    this.CD_ShowContactManagement,
                    this.labelItem105,
                    this._btnExportToPDF,
                    this.PageSetupButton,
                    this.PrintMenu,
                    this.PrintPreviewMenu,
                    this.labelItem107,
                    this.Prism_ExitPrism});
            this.buttonItem2.Text = "&File";
            // 
            // labelItem104
            // 
            this.labelItem104.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem104.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem104.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem104.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem104.Name = "labelItem104";
            this.labelItem104.PaddingBottom = 1;
            this.labelItem104.PaddingLeft = 10;
            this.labelItem104.PaddingTop = 1;
            this.labelItem104.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem104.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem208});
            this.labelItem104.Text = "Windows & Documents ";

            this.labelItem208.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem208.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem208.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem208.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem208.Name = "labelItem208";
            this.labelItem208.PaddingBottom = 1;
            this.labelItem208.PaddingLeft = 10;
            this.labelItem208.PaddingTop = 1;
            this.labelItem208.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem208.Text = "Exit";

            // 
            // NewPrismDocument
            // 
            this.NewPrismDocument.GlobalItem = false;
            this.NewPrismDocument.GlobalName = "NewPrismDocument";
            this.NewPrismDocument.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.document;
            this.NewPrismDocument.ImagePaddingHorizontal = 8;
            this.NewPrismDocument.Name = "NewPrismDocument";
            this.NewPrismDocument.Shortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.CtrlN));
            this.NewPrismDocument.Text = "&New";
            this.NewPrismDocument.Tooltip = "Create a new document.";
            //
            // OpenPrismDocument
            // 
            this.OpenPrismDocument.GlobalItem = false;
            this.OpenPrismDocument.GlobalName = "OpenPrismDocument";
            this.OpenPrismDocument.Image = ((System.Drawing.Image)(resources.GetObject("OpenPrismDocument.Image")));
            this.OpenPrismDocument.ImagePaddingHorizontal = 8;
            this.OpenPrismDocument.Name = "OpenPrismDocument";
            this.OpenPrismDocument.Shortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.CtrlO));
            this.OpenPrismDocument.Text = "&Open";
            this.OpenPrismDocument.Tooltip = "Open an existing document.";
            // 
            // ENV_OpenInViewer
            // 
            this.ENV_OpenInViewer.GlobalName = "ENV_OpenInViewer";
            this.ENV_OpenInViewer.ImagePaddingHorizontal = 8;
            this.ENV_OpenInViewer.Name = "ENV_OpenInViewer";
            this.ENV_OpenInViewer.Text = "Open in &Viewer";
            this.ENV_OpenInViewer.Tooltip = "Open an existing document in <b>BI Studio Viewer</b>.";
            // 
            // OpenRecentButtonMenu
            // 
            this.OpenRecentButtonMenu.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.RecentDocumentsItem";
            this.OpenRecentButtonMenu.ImagePaddingHorizontal = 8;
            this.OpenRecentButtonMenu.Name = "OpenRecentButtonMenu";
            this.OpenRecentButtonMenu.Text = "Recent Documents";
            this.OpenRecentButtonMenu.Tooltip = "Recently used documents.";
            // 
            // _currDocLabel
            // 
            this._currDocLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this._currDocLabel.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this._currDocLabel.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this._currDocLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this._currDocLabel.GlobalName = "CurrentDocumentLabel";
            this._currDocLabel.Name = "_currDocLabel";
            this._currDocLabel.PaddingBottom = 1;
            this._currDocLabel.PaddingLeft = 10;
            this._currDocLabel.PaddingTop = 1;
            this._currDocLabel.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this._currDocLabel.Text = "Current Document";
            // 
            // PDOC_Publish_Menu
            // 
            this.PDOC_Publish_Menu.GlobalName = "PDOC_Publish";
            this.PDOC_Publish_Menu.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.globe;
            this.PDOC_Publish_Menu.ImagePaddingHorizontal = 8;
            this.PDOC_Publish_Menu.Name = "PDOC_Publish_Menu";
            this.PDOC_Publish_Menu.Text = "Publish...";
            this.PDOC_Publish_Menu.Tooltip = "Publish the document to Prism Web Server.";
            // 
            // PDOC_EditPrismDocumentScheduledCommand
            // 
            this.PDOC_EditPrismDocumentScheduledCommand.GlobalName = "PDOC_EditPrismDocumentScheduledCommand";
            this.PDOC_EditPrismDocumentScheduledCommand.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.refreshtimer;
            this.PDOC_EditPrismDocumentScheduledCommand.ImagePaddingHorizontal = 8;
            this.PDOC_EditPrismDocumentScheduledCommand.Name = "PDOC_EditPrismDocumentScheduledCommand";
            this.PDOC_EditPrismDocumentScheduledCommand.Text = "Schedule <b>Automatic Refresh</b>...";
            this.PDOC_EditPrismDocumentScheduledCommand.Tooltip = "Define how your document should be scheduled for automatic refresh.";
            // 
            // PDOC_ShowDocumentProperties
            // 
            this.PDOC_ShowDocumentProperties.GlobalName = "PDOC_ShowDocumentProperties";
            this.PDOC_ShowDocumentProperties.ImagePaddingHorizontal = 8;
            this.PDOC_ShowDocumentProperties.Name = "PDOC_ShowDocumentProperties";
            this.PDOC_ShowDocumentProperties.Text = "<b>Distribution</b> Properties...";
            this.PDOC_ShowDocumentProperties.Visible = false;
            this.PDOC_ShowDocumentProperties.Tooltip = "Modify the Document Distribution Properties.";
            // 
            // SavePrismDocument
            // 
            this.SavePrismDocument.BeginGroup = true;
            this.SavePrismDocument.GlobalItem = false;
            this.SavePrismDocument.GlobalName = "SavePrismDocument";
            this.SavePrismDocument.ImagePaddingHorizontal = 8;
            this.SavePrismDocument.Name = "SavePrismDocument";
            this.SavePrismDocument.Shortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.CtrlS));
            this.SavePrismDocument.Text = "&Save";
            this.SavePrismDocument.Tooltip = "Save this document.";
            // 
            // SaveAsPrismDocument
            // 
            this.SaveAsPrismDocument.GlobalItem = false;
            this.SaveAsPrismDocument.GlobalName = "SaveAsPrismDocument";
            this.SaveAsPrismDocument.ImagePaddingHorizontal = 8;
            this.SaveAsPrismDocument.Name = "SaveAsPrismDocument";
            this.SaveAsPrismDocument.Text = "Save &As...";
            this.SaveAsPrismDocument.Tooltip = "Save this document under a <b>different name.</b>";
            // 
            // SaveQuestionToRepository
            // 
            this.SaveQuestionToRepository.GlobalItem = false;
            this.SaveQuestionToRepository.GlobalName = "SaveQuestionToRepository";
            this.SaveQuestionToRepository.Image = ((System.Drawing.Image)(resources.GetObject("SaveQuestionToRepository.Image")));
            this.SaveQuestionToRepository.ImagePaddingHorizontal = 8;
            this.SaveQuestionToRepository.Name = "SaveQuestionToRepository";
            this.SaveQuestionToRepository.Text = "Save Question in Repository";
            this.SaveQuestionToRepository.Tooltip = "Save the <b>active question</b> to the <b>Repository</b>.";
            this.SaveQuestionToRepository.Visible = false;
            // 
            // ClosePrismDocument
            // 
            this.ClosePrismDocument.GlobalItem = false;
            this.ClosePrismDocument.GlobalName = "ClosePrismDocument";
            this.ClosePrismDocument.ImagePaddingHorizontal = 8;
            this.ClosePrismDocument.Name = "ClosePrismDocument";
            this.ClosePrismDocument.Text = "&Close";
            this.ClosePrismDocument.Tooltip = "Close current document.";
            // 
            // labelItem206
            // 
            this.labelItem206.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem206.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem206.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem206.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem206.Name = "labelItem206";
            this.labelItem206.PaddingBottom = 1;
            this.labelItem206.PaddingLeft = 10;
            this.labelItem206.PaddingTop = 1;
            this.labelItem206.Visible = false;
            this.labelItem206.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem206.Text = "Management & Tools";
            // 
            // CD_ShowContactManagement
            // 
            this.CD_ShowContactManagement.GlobalName = "CD_ShowContactManagement";
            this.CD_ShowContactManagement.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.kontact_contacts_2_;
            this.CD_ShowContactManagement.ImagePaddingHorizontal = 8;
            this.CD_ShowContactManagement.Name = "CD_ShowContactManagement";
            this.CD_ShowContactManagement.Visible = false;
            this.CD_ShowContactManagement.Text = "Manage <b>Contacts</b>...";
            this.CD_ShowContactManagement.Tooltip = "Add/Removei/Import <b>Contacts</b>.";
            // 
            // labelItem105
            // 
            this.labelItem105.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem105.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem105.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem105.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem105.Name = "labelItem105";
            this.labelItem105.PaddingBottom = 1;
            this.labelItem105.PaddingLeft = 10;
            this.labelItem105.PaddingTop = 1;
            this.labelItem105.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem105.Text = "Printing & PDF Export";
            // 
            // _btnExportToPDF
            // 
            this._btnExportToPDF.GlobalName = "PDOC_ExportToPDF";
            this._btnExportToPDF.ImagePaddingHorizontal = 8;
            this._btnExportToPDF.Name = "_btnExportToPDF";
            this._btnExportToPDF.Text = "&Export to PDF...";
            this._btnExportToPDF.Tooltip = "Export your document to PDF format.";
            // 
            // PageSetupButton
            // 
            this.PageSetupButton.BeginGroup = true;
            this.PageSetupButton.GlobalName = "PageSetup";
            this.PageSetupButton.ImagePaddingHorizontal = 8;
            this.PageSetupButton.Name = "PageSetupButton";
            this.PageSetupButton.Text = "Page Set&up...";
            this.PageSetupButton.Tooltip = "Setup the printer page.";
            // 
            // PrintMenu
            // 
            this.PrintMenu.GlobalName = "menu:Print";
            this.PrintMenu.Image = ((System.Drawing.Image)(resources.GetObject("PrintMenu.Image")));
            this.PrintMenu.ImagePaddingHorizontal = 8;
            this.PrintMenu.Name = "PrintMenu";
            this.PrintMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.PrintAll,
            this.PrintCurrentPage});
            this.PrintMenu.Text = "&Print";
            this.PrintMenu.Tooltip = "Print.";
            // 
            // PrintAll
            // 
            this.PrintAll.GlobalItem = false;
            this.PrintAll.GlobalName = "PrintAll";
            this.PrintAll.ImagePaddingHorizontal = 8;
            this.PrintAll.Name = "PrintAll";
            this.PrintAll.Tag = "1";
            this.PrintAll.Text = "Print &All";
            this.PrintAll.Tooltip = "Print the entire document.";
            // 
            // PrintCurrentPage
            // 
            this.PrintCurrentPage.GlobalItem = false;
            this.PrintCurrentPage.GlobalName = "PrintCurrentPage";
            this.PrintCurrentPage.ImagePaddingHorizontal = 8;
            this.PrintCurrentPage.Name = "PrintCurrentPage";
            this.PrintCurrentPage.Tag = "1";
            this.PrintCurrentPage.Text = "Print &Page";
            this.PrintCurrentPage.Tooltip = "Print the active page.";
            // 
            // PrintPreviewMenu
            // 
            this.PrintPreviewMenu.GlobalName = "menu:PrintPreview";
            this.PrintPreviewMenu.Image = ((System.Drawing.Image)(resources.GetObject("PrintPreviewMenu.Image")));
            this.PrintPreviewMenu.ImagePaddingHorizontal = 8;
            this.PrintPreviewMenu.Name = "PrintPreviewMenu";
            this.PrintPreviewMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem3,
            this.buttonItem4});
            this.PrintPreviewMenu.Text = "Print Pre&view";
            this.PrintPreviewMenu.Tooltip = "Preview before printing.";
            // 
            // buttonItem3
            // 
            this.buttonItem3.GlobalItem = false;
            this.buttonItem3.GlobalName = "PrintAll";
            this.buttonItem3.ImagePaddingHorizontal = 8;
            this.buttonItem3.Name = "buttonItem3";
            this.buttonItem3.Tag = "0";
            this.buttonItem3.Text = "Preview &All";
            this.buttonItem3.Tooltip = "Preview the entire document.";
            // 
            // buttonItem4
            // 
            this.buttonItem4.GlobalItem = false;
            this.buttonItem4.GlobalName = "PrintCurrentPage";
            this.buttonItem4.ImagePaddingHorizontal = 8;
            this.buttonItem4.Name = "buttonItem4";
            this.buttonItem4.Tag = "0";
            this.buttonItem4.Text = "Preview &Page";
            this.buttonItem4.Tooltip = "Preview the active page.";
            // 
            // labelItem107
            // 
            this.labelItem107.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem107.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem107.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem107.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem107.Name = "labelItem107";
            this.labelItem107.PaddingBottom = 1;
            this.labelItem107.PaddingLeft = 10;
            this.labelItem107.PaddingTop = 1;
            this.labelItem107.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem107.Text = "Exit";
            // 
            // Prism_ExitPrism
            // 
            this.Prism_ExitPrism.GlobalName = "Prism_ExitPrism";
            this.Prism_ExitPrism.ImagePaddingHorizontal = 8;
            this.Prism_ExitPrism.Name = "Prism_ExitPrism";
            this.Prism_ExitPrism.Text = "E&xit Prism BI Studio";
            this.Prism_ExitPrism.Tooltip = "Close the active application window.";
            // 
            // buttonItem8
            // 
            this.buttonItem8.GlobalName = "menu:Edit";
            this.buttonItem8.ImagePaddingHorizontal = 8;
            this.buttonItem8.Name = "buttonItem8";
            this.buttonItem8.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.labelItem110,
                this.Copy,
                this.buttonItem9,
                this.buttonItem13,
                this.Cut,
                this.Paste,
                this.labelItem111,
                this.Page_SelectAll});
            this.buttonItem8.Text = "&Edit";
            // 
            // labelItem110
            // 
            this.labelItem110.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem110.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem110.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem110.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem110.Name = "labelItem110";
            this.labelItem110.PaddingBottom = 1;
            this.labelItem110.PaddingLeft = 10;
            this.labelItem110.PaddingTop = 1;
            this.labelItem110.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem110.Text = "Clipboard";
            // 
            // Copy
            // 
            this.Copy.GlobalItem = false;
            this.Copy.GlobalName = "Copy";
            this.Copy.Image = ((System.Drawing.Image)(resources.GetObject("Copy.Image")));
            this.Copy.ImagePaddingHorizontal = 8;
            this.Copy.Name = "Copy";
            this.Copy.Shortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.CtrlC));
            this.Copy.Text = "&Copy";
            this.Copy.Tooltip = "<b>Copy</b> selection to the <b>Clipboard</b>";
            // 
            // buttonItem9
            // 
            this.buttonItem9.GlobalName = "Widget_CopyVisualToClipboard";
            this.buttonItem9.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.copy_as_image;
            this.buttonItem9.ImagePaddingHorizontal = 8;
            this.buttonItem9.Name = "buttonItem9";
            this.buttonItem9.Text = "Copy as Image ";
            this.buttonItem9.Tooltip = "<b>Copy</b> as image.";
            // 
            // buttonItem13
            // 
            this.buttonItem13.GlobalName = "Widget_CopyDataToClipboard";
            this.buttonItem13.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.copy_data;
            this.buttonItem13.ImagePaddingHorizontal = 8;
            this.buttonItem13.Name = "buttonItem13";
            this.buttonItem13.Text = "Copy Data-Behind";
            this.buttonItem13.Tooltip = "<b>Copy</b> values.";
            // 
            // Cut
            // 
            this.Cut.BeginGroup = true;
            this.Cut.GlobalName = "Cut";
            this.Cut.Image = ((System.Drawing.Image)(resources.GetObject("Cut.Image")));
            this.Cut.ImagePaddingHorizontal = 8;
            this.Cut.Name = "Cut";
            this.Cut.Shortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.CtrlX));
            this.Cut.Text = "Cu&t";
            this.Cut.Tooltip = "Cut the selection from the document to the clipboard.";
            // 
            // Paste
            // 
            this.Paste.Enabled = false;
            this.Paste.GlobalName = "Paste";
            this.Paste.Image = ((System.Drawing.Image)(resources.GetObject("Paste.Image")));
            this.Paste.ImagePaddingHorizontal = 8;
            this.Paste.Name = "Paste";
            this.Paste.Shortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.CtrlV));
            this.Paste.Text = "Paste";
            this.Paste.Tooltip = "<b>Paste</b>";
            // 
            // labelItem111
            // 
            this.labelItem111.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem111.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem111.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem111.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem111.Name = "labelItem111";
            this.labelItem111.PaddingBottom = 1;
            this.labelItem111.PaddingLeft = 10;
            this.labelItem111.PaddingTop = 1;
            this.labelItem111.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem111.Text = "Selection";
            // 
            // Page_SelectAll
            // 
            this.Page_SelectAll.GlobalName = "Page_SelectAll";
            this.Page_SelectAll.ImagePaddingHorizontal = 8;
            this.Page_SelectAll.Name = "Page_SelectAll";
            this.Page_SelectAll.Shortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.CtrlA));
            this.Page_SelectAll.Text = "Select A&ll";
            this.Page_SelectAll.Tooltip = "Select all widgets in the active page";
            // 
            // buttonItem10
            // 
            this.buttonItem10.GlobalName = "menu:View";
            this.buttonItem10.ImagePaddingHorizontal = 8;
            this.buttonItem10.Name = "buttonItem10";
            this.buttonItem10.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem115,
            this.PrismDocument_SwitchToReader_Menu,
            this.labelItem207,
            this.buttonItem70,
            this.WindowSchemeColor,
            this.labelItem113,
            this.PDoc_PageMarginsVisiblity_MENU,
            this.PDoc_PageBreaksState_Menu,
            this.labelItem114,
            this.ZoomIn,
            this.ZoomOut,
            this.Menu_Page_AutoFitWidth,
            this.Menu_Page_AutoFitPage});
            this.buttonItem10.Text = "&View";
            // 
            // labelItem115
            // 
            this.labelItem115.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem115.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem115.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem115.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem115.Name = "labelItem115";
            this.labelItem115.PaddingBottom = 1;
            this.labelItem115.PaddingLeft = 10;
            this.labelItem115.PaddingTop = 1;
            this.labelItem115.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem115.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                    this.ENV_ToggleFullScreen});
            this.labelItem115.Text = "Document";
            // 
            // ENV_ToggleFullScreen
            // 
            this.ENV_ToggleFullScreen.GlobalName = "ENV_ToggleFullScreen";
            this.ENV_ToggleFullScreen.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.toggleFullScreen;
            this.ENV_ToggleFullScreen.ImagePaddingHorizontal = 8;
            this.ENV_ToggleFullScreen.Name = "ENV_ToggleFullScreen";
            this.ENV_ToggleFullScreen.Shortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.F11));
            this.ENV_ToggleFullScreen.Text = "Full Screen";
            this.ENV_ToggleFullScreen.Tooltip = "Switch to <b>Full Screen</b> Mode.";
            // 
            // PrismDocument_SwitchToReader_Menu
            // 
            this.PrismDocument_SwitchToReader_Menu.GlobalName = "PrismDocument_SwitchToReader";
            this.PrismDocument_SwitchToReader_Menu.ImagePaddingHorizontal = 8;
            this.PrismDocument_SwitchToReader_Menu.Name = "PrismDocument_SwitchToReader_Menu";
            this.PrismDocument_SwitchToReader_Menu.Shortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.F7));
            this.PrismDocument_SwitchToReader_Menu.Text = "Open in <font color=\"#3F3F3F\"><b>&Viewer</b></font>";
            this.PrismDocument_SwitchToReader_Menu.Tooltip = "Preview document in BI Studio Viewer";
            // 
            // labelItem207
            // 
            this.labelItem207.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem207.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem207.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem207.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem207.Name = "labelItem207";
            this.labelItem207.PaddingBottom = 1;
            this.labelItem207.PaddingLeft = 10;
            this.labelItem207.PaddingTop = 1;
            this.labelItem207.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem207.Text = "Look and Feel";
            // 
            // buttonItem70
            // 
            this.buttonItem70.GlobalName = "ENV_ToggleFullScreen";
            this.buttonItem70.ImagePaddingHorizontal = 8;
            this.buttonItem70.Name = "buttonItem70";
            this.buttonItem70.Shortcuts.Add((DevComponents.DotNetBar.eShortcut)(DevComponents.DotNetBar.eShortcut.F11));
            this.buttonItem70.Text = "Full Screen";
            this.buttonItem70.Tooltip = "Switch to <b>Full Screen</b> Mode.";
            // 
            // WindowSchemeColor
            // 
            this.WindowSchemeColor.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.ColorSchemeMenuItem";
            this.WindowSchemeColor.ImagePaddingHorizontal = 8;
            this.WindowSchemeColor.Name = "WindowSchemeColor";
            this.WindowSchemeColor.Text = "Color Scheme";
            // 
            // labelItem113
            // 
            this.labelItem113.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem113.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem113.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem113.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem113.Name = "labelItem113";
            this.labelItem113.PaddingBottom = 1;
            this.labelItem113.PaddingLeft = 10;
            this.labelItem113.PaddingTop = 1;
            this.labelItem113.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem113.Text = "Printing Layout";
            // 
            // PDoc_PageMarginsVisiblity_MENU
            // 
            this.PDoc_PageMarginsVisiblity_MENU.GlobalName = "PDoc_PageMarginsVisiblity";
            this.PDoc_PageMarginsVisiblity_MENU.ImagePaddingHorizontal = 8;
            this.PDoc_PageMarginsVisiblity_MENU.Name = "PDoc_PageMarginsVisiblity_MENU";
            this.PDoc_PageMarginsVisiblity_MENU.Text = "Show Page &Margins";
            this.PDoc_PageMarginsVisiblity_MENU.Tooltip = "Show/Hide printer page margins.";
            // 
            // PDoc_PageBreaksState_Menu
            // 
            this.PDoc_PageBreaksState_Menu.GlobalName = "PDoc_PageBreaksState";
            this.PDoc_PageBreaksState_Menu.ImagePaddingHorizontal = 8;
            this.PDoc_PageBreaksState_Menu.Name = "PDoc_PageBreaksState_Menu";
            this.PDoc_PageBreaksState_Menu.Text = "Show Page &Breaks";
            this.PDoc_PageBreaksState_Menu.Tooltip = "Show/Hide printer page breaks";
            // 
            // labelItem114
            // 
            this.labelItem114.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem114.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem114.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem114.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem114.Name = "labelItem114";
            this.labelItem114.PaddingBottom = 1;
            this.labelItem114.PaddingLeft = 10;
            this.labelItem114.PaddingTop = 1;
            this.labelItem114.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem114.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                    this.labelItem108});
            this.labelItem114.Text = "Zoom";
            // 
            // labelItem108
            // 
            this.labelItem108.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem108.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem108.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem108.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem108.Name = "labelItem108";
            this.labelItem108.PaddingBottom = 1;
            this.labelItem108.PaddingLeft = 10;
            this.labelItem108.PaddingTop = 1;
            this.labelItem108.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem108.Text = "Zoom";
            // 
            // ZoomIn
            // 
            this.ZoomIn.GlobalItem = false;
            this.ZoomIn.GlobalName = "ZoomIn";
            this.ZoomIn.Image = ((System.Drawing.Image)(resources.GetObject("ZoomIn.Image")));
            this.ZoomIn.ImagePaddingHorizontal = 8;
            this.ZoomIn.Name = "ZoomIn";
            this.ZoomIn.Text = "Zoom &In";
            this.ZoomIn.Tooltip = "Zoom in.";
            // 
            // ZoomOut
            // 
            this.ZoomOut.GlobalItem = false;
            this.ZoomOut.GlobalName = "ZoomOut";
            this.ZoomOut.Image = ((System.Drawing.Image)(resources.GetObject("ZoomOut.Image")));
            this.ZoomOut.ImagePaddingHorizontal = 8;
            this.ZoomOut.Name = "ZoomOut";
            this.ZoomOut.Text = "Zoom &Out";
            this.ZoomOut.Tooltip = "Zoom out.";
            // 
            // Menu_Page_AutoFitWidth
            // 
            this.Menu_Page_AutoFitWidth.GlobalName = "Page_AutoFitWidth";
            this.Menu_Page_AutoFitWidth.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.fitToWidth;
            this.Menu_Page_AutoFitWidth.ImagePaddingHorizontal = 8;
            this.Menu_Page_AutoFitWidth.Name = "Menu_Page_AutoFitWidth";
            this.Menu_Page_AutoFitWidth.Text = "Page &Width";
            this.Menu_Page_AutoFitWidth.Tooltip = "Zoom to see the entire width of the page.";
            // 
            // Menu_Page_AutoFitPage
            // 
            this.Menu_Page_AutoFitPage.GlobalName = "Page_AutoFitPage";
            this.Menu_Page_AutoFitPage.Image = global::Prism.Applications.Desktop.Common.Properties.Resources.fitToPage;
            this.Menu_Page_AutoFitPage.ImagePaddingHorizontal = 8;
            this.Menu_Page_AutoFitPage.Name = "Menu_Page_AutoFitPage";
            this.Menu_Page_AutoFitPage.Text = "Whole P&age";
            this.Menu_Page_AutoFitPage.Tooltip = "Zoom to see entire page.";
            // 
            // InsertMenu_MainMenu
            // 
            this.InsertMenu_MainMenu.GlobalItem = false;
            this.InsertMenu_MainMenu.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.InsertMenuItem";
            this.InsertMenu_MainMenu.ImagePaddingHorizontal = 8;
            this.InsertMenu_MainMenu.Name = "InsertMenu_MainMenu";
            this.InsertMenu_MainMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.PagesLabel,
            this.AddSheet,
            this.AddQuestion});
            this.InsertMenu_MainMenu.Text = "&Insert";
            // 
            // PagesLabel
            // 
            this.PagesLabel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.PagesLabel.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.PagesLabel.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.PagesLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.PagesLabel.Name = "PagesLabel";
            this.PagesLabel.PaddingBottom = 1;
            this.PagesLabel.PaddingLeft = 10;
            this.PagesLabel.PaddingTop = 1;
            this.PagesLabel.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.PagesLabel.Text = "Pages";
            // 
            // AddSheet
            // 
            this.AddSheet.GlobalItem = false;
            this.AddSheet.GlobalName = "AddSheet";
            this.AddSheet.Image = ((System.Drawing.Image)(resources.GetObject("AddSheet.Image")));
            this.AddSheet.ImagePaddingHorizontal = 8;
            this.AddSheet.Name = "AddSheet";
            this.AddSheet.Text = "Sheet";
            this.AddSheet.Tooltip = "Insert a new Sheet.";
            // 
            // AddQuestion
            // 
            this.AddQuestion.GlobalName = "AddQuestion";
            this.AddQuestion.Image = ((System.Drawing.Image)(resources.GetObject("AddQuestion.Image")));
            this.AddQuestion.ImagePaddingHorizontal = 8;
            this.AddQuestion.Name = "AddQuestion";
            this.AddQuestion.Text = "Question";
            this.AddQuestion.Tooltip = "Insert a new Question.";
            // 
            // Format_MenuItem
            // 
            this.Format_MenuItem.GlobalName = "menu:Format";
            this.Format_MenuItem.ImagePaddingHorizontal = 8;
            this.Format_MenuItem.Name = "Format_MenuItem";
            this.Format_MenuItem.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
                this.labelItem118,
                this.Menu_Page_AlignElement,
                this.buttonItem308,
                this.Menu_Sheet_AlignElementDimension,
                this.Element_Ordering_Menu,
                this.labelItem119,
                this.SetTitleVisiblity,
                this.labelItem120,
                this.PageDocument_ShowPageSettings});
            this.Format_MenuItem.Text = "F&ormat";
            // 
            // labelItem118
            // 
            this.labelItem118.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem118.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem118.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem118.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem118.Name = "labelItem118";
            this.labelItem118.PaddingBottom = 1;
            this.labelItem118.PaddingLeft = 10;
            this.labelItem118.PaddingTop = 1;
            this.labelItem118.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem118.Text = "Widgets Layout";
            // 
            // Menu_Page_AlignElement
            // 
            this.Menu_Page_AlignElement.AutoExpandOnClick = true;
            this.Menu_Page_AlignElement.GlobalName = "menu:Page_AlignElement";
            this.Menu_Page_AlignElement.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Page_AlignElement.Image")));
            this.Menu_Page_AlignElement.ImagePaddingHorizontal = 8;
            this.Menu_Page_AlignElement.Name = "Menu_Page_AlignElement";
            this.Menu_Page_AlignElement.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem123,
            this.Menu_Page_AlignLeft,
            this.Menu_Page_AlignCenter,
            this.Menu_Page_AlignRight,
            this.labelItem124,
            this.Menu_Page_AlignTop,
            this.Menu_Page_AlignMiddle,
            this.Menu_Page_AlignBottom});
            this.Menu_Page_AlignElement.Text = "&Alignment";
            this.Menu_Page_AlignElement.Tooltip = "Change widget <b>alignments</b>.";
            // 
            // labelItem123
            // 
            this.labelItem123.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem123.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem123.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem123.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem123.Name = "labelItem123";
            this.labelItem123.PaddingBottom = 1;
            this.labelItem123.PaddingLeft = 10;
            this.labelItem123.PaddingTop = 1;
            this.labelItem123.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem123.Text = "Horizontal";
            // 
            // Menu_Page_AlignLeft
            // 
            this.Menu_Page_AlignLeft.GlobalName = "Page_AlignLeft";
            this.Menu_Page_AlignLeft.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Page_AlignLeft.Image")));
            this.Menu_Page_AlignLeft.ImagePaddingHorizontal = 8;
            this.Menu_Page_AlignLeft.Name = "Menu_Page_AlignLeft";
            this.Menu_Page_AlignLeft.Text = "Align Lefts";
            this.Menu_Page_AlignLeft.Tooltip = "Aligns all selected widgets with the left-most widget.";
            // 
            // Menu_Page_AlignCenter
            // 
            this.Menu_Page_AlignCenter.GlobalName = "Page_AlignCenter";
            this.Menu_Page_AlignCenter.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Page_AlignCenter.Image")));
            this.Menu_Page_AlignCenter.ImagePaddingHorizontal = 8;
            this.Menu_Page_AlignCenter.Name = "Menu_Page_AlignCenter";
            this.Menu_Page_AlignCenter.Text = "Align Centers";
            this.Menu_Page_AlignCenter.Tooltip = "Aligns all selected widget horizontal centers.";
            // 
            // Menu_Page_AlignRight
            // 
            this.Menu_Page_AlignRight.GlobalName = "Page_AlignRight";
            this.Menu_Page_AlignRight.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Page_AlignRight.Image")));
            this.Menu_Page_AlignRight.ImagePaddingHorizontal = 8;
            this.Menu_Page_AlignRight.Name = "Menu_Page_AlignRight";
            this.Menu_Page_AlignRight.Text = "Align Rights";
            this.Menu_Page_AlignRight.Tooltip = "Aligns all selected widgets with the right-most widget.";
            // 
            // labelItem124
            // 
            this.labelItem124.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem124.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem124.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem124.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem124.Name = "labelItem124";
            this.labelItem124.PaddingBottom = 1;
            this.labelItem124.PaddingLeft = 10;
            this.labelItem124.PaddingTop = 1;
            this.labelItem124.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem124.Text = "Vertical";
            // 
            // Menu_Page_AlignTop
            // 
            this.Menu_Page_AlignTop.GlobalName = "Page_AlignTop";
            this.Menu_Page_AlignTop.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Page_AlignTop.Image")));
            this.Menu_Page_AlignTop.ImagePaddingHorizontal = 8;
            this.Menu_Page_AlignTop.Name = "Menu_Page_AlignTop";
            this.Menu_Page_AlignTop.Text = "Align Tops";
            this.Menu_Page_AlignTop.Tooltip = "Aligns all selected widgets with the top-most widget.";
            // 
            // Menu_Page_AlignMiddle
            // 
            this.Menu_Page_AlignMiddle.GlobalName = "Page_AlignMiddle";
            this.Menu_Page_AlignMiddle.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Page_AlignMiddle.Image")));
            this.Menu_Page_AlignMiddle.ImagePaddingHorizontal = 8;
            this.Menu_Page_AlignMiddle.Name = "Menu_Page_AlignMiddle";
            this.Menu_Page_AlignMiddle.Text = "Align Centers";
            this.Menu_Page_AlignMiddle.Tooltip = "Aligns all selected widgets vertical centers.";
            // 
            // Menu_Page_AlignBottom
            // 
            this.Menu_Page_AlignBottom.GlobalName = "Page_AlignBottom";
            this.Menu_Page_AlignBottom.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Page_AlignBottom.Image")));
            this.Menu_Page_AlignBottom.ImagePaddingHorizontal = 8;
            this.Menu_Page_AlignBottom.Name = "Menu_Page_AlignBottom";
            this.Menu_Page_AlignBottom.Text = "Align Bottoms";
            this.Menu_Page_AlignBottom.Tooltip = "Aligns all selected widgets with the bottom-most widget.";
            // 
            // buttonItem308
            // 
            this.buttonItem308.AutoExpandOnClick = true;
            this.buttonItem308.GlobalName = "menu:Page_SetSpacing";
            this.buttonItem308.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem308.Image")));
            this.buttonItem308.ImagePaddingHorizontal = 8;
            this.buttonItem308.Name = "buttonItem308";
            this.buttonItem308.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem129,
            this.buttonItem332,
            this.buttonItem358,
            this.labelItem130,
            this.buttonItem343,
            this.buttonItem369});
            this.buttonItem308.Text = "&Spacing";
            this.buttonItem308.Tooltip = "Change widget <b>auto-spacing</b>.";
            // 
            // labelItem129
            // 
            this.labelItem129.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem129.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem129.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem129.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem129.Name = "labelItem129";
            this.labelItem129.PaddingBottom = 1;
            this.labelItem129.PaddingLeft = 10;
            this.labelItem129.PaddingTop = 1;
            this.labelItem129.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem129.Text = "Horizontal Spacing";
            // 
            // buttonItem332
            // 
            this.buttonItem332.GlobalName = "Page_SetDefaultHorizontalSpacing";
            this.buttonItem332.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem332.Image")));
            this.buttonItem332.ImagePaddingHorizontal = 8;
            this.buttonItem332.Name = "buttonItem332";
            this.buttonItem332.Text = "Minimal Spacing";
            this.buttonItem332.Tooltip = "Defines a minimal horizontal spacing between selected widgets.";
            // 
            // buttonItem358
            // 
            this.buttonItem358.GlobalName = "Page_MakeEqualHorizontalSpacing";
            this.buttonItem358.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem358.Image")));
            this.buttonItem358.ImagePaddingHorizontal = 8;
            this.buttonItem358.Name = "buttonItem358";
            this.buttonItem358.Text = "Same Spacing";
            this.buttonItem358.Tooltip = "Defines the same horizontal spacing between selected widgets.";
            // 
            // labelItem130
            // 
            this.labelItem130.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(221)), ((System.Byte)(231)), ((System.Byte)(238)));
            this.labelItem130.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem130.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem130.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(21)), ((System.Byte)(110)));
            this.labelItem130.Name = "labelItem130";
            this.labelItem130.PaddingBottom = 1;
            this.labelItem130.PaddingLeft = 10;
            this.labelItem130.PaddingTop = 1;
            this.labelItem130.SingleLineColor = System.Drawing.Color.FromArgb(((System.Byte)(197)), ((System.Byte)(197)), ((System.Byte)(197)));
            this.labelItem130.Text = "Vertical Spacing";
            // 
            // buttonItem343
            // 
            this.buttonItem343.GlobalName = "Page_SetDefaultVerticalSpacing";
            this.buttonItem343.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem343.Image")));
            this.buttonItem343.ImagePaddingHorizontal = 8;
            this.buttonItem343.Name = "buttonItem343";
            this.buttonItem343.Text = "Minimal Spacing";
            this.buttonItem343.Tooltip = "Defines a minimal vertical spacing between selected widgets.";
            // 
            // buttonItem369
            // 
            this.buttonItem369.GlobalName = "Page_MakeEqualVerticalSpacing";
            this.buttonItem369.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem369.Image")));
            this.buttonItem369.ImagePaddingHorizontal = 8;
            this.buttonItem369.Name = "buttonItem369";
            this.buttonItem369.Text = "Same Spacing";
        }
        #endregion InitializeComponentPart3
    }
}
