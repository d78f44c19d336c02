/*
 * Shows the chart preferences dialog for the chart document, passing true as the second
 * ChartPreferences argument. Before the body runs, the document's
 * "RefreshDocumentSerializationContext" command is executed. While the dialog is up, the chart
 * element's IsChartDialogOpen flag is true. A finally block disposes the dialog and clears the
 * flag even if showing the dialog throws.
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
    /// Open chart customize axis window command
    /// </summary>
    #region OpenChartCustomizeAxisWindowCommand

    [CommandSettings("OpenChartCustomizeAxisWindow", true, true)]
    public class OpenChartCustomizeAxisWindowCommand : DocCommand
    {
        public const string key = "OpenChartCustomizeAxisWindow";
        public OpenChartCustomizeAxisWindowCommand(IContext document) : base(document)
        {
                SupportUndo = false;
                SupportUI = true;
        }

        public OpenChartCustomizeAxisWindowCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
            SupportUI = true;
        }

        protected override void BeforeExecution(ref bool cancel)
        {
            // The base check runs first. The refresh below runs whether or not the base set
            // cancel.
            base.BeforeExecution(ref cancel);    
            RefreshDocumentSerializationContextCommand refreshDocumentSerializationContext = (RefreshDocumentSerializationContextCommand)_document.CreateContextCommand("RefreshDocumentSerializationContext");
            refreshDocumentSerializationContext.Execute();
        }

        public override void ExecutionBody()
        {
            // Passing true here is the only difference from OpenChartCustomizeWindowCommand's
            // body, which passes false.
            ChartPreferences preferences = new ChartPreferences((_document as ChartDocument).ChartElement, true);
            try
            {
                (_document as ChartDocument).ChartElement.IsChartDialogOpen = true;
                preferences.ShowDialog();
            }
            finally
            {
                // The dialog is disposed before the flag is cleared. Both steps run whether
                // ShowDialog returns normally or throws.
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
            return new OpenChartCustomizeAxisWindowCommand(_document);
        }
    }

    #endregion
}
