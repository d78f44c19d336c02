using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Charting;
using DevComponents.DotNetBar.Charting.Markup;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.Ribbon;
using DevComponents.DotNetBar.Ribbon.QuickAccessItems;
using DevComponents.SyntaxEditor;

using Prism.Runtime.AES.Windows;
using DevComponents.DotNetBar.Rendering;

namespace Prism.Applications.Desktop.Common.AppWindow.Author
{
	public partial class AuthorWindow : AppWindowBase, IStatusBarHost
	{
		private void InitializeComponentPart4()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthorWindow));
            // 
            // buttonItem369
            // 
            this.buttonItem369.Tooltip = "Defines the same vertical spacing between selected widgets.";
            // 
            // Menu_Sheet_AlignElementDimension
            // 
            this.Menu_Sheet_AlignElementDimension.AutoExpandOnClick = true;
            this.Menu_Sheet_AlignElementDimension.GlobalName = "menu:Sheet_AlignElementDimension";
            this.Menu_Sheet_AlignElementDimension.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Sheet_AlignElementDimension.Image")));
            this.Menu_Sheet_AlignElementDimension.ImagePaddingHorizontal = 8;
            this.Menu_Sheet_AlignElementDimension.Name = "Menu_Sheet_AlignElementDimension";
            this.Menu_Sheet_AlignElementDimension.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.Menu_Sheet_MakeSameWidth,
            this.Menu_Sheet_MakeSameHeight,
            this.Menu_Sheet_MakeSameSize});
            this.Menu_Sheet_AlignElementDimension.Text = "&Fit Size";
            this.Menu_Sheet_AlignElementDimension.Tooltip = "Change widget <b>sizes</b>.";
            // 
            // Menu_Sheet_MakeSameWidth
            // 
            this.Menu_Sheet_MakeSameWidth.GlobalName = "Sheet_MakeSameWidth";
            this.Menu_Sheet_MakeSameWidth.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Sheet_MakeSameWidth.Image")));
            this.Menu_Sheet_MakeSameWidth.ImagePaddingHorizontal = 8;
            this.Menu_Sheet_MakeSameWidth.Name = "Menu_Sheet_MakeSameWidth";
            this.Menu_Sheet_MakeSameWidth.Text = "Width";
            this.Menu_Sheet_MakeSameWidth.Tooltip = "Resize selected widgets to match the <b>focused widget Width.</b>";
            // 
            // Menu_Sheet_MakeSameHeight
            // 
            this.Menu_Sheet_MakeSameHeight.GlobalName = "Sheet_MakeSameHeight";
            this.Menu_Sheet_MakeSameHeight.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Sheet_MakeSameHeight.Image")));
            this.Menu_Sheet_MakeSameHeight.ImagePaddingHorizontal = 8;
            this.Menu_Sheet_MakeSameHeight.Name = "Menu_Sheet_MakeSameHeight";
            this.Menu_Sheet_MakeSameHeight.Text = "Height";
            this.Menu_Sheet_MakeSameHeight.Tooltip = "Resize selected widgets to match the <b>focused widget Height</b>.";
            // 
            // Menu_Sheet_MakeSameSize
            // 
            this.Menu_Sheet_MakeSameSize.GlobalName = "Sheet_MakeSameSize";
            this.Menu_Sheet_MakeSameSize.Image = ((System.Drawing.Image)(resources.GetObject("Menu_Sheet_MakeSameSize.Image")));
            this.Menu_Sheet_MakeSameSize.ImagePaddingHorizontal = 8;
            this.Menu_Sheet_MakeSameSize.Name = "Menu_Sheet_MakeSameSize";
            this.Menu_Sheet_MakeSameSize.Text = "Both";
            this.Menu_Sheet_MakeSameSize.Tooltip = "Resize selected widgets to match the <b>focused widget Size</b>.";
            // 
            // Element_Ordering_Menu
            // 
            this.Element_Ordering_Menu.AutoExpandOnClick = true;
            this.Element_Ordering_Menu.GlobalName = "menu:Element_Ordering_Menu";
            this.Element_Ordering_Menu.Image = ((System.Drawing.Image)(resources.GetObject("Element_Ordering_Menu.Image")));
            this.Element_Ordering_Menu.ImagePaddingHorizontal = 8;
            this.Element_Ordering_Menu.Name = "Element_Ordering_Menu";
            this.Element_Ordering_Menu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem135,
            this.BringToFront,
            this.BringForward,
            this.labelItem136,
            this.SendToBack,
            this.SendBackward});
            this.Element_Ordering_Menu.Text = "&Ordering";
            this.Element_Ordering_Menu.Tooltip = "Change widget <b>ordering</b>.";
            // 
            // labelItem135
            // 
            this.labelItem135.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem135.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem135.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem135.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem135.Name = "labelItem135";
            this.labelItem135.PaddingBottom = 1;
            this.labelItem135.PaddingLeft = 10;
            this.labelItem135.PaddingTop = 1;
            this.labelItem135.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem135.Text = "Forward";
            // 
            // BringToFront
            // 
            this.BringToFront.GlobalName = "BringToFront";
            this.BringToFront.Image = ((System.Drawing.Image)(resources.GetObject("BringToFront.Image")));
            this.BringToFront.ImagePaddingHorizontal = 8;
            this.BringToFront.Name = "BringToFront";
            this.BringToFront.Text = "Bring To Front";
            this.BringToFront.Tooltip = "Bring selected widget <b>in front</b> of all other widgets.";
            // 
            // BringForward
            // 
            this.BringForward.GlobalName = "BringForward";
            this.BringForward.Image = ((System.Drawing.Image)(resources.GetObject("BringForward.Image")));
            this.BringForward.ImagePaddingHorizontal = 8;
            this.BringForward.Name = "BringForward";
            this.BringForward.Text = "One Step Up";
            this.BringForward.Tooltip = "Bring selection <b>one step up</b>.";
            // 
            // labelItem136
            // 
            this.labelItem136.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem136.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem136.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem136.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem136.Name = "labelItem136";
            this.labelItem136.PaddingBottom = 1;
            this.labelItem136.PaddingLeft = 10;
            this.labelItem136.PaddingTop = 1;
            this.labelItem136.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem136.Text = "Backward";
            // 
            // SendToBack
            // 
            this.SendToBack.GlobalName = "SendToBack";
            this.SendToBack.Image = ((System.Drawing.Image)(resources.GetObject("SendToBack.Image")));
            this.SendToBack.ImagePaddingHorizontal = 8;
            this.SendToBack.Name = "SendToBack";
            this.SendToBack.Text = "Send To Back";
            this.SendToBack.Tooltip = "Send selected widget <b>back behind</b> all other widgets.";
            // 
            // SendBackward
            // 
            this.SendBackward.GlobalName = "SendBackward";
            this.SendBackward.Image = ((System.Drawing.Image)(resources.GetObject("SendBackward.Image")));
            this.SendBackward.ImagePaddingHorizontal = 8;
            this.SendBackward.Name = "SendBackward";
            this.SendBackward.Text = "One Step Down";
            this.SendBackward.Tooltip = "Send selection <b>one step down</b>.";
            // 
            // labelItem119
            // 
            this.labelItem119.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem119.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem119.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem119.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem119.Name = "labelItem119";
            this.labelItem119.PaddingBottom = 1;
            this.labelItem119.PaddingLeft = 10;
            this.labelItem119.PaddingTop = 1;
            this.labelItem119.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem119.Text = "Widget Preferences";
            // 
            // SetTitleVisiblity
            // 
            this.SetTitleVisiblity.GlobalName = "SetTitleVisiblity";
            this.SetTitleVisiblity.Image = ((System.Drawing.Image)(resources.GetObject("SetTitleVisiblity.Image")));
            this.SetTitleVisiblity.ImagePaddingHorizontal = 8;
            this.SetTitleVisiblity.Name = "SetTitleVisiblity";
            this.SetTitleVisiblity.Text = "Show Widget &Title";
            this.SetTitleVisiblity.Tooltip = "Show/Hide the <b>widget title</b>.";
            // 
            // labelItem120
            // 
            this.labelItem120.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem120.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem120.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem120.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem120.Name = "labelItem120";
            this.labelItem120.PaddingBottom = 1;
            this.labelItem120.PaddingLeft = 10;
            this.labelItem120.PaddingTop = 1;
            this.labelItem120.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem120.Text = "Page Preferences";
            // 
            // PageDocument_ShowPageSettings
            // 
            this.PageDocument_ShowPageSettings.GlobalItem = false;
            this.PageDocument_ShowPageSettings.GlobalName = "PageDocument_ShowPageSettings";
            this.PageDocument_ShowPageSettings.ImagePaddingHorizontal = 8;
            this.PageDocument_ShowPageSettings.Name = "PageDocument_ShowPageSettings";
            this.PageDocument_ShowPageSettings.Text = "Page Size";
            this.PageDocument_ShowPageSettings.Tooltip = "Modify the <b>virtual page size</b>.";
            // 
            // DataRoot
            // 
            this.DataRoot.AutoExpandOnClick = true;
            this.DataRoot.GlobalName = "dynamic:Prism.Applications.Desktop.Common.AppWindow.Menus.Items.DataMenuItem";
            this.DataRoot.ImagePaddingHorizontal = 8;
            this.DataRoot.Name = "DataRoot";
            this.DataRoot.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem25});
            this.DataRoot.Text = "&Data";
            this.DataRoot.Click += new System.EventHandler(this.DataRoot_Click);
            // 
            // labelItem25
            // 
            this.labelItem25.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem25.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem25.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem25.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem25.Name = "labelItem25";
            this.labelItem25.PaddingBottom = 1;
            this.labelItem25.PaddingLeft = 10;
            this.labelItem25.PaddingTop = 1;
            this.labelItem25.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem25.Text = "i\'m here to so my parent will be opened on click";
            // 
            // Help
            // 
            this.Help.GlobalName = "menu:Help";
            this.Help.ImagePaddingHorizontal = 8;
            this.Help.Name = "Help";
            this.Help.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this._lbl_help_quickShortcuts,
            this.OpenSupportPage,
            this.WelcomeView_Show,
            this.buttonItem48,
            this.purchaseOnline,
            this.SyncLicense,
            this.ShowAboutPrismForm});
            this.Help.Text = "&Help";
            // 
            // _lbl_help_quickShortcuts
            // 
            this._lbl_help_quickShortcuts.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this._lbl_help_quickShortcuts.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this._lbl_help_quickShortcuts.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this._lbl_help_quickShortcuts.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this._lbl_help_quickShortcuts.Name = "_lbl_help_quickShortcuts";
            this._lbl_help_quickShortcuts.PaddingBottom = 1;
            this._lbl_help_quickShortcuts.PaddingLeft = 10;
            this._lbl_help_quickShortcuts.PaddingTop = 1;
            this._lbl_help_quickShortcuts.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this._lbl_help_quickShortcuts.Text = "Quick Shortcuts";
            // 
            // OpenSupportPage
            // 
            this.OpenSupportPage.GlobalName = "OpenSupportPage";
            this.OpenSupportPage.ImagePaddingHorizontal = 8;
            this.OpenSupportPage.Name = "OpenSupportPage";
            this.OpenSupportPage.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.F1);
            this.OpenSupportPage.Text = "Prism Learning Center";
            this.OpenSupportPage.Tooltip = "Browse to FenbeNo Learning Center";
            // 
            // WelcomeView_Show
            // 
            this.WelcomeView_Show.GlobalName = "WelcomeView_Show";
            this.WelcomeView_Show.ImagePaddingHorizontal = 8;
            this.WelcomeView_Show.Name = "WelcomeView_Show";
            this.WelcomeView_Show.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlF1);
            this.WelcomeView_Show.Text = "Welcome Screen";
            this.WelcomeView_Show.Tooltip = "Shows Prism Welcome Screen.";
            // 
            // buttonItem48
            // 
            this.buttonItem48.GlobalName = "RequestDemo";
            this.buttonItem48.ImagePaddingHorizontal = 8;
            this.buttonItem48.Name = "buttonItem48";
            this.buttonItem48.Text = "Request a Demo";
            this.buttonItem48.Tooltip = "Request a live demo.";
            // 
            // purchaseOnline
            // 
            this.purchaseOnline.GlobalName = "PurchaseOnline";
            this.purchaseOnline.ImagePaddingHorizontal = 8;
            this.purchaseOnline.Name = "purchaseOnline";
            this.purchaseOnline.Text = "Purchase online";
            this.purchaseOnline.Tooltip = "Click to purchase/update Prism";
            // 
            // SyncLicense
            // 
            this.SyncLicense.BeginGroup = true;
            this.SyncLicense.GlobalName = "SyncLicense";
            this.SyncLicense.ImageFixedSize = new System.Drawing.Size(16, 16);
            this.SyncLicense.ImagePaddingHorizontal = 8;
            this.SyncLicense.Name = "SyncLicense";
            this.SyncLicense.Text = "My Account";
            this.SyncLicense.Tooltip = "Open the account settings window and view your account summary.";
            // 
            // ShowAboutPrismForm
            // 
            this.ShowAboutPrismForm.BeginGroup = true;
            this.ShowAboutPrismForm.GlobalItem = false;
            this.ShowAboutPrismForm.GlobalName = "ShowAboutPrismForm";
            this.ShowAboutPrismForm.Image = ((System.Drawing.Image)(resources.GetObject("ShowAboutPrismForm.Image")));
            this.ShowAboutPrismForm.ImagePaddingHorizontal = 8;
            this.ShowAboutPrismForm.Name = "ShowAboutPrismForm";
            this.ShowAboutPrismForm.Text = "About";
            this.ShowAboutPrismForm.Tooltip = "About Prism";
            // 
            // HiddenCommands
            // 
            this.HiddenCommands.GlobalName = "menu:Helpers";
            this.HiddenCommands.ImagePaddingHorizontal = 8;
            this.HiddenCommands.Name = "HiddenCommands";
            this.HiddenCommands.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem132,
            this.buttonItem44,
            this.buttonItem116,
            this.buttonItem120,
            this.buttonItem137,
            this.DateTimeCommands_Hidden,
            this.buttonItem63,
            this.buttonItem14,
            this.WidgetSize_Menu,
            this.labelItem142,
            this.buttonItem64,
            this.labelItem143,
            this.Data,
            this.DataCommandsHiddenItem,
            this.ENV_OpenViewerEnv,
            this.IntelliApp_ReportQuery,
            this.buttonItem5});
            this.HiddenCommands.Text = "Invisible Commands";
            this.HiddenCommands.Visible = false;
            // 
            // labelItem132
            // 
            this.labelItem132.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem132.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem132.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem132.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem132.Name = "labelItem132";
            this.labelItem132.PaddingBottom = 1;
            this.labelItem132.PaddingLeft = 10;
            this.labelItem132.PaddingTop = 1;
            this.labelItem132.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem132.Text = "Widgets";
            // 
            // buttonItem44
            // 
            this.buttonItem44.BeginGroup = true;
            this.buttonItem44.ImagePaddingHorizontal = 8;
            this.buttonItem44.Name = "buttonItem44";
            this.buttonItem44.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.FlipRowsAndColumns,
            this.OpenChartCustomizeWindow,
            this.OpenChartCustomizeAxisWindow,
            this.ChangeSeriesOrdering,
            this.ChangeChartType,
            this.ShowLegend});
            this.buttonItem44.Text = "<b><font color=\"#456287\">Chart</font></b> Widget Commands";
            // 
            // FlipRowsAndColumns
            // 
            this.FlipRowsAndColumns.GlobalItem = false;
            this.FlipRowsAndColumns.GlobalName = "FlipRowsAndColumns";
            this.FlipRowsAndColumns.Image = ((System.Drawing.Image)(resources.GetObject("FlipRowsAndColumns.Image")));
            this.FlipRowsAndColumns.ImagePaddingHorizontal = 8;
            this.FlipRowsAndColumns.Name = "FlipRowsAndColumns";
            this.FlipRowsAndColumns.Text = "Switch A&xes";
            this.FlipRowsAndColumns.Tooltip = "Switch Rows and Columns.";
            // 
            // OpenChartCustomizeWindow
            // 
            this.OpenChartCustomizeWindow.BeginGroup = true;
            this.OpenChartCustomizeWindow.GlobalName = "OpenChartCustomizeWindow";
            this.OpenChartCustomizeWindow.ImagePaddingHorizontal = 8;
            this.OpenChartCustomizeWindow.Name = "OpenChartCustomizeWindow";
            this.OpenChartCustomizeWindow.Text = "Format Chart...";
            // 
            // OpenChartCustomizeAxisWindow
            // 
            this.OpenChartCustomizeAxisWindow.GlobalName = "OpenChartCustomizeAxisWindow";
            this.OpenChartCustomizeAxisWindow.ImagePaddingHorizontal = 8;
            this.OpenChartCustomizeAxisWindow.Name = "OpenChartCustomizeAxisWindow";
            this.OpenChartCustomizeAxisWindow.Text = "Format Chart Axes...";
            // 
            // ChangeSeriesOrdering
            // 
            this.ChangeSeriesOrdering.GlobalName = "ChangeSeriesOrdering";
            this.ChangeSeriesOrdering.ImagePaddingHorizontal = 8;
            this.ChangeSeriesOrdering.Name = "ChangeSeriesOrdering";
            this.ChangeSeriesOrdering.Text = "Change Series Ordering...";
            // 
            // ChangeChartType
            // 
            this.ChangeChartType.GlobalName = "ChangeChartType";
            this.ChangeChartType.ImagePaddingHorizontal = 8;
            this.ChangeChartType.Name = "ChangeChartType";
            this.ChangeChartType.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem133,
            this.buttonItem103,
            this.buttonItem104,
            this.buttonItem113,
            this.buttonItem114,
            this.buttonItem118,
            this.buttonItem119});
            this.ChangeChartType.Text = "Change Type";
            // 
            // labelItem133
            // 
            this.labelItem133.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem133.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem133.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem133.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem133.Name = "labelItem133";
            this.labelItem133.PaddingBottom = 1;
            this.labelItem133.PaddingLeft = 10;
            this.labelItem133.PaddingTop = 1;
            this.labelItem133.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem133.Text = "Common Types";
            // 
            // buttonItem103
            // 
            this.buttonItem103.GlobalItem = false;
            this.buttonItem103.GlobalName = "SetType";
            this.buttonItem103.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem103.Image")));
            this.buttonItem103.ImagePaddingHorizontal = 8;
            this.buttonItem103.Name = "buttonItem103";
            this.buttonItem103.Tag = "8";
            this.buttonItem103.Text = "&Column";
            // 
            // buttonItem104
            // 
            this.buttonItem104.GlobalItem = false;
            this.buttonItem104.GlobalName = "SetType";
            this.buttonItem104.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem104.Image")));
            this.buttonItem104.ImagePaddingHorizontal = 8;
            this.buttonItem104.Name = "buttonItem104";
            this.buttonItem104.Tag = "5";
            this.buttonItem104.Text = "&Bar";
            // 
            // buttonItem113
            // 
            this.buttonItem113.GlobalItem = false;
            this.buttonItem113.GlobalName = "SetType";
            this.buttonItem113.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem113.Image")));
            this.buttonItem113.ImagePaddingHorizontal = 8;
            this.buttonItem113.Name = "buttonItem113";
            this.buttonItem113.Tag = "2";
            this.buttonItem113.Text = "&Line";
            // 
            // buttonItem114
            // 
            this.buttonItem114.GlobalItem = false;
            this.buttonItem114.GlobalName = "SetType";
            this.buttonItem114.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem114.Image")));
            this.buttonItem114.ImagePaddingHorizontal = 8;
            this.buttonItem114.Name = "buttonItem114";
            this.buttonItem114.Tag = "11";
            this.buttonItem114.Text = "&Area";
            // 
            // buttonItem118
            // 
            this.buttonItem118.GlobalItem = false;
            this.buttonItem118.GlobalName = "SetType";
            this.buttonItem118.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem118.Image")));
            this.buttonItem118.ImagePaddingHorizontal = 8;
            this.buttonItem118.Name = "buttonItem118";
            this.buttonItem118.Tag = "15";
            this.buttonItem118.Text = "&Pie";
            // 
            // buttonItem119
            // 
            this.buttonItem119.ImagePaddingHorizontal = 8;
            this.buttonItem119.Name = "buttonItem119";
            this.buttonItem119.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem122,
            this.buttonItem132,
            this.buttonItem121,
            this.buttonItem123,
            this.buttonItem129,
            this.buttonItem130,
            this.buttonItem131,
            this.buttonItem125,
            this.buttonItem126,
            this.buttonItem127,
            this.buttonItem128});
            this.buttonItem119.Text = "Special Charts...";
            // 
            // buttonItem122
            // 
            this.buttonItem122.GlobalItem = false;
            this.buttonItem122.GlobalName = "SetType";
            this.buttonItem122.ImagePaddingHorizontal = 8;
            this.buttonItem122.Name = "buttonItem122";
            this.buttonItem122.Tag = "1";
            this.buttonItem122.Text = "Bubble";
            // 
            // buttonItem132
            // 
            this.buttonItem132.GlobalItem = false;
            this.buttonItem132.GlobalName = "SetType";
            this.buttonItem132.ImagePaddingHorizontal = 8;
            this.buttonItem132.Name = "buttonItem132";
            this.buttonItem132.Tag = "16";
            this.buttonItem132.Text = "Doughnut";
            // 
            // buttonItem121
            // 
            this.buttonItem121.GlobalItem = false;
            this.buttonItem121.GlobalName = "SetType";
            this.buttonItem121.ImagePaddingHorizontal = 8;
            this.buttonItem121.Name = "buttonItem121";
            this.buttonItem121.Tag = "0";
            this.buttonItem121.Text = "Point";
            // 
            // buttonItem123
            // 
            this.buttonItem123.GlobalItem = false;
            this.buttonItem123.GlobalName = "SetType";
            this.buttonItem123.ImagePaddingHorizontal = 8;
            this.buttonItem123.Name = "buttonItem123";
            this.buttonItem123.Tag = "3";
            this.buttonItem123.Text = "Spline";
            // 
            // buttonItem129
            // 
            this.buttonItem129.GlobalItem = false;
            this.buttonItem129.GlobalName = "SetType";
            this.buttonItem129.ImagePaddingHorizontal = 8;
            this.buttonItem129.Name = "buttonItem129";
            this.buttonItem129.Tag = "12";
            this.buttonItem129.Text = "Spline Area";
            // 
            // buttonItem130
            // 
            this.buttonItem130.GlobalItem = false;
            this.buttonItem130.GlobalName = "SetType";
            this.buttonItem130.ImagePaddingHorizontal = 8;
            this.buttonItem130.Name = "buttonItem130";
            this.buttonItem130.Tag = "13";
            this.buttonItem130.Text = "Stacked Area";
            // 
            // buttonItem131
            // 
            this.buttonItem131.GlobalItem = false;
            this.buttonItem131.GlobalName = "SetType";
            this.buttonItem131.ImagePaddingHorizontal = 8;
            this.buttonItem131.Name = "buttonItem131";
            this.buttonItem131.Tag = "14";
            this.buttonItem131.Text = "Stacked Area 100";
            // 
            // buttonItem125
            // 
            this.buttonItem125.GlobalItem = false;
            this.buttonItem125.GlobalName = "SetType";
            this.buttonItem125.ImagePaddingHorizontal = 8;
            this.buttonItem125.Name = "buttonItem125";
            this.buttonItem125.Tag = "6";
            this.buttonItem125.Text = "Stacked Bar";
            // 
            // buttonItem126
            // 
            this.buttonItem126.GlobalItem = false;
            this.buttonItem126.GlobalName = "SetType";
            this.buttonItem126.ImagePaddingHorizontal = 8;
            this.buttonItem126.Name = "buttonItem126";
            this.buttonItem126.Tag = "7";
            this.buttonItem126.Text = "Stacked Bar 100";
            // 
            // buttonItem127
            // 
            this.buttonItem127.GlobalItem = false;
            this.buttonItem127.GlobalName = "SetType";
            this.buttonItem127.ImagePaddingHorizontal = 8;
            this.buttonItem127.Name = "buttonItem127";
            this.buttonItem127.Tag = "9";
            this.buttonItem127.Text = "Stacked Column";
            // 
            // buttonItem128
            // 
            this.buttonItem128.GlobalItem = false;
            this.buttonItem128.GlobalName = "SetType";
            this.buttonItem128.ImagePaddingHorizontal = 8;
            this.buttonItem128.Name = "buttonItem128";
            this.buttonItem128.Tag = "10";
            this.buttonItem128.Text = "Stacked Column 100";
            // 
            // ShowLegend
            // 
            this.ShowLegend.BeginGroup = true;
            this.ShowLegend.GlobalName = "ShowLegend";
            this.ShowLegend.ImagePaddingHorizontal = 8;
            this.ShowLegend.Name = "ShowLegend";
            this.ShowLegend.Text = "Show Chart Legend";
            // 
            // buttonItem116
            // 
            this.buttonItem116.ImagePaddingHorizontal = 8;
            this.buttonItem116.Name = "buttonItem116";
            this.buttonItem116.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem704,
            this.CreateGridChart,
            this.ExcelExportWidgets,
            this.ShowWidgetQuery,
            this.labelItem23,
            this.RenameRange,
            this.RemoveMember,
            this.GridElement_ExpandCollapse,
            this.labelItem19,
            this.QuickFunctions,
            this.buttonItem37,
            this.AddFormulaIntoRepository,
            this.GridElement_Filter,
            this.GridElement_SubTotals});
            this.buttonItem116.Text = "<b><font color=\"#456287\">Grid</font></b> Widget Commands";
            // 
            // buttonItem704
            // 
            this.buttonItem704.GlobalItem = false;
            this.buttonItem704.GlobalName = "SwitchAxes";
            this.buttonItem704.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem704.Image")));
            this.buttonItem704.ImagePaddingHorizontal = 8;
            this.buttonItem704.Name = "buttonItem704";
            this.buttonItem704.Text = "Switch Axes";
            this.buttonItem704.Tooltip = "<b>Switch</b> between rows and columns.";
            // 
            // CreateGridChart
            // 
            this.CreateGridChart.GlobalName = "CreateGridChart";
            this.CreateGridChart.Image = ((System.Drawing.Image)(resources.GetObject("CreateGridChart.Image")));
            this.CreateGridChart.ImagePaddingHorizontal = 8;
            this.CreateGridChart.Name = "CreateGridChart";
            this.CreateGridChart.Text = "Create Linked Chart";
            this.CreateGridChart.Tooltip = "<b>Attach</b> chart to grid.";
            // 
            // ExcelExportWidgets
            // 
            this.ExcelExportWidgets.GlobalName = "ExcelExportWidgets";
            this.ExcelExportWidgets.Image = Prism.Applications.Desktop.Common.Properties.Resources.blue_document_excel;
            this.ExcelExportWidgets.ImagePaddingHorizontal = 8;
            this.ExcelExportWidgets.Name = "ExcelExportWidgets";
            this.ExcelExportWidgets.Text = "Export To Excel";
            // 
            // ShowWidgetQuery
            // 
            this.ShowWidgetQuery.GlobalName = "ShowWidgetQuery";
            this.ShowWidgetQuery.ImagePaddingHorizontal = 8;
            this.ShowWidgetQuery.Name = "ShowWidgetQuery";
            this.ShowWidgetQuery.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlQ);
            this.ShowWidgetQuery.Text = "ShowWidgetQuery";
            // 
            // labelItem23
            // 
            this.labelItem23.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem23.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem23.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem23.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem23.Name = "labelItem23";
            this.labelItem23.PaddingBottom = 1;
            this.labelItem23.PaddingLeft = 10;
            this.labelItem23.PaddingTop = 1;
            this.labelItem23.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem23.Text = "Field/Member Ranges";
            // 
            // RenameRange
            // 
            this.RenameRange.GlobalName = "RenameRange";
            this.RenameRange.ImagePaddingHorizontal = 8;
            this.RenameRange.Name = "RenameRange";
            this.RenameRange.Text = "R&ename";
            this.RenameRange.Tooltip = "Rename the selected Cell.";
            // 
            // RemoveMember
            // 
            this.RemoveMember.GlobalName = "RemoveMember";
            this.RemoveMember.ImagePaddingHorizontal = 8;
            this.RemoveMember.Name = "RemoveMember";
            this.RemoveMember.Text = "Re&move";
            this.RemoveMember.Tooltip = "Removes selected Cells.";
            // 
            // GridElement_ExpandCollapse
            // 
            this.GridElement_ExpandCollapse.GlobalName = "GridElement_ExpandCollapse";
            this.GridElement_ExpandCollapse.ImagePaddingHorizontal = 8;
            this.GridElement_ExpandCollapse.Name = "GridElement_ExpandCollapse";
            this.GridElement_ExpandCollapse.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ExpandMember,
            this.buttonItem331});
            this.GridElement_ExpandCollapse.Text = "E&xpand/Collapse";
            // 
            // ExpandMember
            // 
            this.ExpandMember.GlobalName = "ExpandMember";
            this.ExpandMember.Image = ((System.Drawing.Image)(resources.GetObject("ExpandMember.Image")));
            this.ExpandMember.ImagePaddingHorizontal = 8;
            this.ExpandMember.Name = "ExpandMember";
            this.ExpandMember.Text = "E&xpand";
            // 
            // buttonItem331
            // 
            this.buttonItem331.GlobalName = "CollapseMember";
            this.buttonItem331.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem331.Image")));
            this.buttonItem331.ImagePaddingHorizontal = 8;
            this.buttonItem331.Name = "buttonItem331";
            this.buttonItem331.Text = "&Collapse";
            // 
            // labelItem19
            // 
            this.labelItem19.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem19.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem19.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem19.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem19.Name = "labelItem19";
            this.labelItem19.PaddingBottom = 1;
            this.labelItem19.PaddingLeft = 10;
            this.labelItem19.PaddingTop = 1;
            this.labelItem19.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem19.Text = "Measures/Calcs";
            // 
            // QuickFunctions
            // 
            this.QuickFunctions.GlobalName = "QuickFunctions";
            this.QuickFunctions.ImagePaddingHorizontal = 8;
            this.QuickFunctions.Name = "QuickFunctions";
            this.QuickFunctions.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem326,
            this.buttonItem1087,
            this.buttonItem1095,
            this.buttonItem1103,
            this.buttonItem1111,
            this.buttonItem1122,
            this.buttonItem1129,
            this.buttonItem1136,
            this.buttonItem1138});
            this.QuickFunctions.Text = "New <b>&Quick Formula</b>";
            // 
            // labelItem326
            // 
            this.labelItem326.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem326.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem326.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem326.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem326.Name = "labelItem326";
            this.labelItem326.PaddingBottom = 1;
            this.labelItem326.PaddingLeft = 10;
            this.labelItem326.PaddingTop = 1;
            this.labelItem326.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem326.Text = "Time";
            // 
            // buttonItem1087
            // 
            this.buttonItem1087.GlobalName = "Growth";
            this.buttonItem1087.ImagePaddingHorizontal = 8;
            this.buttonItem1087.Name = "buttonItem1087";
            this.buttonItem1087.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem327,
            this.comboBoxItem153,
            this.labelItem328,
            this.buttonItem1088,
            this.labelItem329,
            this.buttonItem1089,
            this.buttonItem1090,
            this.buttonItem1091,
            this.buttonItem1092,
            this.buttonItem1093,
            this.buttonItem1094,
            this.labelItem330,
            this.comboBoxItem154});
            this.buttonItem1087.Text = "&Growth";
            // 
            // labelItem327
            // 
            this.labelItem327.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem327.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem327.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem327.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem327.GlobalName = "TimeLabel";
            this.labelItem327.Name = "labelItem327";
            this.labelItem327.PaddingBottom = 1;
            this.labelItem327.PaddingLeft = 10;
            this.labelItem327.PaddingTop = 1;
            this.labelItem327.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem327.Text = "Select Time Dimension";
            // 
            // comboBoxItem153
            // 
            this.comboBoxItem153.AutoCollapseOnClick = false;
            this.comboBoxItem153.Caption = "Dimension:";
            this.comboBoxItem153.ComboWidth = 100;
            this.comboBoxItem153.DropDownHeight = 106;
            this.comboBoxItem153.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem153.ItemHeight = 16;
            this.comboBoxItem153.Name = "comboBoxItem153";
            // 
            // labelItem328
            // 
            this.labelItem328.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem328.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem328.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem328.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem328.Name = "labelItem328";
            this.labelItem328.PaddingBottom = 1;
            this.labelItem328.PaddingLeft = 10;
            this.labelItem328.PaddingTop = 1;
            this.labelItem328.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem328.Text = "Growth";
            // 
            // buttonItem1088
            // 
            this.buttonItem1088.GlobalName = "GrowthPrevPeriod";
            this.buttonItem1088.ImagePaddingHorizontal = 8;
            this.buttonItem1088.Name = "buttonItem1088";
            this.buttonItem1088.Text = "Over Previous Period";
            // 
            // labelItem329
            // 
            this.labelItem329.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem329.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem329.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem329.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem329.Name = "labelItem329";
            this.labelItem329.PaddingBottom = 1;
            this.labelItem329.PaddingLeft = 10;
            this.labelItem329.PaddingTop = 1;
            this.labelItem329.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem329.Text = "Growth Over Same Period";
            // 
            // buttonItem1089
            // 
            this.buttonItem1089.GlobalName = "GrowthParallelY";
            this.buttonItem1089.ImagePaddingHorizontal = 8;
            this.buttonItem1089.Name = "buttonItem1089";
            this.buttonItem1089.Tag = "1";
            this.buttonItem1089.Text = "Prior Year";
            // 
            // buttonItem1090
            // 
            this.buttonItem1090.GlobalName = "GrowthParallelQ";
            this.buttonItem1090.ImagePaddingHorizontal = 8;
            this.buttonItem1090.Name = "buttonItem1090";
            this.buttonItem1090.Tag = "2";
            this.buttonItem1090.Text = "Prior Quarter";
            // 
            // buttonItem1091
            // 
            this.buttonItem1091.GlobalName = "GrowthParallelM";
            this.buttonItem1091.ImagePaddingHorizontal = 8;
            this.buttonItem1091.Name = "buttonItem1091";
            this.buttonItem1091.Tag = "3";
            this.buttonItem1091.Text = "Prior Month";
            // 
            // buttonItem1092
            // 
            this.buttonItem1092.GlobalName = "GrowthParallelD";
            this.buttonItem1092.ImagePaddingHorizontal = 8;
            this.buttonItem1092.Name = "buttonItem1092";
            this.buttonItem1092.Tag = "4";
            this.buttonItem1092.Text = "Prior Day";
            // 
            // buttonItem1093
            // 
            this.buttonItem1093.GlobalName = "GrowthParallelH";
            this.buttonItem1093.ImagePaddingHorizontal = 8;
            this.buttonItem1093.Name = "buttonItem1093";
            this.buttonItem1093.Tag = "5";
            this.buttonItem1093.Text = "Previous Hour";
            this.buttonItem1093.Visible = false;
            // 
            // buttonItem1094
            // 
            this.buttonItem1094.GlobalName = "GrowthParallelMNT";
            this.buttonItem1094.ImagePaddingHorizontal = 8;
            this.buttonItem1094.Name = "buttonItem1094";
            this.buttonItem1094.Tag = "6";
            this.buttonItem1094.Text = "Previous Minute";
            this.buttonItem1094.Visible = false;
            // 
            // labelItem330
            // 
            this.labelItem330.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem330.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem330.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem330.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem330.Name = "labelItem330";
            this.labelItem330.PaddingBottom = 1;
            this.labelItem330.PaddingLeft = 10;
            this.labelItem330.PaddingTop = 1;
            this.labelItem330.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem330.Text = "Periods";
            // 
            // comboBoxItem154
            // 
            this.comboBoxItem154.Caption = "Count Back Periods:";
            this.comboBoxItem154.ComboWidth = 60;
            this.comboBoxItem154.DropDownHeight = 106;
            this.comboBoxItem154.GlobalName = "GrowthNumberOfPeriods";
            this.comboBoxItem154.ItemHeight = 16;
            this.comboBoxItem154.Name = "comboBoxItem154";
            // 
            // buttonItem1095
            // 
            this.buttonItem1095.GlobalName = "GrowthRate";
            this.buttonItem1095.ImagePaddingHorizontal = 8;
            this.buttonItem1095.Name = "buttonItem1095";
            this.buttonItem1095.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem331,
            this.comboBoxItem155,
            this.labelItem332,
            this.buttonItem1096,
            this.labelItem333,
            this.buttonItem1097,
            this.buttonItem1098,
            this.buttonItem1099,
            this.buttonItem1100,
            this.buttonItem1101,
            this.buttonItem1102,
            this.labelItem334,
            this.comboBoxItem156});
            this.buttonItem1095.Text = "Growth Rate";
            this.buttonItem1095.Visible = false;
            // 
            // labelItem331
            // 
            this.labelItem331.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem331.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem331.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem331.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem331.GlobalName = "TimeLabel";
            this.labelItem331.Name = "labelItem331";
            this.labelItem331.PaddingBottom = 1;
            this.labelItem331.PaddingLeft = 10;
            this.labelItem331.PaddingTop = 1;
            this.labelItem331.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem331.Text = "Select Time Dimension";
            // 
            // comboBoxItem155
            // 
            this.comboBoxItem155.AutoCollapseOnClick = false;
            this.comboBoxItem155.Caption = "Dimension:";
            this.comboBoxItem155.ComboWidth = 100;
            this.comboBoxItem155.DropDownHeight = 106;
            this.comboBoxItem155.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem155.ItemHeight = 16;
            this.comboBoxItem155.Name = "comboBoxItem155";
            // 
            // labelItem332
            // 
            this.labelItem332.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem332.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem332.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem332.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem332.Name = "labelItem332";
            this.labelItem332.PaddingBottom = 1;
            this.labelItem332.PaddingLeft = 10;
            this.labelItem332.PaddingTop = 1;
            this.labelItem332.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem332.Text = "Growth Rate";
            // 
            // buttonItem1096
            // 
            this.buttonItem1096.GlobalName = "GrowthRatePrevPeriod";
            this.buttonItem1096.ImagePaddingHorizontal = 8;
            this.buttonItem1096.Name = "buttonItem1096";
            this.buttonItem1096.Text = "Over Previous Period";
            // 
            // labelItem333
            // 
            this.labelItem333.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem333.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem333.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem333.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem333.Name = "labelItem333";
            this.labelItem333.PaddingBottom = 1;
            this.labelItem333.PaddingLeft = 10;
            this.labelItem333.PaddingTop = 1;
            this.labelItem333.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem333.Text = "Growth Over Same Period";
            // 
            // buttonItem1097
            // 
            this.buttonItem1097.GlobalName = "GrowthRateParallelY";
            this.buttonItem1097.ImagePaddingHorizontal = 8;
            this.buttonItem1097.Name = "buttonItem1097";
            this.buttonItem1097.Text = "Prior Year";
            // 
            // buttonItem1098
            // 
            this.buttonItem1098.GlobalName = "GrowthRateParallelQ";
            this.buttonItem1098.ImagePaddingHorizontal = 8;
            this.buttonItem1098.Name = "buttonItem1098";
            this.buttonItem1098.Text = "Prior Quarter";
            // 
            // buttonItem1099
            // 
            this.buttonItem1099.GlobalName = "GrowthRateParallelM";
            this.buttonItem1099.ImagePaddingHorizontal = 8;
            this.buttonItem1099.Name = "buttonItem1099";
            this.buttonItem1099.Text = "Prior Month";
            // 
            // buttonItem1100
            // 
            this.buttonItem1100.BeginGroup = true;
            this.buttonItem1100.GlobalName = "GrowthRateParallelD";
            this.buttonItem1100.ImagePaddingHorizontal = 8;
            this.buttonItem1100.Name = "buttonItem1100";
            this.buttonItem1100.Text = "Prior Day";
            // 
            // buttonItem1101
            // 
            this.buttonItem1101.GlobalName = "GrowthRateParallelH";
            this.buttonItem1101.ImagePaddingHorizontal = 8;
            this.buttonItem1101.Name = "buttonItem1101";
            this.buttonItem1101.Text = "Previous Hour";
            // 
            // buttonItem1102
            // 
            this.buttonItem1102.GlobalName = "GrowthRateParallelMNT";
            this.buttonItem1102.ImagePaddingHorizontal = 8;
            this.buttonItem1102.Name = "buttonItem1102";
            this.buttonItem1102.Text = "Previous Minute";
            // 
            // labelItem334
            // 
            this.labelItem334.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem334.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem334.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem334.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem334.Name = "labelItem334";
            this.labelItem334.PaddingBottom = 1;
            this.labelItem334.PaddingLeft = 10;
            this.labelItem334.PaddingTop = 1;
            this.labelItem334.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem334.Text = "Periods";
            // 
            // comboBoxItem156
            // 
            this.comboBoxItem156.Caption = "Count Back Periods:";
            this.comboBoxItem156.ComboWidth = 60;
            this.comboBoxItem156.DropDownHeight = 106;
            this.comboBoxItem156.GlobalName = "GrowthRateNumberOfPeriods";
            this.comboBoxItem156.ItemHeight = 16;
            this.comboBoxItem156.Name = "comboBoxItem156";
            // 
            // buttonItem1103
            // 
            this.buttonItem1103.BeginGroup = true;
            this.buttonItem1103.GlobalName = "Difference";
            this.buttonItem1103.ImagePaddingHorizontal = 8;
            this.buttonItem1103.Name = "buttonItem1103";
            this.buttonItem1103.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem335,
            this.comboBoxItem157,
            this.labelItem336,
            this.buttonItem1104,
            this.labelItem337,
            this.buttonItem1105,
            this.buttonItem1106,
            this.buttonItem1107,
            this.buttonItem1108,
            this.buttonItem1109,
            this.buttonItem1110,
            this.labelItem338,
            this.comboBoxItem158});
            this.buttonItem1103.Text = "Difference";
            // 
            // labelItem335
            // 
            this.labelItem335.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem335.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem335.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem335.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem335.GlobalName = "TimeLabel";
            this.labelItem335.Name = "labelItem335";
            this.labelItem335.PaddingBottom = 1;
            this.labelItem335.PaddingLeft = 10;
            this.labelItem335.PaddingTop = 1;
            this.labelItem335.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem335.Text = "Select Time Dimension";
            // 
            // comboBoxItem157
            // 
            this.comboBoxItem157.AutoCollapseOnClick = false;
            this.comboBoxItem157.Caption = "Dimension:";
            this.comboBoxItem157.ComboWidth = 100;
            this.comboBoxItem157.DropDownHeight = 106;
            this.comboBoxItem157.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem157.ItemHeight = 16;
            this.comboBoxItem157.Name = "comboBoxItem157";
            // 
            // labelItem336
            // 
            this.labelItem336.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem336.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem336.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem336.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem336.Name = "labelItem336";
            this.labelItem336.PaddingBottom = 1;
            this.labelItem336.PaddingLeft = 10;
            this.labelItem336.PaddingTop = 1;
            this.labelItem336.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem336.Text = "Difference";
            // 
            // buttonItem1104
            // 
            this.buttonItem1104.GlobalName = "DiffPrior";
            this.buttonItem1104.ImagePaddingHorizontal = 8;
            this.buttonItem1104.Name = "buttonItem1104";
            this.buttonItem1104.Text = "Over Previous Period";
            // 
            // labelItem337
            // 
            this.labelItem337.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem337.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem337.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem337.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem337.Name = "labelItem337";
            this.labelItem337.PaddingBottom = 1;
            this.labelItem337.PaddingLeft = 10;
            this.labelItem337.PaddingTop = 1;
            this.labelItem337.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem337.Text = "Difference Over Same Period";
            // 
            // buttonItem1105
            // 
            this.buttonItem1105.GlobalName = "DiffParallelY";
            this.buttonItem1105.ImagePaddingHorizontal = 8;
            this.buttonItem1105.Name = "buttonItem1105";
            this.buttonItem1105.Tag = "1";
            this.buttonItem1105.Text = "Prior Year";
            // 
            // buttonItem1106
            // 
            this.buttonItem1106.GlobalName = "DiffParallelQ";
            this.buttonItem1106.ImagePaddingHorizontal = 8;
            this.buttonItem1106.Name = "buttonItem1106";
            this.buttonItem1106.Tag = "2";
            this.buttonItem1106.Text = "Prior Quarter";
            // 
            // buttonItem1107
            // 
            this.buttonItem1107.GlobalName = "DiffParallelM";
            this.buttonItem1107.ImagePaddingHorizontal = 8;
            this.buttonItem1107.Name = "buttonItem1107";
            this.buttonItem1107.Tag = "3";
            this.buttonItem1107.Text = "Prior Month";
            // 
            // buttonItem1108
            // 
            this.buttonItem1108.GlobalName = "DiffParallelD";
            this.buttonItem1108.ImagePaddingHorizontal = 8;
            this.buttonItem1108.Name = "buttonItem1108";
            this.buttonItem1108.Tag = "4";
            this.buttonItem1108.Text = "Prior Day";
            // 
            // buttonItem1109
            // 
            this.buttonItem1109.GlobalName = "DiffParallelH";
            this.buttonItem1109.ImagePaddingHorizontal = 8;
            this.buttonItem1109.Name = "buttonItem1109";
            this.buttonItem1109.Tag = "5";
            this.buttonItem1109.Text = "Previous Hour";
            this.buttonItem1109.Visible = false;
            // 
            // buttonItem1110
            // 
            this.buttonItem1110.GlobalName = "DiffParallelMNT";
            this.buttonItem1110.ImagePaddingHorizontal = 8;
            this.buttonItem1110.Name = "buttonItem1110";
            this.buttonItem1110.Tag = "6";
            this.buttonItem1110.Text = "Previous Minute";
            this.buttonItem1110.Visible = false;
            // 
            // labelItem338
            // 
            this.labelItem338.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem338.BorderSide = DevComponents.DotNetBar.eBorderSide.Top;
            this.labelItem338.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem338.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem338.Name = "labelItem338";
            this.labelItem338.PaddingBottom = 1;
            this.labelItem338.PaddingLeft = 10;
            this.labelItem338.PaddingTop = 1;
            this.labelItem338.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem338.Text = "Periods";
            // 
            // comboBoxItem158
            // 
            this.comboBoxItem158.Caption = "Count Back Periods:";
            this.comboBoxItem158.ComboWidth = 60;
        }

	}
}
