/*
 * Executing the command gives the chart document a new pivot grid document named "Grid", links it
 * as the chart's LinkedGridDocument, and then runs the chart's "EditChartWidgetData" command with
 * undo support off. The formula string and constants table are held as state, but ExecutionBody
 * does not read them.
 */
using System;
using System.Collections;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using LanveRel.GridServices;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition;

namespace LanveRel.InformationSharing.Commands
{
    /// <summary>
    /// Add new chart data command
    /// </summary>
    #region Add New Chart Data Command

    [CommandSettings("AddNewChartData", true, true)]
    public class AddNewChartDataCommand : DocCommand
    {
        string formulaString;
        /// <summary>
        /// This table is created when the command is constructed and has no setter, so
        /// FormulaConstants never returns null.
        /// </summary>
        Hashtable formulaConstants = new Hashtable();

        public AddNewChartDataCommand(IContext document) : base(document)
        {
            SupportUndo = false;
        }

        public AddNewChartDataCommand(IContext document, Object[] args) : base(document, args)
        {
            SupportUndo = false;
        }

        public override void ExecutionBody()
        {
            // _document must be a ChartDocument. Otherwise both casts yield null, and this line or
            // the next one throws.
            PivotDocument doc = new PivotDocument("Grid", _document as ChartDocument);
            (_document as ChartDocument).LinkedGridDocument = doc;
            // The grid is linked before this command is created and run, so the chart already has
            // its new grid when the edit command executes.
            EditChartWidgetDataCommand widgetDataCmd = (_document as ChartDocument).CreateContextCommand("EditChartWidgetData") as EditChartWidgetDataCommand;
            widgetDataCmd.SupportUndo = false;
            widgetDataCmd.Execute();
        }

        public MemberRange ExistingMemberRange
        {
            get { return null; }
        }

        public string FormulaString
        {
            get { return this.formulaString; }
            set { this.formulaString = value; }
        }

        public Hashtable FormulaConstants
        {
            get { return this.formulaConstants; }
        }

        public override Object Clone()
        {
            // The clone uses the same document but starts with no formula string and an empty
            // constants table.
            return new AddNewChartDataCommand(_document);
        }
    }

    #endregion
}
