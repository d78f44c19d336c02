/*
 * Holds a KPI formula template and a dimension, and when its body runs it passes both to
 * KPIFormulaFactory.GetFormula. Execute(template, dimensionality) stores the two values, which
 * Template and Dimensionality read back. Undo is switched off in both constructors. Clone returns
 * a fresh command on the same document that does not carry the stored template or dimension.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;

//_Document	is of type IContext
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.KPI;

namespace LanveRel.InformationSharing.Commands
{
	[CommandSettings("NewKPIFormula", true, true)]
	public class NewKPIFormulaCommand : DocCommand
	{
        
        #region Members
        protected KPIFormulaTemplate template;
        protected IDimension dimensionality;
        #endregion
        
        #region Constructors
		public NewKPIFormulaCommand(IContext document) : base(document) {
          SupportUndo = false;
        }
        
		public NewKPIFormulaCommand(IContext document, object[] args)
			: base(document, args) {
          SupportUndo = false;
        }
        #endregion
        
        #region Executors
		public void Execute(KPIFormulaTemplate template, IDimension dimensionality) {
			this.template = template;
			this.dimensionality = dimensionality;
		}
        
		public override void ExecutionBody() {

            KPIFormulaFactory.GetFormula(template, dimensionality);
        }
		
        #endregion
        

        #region Accesssors 
        public KPIFormulaTemplate Template {
            get {
                return template;
            }
        }

        public IDimension Dimensionality {
            get {
                return dimensionality;
            }
        }
        #endregion
        /// <summary>
        /// Produce a copy of the current command
        /// </summary>
        public override object Clone() {
			// Only the document is carried over; the template and dimension start unset.
			return new NewKPIFormulaCommand(this._document);
		}
	}
}
