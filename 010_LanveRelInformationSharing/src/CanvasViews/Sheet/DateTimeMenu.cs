/*
 * Builds the context and header menu for a calendar widget. On an editable document, the
 * constructor adds Preferences to the settings group, a Today item to the data group and an
 * Actions group with data browser, copy and repository save entries. On a read-only document only
 * the base groups remain. UpdateItems refreshes the base items and then enables Today only while
 * the document has a current time slicer.
 */
using System;
using System.ComponentModel;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.IntelliApp;
using Resources = Prism.Runtime.Common.Resources.ResourceExtractor;
using Res = Prism.Runtime.Common.Resources;
using iSC = LanveRel.InformationSharing.CanvasViews.Sheet;

using LanveRel.Visualization.Canvas.Themes;
using LanveRel.Visualization.Widgets.CommonElements;

using LanveRel.InformationSharing.CanvasViews.Sheet.Grid;
using LanveRel.InformationSharing.Documents;

using LanveRel.IntelliAppServices.iMenu;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.Sets;

using LanveRel.InformationSharing.CanvasViews.TopLayers;


using IMenBase = Prism.Runtime.Common.Menus.SEItem;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class DateTimeMenu : ElementMenu
    {

        #region Private Members

        /// <summary>
        /// Remains null on a read-only document, and UpdateTodayItem relies on that to skip its
        /// work.
        /// </summary>
        private PrismContextMenuItem _todayItem;
        #endregion

        #region Cnstructors

        public DateTimeMenu(DateTimeDocument host)
            : base(host, ElementMenuGroups.Settings | ElementMenuGroups.Data)
        {
            // All extra entries are added only for editable documents.
            if (!host.ReadOnly)
            {
                // Preferences
                PrismContextMenuItem preferencesItem = new PrismContextMenuItem("Preferences", "EditIndicatorData");
                preferencesItem.GetFromToolbarsManager = true;
                preferencesItem.IsFirstInGroup = true;

                SettingsGroup.Items.Add(preferencesItem);

                // _todayItem stays null on a read-only document, where UpdateTodayItem does
                // nothing.
                _todayItem = new PrismContextMenuItem("Today", "Today");

                _todayItem.Tooltip = "Jump to <b>Today</b>";
                // Today sets the month shown to now, disables every day, loads the time values for
                // now and then runs a new query, so the days become active again only once the
                // results arrive.
                _todayItem.ExecutionCallback += delegate
                                                 {
                                                     host.CurrentMonth = System.DateTime.Now;
                                                     ((DateTimeGauge)host.IndicatorElement).DisableAllDays();
                                                     host.UpdateTimeValueCollection(System.DateTime.Now);
                                                     host.CreateQuery(false, true);
                                                 };

                DataGroup.Items.Add(_todayItem);


                // The Actions group is inserted at group position 2, and its entries go in at item
                // positions 1 to 4 in the order added here.
                var actionGroup = InsertGroup(2,"Actions");
                // Show DataBrowser
                var cmd = new PrismContextMenuItem("Show the Data Browser...", "EditWidgetData");

                cmd.GetFromToolbarsManager = true;
                cmd.RefreshFromCommand = true;
                actionGroup.Items.Insert(1,cmd);

                
                // copy-data-to-clipboard
                var cmd1 = new PrismContextMenuItem("Copy Data-Behind", "Widget_CopyDataToClipboard");
                cmd1.GetFromToolbarsManager = true;
                cmd1.RefreshFromCommand = true;
                actionGroup.Items.Insert(2,cmd1);

                // copy-visual-to-clipboard
                var cmd2 = new PrismContextMenuItem("Copy as Image", "Widget_CopyVisualToClipboard");
                cmd2.GetFromToolbarsManager = true;
                cmd2.RefreshFromCommand = true;
                actionGroup.Items.Insert(3, cmd2);

                //save to repository
                var cmd3 = new CommandMenuItem("Save to Repository", "Saves the Calendar to Repository.", host.ContextCommands["Sheet_SaveWidgetToRepisitory"]);
                // This entry is bound directly to the sheet's save-to-repository context command
                // instead of being looked up in the toolbars manager.
                cmd3.Image = Res.ResourceExtractor.GetImage("save_to_repository.png");
                cmd3.RefreshFromCommand = true;
                actionGroup.Items.Insert(4, cmd3);
            }
        }

        #endregion

        #region Bussiness Methods

        public override void UpdateItems()
        {
            base.UpdateItems();
            // The Today state is set after the base refresh so the base pass cannot overwrite it.
            UpdateTodayItem();
        }

        public void UpdateTodayItem()
        {
            // Today is enabled only when a time slicer is attached, the same test the view applies
            // to the calendar itself.
            if (_todayItem == null) return;
            _todayItem.Enabled = (_host as DateTimeDocument).CurrentTimeSlicer != null;
        }
        #endregion

    }
}
