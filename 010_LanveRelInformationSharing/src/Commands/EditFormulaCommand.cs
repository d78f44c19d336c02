/*
 * Finds the formula member in a grid document and keeps its expression and caption, so a later
 * dialog result can be compared with them. ExecutionBody takes the first formula range among the
 * document's member ranges. If the member's Tag is empty it stores the expression text there, then
 * saves that text and the caption. FormulaViewCallback handles an OK result: when the returned
 * member's Tag text differs from the saved expression, it freezes the grid view and then runs a
 * refresh.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using System.Windows.Forms;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Common.Resources;
using System.Windows;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute("EditFormula", true, false)]
    public class EditFormulaCommand : DocCommand
    {
        /// <summary>
        /// Range being edited. It is set by Execute(MemberRange) or by the property, and
        /// ExecutionBody replaces it when the document holds a formula range.
        /// </summary>
        protected MemberRange formulaRange;
        private bool isAlreadyCalculated = false;
        private string originalCaption = string.Empty;
        /// <summary>
        /// Expression text captured in ExecutionBody; the callback compares the dialog's result
        /// against it.
        /// </summary>
        private string originalExpression = string.Empty;
        public EditFormulaCommand(IContext document)
            : base(document)
        {
            this.SupportUndo = false;
            this.SupportUI = true;
            this.CustomExecutionFinished = false;
        }

        public EditFormulaCommand(IContext document, object[] args) 
            : base(document, args)
        {
            this.SupportUndo = false;
            this.SupportUI = true;
            this.CustomExecutionFinished = false;
        }

        /// <summary>
        /// Stores the given range before running. ExecutionBody still scans the member ranges and
        /// uses the first formula range it finds, so the passed range is kept only when no range is
        /// a formula.
        /// </summary>
        public void Execute(MemberRange formulaRange)
        {
            this.formulaRange = formulaRange;

            this.Execute();
        }

        public override void ExecutionBody()
        {        
            GridDocument gridDocument = this._document as GridDocument;

            for (int count = 0; count < gridDocument.MembersDocument.MemberRanges.Count; count++)
            {
                if ((gridDocument.MembersDocument.MemberRanges[count] as MemberRange).IsFormula)
                {
                    formulaRange = gridDocument.MembersDocument.MemberRanges[count] as MemberRange;
                    break;
                }
            }
            // The Tag caches the formula as text. On first use it is filled from the
            // CalculatedMember's Formula, and later runs read it back. This needs the member to be
            // a CalculatedMember whenever its Tag is empty.
            if (formulaRange.Member.Tag == null)
            {
                formulaRange.Member.Tag = ((formulaRange.Member as Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember).Formula).ToString();
                originalExpression = (string)formulaRange.Member.Tag;
            }
            else
            {
                originalExpression = formulaRange.Member.Tag.ToString();
            }
            originalCaption = formulaRange.Member.Caption;
        }

        protected void FormulaViewCallback(object sender, PrismDialogResultArgs e)
        {
            if (e.DialogResult == DialogResult.OK)
            {
                GridDocument gridDocument = this._document as GridDocument;

                IMember modifiedMember = (e.ReturnValues[0] as IMember);

                // Only the text is compared. An unchanged expression leaves the grid as it is; a
                // changed one freezes the view and then refreshes with true.
                if (modifiedMember.Tag.ToString() != originalExpression)
                {
                    FreezeGridViewCommand freezeCommand = gridDocument.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
                    freezeCommand.Execute();
                    RefreshGridCommand refreshCommand = gridDocument.CreateContextCommand("RefreshGrid") as RefreshGridCommand;
                    refreshCommand.Execute(true);

                }
            }
        }

        public MemberRange FormulaRange
        {
            get { return formulaRange; }
            set { formulaRange = value; }
        }

        public bool IsAlreadyCalculated
        {
            get { return isAlreadyCalculated; }
        }

        public override object Clone()
        {
            return new EditFormulaCommand(this._document);
        }
    }
}
