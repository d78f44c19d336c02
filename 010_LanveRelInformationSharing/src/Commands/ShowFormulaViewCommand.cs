/*
 * Holds a formula for a formula view and runs the command with it. Execute(IAssignable) stores the
 * formula before running, and the Formula property exposes it. ExecutionBody is empty, and the
 * command records no undo.
 */
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSharing.Documents;
using LanveRel.GridServices;
using Prism.Runtime.Common;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using System.Windows.Forms;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Base;
using LanveRel.InformationSourceManager.Documents;

namespace LanveRel.InformationSharing.Commands
{
    [CommandSettingsAttribute("ShowFormulaView", true, false)]
    public class ShowFormulaViewCommand : DocCommand
    {
        /// <summary>
        /// Set by Execute or by the property.
        /// </summary>
        private IAssignable formula;
        public ShowFormulaViewCommand(IContext document)
            : base(document)
        {
            this.SupportUndo = false;
        }

        public ShowFormulaViewCommand(IContext document, object[] args) 
            : base(document, args)
        {
            this.SupportUndo = false;
        }

        public void Execute(IAssignable formula)
        {
            this.formula = formula;

            this.Execute();
        }

        /// <summary>
        /// Empty body: running the command changes nothing here.
        /// </summary>
        public override void ExecutionBody()
        {
        }

        public IAssignable Formula
        {
            get { return formula; }
            set { formula = value; }
        }


        /// <summary>
        /// Makes a new command for the same document; the stored formula is not carried over.
        /// </summary>
        public override object Clone()
        {
            return new ShowFormulaViewCommand(this._document);
        }
    }
}
