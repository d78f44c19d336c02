#pragma warning disable 1591

namespace Prism.Applications.Desktop.Common.AppWindow.Author
{
    partial class AuthorWindow
    {

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponentPart7()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AuthorWindow));
            // 
            // buttonItem793
            // 
            this.buttonItem793.Name = "buttonItem793";
            this.buttonItem793.Text = "Same Spacing";
            this.buttonItem793.Tooltip = "Defines the same vertical spacing between selected widgets.";
            // 
            // buttonItem751
            // 
            this.buttonItem751.AutoExpandOnClick = true;
            this.buttonItem751.GlobalName = "menu:Sheet_AlignElementDimension";
            this.buttonItem751.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem751.Image")));
            this.buttonItem751.ImagePaddingHorizontal = 8;
            this.buttonItem751.Name = "buttonItem751";
            this.buttonItem751.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem773,
            this.buttonItem774,
            this.buttonItem788});
            this.buttonItem751.Text = "&Fit Size";
            this.buttonItem751.Tooltip = "Change widget <b>sizes</b>.";

            this.buttonItem773.GlobalName = "Sheet_MakeSameWidth";
            this.buttonItem773.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem773.Image")));
            this.buttonItem773.ImagePaddingHorizontal = 8;
            this.buttonItem773.Name = "buttonItem773";
            this.buttonItem773.Text = "Width";
            this.buttonItem773.Tooltip = "Resize selected widgets to match the <b>focused widget Width.</b>";

            this.buttonItem774.GlobalName = "Sheet_MakeSameHeight";
            this.buttonItem774.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem774.Image")));
            this.buttonItem774.ImagePaddingHorizontal = 8;
            this.buttonItem774.Name = "buttonItem774";
            this.buttonItem774.Text = "Height";
            this.buttonItem774.Tooltip = "Resize selected widgets to match the <b>focused widget Height</b>.";

            this.buttonItem788.GlobalName = "Sheet_MakeSameSize";
            this.buttonItem788.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem788.Image")));
            this.buttonItem788.ImagePaddingHorizontal = 8;
            this.buttonItem788.Name = "buttonItem788";
            this.buttonItem788.Text = "Both";
            this.buttonItem788.Tooltip = "Resize selected widgets to match the <b>focused widget Size</b>.";
            // 
            // DesktopTab_ContextMenu
            // 
            this.DesktopTab_ContextMenu.AutoExpandOnClick = true;
            this.DesktopTab_ContextMenu.ForeColor = System.Drawing.Color.Navy;
            this.DesktopTab_ContextMenu.GlobalName = "DesktopTab_ContextMenu";
            this.DesktopTab_ContextMenu.ImagePaddingHorizontal = 8;
            this.DesktopTab_ContextMenu.Name = "DesktopTab_ContextMenu";
            this.DesktopTab_ContextMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem109,
            this.buttonItem414,
            this.buttonItem415});
            this.DesktopTab_ContextMenu.Text = "DesktopTab_ContextMenu";
            this.DesktopTab_ContextMenu.Visible = false;
            // 
            // labelItem109
            // 
            this.labelItem109.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem109.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem109.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem109.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem109.Name = "labelItem109";
            this.labelItem109.PaddingBottom = 1;
            this.labelItem109.PaddingLeft = 10;
            this.labelItem109.PaddingTop = 1;
            this.labelItem109.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem109.Text = "Insert";
            // 
            // buttonItem414
            // 
            this.buttonItem414.GlobalItem = false;
            this.buttonItem414.GlobalName = "AddSheet";
            this.buttonItem414.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem414.Image")));
            this.buttonItem414.ImagePaddingHorizontal = 8;
            this.buttonItem414.Name = "buttonItem414";
            this.buttonItem414.Text = "Sheet";
            this.buttonItem414.Tooltip = "Insert a new Sheet.";

            this.buttonItem415.GlobalItem = false;
            this.buttonItem415.GlobalName = "AddQuestion";
            this.buttonItem415.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem415.Image")));
            this.buttonItem415.ImagePaddingHorizontal = 8;
            this.buttonItem415.Name = "buttonItem415";
            this.buttonItem415.Text = "Question";
            this.buttonItem415.Tooltip = "Insert a new Question.";
            // 
            // DesktopTab_QuestionContextMenu
            // 
            this.DesktopTab_QuestionContextMenu.AutoExpandOnClick = true;
            this.DesktopTab_QuestionContextMenu.ForeColor = System.Drawing.Color.Navy;
            this.DesktopTab_QuestionContextMenu.GlobalName = "DesktopTab_QuestionContextMenu";
            this.DesktopTab_QuestionContextMenu.ImagePaddingHorizontal = 8;
            this.DesktopTab_QuestionContextMenu.Name = "DesktopTab_QuestionContextMenu";
            this.DesktopTab_QuestionContextMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.QuestionTab_InsertLabel,
            this.buttonItem92,
            this.buttonItem93,
            this.QuestionTab_EditLabel,
            this.buttonItem94,
            this.QuestionTab_Page_DuplicatePage,
            this.RemoveQuestions,
            this.buttonItem91});
            this.DesktopTab_QuestionContextMenu.Text = "DesktopTab_QuestionContextMenu";
            this.DesktopTab_QuestionContextMenu.Visible = false;
            // 
            // QuestionTab_InsertLabel
            // 
            this.QuestionTab_InsertLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.QuestionTab_InsertLabel.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.QuestionTab_InsertLabel.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.QuestionTab_InsertLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.QuestionTab_InsertLabel.Name = "QuestionTab_InsertLabel";
            this.QuestionTab_InsertLabel.PaddingBottom = 1;
            this.QuestionTab_InsertLabel.PaddingLeft = 10;
            this.QuestionTab_InsertLabel.PaddingTop = 1;
            this.QuestionTab_InsertLabel.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.QuestionTab_InsertLabel.Text = "Insert";
            // 
            // buttonItem92
            // 
            this.buttonItem92.GlobalItem = false;
            this.buttonItem92.GlobalName = "AddSheet";
            this.buttonItem92.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem92.Image")));
            this.buttonItem92.ImagePaddingHorizontal = 8;
            this.buttonItem92.Name = "buttonItem92";
            this.buttonItem92.Text = "Sheet";
            this.buttonItem92.Tooltip = "Insert a new Sheet.";

            this.buttonItem93.GlobalItem = false;
            this.buttonItem93.GlobalName = "AddQuestion";
            this.buttonItem93.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem93.Image")));
            this.buttonItem93.ImagePaddingHorizontal = 8;
            this.buttonItem93.Name = "buttonItem93";
            this.buttonItem93.Text = "Question";
            this.buttonItem93.Tooltip = "Insert a new Question.";
            // 
            // QuestionTab_EditLabel
            // 
            this.QuestionTab_EditLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.QuestionTab_EditLabel.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.QuestionTab_EditLabel.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.QuestionTab_EditLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.QuestionTab_EditLabel.Name = "QuestionTab_EditLabel";
            this.QuestionTab_EditLabel.PaddingBottom = 1;
            this.QuestionTab_EditLabel.PaddingLeft = 10;
            this.QuestionTab_EditLabel.PaddingTop = 1;
            this.QuestionTab_EditLabel.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.QuestionTab_EditLabel.Text = "Edit";

            this.buttonItem94.GlobalItem = false;
            this.buttonItem94.GlobalName = "ShowRenamePageBoxCommand";
            this.buttonItem94.ImagePaddingHorizontal = 8;
            this.buttonItem94.Name = "buttonItem94";
            this.buttonItem94.Text = "Rename";

            this.QuestionTab_Page_DuplicatePage.GlobalName = "Page_DuplicatePage";
            this.QuestionTab_Page_DuplicatePage.ImagePaddingHorizontal = 8;
            this.QuestionTab_Page_DuplicatePage.Name = "QuestionTab_Page_DuplicatePage";
            this.QuestionTab_Page_DuplicatePage.Text = "Duplicate";

            this.RemoveQuestions.GlobalItem = false;
            this.RemoveQuestions.GlobalName = "RemoveQuestions";
            this.RemoveQuestions.Image = ((System.Drawing.Image)(resources.GetObject("RemoveQuestions.Image")));
            this.RemoveQuestions.ImagePaddingHorizontal = 8;
            this.RemoveQuestions.Name = "RemoveQuestions";
            this.RemoveQuestions.Text = "Remove";

            this.buttonItem91.BeginGroup = true;
            this.buttonItem91.GlobalItem = false;
            this.buttonItem91.GlobalName = "SaveQuestionToRepository";
            this.buttonItem91.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem91.Image")));
            this.buttonItem91.ImagePaddingHorizontal = 8;
            this.buttonItem91.Name = "buttonItem91";
            this.buttonItem91.Text = "Save to Repository";
            // 
            // DesktopTab_SheetContextMenu
            // 
            this.DesktopTab_SheetContextMenu.AutoExpandOnClick = true;
            this.DesktopTab_SheetContextMenu.ForeColor = System.Drawing.Color.Navy;
            this.DesktopTab_SheetContextMenu.GlobalName = "DesktopTab_SheetContextMenu";
            this.DesktopTab_SheetContextMenu.ImagePaddingHorizontal = 8;
            this.DesktopTab_SheetContextMenu.Name = "DesktopTab_SheetContextMenu";
            this.DesktopTab_SheetContextMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.SheetTab_InsertLabel,
            this.buttonItem88,
            this.buttonItem89,
            this.SheetTab_EditLabel,
            this.ShowRenamePageBoxCommand,
            this.SheetTab_Page_DuplicatePage,
            this.RemoveSheets});
            this.DesktopTab_SheetContextMenu.Text = "DesktopTab_SheetContextMenu";
            this.DesktopTab_SheetContextMenu.Visible = false;
            // 
            // SheetTab_InsertLabel
            // 
            this.SheetTab_InsertLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.SheetTab_InsertLabel.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.SheetTab_InsertLabel.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.SheetTab_InsertLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.SheetTab_InsertLabel.Name = "SheetTab_InsertLabel";
            this.SheetTab_InsertLabel.PaddingBottom = 1;
            this.SheetTab_InsertLabel.PaddingLeft = 10;
            this.SheetTab_InsertLabel.PaddingTop = 1;
            this.SheetTab_InsertLabel.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.SheetTab_InsertLabel.Text = "Insert";

            this.buttonItem88.GlobalItem = false;
            this.buttonItem88.GlobalName = "AddSheet";
            this.buttonItem88.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem88.Image")));
            this.buttonItem88.ImagePaddingHorizontal = 8;
            this.buttonItem88.Name = "buttonItem88";
            this.buttonItem88.Text = "Sheet";
            this.buttonItem88.Tooltip = "Insert a new Sheet.";

            this.buttonItem89.GlobalItem = false;
            this.buttonItem89.GlobalName = "AddQuestion";
            this.buttonItem89.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem89.Image")));
            this.buttonItem89.ImagePaddingHorizontal = 8;
            this.buttonItem89.Name = "buttonItem89";
            this.buttonItem89.Text = "Question";
            this.buttonItem89.Tooltip = "Insert a new Question.";

            this.SheetTab_EditLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.SheetTab_EditLabel.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.SheetTab_EditLabel.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.SheetTab_EditLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.SheetTab_EditLabel.Name = "SheetTab_EditLabel";
            this.SheetTab_EditLabel.PaddingBottom = 1;
            this.SheetTab_EditLabel.PaddingLeft = 10;
            this.SheetTab_EditLabel.PaddingTop = 1;
            this.SheetTab_EditLabel.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.SheetTab_EditLabel.Text = "Edit";

            this.ShowRenamePageBoxCommand.GlobalItem = false;
            this.ShowRenamePageBoxCommand.GlobalName = "ShowRenamePageBoxCommand";
            this.ShowRenamePageBoxCommand.ImagePaddingHorizontal = 8;
            this.ShowRenamePageBoxCommand.Name = "ShowRenamePageBoxCommand";
            this.ShowRenamePageBoxCommand.Text = "Rename";

            this.SheetTab_Page_DuplicatePage.GlobalName = "Page_DuplicatePage";
            this.SheetTab_Page_DuplicatePage.ImagePaddingHorizontal = 8;
            this.SheetTab_Page_DuplicatePage.Name = "SheetTab_Page_DuplicatePage";
            this.SheetTab_Page_DuplicatePage.Text = "Duplicate";

            this.RemoveSheets.GlobalItem = false;
            this.RemoveSheets.GlobalName = "RemoveSheets";
            this.RemoveSheets.Image = ((System.Drawing.Image)(resources.GetObject("RemoveSheets.Image")));
            this.RemoveSheets.ImagePaddingHorizontal = 8;
            this.RemoveSheets.Name = "RemoveSheets";
            this.RemoveSheets.Text = "Remove";
            // 
            // SlicerElement_ContextMenu
            // 
            this.SlicerElement_ContextMenu.AutoExpandOnClick = true;
            this.SlicerElement_ContextMenu.ForeColor = System.Drawing.Color.Olive;
            this.SlicerElement_ContextMenu.GlobalItem = false;
            this.SlicerElement_ContextMenu.GlobalName = "SlicerElement_ContextMenu";
            this.SlicerElement_ContextMenu.ImagePaddingHorizontal = 8;
            this.SlicerElement_ContextMenu.Name = "SlicerElement_ContextMenu";
            this.SlicerElement_ContextMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem151,
            this.buttonItem207,
            this.buttonItem62,
            this.labelItem154,
            this.SlicerDocument_AddSlicerToRepository});
            this.SlicerElement_ContextMenu.Text = "SlicerElement_ContextMenu";
            this.SlicerElement_ContextMenu.Visible = false;
            // 
            // labelItem151
            // 
            this.labelItem151.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem151.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem151.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem151.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem151.Name = "labelItem151";
            this.labelItem151.PaddingBottom = 1;
            this.labelItem151.PaddingLeft = 10;
            this.labelItem151.PaddingTop = 1;
            this.labelItem151.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem151.Text = "Clipboard";

            this.buttonItem207.GlobalItem = false;
            this.buttonItem207.GlobalName = "Copy";
            this.buttonItem207.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem207.Image")));
            this.buttonItem207.ImagePaddingHorizontal = 8;
            this.buttonItem207.Name = "buttonItem207";
            this.buttonItem207.Text = "Copy";
            this.buttonItem207.Tooltip = "<b>Copy</b> selection to the <b>Clipboard</b>";

            this.buttonItem62.GlobalItem = false;
            this.buttonItem62.GlobalName = "Cut";
            this.buttonItem62.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem62.Image")));
            this.buttonItem62.ImagePaddingHorizontal = 8;
            this.buttonItem62.Name = "buttonItem62";
            this.buttonItem62.Text = "Cut";
            this.buttonItem62.Tooltip = "Cut the selection from the document to the clipboard.";

            this.labelItem154.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem154.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem154.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem154.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem154.Name = "labelItem154";
            this.labelItem154.PaddingBottom = 1;
            this.labelItem154.PaddingLeft = 10;
            this.labelItem154.PaddingTop = 1;
            this.labelItem154.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem154.Text = "Repository";

            this.SlicerDocument_AddSlicerToRepository.GlobalItem = false;
            this.SlicerDocument_AddSlicerToRepository.GlobalName = "SlicerDocument_AddSlicerToRepository";
            this.SlicerDocument_AddSlicerToRepository.Image = ((System.Drawing.Image)(resources.GetObject("SlicerDocument_AddSlicerToRepository.Image")));
            this.SlicerDocument_AddSlicerToRepository.ImagePaddingHorizontal = 8;
            this.SlicerDocument_AddSlicerToRepository.Name = "SlicerDocument_AddSlicerToRepository";
            this.SlicerDocument_AddSlicerToRepository.Text = "Save to Repository";
            this.SlicerDocument_AddSlicerToRepository.Tooltip = "Save slicer to <b>Repository</b>";

            this.barTopDockSite.AccessibleRole = System.Windows.Forms.AccessibleRole.Window;
            this.barTopDockSite.Dock = System.Windows.Forms.DockStyle.Top;
            this.barTopDockSite.Location = new System.Drawing.Point(0, 291);
            this.barTopDockSite.Name = "barTopDockSite";
            this.barTopDockSite.Size = new System.Drawing.Size(284, 0);
            this.barTopDockSite.TabIndex = 11;
            this.barTopDockSite.TabStop = false;

            this.buttonItem49.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem49.GlobalItem = false;
            this.buttonItem49.ImagePaddingHorizontal = 8;
            this.buttonItem49.Name = "buttonItem49";
            this.buttonItem49.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem49.Tag = "1";
            this.buttonItem49.Text = "Bottom Border";

            this.buttonItem50.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem50.GlobalItem = false;
            this.buttonItem50.ImagePaddingHorizontal = 8;
            this.buttonItem50.Name = "buttonItem50";
            this.buttonItem50.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem50.Tag = "2";
            this.buttonItem50.Text = "Top Border";

            this.buttonItem51.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem51.GlobalItem = false;
            this.buttonItem51.ImagePaddingHorizontal = 8;
            this.buttonItem51.Name = "buttonItem51";
            this.buttonItem51.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem51.Tag = "4";
            this.buttonItem51.Text = "Left Border";

            this.buttonItem52.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem52.GlobalItem = false;
            this.buttonItem52.ImagePaddingHorizontal = 8;
            this.buttonItem52.Name = "buttonItem52";
            this.buttonItem52.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem52.Tag = "8";
            this.buttonItem52.Text = "Right Border";

            this.buttonItem53.BeginGroup = true;
            this.buttonItem53.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem53.GlobalItem = false;
            this.buttonItem53.ImagePaddingHorizontal = 8;
            this.buttonItem53.Name = "buttonItem53";
            this.buttonItem53.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem53.Tag = "16";
            this.buttonItem53.Text = "No Border";

            this.buttonItem54.GlobalItem = false;
            this.buttonItem54.ImagePaddingHorizontal = 8;
            this.buttonItem54.Name = "buttonItem54";
            this.buttonItem54.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem54.Tag = "32";
            this.buttonItem54.Text = "All Borders";

            this.buttonItem55.GlobalItem = false;
            this.buttonItem55.ImagePaddingHorizontal = 8;
            this.buttonItem55.Name = "buttonItem55";
            this.buttonItem55.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem55.Tag = "64";
            this.buttonItem55.Text = "Outside Borders";

            this.buttonItem56.GlobalItem = false;
            this.buttonItem56.ImagePaddingHorizontal = 8;
            this.buttonItem56.Name = "buttonItem56";
            this.buttonItem56.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem56.Tag = "128";
            this.buttonItem56.Text = "Think Box Border";
            this.buttonItem56.Visible = false;

            this.buttonItem57.BeginGroup = true;
            this.buttonItem57.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.buttonItem57.GlobalItem = false;
            this.buttonItem57.ImagePaddingHorizontal = 8;
            this.buttonItem57.Name = "buttonItem57";
            this.buttonItem57.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem57.PopupWidth = 90;
            this.buttonItem57.Tag = "256";
            this.buttonItem57.Text = "Bottom Double Border";
            this.buttonItem57.Visible = false;

            this.buttonItem58.GlobalItem = false;
            this.buttonItem58.ImagePaddingHorizontal = 8;
            this.buttonItem58.Name = "buttonItem58";
            this.buttonItem58.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem58.Tag = "512";
            this.buttonItem58.Text = "Thick Bottom Border";
            this.buttonItem58.Visible = false;

            this.buttonItem59.GlobalItem = false;
            this.buttonItem59.ImagePaddingHorizontal = 8;
            this.buttonItem59.Name = "buttonItem59";
            this.buttonItem59.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem59.Tag = "1024";
            this.buttonItem59.Text = "Top and Bottom Border";
            this.buttonItem59.Visible = false;

            this.buttonItem60.GlobalItem = false;
            this.buttonItem60.ImagePaddingHorizontal = 8;
            this.buttonItem60.Name = "buttonItem60";
            this.buttonItem60.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem60.Tag = "2048";
            this.buttonItem60.Text = "Top and Think Bottom Border";
            this.buttonItem60.Visible = false;

            this.buttonItem61.GlobalItem = false;
            this.buttonItem61.ImagePaddingHorizontal = 8;
            this.buttonItem61.Name = "buttonItem61";
            this.buttonItem61.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.buttonItem61.Tag = "4096";
            this.buttonItem61.Text = "Top and Double Bottom Border";
            this.buttonItem61.Visible = false;

            this.SetBorder.BeginGroup = true;
            this.SetBorder.ButtonStyle = DevComponents.DotNetBar.eButtonStyle.ImageAndText;
            this.SetBorder.GlobalItem = false;
            this.SetBorder.GlobalName = "SetBorder";
            this.SetBorder.Image = ((System.Drawing.Image)(resources.GetObject("SetBorder.Image")));
            this.SetBorder.ImagePaddingHorizontal = 8;
            this.SetBorder.Name = "SetBorder";
            this.SetBorder.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.SetBorder.Tag = "0";
            this.SetBorder.Text = "Draw Borders...";
            this.SetBorder.Visible = false;

            this.ChangeBorderStyleColor.AutoExpandOnClick = true;
            this.ChangeBorderStyleColor.BeginGroup = true;
            this.ChangeBorderStyleColor.ImagePaddingHorizontal = 8;
            this.ChangeBorderStyleColor.Name = "ChangeBorderStyleColor";
            this.ChangeBorderStyleColor.Text = "Line Color";
            this.ChangeBorderStylesButtonItem.Enabled = false;
            this.ChangeBorderStylesButtonItem.GlobalItem = false;
            this.ChangeBorderStylesButtonItem.ImagePaddingHorizontal = 8;
            this.ChangeBorderStylesButtonItem.Name = "ChangeBorderStylesButtonItem";
            this.ChangeBorderStylesButtonItem.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.ChangeBorderStylesButtonItem.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ChangeBorderStylesSelection});
            this.ChangeBorderStylesButtonItem.Text = "Line Style";
            this.ChangeBorderStylesSelection.AllowItemResize = true;
            this.ChangeBorderStylesSelection.Control = null;
            this.ChangeBorderStylesSelection.GlobalItem = false;
            this.ChangeBorderStylesSelection.GlobalName = "ChangeBorderStylesSelection";
            this.ChangeBorderStylesSelection.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.ChangeBorderStylesSelection.Name = "ChangeBorderStylesSelection";
            this.BorderWidthsButtonItem.GlobalItem = false;
            this.BorderWidthsButtonItem.ImagePaddingHorizontal = 8;
            this.BorderWidthsButtonItem.Name = "BorderWidthsButtonItem";
            this.BorderWidthsButtonItem.PopupType = DevComponents.DotNetBar.ePopupType.Container;
            this.BorderWidthsButtonItem.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.ChangeBorderWidthsSelection});
            this.BorderWidthsButtonItem.Text = "Line Width";
            this.ChangeBorderWidthsSelection.AllowItemResize = true;
            this.ChangeBorderWidthsSelection.Control = null;
            this.ChangeBorderWidthsSelection.GlobalItem = false;
            this.ChangeBorderWidthsSelection.GlobalName = "ChangeBorderWidthsSelection";
            this.ChangeBorderWidthsSelection.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
            this.ChangeBorderWidthsSelection.Name = "ChangeBorderWidthsSelection";

            this.labelItem137.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem137.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem137.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem137.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem137.Name = "labelItem137";
            this.labelItem137.PaddingBottom = 1;
            this.labelItem137.PaddingLeft = 10;
            this.labelItem137.PaddingTop = 1;
            this.labelItem137.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem137.Text = "Misc Settings";

            this.buttonItem139.GlobalName = "Combo_AllowDrill";
            this.buttonItem139.ImagePaddingHorizontal = 8;
            this.buttonItem139.Name = "buttonItem139";
            this.buttonItem139.Text = "(Hidden) Allow Drill";
            this.buttonItem139.Tooltip = "Defines whether <b>Members</b> can be <b>Drilled</b>.";
            this.buttonItem139.Visible = false;

            this.buttonItem140.GlobalName = "Combo_ShowTotal";
            this.buttonItem140.ImagePaddingHorizontal = 8;
            this.buttonItem140.Name = "buttonItem140";
            this.buttonItem140.Text = "Show Total";
            this.buttonItem140.Tooltip = "Show/Hide the <b>Total</b> of all contained members.";

            this.Combo_ShowDropDownArrow.GlobalName = "Combo_ShowDropDownArrow";
            this.Combo_ShowDropDownArrow.ImagePaddingHorizontal = 8;
            this.Combo_ShowDropDownArrow.Name = "Combo_ShowDropDownArrow";
            this.Combo_ShowDropDownArrow.Text = "Show Drop-Down Area";
            this.Combo_ShowDropDownArrow.Tooltip = "Show/Hide the <b>Visual Drop-Down Area</b> and <b>Border</b>";

            this.labelItem138.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem138.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem138.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem138.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem138.Name = "labelItem138";
            this.labelItem138.PaddingBottom = 1;
            this.labelItem138.PaddingLeft = 10;
            this.labelItem138.PaddingTop = 1;
            this.labelItem138.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem138.Text = "Selection Type";

            this.buttonItem141.GlobalItem = false;
            this.buttonItem141.GlobalName = "UpdateComboToSingleSelection";
            this.buttonItem141.ImagePaddingHorizontal = 8;
            this.buttonItem141.Name = "buttonItem141";
            this.buttonItem141.Text = "Single Selection";
            this.buttonItem141.Tooltip = "Set single member selection.";

            this.buttonItem142.GlobalItem = false;
            this.buttonItem142.GlobalName = "UpdateComboToMultiSelection";
            this.buttonItem142.ImagePaddingHorizontal = 8;
            this.buttonItem142.Name = "buttonItem142";
            this.buttonItem142.Text = "Multi Selection";
            this.buttonItem142.Tooltip = "Set multi-member selection.";

            this.labelItem205.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem205.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem205.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem205.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem205.Name = "labelItem205";
            this.labelItem205.PaddingBottom = 1;
            this.labelItem205.PaddingLeft = 10;
            this.labelItem205.PaddingTop = 1;
            this.labelItem205.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem205.Text = "Automatically Select";

            this.Combo_AutoSelectFirstMember.GlobalItem = false;
            this.Combo_AutoSelectFirstMember.GlobalName = "Combo_AutoSelectFirstMember";
            this.Combo_AutoSelectFirstMember.ImagePaddingHorizontal = 8;
            this.Combo_AutoSelectFirstMember.Name = "Combo_AutoSelectFirstMember";
            this.Combo_AutoSelectFirstMember.Text = "First Member";
            this.Combo_AutoSelectFirstMember.Tooltip = "Automatically select the <b>First</b> Member in the drop down list.";

            this.Combo_AutoSelectLastMember.GlobalItem = false;
            this.Combo_AutoSelectLastMember.GlobalName = "Combo_AutoSelectLastMember";
            this.Combo_AutoSelectLastMember.ImagePaddingHorizontal = 8;
            this.Combo_AutoSelectLastMember.Name = "Combo_AutoSelectLastMember";
            this.Combo_AutoSelectLastMember.Text = "Last Member";
            this.Combo_AutoSelectLastMember.Tooltip = "Automatically select the <b>Last </b>Member in the drop down list.";

            this.labelItem141.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem141.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem141.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem141.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem141.Name = "labelItem141";
            this.labelItem141.PaddingBottom = 1;
            this.labelItem141.PaddingLeft = 10;
            this.labelItem141.PaddingTop = 1;
            this.labelItem141.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem141.Text = "Change Picker To";

            this.buttonItem195.GlobalItem = false;
            this.buttonItem195.GlobalName = "Combo_SwitchToDatetime";
            this.buttonItem195.ImagePaddingHorizontal = 8;
            this.buttonItem195.Name = "buttonItem195";
            this.buttonItem195.Text = "Date";
            this.buttonItem195.Tooltip = "Switch Picker to <b>Date</b>";

            this.buttonItem197.GlobalItem = false;
            this.buttonItem197.GlobalName = "Combo_SwitchToDatetimeRange";
            this.buttonItem197.ImagePaddingHorizontal = 8;
            this.buttonItem197.Name = "buttonItem197";
            this.buttonItem197.Text = "Date Range";
            this.buttonItem197.Tooltip = "Switch Picker to <b>Date Range</b>";

            this.AES_SHOWXSOR.GlobalName = "AES_SHOWXSOR";
            this.AES_SHOWXSOR.ImagePaddingHorizontal = 8;
            this.AES_SHOWXSOR.Name = "AES_SHOWXSOR";
            this.AES_SHOWXSOR.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlShiftZ);
            this.AES_SHOWXSOR.Text = "AES_SHOWXSOR";

            this.labelItem139.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem139.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem139.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem139.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem139.Name = "labelItem139";
            this.labelItem139.PaddingBottom = 1;
            this.labelItem139.PaddingLeft = 10;
            this.labelItem139.PaddingTop = 1;
            this.labelItem139.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem139.Text = "Help us Improve Prism";

            this.buttonItem73.GlobalItem = false;
            this.buttonItem73.GlobalName = "TotalSum";
            this.buttonItem73.ImagePaddingHorizontal = 8;
            this.buttonItem73.Name = "buttonItem73";
            this.buttonItem73.Text = "&Sum";

            this.TotalAverage.GlobalItem = false;
            this.TotalAverage.GlobalName = "TotalAverage";
            this.TotalAverage.ImagePaddingHorizontal = 8;
            this.TotalAverage.Name = "TotalAverage";
            this.TotalAverage.Text = "&Average";

            this.TotalCount.GlobalItem = false;
            this.TotalCount.GlobalName = "TotalCount";
            this.TotalCount.ImagePaddingHorizontal = 8;
            this.TotalCount.Name = "TotalCount";
            this.TotalCount.Text = "&Count";

            this.TotalMax.GlobalItem = false;
            this.TotalMax.GlobalName = "TotalMax";
            this.TotalMax.ImagePaddingHorizontal = 8;
            this.TotalMax.Name = "TotalMax";
            this.TotalMax.Text = "&Max";

            this.TotalMin.GlobalItem = false;
            this.TotalMin.GlobalName = "TotalMin";
            this.TotalMin.ImagePaddingHorizontal = 8;
            this.TotalMin.Name = "TotalMin";
            this.TotalMin.Text = "M&in";

            this.buttonItem217.GlobalItem = false;
            this.buttonItem217.GlobalName = "ClearSetFilter";
            this.buttonItem217.ImagePaddingHorizontal = 8;
            this.buttonItem217.Name = "buttonItem217";
            this.buttonItem217.Text = "&Clear Filter";

            this.buttonItem218.BeginGroup = true;
            this.buttonItem218.GlobalItem = false;
            this.buttonItem218.GlobalName = "ApplySetFilter";
            this.buttonItem218.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem218.Image")));
            this.buttonItem218.ImagePaddingHorizontal = 8;
            this.buttonItem218.Name = "buttonItem218";
            this.buttonItem218.Text = "Apply &New Filter...";

            this.buttonItem784.GlobalItem = false;
            this.buttonItem784.GlobalName = "ClearSetFilter";
            this.buttonItem784.ImagePaddingHorizontal = 8;
            this.buttonItem784.Name = "buttonItem784";
            this.buttonItem784.Text = "&Clear Filter";

            this.buttonItem785.BeginGroup = true;
            this.buttonItem785.GlobalItem = false;
            this.buttonItem785.GlobalName = "ApplySetFilter";
            this.buttonItem785.ImagePaddingHorizontal = 8;
            this.buttonItem785.Name = "buttonItem785";
            this.buttonItem785.Text = "Apply &New Filter...";

            this.buttonItem758.BeginGroup = true;
            this.buttonItem758.GlobalItem = false;
            this.buttonItem758.GlobalName = "HideSelectedMembers";
            this.buttonItem758.ImagePaddingHorizontal = 8;
            this.buttonItem758.Name = "buttonItem758";
            this.buttonItem758.Text = "&Hide Selected Members";

            this.buttonItem759.Enabled = false;
            this.buttonItem759.GlobalItem = false;
            this.buttonItem759.GlobalName = "KeepOnlySelectedMembers";
            this.buttonItem759.ImagePaddingHorizontal = 8;
            this.buttonItem759.Name = "buttonItem759";
            this.buttonItem759.Text = "Hide Non-Selected Members";

            this.buttonItem760.BeginGroup = true;
            this.buttonItem760.ImagePaddingHorizontal = 8;
            this.buttonItem760.Name = "buttonItem760";
            this.buttonItem760.Text = "&Restore List Of Members";

            this.buttonItem761.GlobalItem = false;
            this.buttonItem761.GlobalName = "ManageHiddenMembers";
            this.buttonItem761.ImagePaddingHorizontal = 8;
            this.buttonItem761.Name = "buttonItem761";
            this.buttonItem761.Text = "&Manage Hidden Members...";

            this.buttonItem763.BeginGroup = true;
            this.buttonItem763.GlobalItem = false;
            this.buttonItem763.GlobalName = "HideSelectedMembers";
            this.buttonItem763.ImagePaddingHorizontal = 8;
            this.buttonItem763.Name = "buttonItem763";
            this.buttonItem763.Text = "&Hide Selected Members";

            this.buttonItem764.Enabled = false;
            this.buttonItem764.GlobalItem = false;
            this.buttonItem764.GlobalName = "KeepOnlySelectedMembers";
            this.buttonItem764.ImagePaddingHorizontal = 8;
            this.buttonItem764.Name = "buttonItem764";
            this.buttonItem764.Text = "Hide Non-Selected Members";

            this.buttonItem765.BeginGroup = true;
            this.buttonItem765.ImagePaddingHorizontal = 8;
            this.buttonItem765.Name = "buttonItem765";
            this.buttonItem765.Text = "&Restore List Of Members";

            this.buttonItem766.GlobalItem = false;
            this.buttonItem766.GlobalName = "ManageHiddenMembers";
            this.buttonItem766.ImagePaddingHorizontal = 8;
            this.buttonItem766.Name = "buttonItem766";
            this.buttonItem766.Text = "&Manage Hidden Members...";

            this.buttonItem768.BeginGroup = true;
            this.buttonItem768.GlobalItem = false;
            this.buttonItem768.GlobalName = "HideSelectedMembers";
            this.buttonItem768.ImagePaddingHorizontal = 8;
            this.buttonItem768.Name = "buttonItem768";
            this.buttonItem768.Text = "&Hide Selected Members";

            this.buttonItem769.Enabled = false;
            this.buttonItem769.GlobalItem = false;
            this.buttonItem769.GlobalName = "KeepOnlySelectedMembers";
            this.buttonItem769.ImagePaddingHorizontal = 8;
            this.buttonItem769.Name = "buttonItem769";
            this.buttonItem769.Text = "Hide Non-Selected Members";

            this.buttonItem770.BeginGroup = true;
            this.buttonItem770.ImagePaddingHorizontal = 8;
            this.buttonItem770.Name = "buttonItem770";
            this.buttonItem770.Text = "&Restore List Of Members";

            this.buttonItem771.GlobalItem = false;
            this.buttonItem771.GlobalName = "ManageHiddenMembers";
            this.buttonItem771.ImagePaddingHorizontal = 8;
            this.buttonItem771.Name = "buttonItem771";
            this.buttonItem771.Text = "&Manage Hidden Members...";

            this.buttonItem736.BeginGroup = true;
            this.buttonItem736.GlobalItem = false;
            this.buttonItem736.GlobalName = "HideSelectedMembers";
            this.buttonItem736.ImagePaddingHorizontal = 8;
            this.buttonItem736.Name = "buttonItem736";
            this.buttonItem736.Text = "&Hide Selected Members";

            this.buttonItem743.Enabled = false;
            this.buttonItem743.GlobalItem = false;
            this.buttonItem743.GlobalName = "KeepOnlySelectedMembers";
            this.buttonItem743.ImagePaddingHorizontal = 8;
            this.buttonItem743.Name = "buttonItem743";
            this.buttonItem743.Text = "Hide Non-Selected Members";

            this.buttonItem744.BeginGroup = true;
            this.buttonItem744.ImagePaddingHorizontal = 8;
            this.buttonItem744.Name = "buttonItem744";
            this.buttonItem744.Text = "&Restore List Of Members";

            this.buttonItem745.GlobalItem = false;
            this.buttonItem745.GlobalName = "ManageHiddenMembers";
            this.buttonItem745.ImagePaddingHorizontal = 8;
            this.buttonItem745.Name = "buttonItem745";
            this.buttonItem745.Text = "&Manage Hidden Members...";

            this.buttonItem71.GlobalItem = false;
            this.buttonItem71.GlobalName = "ExpandMember";
            this.buttonItem71.Image = ((System.Drawing.Image)(resources.GetObject("buttonItem71.Image")));
            this.buttonItem71.ImagePaddingHorizontal = 8;
            this.buttonItem71.Name = "buttonItem71";
            this.buttonItem71.Text = "&Expand";

            this.CollapseMember.GlobalItem = false;
            this.CollapseMember.GlobalName = "CollapseMember";
            this.CollapseMember.Image = ((System.Drawing.Image)(resources.GetObject("CollapseMember.Image")));
            this.CollapseMember.ImagePaddingHorizontal = 8;
            this.CollapseMember.Name = "CollapseMember";
            this.CollapseMember.Text = "&Collapse";

            this.labelItem300.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem300.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem300.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem300.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem300.Name = "labelItem300";
            this.labelItem300.PaddingBottom = 1;
            this.labelItem300.PaddingLeft = 10;
            this.labelItem300.PaddingTop = 1;
            this.labelItem300.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem300.Text = "Time";

            this.buttonItem543.GlobalName = "Growth";
            this.buttonItem543.ImagePaddingHorizontal = 8;
            this.buttonItem543.Name = "buttonItem543";
            this.buttonItem543.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem301,
            this.comboBoxItem139,
            this.labelItem302,
            this.buttonItem966,
            this.labelItem303,
            this.buttonItem974,
            this.buttonItem982,
            this.buttonItem990,
            this.buttonItem1017,
            this.buttonItem1024,
            this.buttonItem1031,
            this.labelItem304,
            this.comboBoxItem140});
            this.buttonItem543.Text = "&Growth";

            this.labelItem301.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem301.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem301.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem301.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem301.GlobalName = "TimeLabel";
            this.labelItem301.Name = "labelItem301";
            this.labelItem301.PaddingBottom = 1;
            this.labelItem301.PaddingLeft = 10;
            this.labelItem301.PaddingTop = 1;
            this.labelItem301.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem301.Text = "Select Time Dimension";

            this.comboBoxItem139.AutoCollapseOnClick = false;
            this.comboBoxItem139.Caption = "Dimension:";
            this.comboBoxItem139.ComboWidth = 100;
            this.comboBoxItem139.DropDownHeight = 106;
            this.comboBoxItem139.GlobalName = "TimeDimensionsCombo";
            this.comboBoxItem139.ItemHeight = 16;
            this.comboBoxItem139.Name = "comboBoxItem139";

            this.labelItem302.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem302.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem302.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem302.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem302.Name = "labelItem302";
            this.labelItem302.PaddingBottom = 1;
            this.labelItem302.PaddingLeft = 10;
            this.labelItem302.PaddingTop = 1;
            this.labelItem302.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem302.Text = "Growth";

            this.buttonItem966.GlobalName = "GrowthPrevPeriod";
            this.buttonItem966.ImagePaddingHorizontal = 8;
            this.buttonItem966.Name = "buttonItem966";
            this.buttonItem966.Text = "Over Previous Period";

            this.labelItem303.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
            this.labelItem303.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
            this.labelItem303.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.labelItem303.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
            this.labelItem303.Name = "labelItem303";
            this.labelItem303.PaddingBottom = 1;
            this.labelItem303.PaddingLeft = 10;
            this.labelItem303.PaddingTop = 1;
            this.labelItem303.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
            this.labelItem303.Text = "Growth Over Same Period";

            this.buttonItem974.GlobalName = "GrowthParallelY";
            this.buttonItem974.ImagePaddingHorizontal = 8;
            this.buttonItem974.Name = "buttonItem974";
            this.buttonItem974.Tag = "1";
            this.buttonItem974.Text = "Prior Year";

            this.buttonItem982.GlobalName = "GrowthParallelQ";
            this.buttonItem982.ImagePaddingHorizontal = 8;
            this.buttonItem982.Name = "buttonItem982";
            this.buttonItem982.Tag = "2";
            this.buttonItem982.Text = "Prior Quarter";
        }

        #endregion
    }
}

#pragma warning restore 1591
