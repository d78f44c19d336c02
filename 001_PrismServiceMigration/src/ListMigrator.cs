/*
 * Converts a desktop members list into a service list-box widget. ConvertData sets the widget
 * type, then copies the rows, measures and BG panel items into the matching service panels between
 * BeginLoad and EndLoad. It then maps the desktop single-dimension selection panel's
 * multi-selection flag, auto-selection mode and current selection onto the service selection
 * panel, and ConvertStyle changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSharing.Documents.Widgets;
using Prism.Service.Widgets;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.InformationSharing.Documents.Widgets;

using Prism.Libraries.QuestionComposition.Data;


namespace Prism.Service.Migration
{
    public class ListMigrator : WidgetMigratorBase<MembersListDocument, MemberListDocument>
    {
        protected override void ConvertData(MembersListDocument desktopWidget, MemberListDocument serviceWidget)
        {
            serviceWidget.Type = "selector/listbox";
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.List;
            serviceWidget.ShowTitle = true;

            // The three panel copies are grouped between BeginLoad and EndLoad.
            serviceWidget.Data.BeginLoad();

            // Each item's assignable goes through DeepClone(true) before it is added; rows come
            // from the desktop ListPanel, while measures and BG are looked up by panel name.
            serviceWidget.Data.Panels.Get<ListPanel>(PanelNames.ROWS.ToString()).AddRange(desktopWidget.ListPanel.Items.Select(s => s.Assignable.DeepClone(true)));
            serviceWidget.Data.Panels.Get<MeasuresPanel>(PanelNames.MEASURES.ToString()).AddRange(desktopWidget.Data.Panels["MEASURES"].Items.Select(s => s.Assignable.DeepClone(true)));
            serviceWidget.Data.Panels.Get<BgPanel>(PanelNames.BG.ToString()).AddRange(desktopWidget.Data.Panels["BG"].Items.Select(s => s.Assignable.DeepClone(true)));

            serviceWidget.Data.EndLoad();

            serviceWidget.QueryBuilder.IsShowingSets = desktopWidget.QueryBuilder.IsShowingSets;

            //Selection Panel

            SingleDimensionSelectionPanel sp = (SingleDimensionSelectionPanel)desktopWidget.Data.SelectionPanel;
            
            // Both casts throw InvalidCastException if either selection panel is of another type.
            MDTSelectionPanel nsp = (MDTSelectionPanel)serviceWidget.Data.SelectionPanel;

            nsp.IsMultiSelection = sp.IsMultiSelection;

            // The first-member mode keeps member-based auto selection; any other mode becomes
            // select-all.
            if (sp.AutoSelectionMode == SelectionMode.FirstMember)
            {
                nsp.AutoSelectionBehavior = SelectionBehavior.Member;
                nsp.DefaultSelectionMode = SelectionMode.FirstMember;
            }
            else
            {
                nsp.AutoSelectionBehavior = SelectionBehavior.All;
                nsp.DefaultSelectionMode = SelectionMode.All;
               
            }

            // All-selected takes precedence over empty-member; only when neither flag holds are
            // the explicit selected members copied.
            if (sp.IsAllSelected)
            {
                nsp.SelectAll(SelectionChangedSources.Initialization); 
            }
            else if (sp.IsEmptyMemberSelected)
            {
                nsp.SelectNothing(SelectionChangedSources.Initialization);
            }
            else
            {
                // Selected members are bound to the first SetItem in the rows panel just filled;
                // without one, no explicit selection is restored.
                var list = serviceWidget.Data.Panels.Get<ListPanel>().Items.OfType<SetItem>().FirstOrDefault();

                if (list != null)               
                {
                    var members = sp.SelectedMembers.Select(m => new MDTSelectionItem(list, (IAssignable)m));
                    nsp.ReplaceSelection(members, false, false, false);
                }
                
            }

            
        }

        /// <summary>
        /// Left empty, so list migration makes no style changes.
        /// </summary>
        protected override void ConvertStyle(MembersListDocument desktopWidget, MemberListDocument serviceWidget)
        {
           
        }
    }
}
