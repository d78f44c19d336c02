/*
 * Context menu for a date combo widget, built on the Data and Settings groups of ElementMenu. For
 * editable documents the constructor adds lock, header, rename, tooltip, preferences and data
 * browser items, while Clear Selection is added for every document. Rename and tooltip editing
 * open floating modal dialogs and apply the result only when the dialog returns OK. UpdateItems
 * adds the "Set Auto Date Range" entry for RangeMonth documents and removes it for other types,
 * looking it up by key so it never appears twice.
 */
using System;
using System.Windows.Forms;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Views;
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Actions;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Controls;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
  public class DateComboMenu : ElementMenu
  {
    public DateComboMenu(DateComboDocument host)
      : base(host, ElementMenuGroups.Data | ElementMenuGroups.Settings)
    {
      // Other Settings
      if (!host.ReadOnly)
      {
        PrismContextMenuItem renameWidgetItem = new PrismContextMenuItem("Rename...", "RenameWidget");
        renameWidgetItem.IsFirstInGroup = true;
        renameWidgetItem.ExecutionCallback = delegate(object o, EventArgs e)
        {
          // The current title fills the dialog. On OK, the first value in ReturnValues is passed
          // to the Document_Rename context command.
          RenameViewArgs args = new RenameViewArgs((_host as Document).Title, "Change widget title", "Rename Widget", null);
          PrismDialogResultArgs result =  _host.GetEnvironment().FrameManager.ShowFloatingModal( typeof(RenameView), args);
          if (result.DialogResult == DialogResult.OK)
          {
            RenameDocumentCommand cmd = (RenameDocumentCommand)(_host as ContextDocument).CreateContextCommand("Document_Rename");
            cmd.Execute((result.ReturnValues as object[])[0] as string);
          }

        };
        PrismContextMenuItem editTooltipItem = new PrismContextMenuItem("Edit Tooltip Text...", "EditTooltip");
        editTooltipItem.GetFromToolbarsManager = false;
        editTooltipItem.IsFirstInGroup = false;
        editTooltipItem.ExecutionCallback = delegate(object sender, EventArgs e)
        {
          MarkupEditorView.Args args = new MarkupEditorView.Args();
          // The tooltip is edited as markup. On OK it is written straight to the document, which
          // is then marked dirty, without going through a command.
          args.Text = (_host as DateComboDocument).Tooltip;
          args.FormCaption = "Set Tooltip Text";
          args.FormSubCaption = "the tooltip will be displayed over the [i] item";
          if (_host.GetEnvironment().FrameManager.ShowFloatingModal(typeof(MarkupEditorView), args).DialogResult == DialogResult.OK)
          {
            (_host as DateComboDocument).Tooltip = args.Text;
            (_host as Document).IsDirty = true;
          }
        };

        SettingsGroup.Items.Add(_lockItem);
        SettingsGroup.Items.Add(_showHeaderItem);
        SettingsGroup.Items.Add(renameWidgetItem);
        SettingsGroup.Items.Add(editTooltipItem);

        // Unlike the items around it, this entry is taken from the toolbars manager, so its action
        // comes from there.
        PrismContextMenuItem itemWidgetSettings = new PrismContextMenuItem("Preferences", "DateWidgetPreferences");
        itemWidgetSettings.GetFromToolbarsManager = true;
        SettingsGroup.Items.Add(itemWidgetSettings);

        // Data Editor

        CommandMenuItem mi = new CommandMenuItem("Data Browser...", (_host as ContextDocument).ContextCommands["EditWidgetData"]);
        mi.GetFromToolbarsManager = false;
        mi.RefreshFromCommand = false;
        DataGroup.Items.Add(mi);
      }

      // Added for read-only documents too, so a selection can always be cleared.
      PrismContextMenuItem itemClearSelection = new PrismContextMenuItem("Clear Selection");
      itemClearSelection.ExecutionCallback = delegate(object s, EventArgs e)
      {
        (_host as ISelectionWidget).ClearSelection(SelectionChangedSources.None, true, true, true);
      };

      this.AddToGroup(GroupName_Data, itemClearSelection);
    }

    public override void UpdateItems()
    {
      base.UpdateItems();

      // Read-only documents skip both branches, so the auto-range entry is neither added nor
      // removed for them.
      DateComboDocument document = (DateComboDocument)(object)_host;
      if (!document.ReadOnly)
      {
        if (document.ComboType == DateComboType.RangeMonth)
        {
          // UpdateItems can run many times; the key check keeps a second copy from being added.
          if (!SettingsGroup.Items.ContainsKey("DateWidgetAutoDates"))
          {
            PrismContextMenuItem item = new PrismContextMenuItem("Set Auto Date Range", "DateWidgetAutoDates",
              new EventHandler(AutoRangeMenuItemExecuted));
            item.GetFromToolbarsManager = false;
            SettingsGroup.Items.Add(item);
          }
        }
        else
        {
          if (SettingsGroup.Items.ContainsKey("DateWidgetAutoDates"))
          {
            SettingsGroup.Items.RemoveByKey("DateWidgetAutoDates");
          }
        }
      }
    }

    /// <summary>
    /// Opens the document's auto-date dialog; the menu itself changes no data.
    /// </summary>
    void AutoRangeMenuItemExecuted(object sender, EventArgs e)
    {
      DateComboDocument wd = (DateComboDocument)(object)_host;
      wd.ShowAutoDatesDialog();
    }
  }
}
