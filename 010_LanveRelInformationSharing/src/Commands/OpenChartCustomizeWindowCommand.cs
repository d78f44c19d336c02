/*
 * Shows the chart preferences dialog for the chart document, passing false as the second
 * ChartPreferences argument. Before the body runs, the document's
 * "RefreshDocumentSerializationContext" command is executed. While the dialog is up, the chart
 * element's IsChartDialogOpen flag is true. A finally block disposes the dialog and clears the
 * flag even when ShowDialog throws.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Dialogs.Chart;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Opens the chart customize window
    /// </summary>
    #region OpenChartCustomizeWindowCommand

    [CommandSettings("OpenChartCustomizeWindow", true, true)]
    public class OpenChartCustomizeWindowCommand : DocCommand
    {
        public const string key = "OpenChartCustomizeWindow";
        public OpenChartCustomizeWindowCommand(IContext document) : base(document)
        {
                SupportUndo = false;
                SupportUI = true;
        }

        public OpenChartCustomizeWindowCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
            SupportUI = true;
        }

        protected override void BeforeExecution(ref bool cancel)
        {
            // The refresh runs after the base check, whatever that check sets in cancel.
            base.BeforeExecution(ref cancel);
            RefreshDocumentSerializationContextCommand refreshDocumentSerializationContext = (RefreshDocumentSerializationContextCommand)_document.CreateContextCommand("RefreshDocumentSerializationContext");
            refreshDocumentSerializationContext.Execute();
        }

        public override void ExecutionBody()
        {
            // Passing false is the only difference from OpenChartCustomizeAxisWindowCommand's
            // body, which passes true.
            ChartPreferences preferences = new ChartPreferences((_document as ChartDocument).ChartElement, false);
            try
            {
                (_document as ChartDocument).ChartElement.IsChartDialogOpen = true;
                preferences.ShowDialog();
            }
            finally
            {
                // Runs on both normal return and exception, so the flag never stays true after the
                // command ends.
                preferences.Dispose();
                (_document as ChartDocument).ChartElement.IsChartDialogOpen = false;
            }
        }

        public override void Undo()
        {
            
        }

        public override void Redo()
        {
        }

        public override Object Clone()
        {
            return new OpenChartCustomizeWindowCommand(_document);
        }
    }

    #endregion
}
