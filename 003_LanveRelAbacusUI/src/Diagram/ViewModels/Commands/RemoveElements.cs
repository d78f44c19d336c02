/*
 * Deletes the selected diagram elements from their models, after an optional confirmation dialog.
 * ExecutionCore words the dialog for the single selected element when there is exactly one, shows
 * it in the application window, and stops on a cancel or a dismissed dialog. A ticked
 * don't-show-again box turns the prompt setting off and saves it. It then removes edges, tables
 * and merged columns from the model. CanExecuteCore enables the command only for a loaded diagram
 * with a non-empty selection, and only if none of its tables are being edited in an open SQL
 * editing window.
 */
using Localized = LanveRel.Abacus.UI.Resources.Localized;
using Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Abacus.UI.Resources;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows.Messaging;
using System.Collections.Generic;
using System.Linq;
using System;

namespace LanveRel.Abacus.UI.Diagram.ViewModels.Commands
{
    /// <summary>
    /// Removes tables, merged columns and edges from a diagram
    /// </summary>
    public class RemoveElements : ViewModelCommand<AbacusEnvironment, DiagramViewModel>
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the RemoveElements class.
        /// </summary>
        /// <param name="host">The host view model of the command.</param>
        public RemoveElements(DiagramViewModel host)
            : base(host, null, null)
        {
            this.ExecuteHandler = ExecutionCore;
            this.CanExecuteHandler = CanExecuteCore;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="args">Comand arguments as a sequence of diagram element view models</param>
        /// <returns>Always returns null.</returns>
        object ExecutionCore(object args)
        {

            var selection = args as IEnumerable<IDiagramElementViewModel>;

            if (AbacusSettings.Instance.PromptCloudElementsRemoval)
            { 

                // Starts unchecked; the dialog records the user's choice in it, and it is read
                // after the dialog closes.
                var dontShowAgain = new MessageCustomBoxArgs.DontShowMeAgainHandler(false);
                string title = Localized.Diagram.RemoveTablesConfirmationTitle;
                string message = Localized.Diagram.RemoveTablesConfirmation;

                // With several elements selected, the generic plural title and text set above are
                // kept.
                if (selection.Count() == 1)
                {
                	var diagramElement = selection.FirstOrDefault();
                	
                	if (diagramElement is TableViewModel)
                	{
                		title = Localized.Diagram.RemoveTableConfirmationTitle;
                    	message = string.Format(Localized.Diagram.RemoveTableConfirmation, ((TableViewModel)diagramElement).Model.Name);	
                	}
                	else if(diagramElement is MergedColumnViewModel)
                	{
                		title = Localized.Diagram.RemoveMergedColumnConfirmationTitle;
                    	message = string.Format(Localized.Diagram.RemoveMergedColumnConfirmation, ((MergedColumnViewModel)diagramElement).Model.Name);	
                	}
                	else if(diagramElement is EdgeViewModel)
                	{
                		title = Localized.Diagram.RemoveMergedColumnEdgeConfirmationTitle;
                		
                		EdgeViewModel element = (EdgeViewModel)diagramElement;
                		
                		if(element.Start != null)
                		{
                			// The edge text names both ends, start first; when Start is null the
                			// generic text is kept.
                			message = string.Format(Localized.Diagram.RemoveMergedColumnEdgeConfirmation, element.Start.Model.Name, element.End.Model.Name);	
                		}
                		// When the start is a merged column the names are swapped, so the merged
                		// column's name comes second in the message.
                		if(element.Start is MergedColumnViewModel)
                		{
                			//This is a special case. In such case revert the order.
                            message = string.Format(Localized.Diagram.RemoveMergedColumnEdgeConfirmation, element.End.Model.Name,
                                                                                                           element.Start.Model.Name);
                		}
                	}
                }

                var messageBoxArgs = new MessageCustomBoxArgs(title, message, ButtonsWrapper.DefaultButtons.YesNo, dontShowAgain);
                var container = this.ViewModel.Environment.ApplicationWindow;

                // ResultButton is read right after this call, so the call is expected to return
                // only once the dialog has closed.
                container.ShowChildDialog(new MessageCustomBox(messageBoxArgs));

                // A null ResultButton means the dialog closed without a button; either that or a
                // cancel button aborts without removing anything.
                if (messageBoxArgs.ResultButton == null || messageBoxArgs.ResultButton.IsCancel == true)
                    return null;

                // The setting is saved only after a confirmation, so ticking the box and then
                // cancelling leaves the prompt on.
                if (dontShowAgain.IsDontShow)
                {
                    AbacusSettings.Instance.PromptCloudElementsRemoval = false;
                    AbacusSettings.Instance.Save();
                }
            }

            // Remove edges.
            foreach (var edge in selection.OfType<EdgeViewModel>().ToArray())
            {
                // An edge is removed by taking its other end out of the merged column at either
                // end; an edge with no merged-column end is left as it is.
                if (edge.Model.Start is MergedColumn)
                {
                	((MergedColumn)edge.Model.Start).RemoveColumn(edge.Model.End,false);
                }
                else if(edge.Model.End is MergedColumn)
                {
                	((MergedColumn)edge.Model.End).RemoveColumn(edge.Model.Start,false);
                }
            }
            
            // Each loop copies its part of the selection with ToArray first, so changes that these
            // removals make to the selection collection cannot disturb the enumeration.
            foreach (var tableViewModel in selection.OfType<TableViewModel>().ToArray())
                tableViewModel.Model.Cloud.Tables.Remove(tableViewModel.Model);
            

            // Merged columns are removed from the cloud's MergedColumns.Columns collection, not
            // from its table list.
            foreach (var mergedColumnViewModel in selection.OfType<MergedColumnViewModel>().ToArray())
                mergedColumnViewModel.Model.Cloud.MergedColumns.Columns.Remove(mergedColumnViewModel.Model);



            return null;
        }

        /// <summary>
        /// Determines whether the command can execute.
        /// </summary>
        /// <param name="args">Command arguments as a sequence of diagram element view models</param>
        /// <returns>true if the the command can execute; otherwise false.</returns>
        bool CanExecuteCore(object args)
        {
            // Stays false when the diagram is not loaded, when the arguments are not a sequence of
            // diagram elements, or when that sequence is empty.
            bool result = false;

            var selection = args as IEnumerable<IDiagramElementViewModel>;

            if (base.ViewModel.IsLoaded && selection != null && selection.Count() > 0)
            {
                // While SQL editing windows are open, removal is blocked if any selected table is
                // being edited; only table models are passed to IsEditing.
                if (this.ViewModel.Environment.EditSqlGeneratedTableCommand.HasOpenWindows)
                {
                    result = !this.ViewModel.Environment.EditSqlGeneratedTableCommand.IsEditing(
                        selection.OfType<TableViewModel>().Select(vm => vm.Model));
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }
        #endregion
    }
}
