using System.Collections;
using System.Collections.Generic;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Common;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using System;
using System.Drawing;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Commands{

	/// <summary>
	/// z10 The base of all commands which start the UAL Expression Editor.
	/// </summary>
	[CommandSettings("UALFormula", true, true)]
	public class UALFormulaCommand : DocCommand {
		#region private static variables
		/// <summary>
		/// This is shared by all UALFormulaCommand instances and only ever counts up.
		/// </summary>
		private static int currentNewCaptionIndex = 0;
		#endregion

		#region private members
		protected CalculatedMember formula = null;
		protected bool isNewFormula = false;
		protected object[] arguments = null;
		#endregion

		#region constructors
		/// <summary>
		/// z10 Constructor
		/// </summary>
		/// <param name="document"></param>
		public UALFormulaCommand(IContext document)
			: base(document) {
			this.SupportUndo = false;
			this.SupportUI = false;
		}

		/// <summary>
		/// z10 Constructor
		/// </summary>
		/// <param name="document"></param>
		/// <param name="args"></param>
		public UALFormulaCommand(IContext document, object[] args)
			: base(document, args) {
			this.SupportUndo = false;
			this.SupportUI = false;
		}
		#endregion

		#region private methods
		private static string GenerateNewFormulaCaption() {
			++currentNewCaptionIndex;

			// The counter is static, so every instance shares it and numbering continues across
			// commands for the life of the process. The first call returns "my formula1" and the
			// second returns "my formula2".
			return "my formula" + currentNewCaptionIndex.ToString();
		}
		#endregion

		#region public implementation
		/// <summary>
		/// z10 Shows and excutes the Formula command on the given formula
		/// </summary>
		/// <param name="formula">The formula to be edited</param>
		public virtual void Execute(CalculatedMember formula) {
			this.Execute(formula, null);
		}

		/// <summary>
		/// z10 Shows and excutes the Formula command on the given formula.
		/// </summary>
		/// <param name="formula">The formula to be edited. A clone of the formula is created.</param>
		/// <param name="arguments">More arguments to be passed along with the formula and the formula parent</param>
		public virtual void Execute(CalculatedMember formula, object[] arguments) {
			// Every call through this overload marks the formula as existing. A caller that is
			// adding a formula has to set IsNewFormula after the call returns.
			this.isNewFormula = false;
			// The editor works on a deep clone, so edits made through Formula do not change the
			// caller's instance until someone copies them back.
			this.formula = formula.DeepClone( true );
			this.arguments = arguments;
			base.Execute();
		}

		#endregion

		#region protected implementation
		/// <summary>
		/// The empty override means executing this command does none of the default work. Its only
		/// job is to carry Formula, Arguments and IsNewFormula to whatever handles the command, so
		/// the fields must be set before base.Execute runs.
		/// </summary>
		public override void ExecutionBody()
		{
			//Intentionally empty: skips the default command execution
			//DO NOT REMOVE
		}

		public object[] Arguments {
			get { return this.arguments; }
			set { this.arguments = value; }
		}

		public bool IsNewFormula {
			get { return this.isNewFormula; }
			set { this.isNewFormula = value; }
		}

		public CalculatedMember Formula {
			get { return this.formula; }
			set { this.formula = value; }
		}

		#endregion

		// Support for Document Actions
		public override object Clone() {
			// The clone gets only the document. Formula, Arguments and IsNewFormula are not copied
			// and start at their defaults.
			return (object) new UALFormulaCommand(this._document);
		}
	}

    // UALFormula Commad for UAL Expression Editor
    [CommandSettings("PreviewUALExpressionFromWidget", true, true)]
    public class PreviewUALExpressionFromWidgetCommand : UALFormulaCommand
    {
        public const string Key = "PreviewUALExpressionFromWidget";
        protected IDatasourceConsumer formulaConsumerDoc;
        protected bool inEditMode = false;
        protected FormulaFocusMode focusMode;
        protected string dsDID = string.Empty;

        /// <summary>
        /// z10 Constructor
        /// </summary>
        /// <param name="document"></param>
        public PreviewUALExpressionFromWidgetCommand( IContext document ) : base( document )
        {
            this.SupportUndo = false;
            this.SupportUI = false;
        }

        /// <summary>
        /// z10 Constructor
        /// </summary>
        /// <param name="document"></param>
        /// <param name="args"></param>
        public PreviewUALExpressionFromWidgetCommand( IContext document, object[] args ) : base( document, args )
        {
            this.SupportUndo = false;
            this.SupportUI = false;
        }

        public void Execute()
        {
            base.Execute( );
        }

        public void Execute( CalculatedMember formula )
        {
            // Formula keeps the caller's own instance, and the first argument holds a deep clone
            // of it. Handlers reading Arguments[0] therefore see a snapshot taken at this call.
            this.formula = formula;
            this.arguments = new object[] { formula.DeepClone( true ) };

            // No consumer document is given in this overload, so the stored document id is cleared
            // to avoid keeping one from an earlier call.
            dsDID = string.Empty;
            this.Execute();

        }

        /// <summary>
        /// Shows and excutes the Formula command on the given formula
        /// </summary>
        /// <param name="formula">The formula to be edited</param>
        public void Execute( CalculatedMember formula, IDatasourceConsumer formulaConsumerDoc, object[] arguments )
        {
            this.formulaConsumerDoc = formulaConsumerDoc;
            // The consumer must also implement IDocument. Otherwise this cast throws, and a null
            // consumer throws before base.Execute is reached.
            this.dsDID = ( (IDocument) formulaConsumerDoc ).DID;
            // The base overload replaces this.formula with a deep clone. After this call Formula
            // is a copy, unlike in the single-argument overload.
            base.Execute( formula, arguments );
        }

        // Support for Document Actions
        public override object Clone() {
            return (object) new PreviewUALExpressionFromWidgetCommand(this._document);
        }

        /// <summary>
        /// Nothing in these commands reads the focus mode. It is carried for whoever handles the
        /// command.
        /// </summary>
        public FormulaFocusMode FocusMode {
            get { return this.focusMode; }
            set { this.focusMode = value; }
        }

        /// <summary>
        /// This is the reference to the document that is the UAL Formula consumer document.
        /// It is NOT the document that is the standard NEW FORMULA CONSUMER document.
        /// This is because an OLAP datasource could be used as either a standard data consumer, or a UAL Expressions or NEW FORMULA
        /// consumer. 
        /// </summary>
        public IDatasourceConsumer FormulaConsumerDocument { get { return this.formulaConsumerDoc; } }
        
    }
    #region PreviewUALExpressionCommand
  
    // UALFormula Commad for UAL Expression Editor
    [CommandSettings( "PreviewUALExpression", true, true )]
    public class PreviewUALExpressionCommand : EnvCommand
    {
        public delegate void FormulaUpdatedEventHandler( CalculatedMember formula );
        public const string Key = "PreviewUALExpression";

        protected bool isNewFormula, isRepositoryFormula;
        protected FormulaFocusMode focusMode;
        CalculatedMember formula;
        FormulaUpdatedEventHandler formulaUpdateEventHandler;

        public PreviewUALExpressionCommand( Prism.Runtime.AES.Host.Environment env ) : base( env )
        {
            this.SupportUndo = false;
            this.SupportUI = false;
        }

        public void Execute( CalculatedMember formula )
        {
            // Store the formula before Execute so that handlers see it while the command runs.
            this.formula = formula;
            this.Execute();
        }

        public void Execute( CalculatedMember formula, FormulaUpdatedEventHandler formulaUpdateEventHandler )
        {
            this.formula = formula;
            // The handler is stored on the command. Any later Execute(formula) call keeps the
            // handler from the previous call, because that overload does not clear it.
            this.formulaUpdateEventHandler = formulaUpdateEventHandler;
            this.Execute();
        }

        // Support for Document Actions
        public override object Clone()
        {
            // The clone gets only the environment. The formula, the handler and the flags are not
            // copied.
            return (object) new PreviewUALExpressionCommand( this.Environment );
        }

        //the formula we're sending
        public CalculatedMember Formula { get { return this.formula; } set { this.formula = value; } }

        public bool IsNewFormula { get { return this.isNewFormula; } set { this.isNewFormula = value; } }

        public bool IsRepositoryFormula { get { return this.isRepositoryFormula; } set { this.isRepositoryFormula = value; } }

        public FormulaFocusMode FocusMode { get { return this.focusMode; } set { this.focusMode = value; } }
    }
    #endregion

    /// <summary>
    /// z10 Start the UAL Expression Editor for Editing existing formula
    /// </summary>
    [CommandSettings( "UpdateUALExpression", true, true )]
	public class UpdateUALExpressionCommand : UALFormulaCommand {
		public const string Key = "UpdateUALExpression";

		public UpdateUALExpressionCommand(IContext document)
			: base(document) {
		}

		public UpdateUALExpressionCommand(IContext document, object[] args)
			: base(document, args) {
		}

		// Support for Document Actions
		public override object Clone() {
			return (object) new UpdateUALExpressionCommand(this._document);
		}
	}

    /// <summary>
    /// z10 Start the UAL Expression Editor for adding new formula
    /// </summary>
    [CommandSettings( "AddUALExpression", true, true )]
	public class AddUALExpressionCommand : UALFormulaCommand {
		public const string Key = "AddUALExpression";

		public AddUALExpressionCommand(IContext document)
			: base(document) {
		}

		public AddUALExpressionCommand(IContext document, object[] args)
			: base(document, args) {
		}

		// Support for Document Actions
		public override object Clone() {
			return (object) new AddUALExpressionCommand(this._document);
		}
	}

    /// <summary>
    /// z10 Update Formula user interface with the latest UALExpression
    /// </summary>
    [CommandSettings( "UpdateFormulaWithUALExprssion", true, true )]
    public class UpdateFormulaWithUALExprssionCommand : EnvCommand
    {
        public const string Key = "UpdateFormulaWithUALExprssion";

        #region private members
        List<FormulaUALExpression> ualExpressions;//The UAL expressions generated from the UAL expression editor
        #endregion
        #region constructors

        /// <summary>
        /// z10 Constructor
        /// </summary>
        /// <param name="env"></param>
        public UpdateFormulaWithUALExprssionCommand( Prism.Runtime.AES.Host.Environment env ) : base( env ) {
			// Created once here and exposed through a getter only. Callers fill this same list
			// rather than replacing it.
			this.ualExpressions = new List<FormulaUALExpression>();
            this.SupportUI = false;	
			this.SupportUndo = false;
		}

		#endregion
		#region public members

		public List<FormulaUALExpression> UALExpressions {
			get {
				return this.ualExpressions;
			}
		}

		#endregion
		#region protected members
		public override void ExecutionBody() 
        {
            //Intentionally empty: skips the default command execution
            //DO NOT REMOVE
        }

		// Support for Document Actions
		public override
		object Clone() {
			return (object) new UpdateFormulaWithUALExprssionCommand(this.Environment);
		}
		#endregion
	}

    /// <summary>
    /// z10 Update current widget with latest UAL expression from formula
    /// </summary>
    [CommandSettings( "UpdateWidgetWithCurrentUALExprssionInFormula", true, true )]
    public class UpdateWidgetWithCurrentUALExprssionInFormulaCommand : DocCommand
    {
		public const string Key = "UpdateWidgetWithCurrentUALExprssionInFormula";
		private List<FormulaUALExpression> ualExpressions;
		#region constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="document"></param>
		public UpdateWidgetWithCurrentUALExprssionInFormulaCommand( IContext document ) : base( document ) {
			// The list is created in both constructors, so UALExpressions is never null.
			ualExpressions = new List<FormulaUALExpression>();
			this.SupportUI = false;
			this.SupportUndo = false;
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="document"></param>
		/// <param name="args"></param>
		public UpdateWidgetWithCurrentUALExprssionInFormulaCommand( IContext document, object[] args ) : base( document, args ) {
			ualExpressions = new List<FormulaUALExpression>();
			this.SupportUI = false;
			this.SupportUndo = false;
		}

		#endregion
		#region public members

		public List<FormulaUALExpression> UALExpressions {
			get {
				return this.ualExpressions;
			}
		}
		#endregion
		#region CommandsProvider
		#region protected members

		public override void ExecutionBody() 
        {
            //Intentionally empty: skips the default command execution
            //DO NOT REMOVE
        }

		// Support for Document Actions
		public override
		object Clone() {
			return (object) new UpdateWidgetWithCurrentUALExprssionInFormulaCommand(this._document);
		}
		#endregion
		#endregion
	}
    #region FormulaUALExpression
    /// <summary>
    /// FormulaUALExpression
    /// </summary>
    public class FormulaUALExpression
    {
        private List<IMetadataElement> ualExpressions;//The UAL expressions generated from the UAL expression editor
        private UALExpressionForFormulaTypes ualTypes;

        #region constructor

        public FormulaUALExpression()
        {
            // Created here, so UALExpressions is never null, and the list itself cannot be
            // replaced from outside.
            this.ualExpressions = new List<IMetadataElement>();
        }
        #endregion

       
        #region public members

        public List<IMetadataElement> UALExpressions
        {
            get
            {
                return this.ualExpressions;
            }
        }

        public UALExpressionForFormulaTypes UALTypes { get { return this.ualTypes; } set { this.ualTypes = value; } }

        #endregion
    }
    #endregion
    #region ApplyFormulaEditCommand

    /// <summary>
    /// Finalize formula edit and collapse data provider.
    /// </summary>
    [CommandSettings( "ApplyFormulaEdit", true, true )]
    public class ApplyFormulaEditCommand : EnvCommand
    {
        public const string Key = "ApplyFormulaEdit";

        bool cancel = false;

        public ApplyFormulaEditCommand( Prism.Runtime.AES.Host.Environment env )
            : base( env )
        {
            // Unlike the other formula commands, undo support is left at the base default here.
            this.SupportUI = false;
        }

        /// <summary>
        /// The same command both applies and cancels an edit. Handlers must check this flag to tell
        /// the two apart.
        /// </summary>
        public bool Cancel { get { return this.cancel; } set { this.cancel = value; } }

        public override void ExecutionBody()
        {
            //Intentionally empty: skips the default command execution
            //DO NOT REMOVE
        }

        public override object Clone()
        {
            return (object) new ApplyFormulaEditCommand( this.Environment );
        }
    }
    #endregion
    #region IFormulaCommand new and edit commands
    /// <summary>
    /// New Formula version 2
    /// </summary>
    [CommandSettings( "NewFormula2", true, false )]
    public class NewFormula2Command : EnvCommand
    {
        public const string Key = "NewFormula2";

        public NewFormula2Command( Prism.Runtime.AES.Host.Environment env ) : base( env )
        {
            this.SupportUndo = false;
            this.SupportUI = false;
            // Turned off in the constructor, as in EditFormula2 and PreviewFormula2.
            this.CustomExecutionFinished = false;
        }

        #region members

        IFormulaConsumer _consumer;
        IDatasourceConsumer _dsconsumer;

        CalculatedMember _formula;

        DataSourceDocument _datasource;

        #endregion
        #region properties

        /// <summary>
        /// Only BeforeExecution sets this, and it builds a fresh formula on every run.
        /// </summary>
        public CalculatedMember Formula //default set, only get
        {
            get
            {
                return _formula;
            }
        }

        public IDatasourceConsumer DatasourceConsumer
        {
            get
            {
                return _dsconsumer;
            }
            set
            {
                _dsconsumer = value;
            }
        }

        public IFormulaConsumer FormulaConsumer
        {
            get
            {
                return _consumer;
            }
            set
            {
                _consumer = value;
            }
        }

        #endregion //properties
        #region execute and share actions

        public void Execute( IFormulaConsumer consumer, IDatasourceConsumer dsconsumer, DataSourceDocument datasource )
        {
            // Set before the two-argument overload so that BeforeExecution uses this datasource
            // instead of resolving one from the consumer.
            _datasource = datasource;
            Execute( consumer, dsconsumer );
        }

        public void Execute( IFormulaConsumer consumer, IDatasourceConsumer dsconsumer )
        {
            _consumer = consumer;
            _dsconsumer = dsconsumer;

            //invoke
            this.Execute();
            _datasource = null;
        }

        #endregion
        #region protected members

        protected override void BeforeExecution( ref bool continueExecution )
        {
            base.BeforeExecution( ref continueExecution );

            bool exec = false;
            // The datasource is looked up from the consumer only when none was passed in. That
            // needs both consumers to be set and a non-empty datasource id.
            if (_datasource == null)
                if (_consumer != null && _dsconsumer != null && !string.IsNullOrEmpty( _dsconsumer.DataSourceDID ))
                    _datasource = (DataSourceDocument)_dsconsumer.DataSourceDocument;

            if (_datasource != null)
            {
                exec = true;
                // The new formula is placed on the first level of the first measure dimension,
                // named "New Formula". The datasource must have at least one measure dimension
                // with at least one level, or the indexing throws.
                this._formula = new CalculatedMember( _datasource.DataSource.MeasureDimensions[0].Levels[0], "New Formula" );
            }

            // This replaces whatever the base set. Execution goes on exactly when a datasource was
            // found.
            continueExecution = exec;
        }

        public override void ExecutionBody()
        {
            //Intentionally empty: skips the default command execution
            //DO NOT REMOVE
        }
        #endregion

        #region ICloneable Members
        public override object Clone()
        {
            // The clone keeps only the environment. The consumers, the datasource and the formula
            // start unset.
            return new NewFormula2Command( this.Env );
        }
        #endregion
    }

    /// <summary>
    /// EditFormula
    /// </summary>
    [CommandSettings( "EditFormula2", true, false )]
    public class EditFormula2Command : EnvCommand
    {
        public const string Key = "EditFormula2";

        public EditFormula2Command( Prism.Runtime.AES.Host.Environment env )
            : base( env )
        {
            this.SupportUndo = false;
            this.SupportUI = false;
            this.CustomExecutionFinished = false;
        }

        #region properties

        public IDatasourceConsumer DatasourceConsumer
        {
            get
            {
                return _dsconsumer;
            }
            set
            {
                _dsconsumer = value;
            }
        }

        public IFormulaConsumer FormulaConsumer
        {
            get
            {
                return _consumer;
            }
            set
            {
                _consumer = value;
            }
        }

        public CalculatedMember Formula
        {
            get
            {
                return _formula;
            }
            set
            {
                _formula = value;
            }
        }

        #endregion
        #region members
        CalculatedMember _formula;

        IFormulaConsumer _consumer;
        IDatasourceConsumer _dsconsumer;

        #endregion
        #region execute and share actions

        public void Execute( IFormulaConsumer consumer, CalculatedMember formula, IDatasourceConsumer dsconsumer )
        {
            _consumer = consumer;
            _dsconsumer = dsconsumer;
            _formula = formula;

            //invoke
            this.Execute();
        }

        protected override void BeforeExecution( ref bool continueExecution )
        {
            base.BeforeExecution( ref continueExecution );

            // This replaces the base result. The command runs only when the formula and both
            // consumers are set.
            continueExecution = ( this._formula != null ) && ( _consumer != null ) && ( _dsconsumer != null );
        }

        #endregion
        
        public override void ExecutionBody()
        {
            //Intentionally empty: skips the default command execution
            //DO NOT REMOVE
        }

        #region ICloneable Members
        public override object Clone()
        {
            return new EditFormula2Command( this.Env );
        }
        #endregion
    }

    /// <summary>
    /// PreviewFormula version 2 - single direction of data comming from the preview tab back to the main dialog (next to title tab, table info tab and security tab)
    /// </summary>
    [CommandSettings( "PreviewFormula2", true, false )]
    public class PreviewFormula2Command : EnvCommand
    {
        public const string Key = "PreviewFormula2";

        public PreviewFormula2Command( Prism.Runtime.AES.Host.Environment env ) : base( env )
        {
            this.SupportUndo = false;
            this.SupportUI = false;
            this.CustomExecutionFinished = false;
        }

        #region properties

        public IDatasourceConsumer DatasourceConsumer
        {
            get
            {
                return _dsconsumer;
            }
            set
            {
                _dsconsumer = value;
            }
        }

        public IFormulaConsumer FormulaConsumer
        {
            get
            {
                return _consumer;
            }
            set
            {
                _consumer = value;
            }
        }

        public CalculatedMember Formula
        {
            get
            {
                return _formula;
            }
            set
            {
                _formula = value;
            }
        }
        #endregion
        public bool IsExecutedToClear
        {
            get
            {
                // True when any of the three is null. Executing with a missing part therefore
                // signals that the preview should be cleared rather than shown.
                return ( this._formula == null ) || ( _consumer == null ) || ( _dsconsumer == null );
            }
        }

        #region members

        CalculatedMember _formula;

        IFormulaConsumer _consumer;
        IDatasourceConsumer _dsconsumer;
        #endregion //members

        #region execute and share actions

        public void Execute( IFormulaConsumer consumer, CalculatedMember formula, IDatasourceConsumer dsconsumer )
        {
            _consumer = consumer;
            _dsconsumer = dsconsumer;
            _formula = formula;

            //invoke
            this.Execute();
        }

        protected override void BeforeExecution( ref bool continueExecution )
        {
            // Unlike EditFormula2, nothing is checked here, so the command also runs with null
            // parts. That is how a clear is sent.
            base.BeforeExecution( ref continueExecution );
        }

        #endregion

        public override void ExecutionBody()
        {
            //Intentionally empty: skips the default command execution
            //DO NOT REMOVE
        }

        #region ICloneable Members
        public override object Clone()
        {
            return new PreviewFormula2Command( this.Env );
        }
        #endregion
    }

    #endregion


    /// <summary>
    /// z10 Selects the specified table and value ranges.
    /// </summary>
    [CommandSettings("SelectRanges", true, true)]
    public class SelectRangesCommand : DocCommand {
        public const string Key = "SelectRanges";

        #region private members

        protected RangeSelectionMode currentSelectionMode;
        private bool accumulate = false;
        private RangeTypes rangeTypes;
        private bool spannedSelection = false;
        private bool isInFormulaEditMode = false;
        /// <summary>
        /// This is internal so that ExecuteFromSelection and the positions subclass can fill it
        /// directly.
        /// </summary>
        internal MatrixRangeCollection ranges = new MatrixRangeCollection(); //Selected rows and columns!
        protected ArrayList valueRanges = new ArrayList();
        private Rectangle selectedCellsRectangle = Rectangle.Empty;
        private Point startingPosition = Point.Empty;

        #endregion

        /// <summary>
        /// z10 Constructor
        /// </summary>
        public SelectRangesCommand(IContext document)
            : base(document) {
            this.SupportUndo = false;
        }

        /// <summary>
        /// z10 Constructor
        /// </summary>
        /// <param name="document"></param>
        /// <param name="args"></param>
        public SelectRangesCommand(IContext document, object[] args)
            : base(document, args) {
            this.SupportUndo = false;
        }

        #region public properties

        public bool IsInFormulaEditMode {
            get { return this.isInFormulaEditMode; }
            set { this.isInFormulaEditMode = value; }
        }

        /// <summary>
        /// z10 Gets or sets the command's starting screen position. It represents the X and Y indexes of the selected cell.
        /// </summary>
        public Point StartingPosition {
            get { return this.startingPosition; }
            set { this.startingPosition = value; }
        }

        /// <summary>
        /// z10 States if there are any selected ranges.
        /// </summary>
        public bool HasSelectedRanges {
            // This needs both member ranges and value ranges to be present, and it is false for
            // any spanned selection even when ranges exist.
            get { return (this.ranges.Count != 0 && this.valueRanges.Count != 0) && !this.spannedSelection; }
        }

        /// <summary>
        /// z10 The selected member ranges.
        /// </summary>
        public MatrixRangeCollection Ranges {
            get { return this.ranges; }
            set { this.ranges = value; }
        }

        /// <summary>
        /// z10 The selected value ranges.
        /// </summary>
        public ArrayList ValueRanges {
            get { return this.valueRanges; }
        }

        /// <summary>
        /// z10 Gets or sets the Range types (member, value, field, level, dimension) that are allowed for a given drop point
        /// </summary>
        public RangeTypes AvailableRangeTypes {
            get { return this.rangeTypes; }
            set { this.rangeTypes = value; }
        }

        /// <summary>
        /// z10 Gets or sets if this is an accumulate selection.
        /// </summary>
        public bool Accumulate {
            get { return this.accumulate; }
            set { this.accumulate = value; }
        }

        /// <summary>
        /// z10 Gets or sets if the selection is spanned.
        /// </summary>
        public bool SpannedSelection {
            get { return this.spannedSelection; }
            set { this.spannedSelection = value; }
        }

        /// <summary>
        /// z10 Gets or sets the selected cells rectangle of the selection command.
        /// </summary>
        public Rectangle SelectedCellsRectangle {
            get { return this.selectedCellsRectangle; }
            set { this.selectedCellsRectangle = value; }
        }

        /// <summary>
        /// z10 Gets or sets the command's selection mode.
        /// </summary>
        public RangeSelectionMode CurrentSelectionMode {
            get { return this.currentSelectionMode; }
            set { this.currentSelectionMode = value; }
        }

        #endregion

        #region public static methods

        /// <summary>
        /// z10 Executes the command using the specified document and selection.
        /// &lt;b>static&lt;/b>
        /// </summary>
        /// <param name="gdoc"></param>
        /// <param name="selection"></param>
        /// <param name="accumulate"></param>
        public static void ExecuteFromSelection(GridDocument gdoc, LanveRel.InformationSharing.Documents.Widgets.Grid.Selection.SelectionBase selection, bool accumulate) {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(gdoc, "gdoc");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(selection, "selection");

            // This is an "as" cast. If the factory does not return a SelectRangesCommand,
            // srCommand is null and the next line throws.
            SelectRangesCommand srCommand = gdoc.CreateContextCommand(Key) as SelectRangesCommand;
            srCommand.ranges = selection.GetMatrixRanges();
            srCommand.SpannedSelection = selection.IsSpanSelection;
            srCommand.Accumulate = accumulate;
            srCommand.CurrentSelectionMode = selection.SelectionMode;

            // The start position is converted to a Point. Its X value later picks the selected
            // column tuple.
            srCommand.StartingPosition = selection.GetStartPositionForSelectionCommand().ToPoint();

            srCommand.Execute();
        }

        #endregion

        #region protected methods

        /// <summary>
        /// z10 Execute command body: Restarts the grid.
        /// </summary>
        public override void ExecutionBody() {
            GridDocument dgd = null;
            // The grid comes either from a parent of a member-ranges document or from the document
            // itself. For any other document type dgd stays null, and the selection calls below
            // throw.
            if (this._document is MemberRangesDocument)
                dgd = ((IDocument)this._document).Parent as GridDocument;
            else
                if (this._document is GridDocument)
                    dgd = (GridDocument)this._document;

            // Range types are worked out from the ranges only when none were set beforehand. A
            // preset value is kept as it is.
            if (this.rangeTypes == 0) {
                bool mr = false;
                bool vr = false;
                bool fr = false;
                bool lr = false;
                bool dr = false;

                // Level and dimension ranges are only recorded as flags here and added after the
                // loop. For a MemberRange and a LevelRange the result is Member | Level.
                for (int i = 0; i < this.ranges.Count; i++)
                    if (this.ranges[i] is MemberRange) {
                        this.rangeTypes = this.rangeTypes | RangeTypes.Members;
                        mr = true;
                    } else if (this.ranges[i] is ValueRange) {
                        this.rangeTypes = this.rangeTypes | RangeTypes.Values;
                        vr = true;
                    } else if (this.ranges[i] is FieldRange) {
                        this.rangeTypes = this.rangeTypes | RangeTypes.Fields;
                        fr = true;
                    } else if (this.ranges[i] is LevelRange) {
                        lr = true;
                    } else if (this.ranges[i] is DimensionRange) {
                        dr = true;
                    }

                if (mr)
                    this.rangeTypes = this.rangeTypes | RangeTypes.Members;
                if (vr)
                    this.rangeTypes = this.rangeTypes | RangeTypes.Values;
                if (fr)
                    this.rangeTypes = this.rangeTypes | RangeTypes.Fields;
                if (lr)
                    this.rangeTypes = this.rangeTypes | RangeTypes.Levels;
                if (dr)
                    this.rangeTypes = this.rangeTypes | RangeTypes.Dimension;
            }

            // A selection that is not accumulated replaces the current one.
            if (!this.accumulate) {
                // For member, value and cell modes with a non-empty rectangle, the rectangle
                // decides the span and the ranges are not used.
                if (!this.selectedCellsRectangle.Equals(Rectangle.Empty)
                    && (this.CurrentSelectionMode.Equals(RangeSelectionMode.MemberRange)
                        || this.CurrentSelectionMode.Equals(RangeSelectionMode.ValueRange)
                        || (this.CurrentSelectionMode.Equals(RangeSelectionMode.Cell)))) {
                    dgd.Report.Matrix.SpanSelectionForRangeRectangle(this.selectedCellsRectangle);
                } else if (this.currentSelectionMode.Equals(RangeSelectionMode.HierarchyRange)) {
                    dgd.Report.Matrix.SelectRanges(this.ranges, this.spannedSelection, this.currentSelectionMode);
                } else {
                    dgd.Report.Matrix.SelectRanges(this.ranges, this.spannedSelection, this.currentSelectionMode);
                }
            } else {
                // An accumulated selection adds each range to the existing selection, and spans
                // each one when the selection is spanned.
                for (int i = 0; i < this.ranges.Count; i++) {
                    dgd.Report.Matrix.SelectRange(this.ranges[i], true);
                    if (this.spannedSelection)
                        dgd.Report.Matrix.SpanSelectionForRange(this.ranges[i], this.CurrentSelectionMode);
                }
            }

            // Point.Empty is (0,0), so the default position passes this test and selects column 0.
            // Only a negative coordinate skips it.
            if (this.startingPosition.X >= 0 && this.startingPosition.Y >= 0) {
                dgd.Report.Matrix.SelectedColumnTuple = dgd.Report.Matrix.GetRangeTupleByColumn(this.startingPosition.X, RangeTypes.Members);
            }
        }

        public override object Clone() {
            return new SelectRangesCommand(this._document);
        }

        #endregion
    }

    // z10 Selects the specified value ranges.
    [CommandSettings("SelectValueRanges", true, true)]
    public class SelectValueRangesCommand : DocCommand {
        public const string Key = "SelectValueRanges";

        #region private & protected

        protected Point vRangePoint = Point.Empty;

        #endregion

        //z10 Constructor

        public SelectValueRangesCommand(IContext document)
            : base(document) {
            this.SupportUndo = false;
        }

        //z10 Constructor

        public SelectValueRangesCommand(IContext document, object[] args)
            : base(document, args) {
            this.SupportUndo = false;
        }

        // z10 Gets the command's starting screen position.
        // It represents the X and Y indexes of the selected cell.

        public Point ValueRangePoint {
            get { return this.vRangePoint; }
        }

        /// <summary>
        /// This is internal, so only code in the same assembly can set the point.
        /// </summary>
        internal void Execute(Point vRangePoint) {
            this.vRangePoint = vRangePoint;

            this.Execute();
        }
        
        /// <summary>
        /// Executing does nothing here. Handlers read ValueRangePoint.
        /// </summary>
        public override void ExecutionBody() {
        }

        public override object Clone() {
            return new SelectValueRangesCommand(this._document);
        }
    }

    // z10 Selects the member ranges at the specified positions.
    [CommandSettings("SelectRangesPositions", true, true)]
    public class SelectRangesPositionsCommand : SelectRangesCommand {
        private ArrayList positions = new ArrayList();

        /// <summary>
        /// z10 Constructor
        /// </summary>
        public SelectRangesPositionsCommand(IContext document)
            : base(document) {
            this.SupportUndo = false;
        }

        /// <summary>
        /// z10 Constructor
        /// </summary>
        /// <param name="document"></param>
        /// <param name="args"></param>
        public SelectRangesPositionsCommand(IContext document, object[] args)
            : base(document, args) {
            this.SupportUndo = false;
        }

        /// <summary>
        /// z10 The ranges positions.
        /// </summary>
        public ArrayList Positions {
            get { return this.positions; }
            set { this.positions = value; }
        }

        /// <summary>
        /// z10 Execute command body: Restarts the grid.
        /// </summary>
        public override void ExecutionBody() {
            // This command requires the document to be a GridDocument. The cast throws for any
            // other type.
            GridDocument dgd = (GridDocument)this._document;

            // The matrix is indexed as [row, column], so Y comes first.
            foreach (Point p in this.positions) {
                IMatrixRange r = dgd.Report.Matrix[p.Y, p.X];
                if (r != null) {
                    // The Contains check keeps a position that is listed twice, or a range that is
                    // already selected, from being added again.
                    if (!this.ranges.Contains(dgd.Report.Matrix[p.Y, p.X]))
                        this.ranges.Add(dgd.Report.Matrix[p.Y, p.X]);
                }
            }

            this.Ranges = this.ranges;

            // The base body then infers the range types and applies the selection using the merged
            // ranges.
            base.ExecutionBody();
        }

        public override object Clone() {
            return new SelectRangesPositionsCommand(this._document);
        }
    }

    /// <summary>
    /// z10 Restarts the grid.
    /// </summary>
    [CommandSettings("RestartGrid", true, true)]
    public class RestartGridCommand : DocCommand {
        public const string Key = "RestartGrid";

        #region private members

        private ArrayList rowSets;
        private ArrayList colSets;
        private ArrayList backgroundSet;
        private bool asEmpty = false;

        #endregion

        /// <summary>
        /// z10 Constructor
        /// </summary>
        public RestartGridCommand(IContext document)
            : base(document) {
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        /// <summary>
        /// z10 Constructor
        /// </summary>
        /// <param name="document"></param>
        /// <param name="args"></param>
        public RestartGridCommand(IContext document, object[] args)
            : base(document, args) {
            this.SupportUndo = false;
            this.SupportUI = true;
        }

        /// <summary>
        /// z10 Execute command body: Restarts the grid.
        /// </summary>
        public override void ExecutionBody() {
            GridDocument dgd = (GridDocument)this._document;
            // The row, column and background sets are captured before Restart, so that the state
            // from before the restart stays on the command.
            this.rowSets = dgd.Report.RowSets;
            this.colSets = dgd.Report.ColumnSets;
            this.backgroundSet = dgd.Report.BackgroundSets;

            dgd.Restart();
        }


        /// <summary>
        /// z10 Raised after the command processing is finished.
        /// </summary>
        /// <param name="e"></param>
        protected override void ExecutionFinished(CommandEventArgs e) {
            // The base handling runs first. A widget-metadata-changed command is then raised,
            // without undo or UI, so that listeners see the restarted grid.
            base.ExecutionFinished(e);
            GridDocument dgd = (GridDocument)this._document;
            LanveRel.IntelliAppServices.WidgetMetadataChangedCommand cmdRefreshWM =
                (LanveRel.IntelliAppServices.WidgetMetadataChangedCommand)dgd.CreateContextCommand("IntelliApp_WidgetMetadatChanged");
            cmdRefreshWM.SupportUndo = false;
            cmdRefreshWM.SupportUI = false;

            cmdRefreshWM.Execute();
        }

        public override object Clone() {
            // The clone gets only the document. The captured sets are not copied.
            return new RestartGridCommand(this._document);
        }
    }
}
