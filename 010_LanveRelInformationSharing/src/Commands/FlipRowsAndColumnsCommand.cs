/*
 * Flips a chart's rows and columns by running a "SwitchAxes" command on the grid document linked
 * to the chart, with undo support off on both commands. The chart must already have a linked grid,
 * such as the one AddNewChartDataCommand attaches.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base;
namespace LanveRel.InformationSharing.Commands
{
    #region FlipRowsAndColumnsCommand

    [CommandSettings("FlipRowsAndColumns", true, true)]
    public class FlipRowsAndColumnsCommand : DocCommand
    {
        public FlipRowsAndColumnsCommand(IContext document) : base(document)
        {
            SupportUI = true;
            SupportUndo = false;
        }

        public FlipRowsAndColumnsCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
            SupportUI = true;
        }

        public override void ExecutionBody()
        {
            // The command is created from the linked grid's context, not the chart's. A null
            // LinkedGridDocument makes this line throw, and the explicit cast throws if the grid
            // returns a different command type.
            SwitchAxesCommand cmdSwitchAxes = (SwitchAxesCommand)(_document as ChartDocument).LinkedGridDocument.CreateContextCommand("SwitchAxes");
            // Undo support is turned off before Execute, so the nested swap is not undoable
            // either, matching this command's empty Undo.
            cmdSwitchAxes.SupportUndo = false;
            cmdSwitchAxes.Execute();
            SupportUndo = false;
        }
        public override void Undo()
        {
            
        }

        public override void Redo()
        {
        }

        public override Object Clone()
        {
            return new FlipRowsAndColumnsCommand(_document);
        }

        #region Data

        public const string key = "FlipRowsAndColumns";

        #endregion
    }

    #endregion
}
