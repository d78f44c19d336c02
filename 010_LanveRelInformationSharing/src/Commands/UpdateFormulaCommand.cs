/*
 * Carries the data of a formula change for a calculated member: the new and previous
 * CalculatedMember, their captions, and flags for whether the caption and the formula changed. All
 * values are exposed through read accessors, and only NewFormulaCaption can be set from outside.
 * Undo is off in both constructors. Clone returns a fresh command on the same document without
 * copying any of these values.
 */
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSharing.Documents;

using Prism.Libraries.QuestionComposition.Data.Slicers;//has ISlicer and MemberSlicer
using Prism.Libraries.QuestionComposition.Data.Sets;//has Set

using LanveRel.GridServices;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;

namespace LanveRel.InformationSharing.Commands
{
	/// <summary>
	/// Change the expression of the formula for a CalculatedMember
	/// </summary>
	[CommandSettings("UpdateFormula", true, true)]
	public class UpdateFormulaCommand : DocCommand {
        #region Constants
        /// <summary>
        /// Matches the name given in CommandSettings, so lookups by this key and by the attribute
        /// name agree.
        /// </summary>
        public const string Key = "UpdateFormula";
        #endregion

        #region Members

        protected CalculatedMember newFormula;
        protected CalculatedMember prevFormula;
        /// <summary>
        /// Captions start as empty strings rather than null, so reading them before they are
        /// assigned gives "".
        /// </summary>
        protected string newFormulaCaption = string.Empty;
        protected string prevFormulaCaption = string.Empty;
        
        /// <summary>
        /// Both flags start false and, being protected, can be set by derived classes.
        /// </summary>
        protected bool captionModified = false;
        protected bool formulaModified = false;
        #endregion
        
        #region constructors
		public UpdateFormulaCommand(IContext document) : base(document) {
          SupportUndo = false;
        }
        
		public UpdateFormulaCommand(IContext document, object[] args)
			: base(document, args) {
          SupportUndo = false;
        }
        #endregion
        
        #region Executors
        public override void ExecutionBody() {
        }

		/// <summary>
		/// Produce a copy of the current command
		/// </summary>
		public override object Clone() {
			// Only the document is carried over; the formulas, captions and flags start fresh in
			// the copy.
			return new UpdateFormulaCommand(this._document);
		}
		
        #endregion
        
        #region Accesssors 
        public CalculatedMember NewFormula {
            get {
                return newFormula;
            }
        }

        public CalculatedMember PrevFormula {
            get {
                return prevFormula;
            }
        }

        public string NewFormulaCaption {
            get {
                return newFormulaCaption;
            }
            set {
                newFormulaCaption = value;
            }

        }

        public string PrevFormulaCaption {
            get {
                return prevFormulaCaption;
            }
        }

        public bool FormulaModified {
            get {
                return formulaModified;
            }
        }

        public bool CaptionModified {
            get {
                return captionModified;
            }

        }
        #endregion
        
    }
}
