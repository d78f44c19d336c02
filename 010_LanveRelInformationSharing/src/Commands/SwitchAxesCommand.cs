/*
 * Swaps the sets of the column and row panels of a grid document and applies the result through a
 * batch widget-data update. ExecutionBody first removes all data bars from the report's appearance
 * and copies the document's panels. It locates the column, row, cell and map panels by type and
 * exchanges the column and row set lists. It then passes a new panel array, ordered column, row,
 * cell, map, to BatchUpdateWidgetDataCommand with undo turned on, while this command itself stays
 * non-undoable.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections; 
using System.Windows.Forms;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;

using LanveRel.GridServices; 
using LanveRel.RepositoryServices;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using Prism.Runtime.AES; 
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Resources;

using Prism.Runtime.Common.Collections;

#endregion

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettings("SwitchAxes", true, true)]
    public class SwitchAxesCommand : ManipulateDataCommand
    {
        #region Construction/Destruction

        public SwitchAxesCommand(IContext document) 
            : base(document)
        {
            this.SupportUI = true; //so that the ui can set the seAction to spMembers to prepare file for saving later
            this.SupportUndo = false; 
        }

        public SwitchAxesCommand(IContext document, object[] args) 
            : base(document, args)
        {
            this.SupportUI = true; //so that the ui can set the seAction to spMembers to prepare file for saving later
            this.SupportUndo = false; 
        }
        #endregion

        #region Command implementation

        public override void ExecutionBody()
        {
            GridDocument theDocument = this._document as GridDocument;

            //We need to remove  DataBars before switching
            theDocument.Report.Appearance.RemoveAllDataBars();

            WidgetPanel currentPanel = null;
            WidgetPanel columnPanel = null;
            WidgetPanel rowPanel = null;
            WidgetPanel cellPanel = null;
            WidgetPanel mapPanel = null;

            // The search and the later rebuild use this copied array rather than the document's
            // own Panels array.
            WidgetPanel[] panels = new WidgetPanel[theDocument.Panels.Length];
            theDocument.Panels.CopyTo(panels, 0); 

            //First I need to find the Row/Column Widget
            bool found = false;
            for (int i = 0; i < panels.Length; i++)
            {
                currentPanel = panels[i];
                // If several panels share a type, the last one wins. A missing column or row panel
                // leaves its variable null, and the set swap below needs both.
                if (currentPanel.Type == PanelType.ColumnPanel)
                {
                    columnPanel = currentPanel;
                }
                else if (currentPanel.Type == PanelType.RowPanel)
                {
                    rowPanel = currentPanel; 
                }
                if (currentPanel.Type == PanelType.CellPanel)
                {
                    cellPanel = currentPanel; 
                }
                if (currentPanel.Type == PanelType.MapPanel)
                {
                    mapPanel = currentPanel;
                }
                if (found)
                {
                    break; 
                }
            }

            // The column sets are copied into a new list before the column panel takes the row
            // panel's list, since assigning first would lose them. Example: columns [Year] and
            // rows [Product, Region] become columns [Product, Region] and rows [Year].
            ArrayList columnWidgetSets = new ArrayList(columnPanel.Sets.Count);
            for (int i = 0; i < columnPanel.Sets.Count; i++)
            {
                columnWidgetSets.Add(columnPanel.Sets[i]); 
            }

            columnPanel.Sets = rowPanel.Sets; 
            rowPanel.Sets = columnWidgetSets; 

            // The new array keeps the original length but fills only the first four slots, so the
            // document needs at least four panels. Any slots past the fourth stay null.
            panels = new WidgetPanel[panels.Length];
            panels[0] = columnPanel; 
            panels[1] = rowPanel;
            panels[2] = cellPanel;
            panels[3] = mapPanel;

            BatchUpdateWidgetDataCommand ctxBatchUpdate =
                theDocument.CreateContextCommand("BatchUpdateWidgetData") as BatchUpdateWidgetDataCommand;
            // Undo is turned on for the batch update rather than here, so undoing the switch rests
            // on that command.
            ctxBatchUpdate.SupportUndo = true;
            ctxBatchUpdate.Execute(panels, theDocument.DataSourceDID);  
        }

        #endregion

        #region Icloneable Members

        public override object Clone()
        {
            SwitchAxesCommand command = new SwitchAxesCommand(this._document);
            return command;
        }

        #endregion
    }
}
