/*
 * Checks whether a formula expression builds into a calculation against the data source of the
 * current grid document, and keeps the outcome for the caller to read. An Execute overload stores
 * the expression, dimension, constant table and, optionally, a parser in fields. The base Execute
 * then runs ExecutionBody, which builds the formula, records the parse and build messages, sets
 * IsValid and, on success, stores the numeric expression. After the run, callers read IsValid,
 * NewFormula, ParseErrors and BuildErrors. On failure, the first non-empty message set is also
 * shown in a message box.
 */
using System.Windows.Forms;
using System.Collections;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Parsing;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;//has ISlicer and MemberSlicer
using Prism.Libraries.QuestionComposition.Data.Sets;//has Set

using LanveRel.GridServices;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
	[CommandSettings("CheckFormula", true, true)]
	public class CheckFormulaCommand : DocCommand
	{
		
		#region Members

        protected IDimension newFormulaDimension;
        protected CalcParseTree parser;
        protected string newFormulaExpression;
        /// <summary>
        /// Both start empty so that ExecutionBody can compare them with "" to decide which message,
        /// if any, to show.
        /// </summary>
        protected string parseErrors = "", buildErrors = "";
        
		protected INumericExpression numericExpression;
        protected bool isValid;
        
        protected Hashtable formulaConstants;
        /// <summary>
        /// True when ExecutionBody made the parser itself rather than receiving one. An owned
        /// parser is rebuilt on every run, so the current constants get bound; a parser passed in
        /// by the caller is reused as given.
        /// </summary>
        private bool ownParser;

        #endregion
        
        #region constructors
		public CheckFormulaCommand(IContext document) : base(document) {
          SupportUndo = false;
          SupportUI = false;
        }
        
		public CheckFormulaCommand(IContext document, object[] args)
			: base(document, args) {
          SupportUndo = false;
          SupportUI = false;
        }
        #endregion
        
        #region Executors
		/// <summary>
		/// Uses the caller's parser instead of building one. Clearing ownParser stops ExecutionBody
		/// from replacing it, even if an earlier run had built its own.
		/// </summary>
		public void Execute(string newFormulaExpression, IDimension dimension, CalcParseTree parser,
            Hashtable constants) {
			this.parser = parser;
			ownParser = false;
			Execute( newFormulaExpression, dimension, constants );
		}
		public void Execute(string newFormulaExpression, IDimension dimension, 
            Hashtable constants ) {
			this.newFormulaExpression = newFormulaExpression;
            this.formulaConstants = constants;
			this.newFormulaDimension = dimension;
			Execute();			
		}
		/// <summary>
		/// Keeps the dimension, constants and parser from any earlier run, so the new expression is
		/// checked in the same setting.
		/// </summary>
		public void Execute(string newFormulaExpression) {
			this.newFormulaExpression = newFormulaExpression;
			Execute();	
		}
		
		public override void ExecutionBody() {
            GridDocument doc = _document as GridDocument;
            DataSourceDocument dataSource = 
                InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(doc);
            
            // Example: on a first run with no parser, parser is null, so one is built and
            // ownParser is set. A second run through the same overload rebuilds it and picks up a
            // changed FormulaConstants table.
            if ( parser == null || ownParser ) {
                ownParser = true;
                if ( formulaConstants != null ) {
                    parser = new CalcParseTree();
                    parser.BoundObjectDefinitions.AddFromHashtable( formulaConstants );
                }
                else {
                    parser = new CalcParseTree();
                }
            }

            // Reset before building so that a failed build never reports an earlier success.
            isValid = false;
            
            FormulaString formulaString = new FormulaString();
            formulaString.Insert( 0, newFormulaExpression );
		    
            // A null result means the expression failed to parse or build; the messages read below
            // give the reason.
            CalculationFormula newCalcFormula = parser.Build( dataSource.DataSource, 
                newFormulaDimension, formulaString );
            
			parseErrors = parser.ParseMessages.ToString();
			buildErrors = parser.BuildMessages.ToString();

            if ( newCalcFormula != null ) {
                isValid = true;
                
                // Written only on success, so a failed run leaves this field as it was; read
                // NewFormula only when IsValid is true.
                numericExpression = newCalcFormula.NumericExpressionRootObject;
            }

            if ( !isValid ) {
                // Parse messages take priority over build messages. If both are empty, nothing is
                // shown.
                if ( parseErrors != "" ) {
                    MessageBox.Show( parseErrors );
                } else if ( buildErrors != "" ) {
                    MessageBox.Show( buildErrors );
                }
            }
		}
		
		/// <summary>
		/// Produce a copy of the current command
		/// </summary>
		public override object Clone() {
			return new CheckFormulaCommand(this._document);
		}
		
        #endregion
        
        #region Accesssors 
        public IDimension NewFormulaDimension {
            get {
                return newFormulaDimension;
            }
        }

        public string NewFormulaExpression {
            get {
                return newFormulaExpression;
            }
        }

        public INumericExpression NewFormula {
            get {
                return numericExpression;
            }

        }

        public Hashtable FormulaConstants {
            get {
                return formulaConstants;
            }
            set {
                formulaConstants = value;
            }
        }

        public bool IsValid {
            get {
                return isValid;
            }
        }

        public string ParseErrors {
            get {
                return parseErrors;
            }
        }

        public string BuildErrors {
            get {
                return buildErrors;
            }
        }
        #endregion


    }
}
