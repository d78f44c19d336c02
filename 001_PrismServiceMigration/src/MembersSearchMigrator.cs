/*
 * Turns a desktop text-search widget into a service member-list widget by overriding the sizing,
 * data and style hooks of WidgetMigratorBase. The service widget becomes a multi-select members
 * combobox. Its rows hold an all-members set built from the desktop widget's set dimensionality.
 */
using System;
using LanveRel.InformationSharing.Documents;
using System.Drawing;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Service.Migration
{
    public class MembersSearchMigrator : WidgetMigratorBase<TextSearchDocument, MemberListDocument>
    {
        protected override Size GetWidgetSize(TextSearchDocument desktopWidget)
        {
            // The width is taken from the desktop widget, and the height is fixed at 22 for a
            // single-line combobox.
            return new Size(desktopWidget.Width, 22);
        }

        protected override void ConvertData(TextSearchDocument desktopWidget, MemberListDocument serviceWidget)
        {
            serviceWidget.Type = "selector/combobox";
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.MembersSelector;
            // The row change is made between BeginLoad and EndLoad. If the desktop widget has no
            // Set, the ROWS panel is left empty.
            serviceWidget.Data.BeginLoad();
            if (desktopWidget.Set != null)
                serviceWidget.Data.Panels.Get<ListPanel>("ROWS").Add(SetTools.CreateAllMembersSet(
                        desktopWidget.Set.Dimensionality));
            serviceWidget.Data.EndLoad();
            serviceWidget.QueryBuilder.IsShowingSets = false;
            // The cast requires the selection panel to be an MDTSelectionPanel, and it throws if
            // it is anything else.
            var selectionPanel = (MDTSelectionPanel)serviceWidget.Data.SelectionPanel;
            selectionPanel.IsMultiSelection = true;
        }

        /// <summary>
        /// No styling is carried over.
        /// </summary>
        protected override void ConvertStyle(TextSearchDocument desktopWidget, MemberListDocument serviceWidget)
        {
        }
    }
}
