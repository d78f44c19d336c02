/*
 * Serves as the base menu for text box widgets, built with the Settings group. When the host is
 * editable, the constructor creates a Rename item and an Edit Tooltip item, each opening a modal
 * dialog. These items are left null for read-only hosts and are not added to any group here;
 * subclasses add them to SettingsGroup.
 */
using DevComponents.DotNetBar;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.InformationSharing.Views.RenameView;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common.Menus;
using System;
using DM = Prism.Runtime.AES.Documents;
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	public class TextBoxMenu : ElementMenu
	{
		protected const string GroupName_Parameters = "Action Parameters";
		protected PrismContextMenuItem _rename;
		protected PrismContextMenuItem _editToltip;
		public TextBoxMenu(TextBoxDocumentBase host)
			: base(host, ElementMenuGroups.Settings)
		{
			if (_host.ReadOnly) return;
			_rename = new PrismContextMenuItem("Rename...", "RenameWidget");
			_rename.IsFirstInGroup = true;
			_rename.ExecutionCallback = (o, e) =>
			{
				RenameViewArgs args = new RenameViewArgs(_host.Title, "Change widget title", "Rename Widget", null);
				// The rename takes effect only on OK, using the dialog's first return value as the
				// new title through the Document_Rename command.
				Prism.Runtime.Common.PrismDialogResultArgs dh = _host.GetEnvironment().FrameManager.ShowFloatingModal(typeof(Views.RenameView.RenameView), args);
				if (dh.DialogResult == System.Windows.Forms.DialogResult.OK)
				{
					RenameDocumentCommand command = (RenameDocumentCommand)_host.CreateContextCommand("Document_Rename");
					command.Execute((string)dh.ReturnValues[0]);
				}
			};
			_editToltip = new PrismContextMenuItem("Edit Tooltip Text...", "EditTooltip");
			_editToltip.GetFromToolbarsManager = false;
			_editToltip.IsFirstInGroup = false;
			_editToltip.ExecutionCallback = (object sender, EventArgs e) =>
			{
				Views.MarkupEditorView.Args args = new Views.MarkupEditorView.Args();
				// Uses the captured constructor parameter, typed as TextBoxDocumentBase, to read
				// and write Tooltip without a cast.
				args.Text = host.Tooltip;
				args.FormCaption = "Set Tooltip Text";
				args.FormSubCaption = "the tooltip will be displayed over the [i] item";
				// Writes the tooltip and marks the document dirty only when the dialog result is
				// OK.
				if (_host.GetEnvironment().FrameManager.ShowFloatingModal(typeof(Views.MarkupEditorView), args).DialogResult == System.Windows.Forms.DialogResult.OK)
				{
					host.Tooltip = args.Text;
					host.IsDirty = true;
				}
			};
		}
	}
}
