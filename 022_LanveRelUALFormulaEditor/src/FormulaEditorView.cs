/*
 * Hosts a syntax-highlighted editor for the formula text of a calculated member and moves it
 * between inactive, active and focused states. Command notifications arriving through
 * OnCommandExecutionFinished and OnDocumentUpdated deep-clone the incoming formula into the
 * formula field, record the formula consumer, datasource DID and argument array, and call
 * PreviewFormula, which seeds the editor's element cache and the intelliParser. Typing restarts a
 * timer whose tick validates the text through SyncParser and IsValid, colouring the line margin
 * green or red. Applying, by Enter, a toolbar button or ApplyFormulaEditCommand, runs
 * InitiateFormulaUpdate, which builds a CalculationFormula and hands it to the formula consumer, a
 * widget context command or the repository metadata cache. SetFormulaMode swaps the toolbars and
 * locks or unlocks the environment; the command handlers call it to enter editing and
 * DisableEditor calls it to leave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ActiproSoftware.SyntaxEditor;
using DevComponents.DotNetBar;
using Prism.Runtime.Base.Tools;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Text;
using System.Text.RegularExpressions;
using Prism.Runtime.Common.Parsing;
using LanveRel.GridServices;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.IntelliAppServices;
using LanveRel.GridServices.Appearance;
using LanveRel.InformationSourceManager.Cache;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Commands.Application;
using LanveRel.InformationSharing.Views.SlicerView;
using LanveRel.InformationSharing.Views.RenameView;
using LanveRel.InformationSharing.Documents;
using LanveRel.RepositoryServices;
using Prism.Libraries.QuestionComposition.Management;
using UALIntelliSenseFunctionTypes = Prism.Libraries.QuestionComposition.Management.UALIntelliSense.UALIntelliSenseFunctionTypes;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSharing.Views.MVScope;
using Prism.Runtime.AES;
using ApplicationInstance = Prism.Runtime.AES.ApplicationInstance;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Managers;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Timers;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;


namespace LanveRel.UALFormulaEditor
{
	[CommandListener("LanveRel.InformationSharing.Commands.ApplyFormulaEditCommand")]
	[CommandListener("LanveRel.InformationSharing.Commands.PreviewUALExpressionCommand")]
	[CommandListener(typeof(NewFormula2Command))]
	[CommandListener(typeof(EditFormula2Command))]
	[CommandListener(typeof(PreviewFormula2Command))]
	[CommandListener("LanveRel.InformationSharing.Views.MetaDataView.DatasourceActivatedCommand")]
	[AttachDocument("LanveRel.InformationSharing.Documents.GridDocument")]
	[CommandListener("LanveRel.InformationSharing.Commands.UpdateFormulaWithUALExprssionCommand")]
	public partial class FormulaEditorView : FloatingView, IPrismDroppableControl
	{
	#region Constants 
		
		/// <summary>
		/// Caption that LoadView gives to every calculated member it creates from a member or
		/// dimension argument.
		/// </summary>
		public const string NEW_FORMULA_NAME = "Formula";
		public const int MIN_WIDTH = 472, MIN_HEIGHT = 200;
		public const string UALELEMENT_REGION_START = "",
							UALELEMENT_REGION_END = "";
		/// <summary>
		/// Interval handed to parseTimer in the constructor; DocumentTextChanging restarts the
		/// timer while the editor has focus, so validation waits for this interval after an edit.
		/// </summary>
		public const int PARSER_DEFAULT_INTERVAL = 1000;

		/// <summary>
		/// Indices into the member-list image list: DisplayIntelliSensePopupList uses
		/// IMAGE_CALCMEASURE for formula entries and IMAGE_FOLDER for the function-group entries
		/// that open a second list.
		/// </summary>
		public const int IMAGE_MEMBER = 0,
						 IMAGE_MEASURE = 1,
						 IMAGE_LEVEL = 2,
						 IMAGE_DIMENSION = 3,
						 IMAGE_FILTER = 4,
						 IMAGE_GROUP = 5,
						 IMAGE_CALCMEASURE = 6,
						 IMAGE_CALCMEMBER = 7,
						 IMAGE_FOLDER = 8,
						 IMAGE_FUNCTION = 9;

		public const int NEWFORMULA_EDITOR_LEFT = 171;
		public const int EDITFORMULA_EDITOR_LEFT = 198;

		
    #endregion
   
    #region Fields, properties and events

		/// <summary>
		/// Signature of EditorLineStyleChanged, raised by btnToggleMultiLine_Click with the line
		/// mode it has just switched to.
		/// </summary>
		public delegate void EditorLineStyleEventHandler(object sender, FormulaEditorMode editorMode);

    	/// <summary>
    	/// Receiver of the finished formula when editing started from NewFormula2Command,
    	/// EditFormula2Command or PreviewFormula2Command; while it is set, InitiateFormulaUpdate
    	/// calls its UpdateFormula instead of the repository or widget-command paths. DisableEditor
    	/// and DisableActiveEditor clear it.
    	/// </summary>
    	private IFormulaConsumer _consumer;
    	public event EditorLineStyleEventHandler EditorLineStyleChanged;

    	/// <summary>
    	/// oIsAlreadyCalculated is set true by LoadView and false on every typed key; oIsEditing is
    	/// set by LoadView when it receives an existing calculated member.
    	/// </summary>
    	protected bool oIsAlreadyCalculated, 
						oIsEditing;
		protected string oPreviousCaption;
		protected CalcParseTree parser = null;
		protected MemberRange existingMemberRange = null;
	    protected string gridDID;
		protected CalculatedMember calculation;
		protected MemberRange formulaRange = null;
		internal bool allowDrop = false;
		private ParserMessageCollection parseMessages;
		private BuildMessageCollection buildMessages;
		/// <summary>
		/// Function and parameter index for which DisplayIntelliSenseInfoTip last filled the
		/// parameter tip.
		/// </summary>
		private FormulaStringFunctionInfo prevFunctionInfo;
		private int prevParamIndex;

		/// <summary>
		/// Set false before each document change in DocumentTextChanging; when true after a delete,
		/// DocumentTextChanged removes startRemovalOffset..endRemovalOffset from both the document
		/// and the FormulaString so they stay the same length.
		/// </summary>
		private bool removeUALElement;
		private int startRemovalOffset;
		private int endRemovalOffset;
		private bool hideInfoTip;
		/// <summary>
		/// Set by DocumentTextChanged when the member list inserts a function-group label;
		/// txtExpression_IntelliPromptMemberListClosed reads and clears it to open that group's
		/// list instead of caching an element.
		/// </summary>
		private bool intelliListSelectedFolder;
		private bool contextTabSelected;
		/// <summary>
		/// Read by DisplayIntelliSenseInfoTip and exposed as IsActive; both disable methods set it
		/// false.
		/// </summary>
		private bool isActive;

		/// <summary>
		/// Popup created on first use by btnInsertUAL_MouseEnter, hidden when the caret leaves a
		/// measured value or the editor loses focus, and disposed in Dispose.
		/// </summary>
		private global::LanveRel.InformationSharing.Views.MVScope.MVScope scope;
		private ActiproSoftware.SyntaxEditor.SmartTag smartTag;
		private int caretLocationBeforeSmartTagClick;
		private Font memberListFont;
		/// <summary>
		/// Snapshot of the formula as last loaded or saved; the Update and New methods refresh it
		/// with a deep clone after building, and NewFormulaInRepository shadows it with a local of
		/// the same name.
		/// </summary>
		private IMember originalFormula;
		/// <summary>
		/// Working copy that the editor text is built into; every load path assigns a DeepClone so
		/// edits never touch the caller's object until a save hands it back. DisableEditor sets it
		/// to null.
		/// </summary>
		private CalculatedMember formula;
		private IDatasourceConsumer dsConsumer;
		/// <summary>
		/// Argument array passed to the AddUALExpression and UpdateUALExpression context commands;
		/// after a save, slot 0 is overwritten with the saved formula so the next update refers to
		/// it.
		/// </summary>
		private object[] formulaArguments;
		/// <summary>
		/// Caret offset that PreviewFormula restores when it fits in the loaded text; the update
		/// methods store the caret here and both disable methods reset it to 0.
		/// </summary>
		private int offsetPosition;
		/// <summary>
		/// Line mode; SetFormulaMode turns Hidden into SingleLine when the editor is shown, and the
		/// toggle button flips between SingleLine and MultiLine.
		/// </summary>
		private FormulaEditorMode currentFormulaEditorMode;
		private FormulaFocusMode currentFormulaFocusMode;
		/// <summary>
		/// Measure of the measured value last passed to ShowIntelliScope; the caret handlers call
		/// it again only when this differs, is null, or the scope popup is hidden.
		/// </summary>
		private IMetadataElement currentSmartTagElementInFocus;
		/// <summary>
		/// Recreated on every SyncParser call; callers compare its FormulaString.ExpandedValue with
		/// the editor text to decide whether a resync is needed before reading element positions.
		/// </summary>
		private CalcParseTree intelliParser;
		/// <summary>
		/// Together with isInRepositoryMode, selects the save branch in InitiateFormulaUpdate and
		/// the toolbar labels in SetToolbarDisplayProperties.
		/// </summary>
		private bool isInEmptyNewFormulaState;
		private bool isInRepositoryMode;

		/// <summary>
		/// -1 and Point.Empty mean no hover recorded yet; txtExpression_TokenMouseEnter and the
		/// caret handlers update them.
		/// </summary>
		private int mouseHoverOffset = -1;
		private Point mouseHoverLocation = Point.Empty;
		/// <summary>
		/// DID of the datasource consumer the formula came from; empty for
		/// PreviewUALExpressionCommand loads.
		/// </summary>
		private string dsDID = string.Empty;
		private int smartTagTokenStart = -1;
		private int smartTagTokenEnding = -1;
		/// <summary>
		/// Text range that scope_AfterClosed replaces with the rebuilt measured value; -1 means no
		/// range recorded.
		/// </summary>
		private int measuredValueOffset = -1;
		private int measuredValueLength = -1;

    #endregion

    #region Constructors (1)

		/// <summary>
		/// Reads every CommandListener attribute on the runtime type, inherited ones included, and
		/// registers one listener under the type's full name that covers all of their command
		/// types. With no attributes nothing is registered.
		/// </summary>
		protected void InitializeCommandListeners()
		{
			CommandListenerAttribute[] attributes = (CommandListenerAttribute[])this.GetType().GetCustomAttributes(typeof(CommandListenerAttribute), true);
			string[] commandTypes = new string[attributes.Length];
			if(commandTypes.Length > 0)
			{
				int i;
				for(i = 0; i < attributes.Length; i++)
				    commandTypes[i] = attributes[i].Type;

			    // A single listener carries the whole type array, so the RDT notifies this view
			    // through OnCommandExecutionFinished for any of the listed commands.
			    ICommandsListener listener = new CommandsListener(this.GetType().ToString(), commandTypes);
			    _env.RDT.AddCommandsListener(listener);
			}
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="env"></param>
        public FormulaEditorView(global::Prism.Runtime.AES.Host.Environment env) : base(env)
        {
			this.DrawPrismTriangles = false;

			// Registration happens before the designer code runs, so it relies only on the
			// environment set up by the base constructor.
			InitializeCommandListeners();

			// A failure in the designer code is written to the log and not rethrown, so
			// construction carries on to the editor setup below.
			try
			{
            	InitializeComponent();
			}
			catch(Exception ex)
			{
				Prism.Runtime.Base.Tools.Logger.Instance.AppendException(ex, "FormulaEditorView.InitializeComponent");
			}

            // Strips the editor to a bare text area; outlining is Manual so regions appear only
            // through btnCreateRegion_Click, which switches it to Automatic.
            txtExpression.AcceptsTab = false;
            txtExpression.IndicatorMarginVisible = false;
            txtExpression.LineNumberMarginVisible = false;
            txtExpression.Document.Outlining.Mode = OutliningMode.Manual;

			// Loads the formula language from an embedded resource; the highlighting and the
			// tokens that IsValid, DisplayIntelliSensePopupList and the member-list handler
			// inspect all come from this definition.
			using(Stream syntaxStream = this.GetType().Assembly.GetManifestResourceStream("LanveRel.UALFormulaEditor.UAL.xml"))
				txtExpression.Document.LoadLanguageFromXml(syntaxStream, 0);

        	this.Title = "Formula Editor";

			// On a fresh view the expression is empty, so the caption box text is preselected.
			if(txtExpression.Document.Text.Length == 0)
				txtCaption.SelectAll();

			// The tick handler stops the timer only after validating non-empty text, so an empty
			// editor keeps ticking until the timer is stopped elsewhere.
			parseTimer = new UITimerWorker(PARSER_DEFAULT_INTERVAL);
			parseTimer.Tick += new EventHandler(parseTimer_Elapsed);

			barNoFocus.ThemeAware = false;
        	// Unsubscribed in Dispose; the handler hides the editor when the intelligence context
        	// is cleared.
        	GetEnvironment().IntelliContext.DataObjectContextChanged += this.IntelliContext_DataObjectContextChanged;

        	// Starts inactive: editor hidden, no consumer, environment unlocked through
        	// SetFormulaMode(Inactive).
        	DisableEditor(); // hide all controls and restrict editing
        }

		private UITimerWorker parseTimer;

	    /// <summary>
	    /// The getter reads only BackColor1; the setter writes one colour into the normal,
	    /// mouse-over and mouse-down styles so the empty panel shows no hover or press change.
	    /// </summary>
	    public Color EmptyViewBackColor
	    {
	        get { return this.panelEx1.Style.BackColor1.Color; }
            set
            {
                this.BackColor = value;

                this.panelEx1.Style.BackColor1.Color = value;
                this.panelEx1.Style.BackColor2.Color = value;
                this.panelEx1.Style.BorderColor.Color = value;
                this.panelEx1.StyleMouseOver.BackColor1.Color = value;
                this.panelEx1.StyleMouseOver.BackColor2.Color = value;
                this.panelEx1.StyleMouseDown.BackColor1.Color = value;
                this.panelEx1.StyleMouseDown.BackColor2.Color = value;
            }
	    }

		/// <summary>
		/// A null sender means the data object context was cleared; DisableActiveEditor hides the
		/// editor but keeps the formula and the repository and new-formula flags.
		/// </summary>
		private void IntelliContext_DataObjectContextChanged(object sender, EventArgs e)
		{
			if(sender == null)
				this.DisableActiveEditor();
		}

    	public override void RefreshColorScheme()
		{
			base.RefreshColorScheme();
			this.barInFocus.Style = eDotNetBarStyle.Office2007;
			this.barInFocus.Renderer = ThemedColors.Renderer;
			this.barNoFocus.Style = eDotNetBarStyle.Office2007;
			this.barNoFocus.Renderer = ThemedColors.Renderer;
		}


    #endregion

    #region Methods 

	    public override FloatingFrameType FloatingFrameType
        {
            get { return FloatingFrameType.PostableTool; }
        }


        /// <summary>
        /// Dispatches on the concrete command type. Each load branch deep-clones the command's
        /// formula into formula and originalFormula, records consumer details, loads the editor
        /// through PreviewFormula, then sets the focus mode and the read-only state;
        /// ApplyFormulaEditCommand either cancels or saves.
        /// </summary>
        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
        	// Tested first so this command type never falls into any branch below.
        	if(source is UpdateFormulaWithUALExprssionCommand) 
				return;

			if(source is PreviewUALExpressionCommand)
			{
				PreviewUALExpressionCommand formulaCommand = source as PreviewUALExpressionCommand;

				// Two separate clones: originalFormula keeps the loaded state while formula
				// receives the user's edits.
				this.originalFormula = formulaCommand.Formula.DeepClone(true);
				this.formula = formulaCommand.Formula.DeepClone(true);
				this.dsDID = string.Empty;
				this.formulaArguments = new object[]{formula};
				this.dsConsumer = null;
				this.isInEmptyNewFormulaState = formulaCommand.IsNewFormula;
				this.isInRepositoryMode = formulaCommand.IsRepositoryFormula;

				// PreviewFormula overwrites formula, formulaArguments and dsConsumer from its own
				// parameters, so the values assigned just above are replaced by what this overload
				// passes.
				this.PreviewFormula(formulaCommand.Formula);

				this.txtExpression.IntelliPrompt.SmartTag.Hide();
				this.SetFormulaMode(formulaCommand.FocusMode);
				// A new repository formula starts with NEWFORMULA_TEXT fully selected, so the
				// first keystroke replaces it.
				if(isInRepositoryMode && isInEmptyNewFormulaState)
				{
					this.txtExpression.Text = NEWFORMULA_TEXT;
					this.txtExpression.SelectedView.Selection.SelectAll();
				}
				// Aggregation formulas are opened read-only with the new-formula button disabled;
				// the tooltip handler tells the user that subtotals cannot be edited.
				if(this.formula != null && this.formula.IsAggregation)
				{
					this.txtExpression.Document.ReadOnly = true;
					this.btnInsertNewFormula.Enabled = false;
				}
				else
				{
					this.txtExpression.Document.ReadOnly = false;
					this.btnInsertNewFormula.Enabled = true;
				}
				// Only WithFocus takes keyboard focus; MakeActive shows the formula without
				// locking the environment.
				if(formulaCommand.FocusMode == FormulaFocusMode.WithFocus)
					this.txtExpression.Focus();
			}
			else if(source is NewFormula2Command)
			{
				var formulaCommand = source as NewFormula2Command;

				_consumer = formulaCommand.FormulaConsumer;
				this.originalFormula = formulaCommand.Formula.DeepClone(true);
				this.formula = formulaCommand.Formula.DeepClone(true);
				this.dsDID = formulaCommand.DatasourceConsumer.DID;
				this.formulaArguments = new object[] { formula };
				this.dsConsumer = formulaCommand.DatasourceConsumer;
				// Always treated as a brand-new widget formula, so InitiateFormulaUpdate takes the
				// NewFormula branch unless the consumer is still set.
				this.isInEmptyNewFormulaState = true;
				this.isInRepositoryMode = false;

				PreviewFormula(formulaCommand.Formula);
				// Replaces the working formula with a fresh "New Formula" member of the same
				// parent dimension and enters WithFocus.
				PrepareNewFormula();
				this.txtExpression.IntelliPrompt.SmartTag.Hide();

				// Must follow PrepareNewFormula, because SetFormulaMode(WithFocus) reads
				// formula.Caption for the environment lock tag.
				SetFormulaMode(FormulaFocusMode.WithFocus);
				this.txtExpression.Text = NEWFORMULA_TEXT;
				this.txtExpression.SelectedView.Selection.SelectAll();

				this.txtExpression.Document.ReadOnly = false;
				// Disabled after the mode change because SetFormulaMode re-enables btnApply on
				// exit.
				this.btnInsertNewFormula.Enabled = false;
				this.txtExpression.Focus();
			}
			else if(source is PreviewFormula2Command)
			{
				var formulaCommand = source as PreviewFormula2Command;

				// A clear request loads nothing: it unlocks the environment and resets the view.
				if(formulaCommand.IsExecutedToClear)
				{
					var setenv = GetEnvironment().CreateCommand("SetEnvironmentLockState") as SetEnvironmentLockStateCommand;
					setenv.Execute(EnvironmentLockState.Unlocked);
					DisableEditor();
					return;
				}
				_consumer = formulaCommand.FormulaConsumer;
				this.originalFormula = formulaCommand.Formula.DeepClone(true);
				this.formula = formulaCommand.Formula.DeepClone(true);
				this.dsDID = formulaCommand.DatasourceConsumer.DID;
				this.formulaArguments = new object[] { formula };
				this.dsConsumer = formulaCommand.DatasourceConsumer;
				this.isInEmptyNewFormulaState = true;
				this.isInRepositoryMode = false;

				PreviewFormula(formulaCommand.Formula);
				// MakeActive shows the text with white background and the in-focus bar, without
				// the Apply and Cancel buttons or an environment lock.
				SetFormulaMode(FormulaFocusMode.MakeActive);

				this.txtExpression.Document.ReadOnly = false;
				this.btnInsertNewFormula.Enabled = false;
			}
			else if(source is EditFormula2Command)
			{
				var formulaCommand = source as EditFormula2Command;

				_consumer = formulaCommand.FormulaConsumer;
				this.originalFormula = formulaCommand.Formula.DeepClone(true);
				this.formula = formulaCommand.Formula.DeepClone(true);
				this.dsDID = formulaCommand.DatasourceConsumer.DID;
				this.formulaArguments = new object[] { formula };
				this.dsConsumer = formulaCommand.DatasourceConsumer;
				// Existing formula, so a save goes through the consumer or UpdateFormula, never
				// NewFormula.
				this.isInEmptyNewFormulaState = false;
				this.isInRepositoryMode = false;

				this.PreviewFormula(formulaCommand.Formula);
				this.txtExpression.IntelliPrompt.SmartTag.Hide();

				this.SetFormulaMode(FormulaFocusMode.WithFocus);
				this.txtExpression.Document.ReadOnly = false;
				this.btnInsertNewFormula.Enabled = false;
				this.txtExpression.Focus();
			}
			else if(source is ApplyFormulaEditCommand)
			{
				var visCmd = source as ApplyFormulaEditCommand;

				// Cancel resets the toolbar to non-new mode and closes the editor without
				// building; otherwise the current text is validated and saved.
				if(visCmd.Cancel)
				{
					this.SetToolbarDisplayProperties(false);
					this.DisableEditor();
					return;
				}
				else
					InitiateFormulaUpdate();
			}
        }

		/// <summary>
		/// Reacts only to updates from datasource consumers: a widget preview request reloads or
		/// refocuses the formula, and a range selection is forwarded while the user is editing.
		/// </summary>
		public override void OnDocumentUpdated(IDocument source, ICommand command, EventArgs e)
		{
			if(source is IDatasourceConsumer)
			{
                if(command is PreviewUALExpressionFromWidgetCommand)
				{
					var visCmd = command as PreviewUALExpressionFromWidgetCommand;

					// Only MakeActive reloads the formula; other focus modes just switch the mode
					// on the formula already loaded.
					if(visCmd.FocusMode == FormulaFocusMode.MakeActive)   // comming from bar
					{
						// originalFormula takes the widget's argument object as it is, while
						// formula gets a deep clone of the command's formula.
						this.originalFormula = (visCmd.Arguments[0] as IMember);
						this.formula = visCmd.Formula.DeepClone(true);
						this.dsDID = visCmd.FormulaConsumerDocument.DID;
						this.formulaArguments = (visCmd.Arguments as object[]);
						this.dsConsumer = visCmd.FormulaConsumerDocument;
						this.isInRepositoryMode = false;

						this.PreviewFormula(visCmd.Formula, visCmd.FormulaConsumerDocument, visCmd.Arguments as object[]);
						this.txtExpression.IntelliPrompt.SmartTag.Hide();
					}
				    // Runs for every focus mode, after the optional reload, so
				    // SetFormulaMode(WithFocus) sees the formula chosen above.
				    this.SetFormulaMode(visCmd.FocusMode);
				    this.GetEnvironment().GetEnvironmentWindow().Focus();

					if(this.formula != null && this.formula.IsAggregation)
					{
						this.txtExpression.Document.ReadOnly = true;
						this.btnInsertNewFormula.Enabled = false;
					}
					else
					{
						this.txtExpression.Document.ReadOnly = false;
						this.btnInsertNewFormula.Enabled = true;
					}
				}
				else if(command is SelectRangesCommand)
				{
					// Range selections from the widget reach the formula only while the editor has
					// focus.
					if(this.currentFormulaFocusMode == FormulaFocusMode.WithFocus)
						this.AddUALIntoFormula((command as SelectRangesCommand).Ranges, (command as SelectRangesCommand).AvailableRangeTypes);
				}
			}
		}

		/// <summary>
		/// When the editor's Text and Document.Text differ, a new FormulaString is built from Text
		/// so function lookup by offset works on what the user sees.
		/// </summary>
		public void UpdateFormulaStringWithExpression()
		{
			if(this.txtExpression.Document.Text != this.txtExpression.Text)
			{
				this.txtExpression.FormulaString = new FormulaString();
				this.txtExpression.FormulaString.Insert(0, this.txtExpression.Text);
			}
		}

        /// <summary>
        /// One-shot handler: it detaches itself from the grid report first, so the refresh it
        /// triggers cannot call it again, then runs a refresh without UI, undo or metadata update.
        /// </summary>
        protected virtual void report_MetaDataModified(object sender)
        {
            GridDocument gridDocument = GetEnvironment().RDT.FindDocument(this.gridDID) as GridDocument;
            
            gridDocument.Report.MetaDataModified -= this.report_MetaDataModified;

            RefreshCommand refreshCommand = gridDocument.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
            refreshCommand.UpdatePrismMetadata = false;
            refreshCommand.SupportUI = false;
            refreshCommand.SupportUndo = false;
            refreshCommand.Execute();
        }

		/// <summary>
		/// Chooses the calculation from args[0]: an existing CalculatedMember is edited, while a
		/// member or dimension yields a new calculated member named NEW_FORMULA_NAME. The editor is
		/// then pointed at the parent datasource and its element lists filled. Always returns true.
		/// </summary>
		public override bool LoadView(params object[] args)
        {
			DataSource parentDataSource = null;

			// Marks the view as already calculated and hides Apply until the user types.
			this.oIsAlreadyCalculated = true;
            this.btnApply.Enabled = false;
            this.btnApply.Visible = false;

			if(args != null && args.Length > 0)
			{
				// The CalculatedMember test comes first, so an existing calculation is edited and
				// its caption kept in oPreviousCaption.
				if(args[0] is CalculatedMember)
				{
					calculation = args[0] as CalculatedMember;
					parentDataSource = calculation.ParentDimension.ParentDataSource;
					oIsEditing = true;
					oPreviousCaption = calculation.Caption;
				}
				else if(args[0] is IMember)
				{
					// A member in the measure dimension gets a calculation with no level; any
					// other member gets one on its own level.
					var parentDimension = ((IMember)args[0]).ParentDimension;
					parentDataSource = parentDimension.ParentDataSource;
					
					if(parentDimension.DimensionType == DimensionTypes.Measure)
						calculation = parentDimension.CreateCalculatedMember(NEW_FORMULA_NAME);
					else
						calculation = parentDimension.CreateCalculatedMember(NEW_FORMULA_NAME, ((IMember)args[0]).ParentLevel);
				}
				else if(args[0] is IDimension)
				{
					var dimension = args[0] as IDimension;
					parentDataSource = dimension.ParentDataSource;
					// For a non-measure dimension the new calculation is placed on Levels[1].
					if(dimension.DimensionType == DimensionTypes.Measure)
						calculation = dimension.CreateCalculatedMember(NEW_FORMULA_NAME);
					else
						calculation = dimension.CreateCalculatedMember(NEW_FORMULA_NAME, dimension.Levels[1]);
				}

				this.txtCaption.Text = calculation.Caption;
				this.formulaRange = null;
				
				this.txtExpression.DataSource = parentDataSource;
				txtExpression.Text = "";

				// The FormulaString is rebuilt from the calculation's stored formula text before
				// the text box is filled.
				this.txtExpression.FormulaString = new FormulaString();
				this.txtExpression.FormulaString.Insert(0, this.calculation.Formula.FormulaString, true);

				// With bound objects, each one is registered by its type (dimension, set or
				// calculated member); other element types are skipped.
				if(this.calculation.Formula.HasBoundObjects)
				{
					IMetadataElement element = null;
					for(int i = 0; i < this.calculation.Formula.BoundObjects.Count; i++)
					{
						element = this.calculation.Formula.BoundObjects[i] as IMetadataElement;
						if(element is IDimension)
							this.txtExpression.AddDimension(element as IDimension);
						else if(element is Set)
							this.txtExpression.AddSet(element as Set);
						else if(element is CalculatedMember)
							this.txtExpression.AddCalcMember(element as CalculatedMember);
					}
				}
				else
				{
					// Without bound objects the lists come from the formula's participating sets
					// and calculated members plus the datasource dimensions.
					if(((CalculatedMember)this.calculation).Formula.ParticipatingSets.Count > 0)
						this.txtExpression.AddSets(((CalculatedMember)this.calculation).Formula.ParticipatingSets);

					if(((CalculatedMember)this.calculation).Formula.ParticipatingCalculatedMembers.Count > 0)
						txtExpression.AddCalcMembers(((CalculatedMember)this.calculation).Formula.ParticipatingCalculatedMembers);

					// Stops at Count - 1, so the last dimension in the collection is not added;
					// with 5 dimensions, indices 0 to 3 are registered.
					for(int i = 0; i < parentDataSource.Dimensions.Count - 1; i++)
						this.txtExpression.AddDimension(parentDataSource.Dimensions[i]);
				}

				// A new calculation starts with both the FormulaString and the text emptied.
				if(this.oIsEditing)
					this.txtExpression.Text = this.txtExpression.Text;
				else
				{
					this.txtExpression.FormulaString.Clear();
					this.txtExpression.Text = "";
				}

				this.UpdateFormulaStringWithExpression();
			}
			// Returns true even when args is null or empty, in which case nothing is loaded.
			return true;
        }
		
		/// <summary>
		/// The getter always reports 700 x 25 whatever was assigned; the setter only forwards to
		/// the base.
		/// </summary>
		public override Size MinSize
		{
			get { return new Size(700, 25);}
			set {base.MinSize = value;}
		}
		#endregion

        #region Event Handlers 

		/// <summary>
		/// The parameter tip is placed at an absolute point computed from the parent's position, so
		/// it is hidden whenever the view resizes or moves rather than left behind.
		/// </summary>
		private void FormulaEditorView_Resize(object sender, EventArgs e)
		{
			HideIntelliSenseInfoTip();
		}

		private void FormulaEditorView_Move(object sender, EventArgs e)
		{
			HideIntelliSenseInfoTip();
		}
		
		#region Validation (2) 

		bool IsValid()
		{
			return IsValid(false);
		}

		/// <summary>
		/// Validates the editor text and marks the result: each parse or build message gets an
		/// error indicator on the token at its offset, every line's margin turns green or red, and
		/// btnApply follows the result. Without build, validity means no parse messages; with
		/// build, it means Build produced a formula.
		/// </summary>
		internal bool IsValid(bool build)
		{
			CalculationFormula formula = SyncParser(build);
			bool isValid = false;

			// The build path uses SyncParser(true), which returns null when the build fails, and
			// then reports both parse and build messages.
			if(build)
			{
				formula = SyncParser(true);
				if(formula == null)
				{
					if(intelliParser.ParseMessages.Count > 0)
					{
						ParserMessage message = null;
						for(int i= 0; i < intelliParser.ParseMessages.Count; i++)
						{
							message = intelliParser.ParseMessages[i];
							// Maps the message's character offset to the token that contains it;
							// tokens with an empty range get no indicator.
							ActiproSoftware.SyntaxEditor.TokenStream stream = txtExpression.Document.GetTokenStream(this.txtExpression.Document.Tokens.IndexOf(message.StartOffset));
							ActiproSoftware.SyntaxEditor.IToken token = stream.Peek();
							if(token != null)
							{
								if(token.TextRange.Length > 0)
									this.txtExpression.AddErrorIndicator(token.TextRange, message.Message);
							}
						}

					}
					if(intelliParser.BuildMessages.Count > 0)
					{
						BuildMessage message = null;
						for(int i= 0; i < intelliParser.BuildMessages.Count; i++)
						{
							message = intelliParser.BuildMessages[i];
							ActiproSoftware.SyntaxEditor.TokenStream stream = txtExpression.Document.GetTokenStream(this.txtExpression.Document.Tokens.IndexOf(message.StartOffset));
							ActiproSoftware.SyntaxEditor.IToken token = stream.Peek();
							if(token != null)
							{
								if(token.TextRange.Length > 0)
									this.txtExpression.AddErrorIndicator(token.TextRange, message.Message);
							}
						}

					}
					isValid = false;
				}
				else
					isValid = true;
			}
			else
			{
				// Parse-only check: SyncParser(false) always returns null, so validity is read
				// from intelliParser.ParseMessages instead.
				if(intelliParser.ParseMessages.Count > 0)
				{
					ParserMessage message = null;
					for(int i= 0; i < intelliParser.ParseMessages.Count; i++)
					{
						message = intelliParser.ParseMessages[i];
						// Parse messages are looked up one character earlier, clamped at 0: a
						// message at offset 5 marks the token at offset 4, and one at 0 marks the
						// token at 0.
						ActiproSoftware.SyntaxEditor.TokenStream stream = txtExpression.Document.GetTokenStream(this.txtExpression.Document.Tokens.IndexOf(message.StartOffset == 0? 0 : message.StartOffset - 1));
						ActiproSoftware.SyntaxEditor.IToken token = stream.Peek();
						if(token != null)
						{
							if(token.TextRange.Length > 0)
								this.txtExpression.AddErrorIndicator(token.TextRange, message.Message);
						}
					}

				}
				// Valid exactly when the parse produced no messages.
				isValid = (intelliParser.ParseMessages.Count == 0);
			}

			// Painting is suspended while the margin colour of every line is changed, then resumed
			// once.
			this.txtExpression.SuspendPainting();
			ActiproSoftware.SyntaxEditor.DocumentLine line = null;
			// Green for valid and red for invalid, applied to all lines alike.
			System.Drawing.Color color = isValid ? System.Drawing.Color.Green : System.Drawing.Color.Red;
			for(int i = 0; i < this.txtExpression.Document.Lines.Count; i++)
			{
				line = txtExpression.Document.Lines[i];
				line.SelectionMarginMarkColor = color;
			}
			this.txtExpression.ResumePainting();

			// Apply is enabled only for valid text, so the timer-driven check also gates the Apply
			// button.
			this.btnApply.Enabled = isValid;
			return isValid;
		}
		#endregion

		#region Drop Operations (5) 

		/// <summary>
		/// ParentFormOnDragOver returns false unconditionally, so a drop here has no effect and
		/// ControlDragOver reports false.
		/// </summary>
		public void ControlDragDrop(object sender, DragEventArgs e)
		{
			ParentFormOnDragOver(sender, e);
		}

		public bool ControlDragOver(object sender, DragEventArgs e)
		{
			return ParentFormOnDragOver(sender, e);
		}


		public void ControlDragEnter(object sender, DragEventArgs e)
		{

		}

		public void ControlDragLeave(System.EventArgs e)
		{

		}

		public bool ParentFormOnDragOver(object sender, DragEventArgs e)
		{
			return false;
		}
	   #endregion

		#region state: new operations 
		/// <summary>
		/// Validates with a full build and returns at once when that fails, leaving the error marks
		/// in place. Otherwise it unlocks the environment and saves through one branch: repository
		/// new or update, the formula consumer, a new widget formula, or a widget update. Success
		/// resets the view; failure relocks for editing when there is no consumer, and otherwise
		/// unlocks and drops back to MakeActive.
		/// </summary>
		private void InitiateFormulaUpdate()
		{
	        bool valid = IsValid(true);
			if(!valid)
				return;
            
			// The environment is unlocked before saving; a failed save without a consumer locks it
			// again below.
			txtExpression.UnLockFocus();
			var setenv = GetEnvironment().CreateCommand("SetEnvironmentLockState") as SetEnvironmentLockStateCommand;
			if(dsConsumer != null)
				setenv.WidgetDID = dsConsumer.DID;
			setenv.Execute(EnvironmentLockState.Unlocked);

			bool isSuccessful = false;
			// Repository mode wins over the consumer, so a repository formula is never handed to
			// _consumer.
			if(this.isInRepositoryMode) 
			{
				if(this.isInEmptyNewFormulaState)
				{
					if(valid && this.NewFormulaInRepository(valid))
						isSuccessful = true;
				}
				else
				{
					if(valid && this.UpdateFormulaInRepository(valid))
						isSuccessful = true;
				}
			}
			else if(_consumer != null)//editing a formula from within a  widget
			{
				int position = txtExpression.Caret.Offset;
				// The editor text is kept in Tag before the formula is rebuilt from the parser.
				formula.Tag = txtExpression.Text;

				SyncParser();
				// SyncParser first reloads intelliParser with the current text; Build then
				// produces the CalculationFormula stored on the working formula.
				CalculationFormula calcFormula = this.intelliParser.Build();
				formula.Formula = calcFormula;
				int index = 1;
				// Default caption is the formula text with square brackets removed:
				// "[Sales]/[Units]" becomes "Sales/Units".
				string newCaption = calcFormula.FormulaString.Replace("[", string.Empty).Replace("]", string.Empty);
				// The original caption is kept when it is neither "new formula" (in any case) nor
				// the bracket-free text of its own formula, meaning it was named separately.
				if(originalFormula is CalculatedMember && !(originalFormula as IMetadataElement).Caption.Equals("new formula", StringComparison.OrdinalIgnoreCase) && (originalFormula as IMetadataElement).Caption != (originalFormula as CalculatedMember).Formula.FormulaString.Replace("[", string.Empty).Replace("]", string.Empty))
					newCaption = (originalFormula as IMetadataElement).Caption;
				string uniqueCaption = newCaption;
				// Appends a counter until CMTools.IsNested reports false: "Sales/Units", then
				// "Sales/Units1", "Sales/Units2" and so on.
				while(CMTools.IsNested(formula, uniqueCaption))
				{
					uniqueCaption = newCaption + index.ToString();
					index++;
				}

                formula.Caption = uniqueCaption;
                // A fresh unique name and a UTC tick timestamp are set before the formula is
                // handed to the consumer.
                formula.UniqueName = CMTools.GetUniqueId(formula);
                formula.LastModified = DateTime.Now.ToUniversalTime().Ticks;
				// The consumer decides success; a false result leaves the editor open in
				// MakeActive.
				isSuccessful = _consumer.UpdateFormula(formula);
			}
			else if(isInEmptyNewFormulaState)
			{
				if(valid && this.NewFormula(valid))
					isSuccessful = true;
			}
			else
			{
				if(valid && this.UpdateFormula(valid))
					isSuccessful = true;
			}
			// Success resets the toolbar to non-new mode and hides and clears the editor.
			if(isSuccessful)
			{
				this.SetToolbarDisplayProperties(false);
				this.DisableEditor();
			}
			else if(this._consumer == null)
			{
				// With no consumer the user stays in the editor: focus is locked and the
				// environment relocked, tagged "New Formula" when a widget is known.
				txtExpression.LockFocus();
				var setEnv = GetEnvironment().CreateCommand("SetEnvironmentLockState") as SetEnvironmentLockStateCommand;
				if(dsConsumer != null)
				{
					setEnv.WidgetDID = dsConsumer.DID;
					setEnv.Tag = "New Formula";
				}
				setEnv.Execute(EnvironmentLockState.Locked);
			}
			else
			{
				// With a consumer the failed formula stays visible but unlocked and inactive for
				// editing.
				var setEnv = GetEnvironment().CreateCommand("SetEnvironmentLockState") as SetEnvironmentLockStateCommand;
				setEnv.Execute(EnvironmentLockState.Unlocked);
				this.SetFormulaMode(FormulaFocusMode.MakeActive);
				_env.GetEnvironmentWindow().Focus();
			}
		}

        private void btnApply_Click(object sender, EventArgs e)
        {
			this.InitiateFormulaUpdate();
        }


        /// <summary>
        /// Cancel discards the edit without building: toolbar reset, then the same teardown as a
        /// successful save.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
			this.SetToolbarDisplayProperties(false);
            this.DisableEditor();
        }

        private void btnApplyNewFormula_Click(object sender, EventArgs e)
        {
			this.InitiateFormulaUpdate();
        }
        /// <summary>
        /// Validates without a build; NewFormula returns false straight away for invalid text.
        /// </summary>
        private void btnNewFormulaPopup_Click(object sender, EventArgs e)
        {
            bool valid = IsValid();
            this.NewFormula(valid);
        }

		#endregion
		#region Expression 

		/// <summary>
		/// The first click clears NEWFORMULA_TEXT, the placeholder written by the new-formula
		/// paths, and closes any open member list.
		/// </summary>
		private void txtExpression_Click(object sender, EventArgs e)
		{
			if(txtExpression.Text == NEWFORMULA_TEXT)
				txtExpression.Text = "";

			if(txtExpression.IntelliPrompt.MemberList.Visible)
				txtExpression.IntelliPrompt.MemberList.Abort();
		}

		private void txtExpression_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// A drop leaves the inserted text unselected.
			this.txtExpression.SelectedView.Selection.Collapse();
		}

		/// <summary>
		/// Keeps formula.Tag equal to the editor text, ties Apply to non-empty text and
		/// post-processes some modification types. Empty text returns before the scrollbar update.
		/// </summary>
		private void txtExpression_DocumentTextChanged(object sender, DocumentModificationEventArgs e)
		{
			string oldExpression = txtExpression.Text;
			// Tag is refreshed on every change, including the change that empties the editor.
			if(formula != null)
				formula.Tag = txtExpression.Text;

			// An empty editor cannot be applied.
			if(txtExpression.Text == "")
			{
				this.btnApply.Enabled = false;
				return;
			}
			else
				this.btnApply.Enabled = true;

			if(e.Modification.Type == DocumentModificationType.SelectText)
			{
				txtExpression.SelectedView.Selection.Collapse();
				txtExpression.SelectedView.Selection.MoveRight();
				txtExpression.SelectedView.Selection.MoveToDocumentEnd();
				txtExpression.SelectedView.Delete();
			}
			else if(e.Modification.Type == DocumentModificationType.DeleteText)			// backspace or delete (forward)
			{
				// Deletes the whole element range from both document and FormulaString: start 4,
				// end 12 removes 8 characters from each.
				if(removeUALElement)
				{
					txtExpression.Document.DeleteText(DocumentModificationType.DeleteAll, startRemovalOffset, endRemovalOffset - startRemovalOffset);
					txtExpression.FormulaString.Remove(startRemovalOffset, endRemovalOffset - startRemovalOffset);
				}
			}
			else if(e.Modification.Type == DocumentModificationType.InsertText)
			{
				// handle addding "All Functions..."
				if(e.Modification.InsertedText.Equals("All Functions") 
				   || e.Modification.InsertedText.Equals("Set Functions") 
				   || e.Modification.InsertedText.Equals("Numeric Functions") 
				   || e.Modification.InsertedText.Equals("Text Functions") 
				   || e.Modification.InsertedText.Equals("Member Functions")
                   || e.Modification.InsertedText.Equals("Formulas"))
				{
					// clear what was added, then display intelli sense again
					txtExpression.SelectedView.Selection.SelectRange(e.Modification.StartOffset, e.Modification.InsertedText.Length);
					txtExpression.SelectedView.Delete();
					// The function-group label inserted by the member list has just been removed
					// again; the flag makes the list-closed handler open that group's functions.
					this.intelliListSelectedFolder = true;
				}
			}
			// Lets the side scrollbar step through every document line.
			scollBar1.Maximum = txtExpression.Document.Lines.Count;
		}

		/// <summary>
		/// Any typed key marks the formula as changed and allows Apply.
		/// </summary>
		private void txtExpression_KeyTyped(object sender, KeyTypedEventArgs e)
		{
			caretLocationBeforeSmartTagClick = txtExpression.Caret.Offset;
			this.oIsAlreadyCalculated = false;
			this.btnApply.Enabled = true;
		}

		/// <summary>
		/// Remaps two editor commands: a collapse-selection command behaves like the Cancel button,
		/// and a line break applies the formula instead of inserting a newline, unless the member
		/// list is open and needs the key itself.
		/// </summary>
		private void txtExpression_KeyTyping(object sender, KeyTypingEventArgs e)
		{
			// Cancel runs before the line-break check, so the editor is closed even if the same
			// key would also apply.
			if(e.Command is ActiproSoftware.SyntaxEditor.Commands.CollapseSelectionCommand)
			{
				this.btnCancel_Click(this, new EventArgs());
			}

			// With the member list visible the line break is left to the list so it can accept the
			// chosen item.
			if(e.Command is ActiproSoftware.SyntaxEditor.Commands.InsertLineBreakCommand)
			{
				if(!txtExpression.IntelliPrompt.MemberList.Visible)
				{
					e.Cancel = true;
					this.InitiateFormulaUpdate();
				}
			}
		}

		/// <summary>
		/// Runs before each change: clears the removal flag and the old error marks, and schedules
		/// a new validation.
		/// </summary>
		private void txtExpression_DocumentTextChanging(object sender, DocumentModificationEventArgs e)
		{
			// Reset here so only a delete prepared for this specific change removes a whole
			// element in DocumentTextChanged.
			removeUALElement = false;

			txtExpression.ClearErrorIndicators();

			// Only changes made while the editor has focus restart the timer, so text loaded by
			// code does not schedule validation unless the editor is focused.
			if(txtExpression.Focused)
				parseTimer.Restart();

            // Typing a closing brace over a selection refreshes outlining so regions follow the
            // new bracket structure.
            if(e.Modification.Type == DocumentModificationType.ReplaceText)
            {
                if(e.Modification.InsertedText == "}")
                {
                    this.txtExpression.RefreshOutlining();
                }
            }
		}
		#endregion
	
		/// <summary>
		/// A click on a MakeActive, non-aggregation formula switches it to WithFocus, which shows
		/// the edit buttons and locks the environment.
		/// </summary>
		private void txtExpression_MouseDown(object sender, MouseEventArgs e)
		{
			if(this.currentFormulaFocusMode == FormulaFocusMode.MakeActive && this.CurrentFormulaFocusMode == FormulaFocusMode.MakeActive)
			{
				if(this.formula != null && !this.formula.IsAggregation)
				{
					this.SetFormulaMode(FormulaFocusMode.WithFocus);
				}
			}
		}

		/// <summary>
		/// On entering the editor, an active, non-aggregation formula is promoted to WithFocus;
		/// then, when focused with text, the measured value under the caret is found and
		/// ShowIntelliScope is called for it.
		/// </summary>
		private void txtExpression_Enter(object sender, EventArgs e)
		{
			if(this.currentFormulaFocusMode == FormulaFocusMode.MakeActive)
			{
				if(this.formula != null && !this.formula.IsAggregation)
				{
					this.SetFormulaMode(FormulaFocusMode.WithFocus);
				}
			}

			// Checked after the promotion above, so a formula promoted just now is also handled
			// here.
			if(this.currentFormulaFocusMode == FormulaFocusMode.WithFocus)
			{
				if(this.txtExpression.Caret.Offset != -1 && this.txtExpression.Text != "")
				{
					mouseHoverOffset = txtExpression.Caret.Offset;
					// Reparses only when the parser's expanded text no longer matches the editor.
					if(this.intelliParser == null || this.intelliParser.FormulaString.ExpandedValue != this.txtExpression.Text)
						this.SyncParser();

					int position = this.txtExpression.Caret.Offset;
					// Caret offset is clamped into the text: caret 0 uses 0, caret at or past the
					// end uses length - 1 (length 10, caret 10 gives 9), otherwise the caret
					// itself.
					ParsedElementInfo elementInfo = this.intelliParser.GetMeasuredValueAt(this.txtExpression.Caret.Offset == 0 ? 0 : this.txtExpression.Caret.Offset >= this.txtExpression.Text.Length ? (this.txtExpression.Caret.Offset - 1) : this.txtExpression.Caret.Offset);
					if(elementInfo != null && elementInfo.Element != null && elementInfo.Element is MeasuredValue)
					{
						IMetadataElement newElement = (elementInfo.Element as MeasuredValue).Measure;
						// ShowIntelliScope is called again only for a different measure, a null
						// previous one, or a hidden scope popup.
						if(newElement != this.currentSmartTagElementInFocus || this.currentSmartTagElementInFocus == null || (this.scope != null && !this.scope.Visible))
						{
							this.currentSmartTagElementInFocus = newElement;
							ShowIntelliScope(elementInfo.Element as MeasuredValue, elementInfo.Offset, elementInfo.Length, true);
						}
					}
					else
					{
						if(this.scope != null)
							this.scope.HidePopup();
					}
				}
			}
		}

		/// <summary>
		/// Shows the Tag of the first span indicator covering the one character at the hover offset
		/// as the tooltip.
		/// </summary>
		private void txtExpression_ViewMouseHover(object sender, EditorViewMouseEventArgs e)
		{
			if(e.HitTestResult.Target == SyntaxEditorHitTestTarget.Editor && e.HitTestResult.Offset != -1)
			{
				TextRange range = new TextRange(e.HitTestResult.Offset, e.HitTestResult.Offset + 1);
				ActiproSoftware.SyntaxEditor.SpanIndicator[] spans = this.txtExpression.Document.SpanIndicatorLayers.GetIndicatorsForTextRange(range, true);
				if(spans != null)
				{
					if(spans.Length > 0)
					{
						e.ToolTipText = spans[0].Tag.ToString();
					}
				}
			}
		}

		private void txtExpression_IntelliPromptSmartTagClicked(object sender, EventArgs e)
		{
			
		}

		/// <summary>
		/// Pasted or dropped text goes into the formula as it is.
		/// </summary>
		private void txtExpression_PasteDragDrop(object sender, PasteDragDropEventArgs e)
		{
		}


		/// <summary>
		/// Inserts "[Caption]" of the dimension tagged on the menu button, replacing the selection.
		/// </summary>
		private void insertDimension_Click(object sender, EventArgs e)
		{
			var parentItem = sender as ButtonItem;
			var dimension = (parentItem).Tag as IMetadataElement;
			// The handler detaches itself from the button; GenerateInsertButtons rebuilds the
			// whole menu with new buttons on each popup.
			parentItem.Click -= this.insertDimension_Click;
			string UALName = "[" + dimension.Caption + "]";

			// cache the element and name
			if(formula.Formula.HasBoundObjects)
				UALName = this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, dimension, UALName);
			else
				this.txtExpression.UpdateUALCacheWithNewElement(dimension, UALName);

			// With bound objects the cache call may return a different name, and that returned
			// name is the text inserted.
			this.txtExpression.SelectedView.ReplaceSelectedText(DocumentModificationType.ReplaceText, UALName);
		}

		/// <summary>
		/// Same as insertDimension_Click for measures and the calculated measures listed under
		/// Formulas.
		/// </summary>
		private void insertMeasure_Click(object sender, EventArgs e)
		{
			var item = sender as ButtonItem;
			var measure = (item).Tag as IMetadataElement;
			item.Click -= this.insertMeasure_Click;
			string UALName = "[" + measure.Caption + "]";

			// cache the element and name
			if(formula.Formula.HasBoundObjects)
				UALName = this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, measure, UALName);
			else
				this.txtExpression.UpdateUALCacheWithNewElement(measure, UALName);

			this.txtExpression.SelectedView.ReplaceSelectedText(DocumentModificationType.ReplaceText, UALName);
		}

		/// <summary>
		/// Lets the user define a filter on a dimension through a modal slicer dialog and inserts
		/// it as "[Caption]". The dialog reopens while the chosen set's bracketed caption is
		/// already a key of the datasource's UAL cache; cancelling leaves the text unchanged.
		/// </summary>
		private void newFilterDimension_Click(object sender, EventArgs e)
		{
			var parentItem = sender as ButtonItem;
			var dimension = (parentItem).Tag as IDimension;
			parentItem.Click -= this.newFilterDimension_Click;

			var manager = InformationSourceManagerDocument.GetManager();
            var dsDocument = manager.GetDataSource(this.txtExpression.DataSource);
            var dimensionUALCache = dsDocument.UALCache.Map;

			// The slicer starts from the dimension's Levels[1].
			var slicer = DescendantsSlicer.Create(dimension.Levels[1]);

			var args = new SlicerViewArgs(slicer);
			args.ShowCaptionBox = true;

			var result = _env.FrameManager.ShowFloatingModal(typeof(SlicerAESView).ToString(), args);

			Set set = null;
			// A duplicate caption shows a message and reopens the dialog on the same set's slicer
			// so the user can rename it.
			while(result.DialogResult == DialogResult.OK && dimensionUALCache.ContainsKey("[" + (result.ReturnValues[0] as Set).Caption + "]"))
			{
				set = result.ReturnValues[0] as Set;
                MessageBox.Show("The Formula already contains a filter named: " + set.Caption);
				args = new SlicerViewArgs((set as Set).Slicer);
				result = _env.FrameManager.ShowFloatingModal(typeof(SlicerAESView).ToString(), args);
			}

			// Reached with OK only after a caption not yet in the cache was chosen.
			if(result.DialogResult.Equals(DialogResult.OK))
            {
				var newSet = (result.ReturnValues[0] as Set);
				string UALName = "[" + newSet.Caption + "]";

				// cache the element and name
				if(formula.Formula.HasBoundObjects)
					UALName = this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, newSet, UALName);
				else
					this.txtExpression.UpdateUALCacheWithNewElement(newSet, UALName);

				this.txtExpression.SelectedView.ReplaceSelectedText(DocumentModificationType.ReplaceText, UALName);
			}
		}

		/// <summary>
		/// Rewrites the measured value the scope popup edited. Each scope item becomes one text
		/// entry, the entries are joined by commas, the measure is prefixed when present, and the
		/// result replaces the range saved in measuredValueOffset and measuredValueLength.
		/// Unchanged closes do nothing.
		/// </summary>
		private void scope_AfterClosed(MeasuredValue mv, bool wasChanged)
		{
			if(!wasChanged)
				return;

			if(!this.txtExpression.Focused)
				this.txtExpression.Focus();

			this.txtExpression.IntelliPrompt.SmartTag.Hide();
			
			// With no dimensions in the measured value nothing is rewritten.
			if(mv.Dimensions.Count > 0)
			{
				// The scope items come from the measured value's second parameter.
				AssignableCollection items = mv.Parameters[1].Value.GetValuesWithWrappers;

				StringBuilder set = null;
				StringBuilder measureList = new StringBuilder();
				IMetadataElement element = null;
				string UALName = string.Empty;
				for(int i = 0; i < items.Count; i++)
				{
					set = new StringBuilder();
					element = items[i] as IMetadataElement;

					// Members and calculated members are inserted by caption, bracketed unless the
					// caption already starts with "[" and ends with "]".
					if(element is IMember || element is CalculatedMember)
					{
						if(element.Caption[0] != '[' || element.Caption[element.Caption.Length - 1] != ']')
							UALName = "[" + element.Caption + "]";
						else
							UALName = element.Caption;
						// cache the element and name
						
						if(formula.Formula.HasBoundObjects)
							UALName = this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, element, UALName);
						else
							this.txtExpression.UpdateUALCacheWithNewElement(element, UALName);

						set.Append(UALName);
						
					}
					else if(items[i] is MemberSlicer)
					{
						// Tested ahead of the general ISlicer branch, so a member slicer is
						// written as its member captions rather than its own caption.
						var slicer = items[i] as MemberSlicer;
						var first = true;
						UALName = string.Empty;
						// Several members are joined with " & " inside brackets, North and South
						// giving "[North & South]"; a single member is written bare as "North".
						if(slicer.Members.Count > 1)
							set.Append("[");
						for(int j = 0; j < slicer.Members.Count; j++)
						{
							UALName = (slicer.Members[j] as IMetadataElement).Caption;
							if(first)
							{
								set.Append(UALName);
                                first = false;
							}
							else
								set.Append(" & " + UALName);
							
						}
						if(slicer.Members.Count > 1)
							set.Append("]");

                        var namedSet = new Set(slicer);

						// cache the element and name
						if(formula.Formula.HasBoundObjects)
							this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, slicer, set.ToString());
						else
							this.txtExpression.UpdateUALCacheWithNewElement(slicer, set.ToString());
					}
                    else if(items[i] is ISlicer)
                    {
						// Any other slicer is wrapped in a new Set and inserted by its bracketed
						// caption.
						var slicer = items[i] as ISlicer;
						
						UALName = "[" + slicer.Caption + "]";
						var namedSet = new Set(slicer);

						// cache the element and name
						if(formula.Formula.HasBoundObjects)
							UALName = this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, namedSet, UALName);
						else
							this.txtExpression.UpdateUALCacheWithNewElement(namedSet, UALName);

						set.Append(UALName);
					}
					else if(items[i] is Set)
					{
						// A set is inserted as its bracketed caption.
						UALName = "[" + (items[i] as Set).Caption + "]";
							
						// cache the element and name
						if(formula.Formula.HasBoundObjects)
							UALName = this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, items[i] as Set, UALName);
						else
							this.txtExpression.UpdateUALCacheWithNewElement(items[i] as Set, UALName);
		
						set.Append(UALName);
					}

					// organize the new aggregated sets by the order they were added
					if(i == 0)
						measureList.Append(set.ToString());
					else
                    {
						measureList.Append(",");
						measureList.Append(set.ToString());
                    }
				}
					
				// Comma-joined entries in scope order, for example "[North & South],[Q1]".
				string wrappedItems = measureList.ToString();

				// The measure parameter is looked up by name; when present it leads the list in
				// parentheses, "(measure,items)", or stands alone when there are no items.
				var inKeyMeasure = mv.Parameters["Measured Value Measure"].Value.AsIAssignable as IMetadataElement;
				if(inKeyMeasure != null)
				{
					string inKeyName = string.Empty;
					if(formula.Formula.HasBoundObjects)
						inKeyName = this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, inKeyMeasure, "[" + inKeyMeasure.Caption + "]");

					// inKeyName is filled only when the formula has bound objects; otherwise it
					// stays empty.
					if(items.Count > 0)
						wrappedItems = "(" + inKeyName + "," + wrappedItems + ")";
					else
						wrappedItems = inKeyName;
				}

				// The saved range is selected and replaced in one step with the rebuilt text.
				txtExpression.SelectedView.Selection.StartOffset = this.measuredValueOffset;
				txtExpression.SelectedView.Selection.EndOffset = this.measuredValueOffset + this.measuredValueLength;
				txtExpression.SelectedView.ReplaceSelectedText(DocumentModificationType.DropDeleteText, wrappedItems);
			}
		}
		#region Region Controls (3) 

		/// <summary>
		/// Turns the selection into a collapsed outlining region and moves the selection start to
		/// the region's end.
		/// </summary>
		private void btnCreateRegion_Click(object sender, EventArgs e)
		{
			// Outlining is switched from the constructor's Manual setting to Automatic before the
			// node is created.
			txtExpression.Document.Outlining.Mode = OutliningMode.Automatic;
			if(this.txtExpression.SelectedView.Selection.Length > 0)
			{
				OutliningNode node = txtExpression.SelectedView.CreateOutliningNodeFromSelection(null);
				if(node != null)
				{
					txtExpression.SelectedView.Selection.StartOffset = node.EndOffset;
					node.Expanded = false;
				}
			}
		}

		/// <summary>
		/// Removes every region and refreshes outlining.
		/// </summary>
		private void btnClearAllRegions_Click(object sender, EventArgs e)
		{
			txtExpression.Document.Outlining.Clear();
			txtExpression.RefreshOutlining();
		}

		private void btnClearSelectedRegions_Click(object sender, EventArgs e)
		{
		}


		#endregion

		/// <summary>
		/// After the member list closes, a group label opens that group's function list; any other
		/// choice registers the chosen metadata element in the cache and steps over a following
		/// "]".
		/// </summary>
		private void txtExpression_IntelliPromptMemberListClosed(object sender, CancelEventArgs e)
		{
			// Set by DocumentTextChanged when a group label was inserted and removed again.
			if(intelliListSelectedFolder)
			{
				this.txtExpression.IntelliPrompt.ParameterInfo.Hide();
                intelliListSelectedFolder = false;
				
				if(txtExpression.IntelliPrompt.MemberList.SelectedItem != null
					&& txtExpression.IntelliPrompt.MemberList.SelectedItem.Tag is UALIntelliSenseFunctionTypes)
				{
					UALIntelliSenseFunctionTypes functiontype = (UALIntelliSenseFunctionTypes)txtExpression.IntelliPrompt.MemberList.SelectedItem.Tag;
					DisplayIntelliSensePopupList(functiontype);
                    return;
				}
			}
			else
			{
                // Non-group choices fill the parameter tip from GenerateFunctionInfo for the
                // function named Sum at parameter index 1.
                GenerateFunctionInfo("Sum", 1);
				object item = null;
				if(txtExpression.IntelliPrompt.MemberList.SelectedItem != null 
					&& txtExpression.IntelliPrompt.MemberList.SelectedItem.Tag != null) 
				{
					item = txtExpression.IntelliPrompt.MemberList.SelectedItem.Tag;

					// A chosen metadata element is cached under its bracketed caption so the
					// parser can resolve it.
					if(item is IMetadataElement)
					{
						// cache the element and name
						if(formula.Formula.HasBoundObjects)
							txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, item as IMetadataElement, "[" + (item as IMetadataElement).Caption + "]");
						else
							txtExpression.UpdateUALCacheWithNewElement(item as IMetadataElement, "[" + (item as IMetadataElement).Caption + "]");
					}
				}

				TextStream textStream = null;
				textStream = txtExpression.Document.GetTextStream(txtExpression.SelectedView.Selection.EndOffset);
				
				// When the token at the selection end is "]", the caret moves past it so typing
				// continues after the element.
				if(textStream.TokenText == "]")
					txtExpression.SelectedView.Selection.MoveToNextWord();
			}
		}

		/// <summary>
		/// Timer callback: validates the settled text once and stops; an empty editor keeps the
		/// timer running.
		/// </summary>
		private void parseTimer_Elapsed(object sender, EventArgs e)
		{
			// No view to work on yet, so the tick does nothing.
			if(this.txtExpression.SelectedView == null)
				return;

			// Trailing whitespace is trimmed before validation so it does not affect the parse
			// offsets.
			this.txtExpression.SelectedView.TrimTrailingWhitespace();
			// Validation uses parse only, not a full build.
			if(this.txtExpression.Text != "")
			{
				this.IsValid();
				this.parseTimer.Stop();
			}
		}

		/// <summary>
		/// Toggles between single-line (no wrap, scrollbar hidden) and multi-line (token wrap,
		/// scrollbar shown), records the mode and notifies listeners.
		/// </summary>
		private void btnToggleMultiLine_Click(object sender, EventArgs e)
		{
			if(this.currentFormulaEditorMode == FormulaEditorMode.MultiLine)
			{
				this.scollBar1.Visible = false;
				this.txtExpression.WordWrap = WordWrapType.None;
				this.currentFormulaEditorMode = FormulaEditorMode.SingleLine;
			}
			else
			{
				this.scollBar1.Visible = true;
				this.txtExpression.WordWrap = WordWrapType.Token;
				this.currentFormulaEditorMode = FormulaEditorMode.MultiLine;
			}
			this.SetEditorLineMode(this.currentFormulaEditorMode);

			// Raised only when a handler is attached, with the mode just set.
			if(this.EditorLineStyleChanged != null)
				this.EditorLineStyleChanged(this, this.currentFormulaEditorMode);
		}

		private void btnUpdate_Click(object sender, EventArgs e)
		{
			this.InitiateFormulaUpdate();
		}

		#region Functions (6) 
		/// <summary>
		/// Fills and shows the parameter tip for a named function at a given parameter index; names
		/// not in UAL.AllFunctions are ignored.
		/// </summary>
		public void GenerateFunctionInfo(string functionName, int paramIndex)
		{
			if(UAL.AllFunctions.Contains(functionName))
			{
				ParElementInfo function = UAL.AllFunctions[functionName];
				txtExpression.IntelliPrompt.ParameterInfo.Info.Clear();
				string[] toolTips = this.GetFunctionToolTipFromUAL(function.Name, paramIndex);
				for(int i = 0; i < toolTips.Length; i++)
				{
					// GetFunctionToolTipFromUAL leaves null slots for configurations too short for
					// the index, so those are skipped here.
					if(toolTips[i] != null)
						txtExpression.IntelliPrompt.ParameterInfo.Info.Add(toolTips[i]);
				}
				txtExpression.IntelliPrompt.ParameterInfo.HideOnParentFormDeactivate = true;

				// The tip is shown 5 pixels below the parent's bottom edge, and only when the view
				// sits in a frame.
				if(this.ParentFrame != null)
					txtExpression.IntelliPrompt.ParameterInfo.Show(new System.Drawing.Point(this.Parent.Location.X, this.Parent.Location.Y + this.Parent.Size.Height + 5));
			}
		}

		/// <summary>
		/// Updates the parameter tip for the function around the caret; it returns early when the
		/// view is inactive or tips are suppressed, and clears the tip when the caret is in no
		/// function.
		/// </summary>
		public void DisplayIntelliSenseInfoTip()
		{
			if(!this.isActive)
				return;

			if(this.hideInfoTip)
				return;

			// Rebuilds the FormulaString from Text when it has drifted from the document, so the
			// function lookup below sees the visible text.
			if(this.txtExpression.Document.Text != this.txtExpression.Text)
			{
				this.txtExpression.FormulaString = new FormulaString();
				this.txtExpression.FormulaString.Insert(0, this.txtExpression.Text);
			}

			// Null when the caret is outside any function call.
			FormulaStringFunctionInfo functionInfo = this.txtExpression.FormulaString.GetFunctionInfoAtOffset(this.txtExpression.Caret.Offset);
			if(functionInfo != null)
			{
				int paramIndex = functionInfo.ParameterIndex;
				// hideInfoTip is already known false here, so the first clause holds and the block
				// runs on every call, updating the previous-function fields each time.
				if((!this.hideInfoTip) || (this.prevFunctionInfo == null) || (!functionInfo.FunctionElement.Name.Equals(this.prevFunctionInfo.FunctionElement.Name))
					|| (functionInfo.FunctionElement.Name.Equals(this.prevFunctionInfo.FunctionElement.Name) && (paramIndex != this.prevParamIndex)))
				{
					this.prevFunctionInfo = functionInfo;
					this.prevParamIndex = paramIndex;

					// update the tooltip only if the function name or parameter index are different from the previously parsed
					if(paramIndex >= 0)
					{
						txtExpression.IntelliPrompt.ParameterInfo.Info.Clear();
						// One tip line per parameter configuration with more than paramIndex
						// parameters; the configuration's parameter count plus one is passed as
						// the count.
						for(int i = 0; i < functionInfo.FunctionElement.ParameterConfigurations.Count; i++)
						{
							if(functionInfo.FunctionElement.ParameterConfigurations[i].Parameters.Count > paramIndex)
							{
								ParTypeBase type = functionInfo.FunctionElement.ParameterConfigurations[i].Parameters[paramIndex].Type;
								string toolTip = UALIntelliSense.GetFunctionToolTip(functionInfo.FunctionElement.Name, paramIndex, functionInfo.FunctionElement.ParameterConfigurations[i].Parameters.Count + 1);
								txtExpression.IntelliPrompt.ParameterInfo.Info.Add(toolTip);
							}
						}
						int pos = this.txtExpression.GetIntelliSenseInfoTipPosition();
						txtExpression.IntelliPrompt.ParameterInfo.HideOnParentFormDeactivate = true;
						txtExpression.IntelliPrompt.ParameterInfo.Show(new System.Drawing.Point(this.Parent.Location.X, this.Parent.Location.Y + this.Parent.Size.Height + 5));
					}
					else
					{
						// A negative index builds tips for parameter 0 and shows them at the
						// editor-computed position instead of below the parent.
						for(int i = 0; i < functionInfo.FunctionElement.ParameterConfigurations.Count; i++)
						{
							if(functionInfo.FunctionElement.ParameterConfigurations[i].Parameters.Count > paramIndex)
							{
								ParTypeBase type = functionInfo.FunctionElement.ParameterConfigurations[i].Parameters[paramIndex].Type;

								string toolTip = UALIntelliSense.GetFunctionToolTip(functionInfo.FunctionElement.Name, 0, functionInfo.FunctionElement.ParameterConfigurations[i].Parameters.Count + 1);
								txtExpression.IntelliPrompt.ParameterInfo.Info.Add(toolTip);
							}
						}
						int pos = this.txtExpression.GetIntelliSenseInfoTipPosition();
						txtExpression.IntelliPrompt.ParameterInfo.Show(pos);
					}
				}
			}
			else
			{
				txtExpression.IntelliPrompt.ParameterInfo.Info.Clear();
				txtExpression.IntelliPrompt.ParameterInfo.Hide();
			}
		}

		/// <summary>
		/// Builds an HTML tip for the first configuration with exactly paramCount parameters, or
		/// returns "no description" when none matches.
		/// </summary>
		protected string GetFunctionToolTip(ParElementInfo function, int paramIndex, int paramCount)
		{
			int index = -1;
			ParElementParameterConfiguration configuration = null;
			// Only the first matching configuration is used when several have the same count.
			for(int i = 0; i < function.ParameterConfigurations.Count; i++)
			{
				configuration = function.ParameterConfigurations[i];
				if(configuration.Parameters.Count == paramCount)
				{
					index = i;
					break;
				}
			}
			// No configuration with that parameter count.
			if(index == -1)
				return "no description";

			string[] parameters = new string[paramCount];
			ParameterInfo info = null;
			
			var sb = new StringBuilder();

			sb.Append(function.Name + "(");
			string param = string.Empty;
			for(int j = 0; j < paramCount; j++)
			{
				info = configuration.Parameters[j];
				// The parameter at paramIndex is bolded: for Sum with parameters set and expr and
				// paramIndex 1, the signature reads "Sum(set," then BoldText("expr"), then ")".
				param = (j > 0 ? "," : "") + ((j == paramIndex) ? UALIntelliSense.BoldText(info.Name) : parameters[j] = info.Name);
				sb.Append(param);
			}
			sb.Append(")");

			// Then a line with the function description, and a bold name plus description of the
			// parameter held in info after the loop.
			string panelPartB = "<br/>" + function.Description + "<br/>";
			string panelPartC =  "<b>" + info.Name + "</b>: " + info.Description;
			

			return sb.ToString() + panelPartB + panelPartC;
		} 

		/// <summary>
		/// Returns one tip for each configuration long enough for paramIndex, packed at the front
		/// of an array sized to all configurations; the unused tail stays null. Unknown functions
		/// give a single "no description".
		/// </summary>
		public string[] GetFunctionToolTipFromUAL(string functionName, int paramIndex)
		{
			if(UAL.AllFunctions.Contains(functionName))
			{
				ParElementInfo function = UAL.AllFunctions[functionName];

				ParElementParameterConfiguration configuration = null;
				// Sized to all configurations, so with 3 configurations of which 2 qualify, the
				// result is [tip, tip, null].
				string[] descriptions = new string[function.ParameterConfigurations.Count];
				int j = 0;
				for(int i = 0; i < function.ParameterConfigurations.Count; i++)
				{
					configuration = function.ParameterConfigurations[i];
					if(configuration.Parameters.Count > paramIndex)
					{
						ParTypeBase type = configuration.Parameters[paramIndex].Type;
						descriptions[j++] = this.GetFunctionToolTip(function, paramIndex, configuration.Parameters.Count);
					}
				}
				return descriptions;

			}
			// Fallback for names not in UAL.AllFunctions.
			string[] result = new string[1];
			result[0] = "no description";
			return result;
		} 
		/// <summary>
		/// Clears every intelli popup: parameter tip, member list items and smart tag.
		/// </summary>
		public void HideIntelliSenseInfoTip()
		{
			txtExpression.IntelliPrompt.ParameterInfo.Hide();
			txtExpression.IntelliPrompt.MemberList.Clear();
			this.txtExpression.IntelliPrompt.SmartTag.Hide();
		}

		private void ReconstructAllRegions()
		{
		}

		#endregion

		/// <summary>
		/// True between activation and the next disable; both disable methods set it false.
		/// </summary>
		public bool IsActive
		{
			get
			{
				return this.isActive;
			}
		}

		/// <summary>
		/// Hides and disables the editor only when it is active or visible, keeping formula and the
		/// repository and new-formula flags; DisableEditor clears those too.
		/// </summary>
		public void DisableActiveEditor()
		{
			if(isActive || txtExpression.Visible)
			{
				_consumer = null;
				this.parseTimer.Stop();
				this.isActive = false;
				txtExpression.Text = "";
				this.offsetPosition = 0;
				this.txtExpression.UnLockFocus();
				this.txtExpression.Enabled = false;
				this.txtExpression.Visible = false;
				this.pnlExpressionContainer.Visible = false;
				this.SetFormulaMode(FormulaFocusMode.Inactive);
			}
		}

		/// <summary>
		/// Full reset, run unconditionally: stops parsing, clears the text and consumer, hides the
		/// editor, drops formula and both mode flags, then goes Inactive.
		/// </summary>
		public void DisableEditor()
		{
			_consumer = null;
			this.parseTimer.Stop();
			this.isActive = false;
			this.offsetPosition = 0;
			txtExpression.Text = "";
			this.txtExpression.UnLockFocus();
			this.txtExpression.Enabled = false;
			this.txtExpression.Visible = false;
			this.pnlExpressionContainer.Visible = false;
			
			// Cleared so the next load chooses its save branch from scratch.
			this.isInRepositoryMode = false;
			this.isInEmptyNewFormulaState = false;
			this.formula = null;
			// Inactive mode hides the edit bars and unlocks the environment in application
			// environments.
			this.SetFormulaMode(FormulaFocusMode.Inactive);
		}
		
		/// <summary>
		/// Returns the measure, calculated member or member at a text offset, or the measure
		/// parameter of a measured value there. It answers only for a loaded, focused formula with
		/// text, and returns null otherwise.
		/// </summary>
		public IMetadataElement GetUALElementAtCaretPosition(int offset)
		{
			if(this.formula != null)
			{
				if(this.txtExpression.Text != "" && this.CurrentFormulaFocusMode == FormulaFocusMode.WithFocus)
				{
					// Resyncs only when the parser's expanded text no longer matches the editor.
					if(this.intelliParser == null || this.intelliParser.FormulaString.ExpandedValue != this.txtExpression.Text)
						this.SyncParser();

					// Looks one character before the offset, clamped at 0: offset 5 checks
					// position 4, and offsets 0 and 1 both check 0.
					var eleInfo = this.intelliParser.GetMeasuredValueAt((offset > 0) ? offset - 1 : 0);
					if(eleInfo != null)
					{
						if(eleInfo.Element != null)
						{
							if(eleInfo.Element is IMeasure || eleInfo.Element is CalculatedMember || eleInfo.Element is IMember)
							{
								return eleInfo.Element as IMetadataElement;
							}
							else if(eleInfo.Element is MeasuredValue)
							{
								// For a measured value, the measure comes from its parameter named
								// "Measured Value Measure".
								return (eleInfo.Element as MeasuredValue).Parameters["Measured Value Measure"].Value.AsIAssignable as IMetadataElement;
							}
						}
					}
				}
			}
			return null;
		}

		public IMetadataElement GetUALElementAtCaretPosition()
		{
			return this.GetUALElementAtCaretPosition(this.txtExpression.Caret.Offset);
		}
		
	    #endregion

        #region Private Methods 

		private CalculationFormula SyncParser()
		{
			return SyncParser(false);
		}

		/// <summary>
		/// Rebuilds intelliParser from the editor text for the working formula's datasource.
		/// Missing formula, datasource, parser, formula body or cache are reported through
		/// ErrorReporting.Assert and return null. With build it returns the built formula;
		/// parse-only always returns null, leaving callers to read intelliParser's messages.
		/// </summary>
		private CalculationFormula SyncParser(bool build)
		{
			try
			{
				// Checked first because every following step reads formula.
				if(this.formula == null)
				{
					ErrorReporting.Assert(false, "FormulaEditorViewStates", "SyncParser", "no formula");
					return null;
				}

				// The datasource document is looked up through the source manager by the formula's
				// datasource.
				var source = InformationSourceManagerDocument.GetManager().GetDataSource(formula.DataSource);
				if(source == null)
				{
					ErrorReporting.Assert(false, "FormulaEditorViewStates", "SyncParser", "no datasource");
					return null;
				}

		     	// A new parser each call, so messages and definitions never carry over from an
		     	// earlier parse.
		     	this.intelliParser = new CalcParseTree(source.DataSource);
				if(this.intelliParser == null)
				{
					ErrorReporting.Assert(false, "FormulaEditorViewStates", "SyncParser", "no intelli parser");
					return null;
				}
				
				if(this.formula.Formula == null)
				{
					ErrorReporting.Assert(false, "FormulaEditorViewStates", "SyncParser", "no formula.Formula");
					return null;
				}
				
				// Bound objects travel with the formula; otherwise names resolve through the
				// datasource's shared UAL cache.
				if(this.formula.Formula.HasBoundObjects)
					this.intelliParser.BoundObjectDefinitions = this.formula.Formula.BoundObjects;
				else
				{
					if(source.UALCache == null)
					{
						ErrorReporting.Assert(false, "FormulaEditorViewStates", "SyncParser", "no ual cache");
						return null;
					}
					// Each cache key, a bracketed name, is added as a definition with its element
					// as value; an empty cache adds nothing.
					var cache = source.UALCache.Map;
					if(cache != null && cache.Count > 0)
					{
						var myEnum = (IDictionaryEnumerator)cache.GetEnumerator();
        		
						while(myEnum.MoveNext())
							intelliParser.BoundObjectDefinitions.Add((string)myEnum.Key, myEnum.Value);
					}
				}
				// The parser reads the text as it is in the editor at this moment.
				intelliParser.FormulaString.Insert(0, this.txtExpression.Text);

				// Build is used for saving and full validation.
				if(build)
				{
					var result = intelliParser.Build();
					return result;
				}
		     	// Parse fills ParseMessages only; the method then falls through to return null.
		     	intelliParser.Parse();
			}
			catch(Exception e)
			{
				// Exceptions are reported with the build flag and null is returned, so callers
				// treat them like a failed parse.
				var strBuilder = new StringBuilder();
				strBuilder.Append("FormulaEditorViewStates.SyncParser(), build ? " + build.ToString());
				var exception = new PrismExceptionWrap(e, true, strBuilder.ToString());
				ErrorReporting.ReportException(exception);
			}
			return null;
		}

		#region Add UAL into formula 

		public void AddUALIntoFormula(MatrixRangeCollection items, RangeTypes rangeTypes)
		{
            MemberRange range = null;

            if (rangeTypes == RangeTypes.Members)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    range = (items[i] as MemberRange);
                }
            }
		}


		public void PreviewFormula(CalculatedMember formula)
		{
			this.PreviewFormula(formula, null, null);
		}

		/// <summary>
		/// Loads a formula into the editor: stores a deep clone as the working formula, resets the
		/// datasource's UAL cache, registers the elements the parser needs, sets the text and
		/// restores the caret. formulaArguments and dsConsumer are overwritten from the parameters,
		/// null included.
		/// </summary>
		public void PreviewFormula(CalculatedMember formula, IDatasourceConsumer dsConsumer, object[] arguments)
		{
			// The caller's object is never edited; everything below uses the clone or reads the
			// parameter.
			this.formula = formula.DeepClone(true);

			// dsDID changes only when a consumer is supplied; otherwise the previous value stays.
			if(dsConsumer != null)
				this.dsDID = dsConsumer.DID;

			this.formulaArguments = arguments;
			this.dsConsumer = dsConsumer;
			// SelectionChanged is detached while text and caret are set by code, so loading does
			// not send the widget update from txtExpression_SelectionChanged; it is reattached
			// below.
			this.txtExpression.SelectionChanged -= this.txtExpression_SelectionChanged;

		    var source = InformationSourceManagerDocument.GetManager().GetDataSource(formula.DataSource);
            // The UAL cache is shared per datasource, so entries cached for a previously loaded
            // formula are dropped here.
            source.UALCache.Map.Clear();

			this.txtExpression.DataSource = formula.DataSource;
			// Without bound objects, sets, the formula's metadata and each visible dimension
			// except the last in the collection are registered with the editor.
			if(!formula.Formula.HasBoundObjects)
			{
				txtExpression.AddSets(formula.Formula.ParticipatingSets);
				txtExpression.AddMetaData(formula.Formula.GetMetadata());
				for(int i = 0; i < formula.DataSource.Dimensions.Count - 1; i++)
					if(formula.DataSource.Dimensions[i].Visible)
						this.txtExpression.AddDimension(formula.DataSource.Dimensions[i]);
			}
            // The parser runs before the new text is assigned, and its FormulaString becomes the
            // editor's.
            this.SyncParser();
            this.txtExpression.FormulaString = this.intelliParser.FormulaString;
            this.txtExpression.Text = formula.Formula.FormulaString;

			// The saved caret is restored only if it still fits in the new text.
			if(this.offsetPosition <= this.txtExpression.Document.Text.Length)
				this.txtExpression.Caret.Offset = this.offsetPosition;
			// Reattached only after text and caret are set.
			this.txtExpression.SelectionChanged += this.txtExpression_SelectionChanged;

			this.scollBar1.Minimum = 0;
			this.scollBar1.Maximum = this.txtExpression.Document.Lines.Count;
			// Tag is set to the loaded text only when the formula has none.
			if(formula.Tag==null)
                formula.Tag = this.txtExpression.Text;
		}

		/// <summary>
		/// Saves a new widget formula: builds it, asks for a name in a dialog, then runs the
		/// consumer's AddUALExpression command and closes the editor. Returns false for invalid
		/// text or a cancelled dialog, leaving the editor open.
		/// </summary>
		public bool NewFormula(bool isValid)
		{
			if(!isValid)
				return false;

		    IContext datasource = this.dsConsumer;
			// The new-formula state ends here, before the dialog, and the toolbar is relabelled
			// accordingly.
			this.isInEmptyNewFormulaState = false;
			this.SetToolbarDisplayProperties(this.isInEmptyNewFormulaState);
			this.btnApply.Tooltip = "<b>Apply</b> Formula (Enter)";

			this.SyncParser();
			CalculationFormula calcFormula = this.intelliParser.Build();
			formula.Formula = calcFormula;
			
			// The snapshot is taken after the build, so it holds the built formula.
			originalFormula = formula.DeepClone(true);
            var args = new CalculatedMeasureArgs(this.formula, "Set a name for the newly created calculation", "Apply Calculation");
			args.IsValidatingOnTextChange = true;
			args.VerifyWithRepository = false;
            // Captions already used by the widget's measure set are passed so the dialog can check
            // the new name against them.
            args.CustomCaptions = this.ExtractFormulaNamesFromWidget(datasource as IWidget).Keys;
            CalculatedMember returnFormula = CalculatedMeasureArgs.ShowDialog(_env, args);

			// A null result means the dialog was cancelled.
			if(returnFormula == null) //the dialog must have been canceled
				return false;

            // The add command runs on the consumer with the argument array.
            var command = datasource.CreateContextCommand("AddUALExpression") as AddUALExpressionCommand;
            command.Execute(returnFormula, this.formulaArguments);

			// Slot 0 and originalFormula both receive a clone of the named formula returned by the
			// dialog.
			this.formulaArguments[0] = this.originalFormula = returnFormula.DeepClone(true);

			this.SetToolbarDisplayProperties(false);
			this.DisableEditor();
			this.txtExpression.UnLockFocus();
            return true;
        }

		/// <summary>
		/// Saves a new formula to the repository: builds it as a new member, asks for a name with
		/// repository checking, then replaces any cached file of the current formula with the new
		/// one between DataView begin and end update messages.
		/// </summary>
		public bool NewFormulaInRepository(bool isValid)
		{
			if(!isValid)
				return false;

			this.SyncParser();
			// This local originalFormula is the metadata cache wrapper of the working formula, not
			// the field, and may be null.
			var originalFormula = MetadataCache.Instance.GetWrappedObject(this.formula) as CachedObjectWrap;
			CalculationFormula calcFormula = this.intelliParser.Build();

			// Proposed caption is the formula text without brackets; the member is created on the
			// parent dimension's last level.
			string oldCaption = calcFormula.FormulaString.Replace("[", string.Empty).Replace("]", string.Empty);
			CalculatedMember newFormula = CMTools.Create(oldCaption, formula.ParentDimension.LastLevel);
			newFormula.Formula = calcFormula;
            var args = new CalculatedMeasureArgs(newFormula, "Set a name for the newly created calculation", "Apply Calculation");
			args.IsValidatingOnTextChange = true;
			// The name dialog checks against the repository here, unlike the widget path.
			args.VerifyWithRepository = true;
			CalculatedMember returnFormula = CalculatedMeasureArgs.ShowDialog(_env, args);

			if(returnFormula == null) //the dialog must have been canceled
				return false;
			
			// Removal and update run between begin and end update messages so the data view
			// refreshes once.
			ApplicationInstance.Instance.Messenger.ExecuteMessage("DataView.BeginUpdate");

			if(originalFormula != null)
			{
				RepositoryDocument.GetInstance().RemoveWithoutPrompt(originalFormula.File);
			}
			// Tag is emptied before the formula goes into the cache.
			returnFormula.Tag = string.Empty;

			MetadataCache.Instance.UpdateCalculatedMember(returnFormula);
			ApplicationInstance.Instance.Messenger.ExecuteMessage("DataView.EndUpdate");

			this.isInEmptyNewFormulaState = false;
			this.SetToolbarDisplayProperties(this.isInEmptyNewFormulaState);
			this.btnApply.Tooltip = "<b>Apply</b> Formula (Enter)";

			this.SetToolbarDisplayProperties(false);
			this.DisableEditor();
			this.txtExpression.UnLockFocus();
			return true;
		}

		/// <summary>
		/// Updates an existing repository formula: builds it, then replaces its cached file. When
		/// no cache wrapper exists or CMTools.IsNested reports its caption, the user must name it
		/// first; cancelling returns false.
		/// </summary>
		public bool UpdateFormulaInRepository(bool isValid)
		{
			if(!isValid)
				return false;

			// Caret and text are saved first so PreviewFormula can restore them later.
			this.offsetPosition = this.txtExpression.Caret.Offset;
			formula.Tag = txtExpression.Text;

			SyncParser();
			CalculationFormula calcFormula = this.intelliParser.Build();
			formula.Formula = calcFormula;
			this.originalFormula = formula.DeepClone(true);

			// The wrapper is looked up from the fresh snapshot of the built formula.
			var wrappedFormula = MetadataCache.Instance.GetWrappedObject((IAssignable)this.originalFormula) as CachedObjectWrap;
			// Either case prompts for a name, and the returned formula replaces the working one.
			if(wrappedFormula == null || CMTools.IsNested(this.formula, this.formula.Caption))	//somebody must have deleted this formula online while the user was editing
			{
				var args = new CalculatedMeasureArgs(this.formula, "Set a name for the newly created calculation", "Apply Calculation");
				args.IsValidatingOnTextChange = true;
				args.VerifyWithRepository = true;
				CalculatedMember returnFormula = CalculatedMeasureArgs.ShowDialog(_env, args);

				if(returnFormula == null) //the dialog must have been canceled
					return false;
			
				this.formula = returnFormula;
			}
			
			// The old file, when there was one, is removed and the formula stored between begin
			// and end update messages.
			ApplicationInstance.Instance.Messenger.ExecuteMessage("DataView.BeginUpdate");

			if(wrappedFormula != null)
			{
				RepositoryDocument.GetInstance().RemoveWithoutPrompt(wrappedFormula.File);
			}
			this.formula.Tag = string.Empty;

			MetadataCache.Instance.UpdateCalculatedMember(this.formula);
			ApplicationInstance.Instance.Messenger.ExecuteMessage("DataView.EndUpdate");

			this.isInEmptyNewFormulaState = false;
			this.SetToolbarDisplayProperties(this.isInEmptyNewFormulaState);
			this.btnApply.Tooltip = "<b>Apply</b> Formula (Enter)";
			this.txtExpression.UnLockFocus();

			this.SetToolbarDisplayProperties(false);
			this.DisableEditor();
			return true;
		}

		/// <summary>
		/// Saves an edited widget formula: builds it and runs the consumer's UpdateUALExpression
		/// command with the argument array. It does not close the editor itself;
		/// InitiateFormulaUpdate does that when this returns true.
		/// </summary>
		public bool UpdateFormula(bool isValid)
		{
			if(!isValid)
				return false;

			this.offsetPosition = this.txtExpression.Caret.Offset;
			this.formula.Tag = txtExpression.Text;

			var source = InformationSourceManagerDocument.GetManager().GetDataSource(formula.DataSource);

			SyncParser();
			CalculationFormula calcFormula = this.intelliParser.Build();
			formula.Formula = calcFormula;
			this.originalFormula = formula.DeepClone(true);
			
			var context = this.dsConsumer;
            // The context command is created from dsConsumer, so a consumer must be set on this
            // path.
            var command = context.CreateContextCommand("UpdateUALExpression") as UpdateUALExpressionCommand;
            command.Execute(this.formula, this.formulaArguments);

			// Slot 0 now refers to the working formula, so the next update targets it.
			this.formulaArguments[0] = this.formula;

			this.txtExpression.UnLockFocus();
			return true;
		}
		/// <summary>
		/// Inserts expressions sent to the formula; only metadata and filter entries are inserted,
		/// each replacing the current selection in turn, and other types are ignored.
		/// </summary>
		public void InsertUALIntoFormula(List<FormulaUALExpression> list)
		{
            FormulaUALExpression formulaExpression = null;
			for(int i = 0; i < list.Count; i++)
			{
				formulaExpression = list[i] as FormulaUALExpression;

				// Metadata and filter entries share one insertion path.
				if((formulaExpression.UALTypes == UALExpressionForFormulaTypes.MetadataUAL || formulaExpression.UALTypes == UALExpressionForFormulaTypes.Filter))  // member,level,dimension,set2
                {
                    this.InsertMetadataElementsIntoFormula(formulaExpression.UALExpressions);
                }
			}
		}

        /// <summary>
        /// Keeps only the items that are metadata elements before inserting them.
        /// </summary>
        private void InsertMetadataElementsIntoFormula(AssignableCollection collection)
        {
            var items = new System.Collections.Generic.List<IMetadataElement>(collection.Count);
            IMetadataElement metadata = null;
            for(int x = 0; x < collection.Count; x++)
            {
                metadata = collection[x] as IMetadataElement;
                if(metadata != null)
                    items.Add(metadata);
            }

            this.InsertMetadataElementsIntoFormula(items);
        }

        /// <summary>
        /// One element becomes "[Caption]", or the key the formula binds it under when that caption
        /// is taken. Several become a single set, "[A &amp; B &amp; C]",
        /// aggregated from a MemberSlicer, and each element is also cached under "[Caption]". Only
        /// IMember elements join the slicer; others appear in the text only. An empty list takes
        /// the multi-element path and inserts "[]".
        /// </summary>
        private void InsertMetadataElementsIntoFormula(System.Collections.Generic.List<IMetadataElement> list)
        {
			StringBuilder items = new StringBuilder();
			string UALName = string.Empty;
            // A single element keeps the name returned by the cache call; bound formulas can
            // rename it when the caption is taken.
            if(list.Count == 1)
            {
                UALName = "[" + list[0].Caption + "]";

				// cache the element and name
				if(formula.Formula.HasBoundObjects)
					UALName = this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, list[0], UALName);
				else
					this.txtExpression.UpdateUALCacheWithNewElement(list[0], UALName);
				items.Append(UALName);
            }
            else
            {
                // Several elements: each one is cached under its plain "[Caption]" with the return
                // value unused, so the set text always uses the raw captions.
                items.Append("[");
                var slicer = new MemberSlicer();
                for(int i = 0; i < list.Count; i++)
                {
                    // Only members join the slicer; other elements appear in the text only.
                    if(list[i] is IMember)
                    {
                        var parentDimension = ((IMember)list[i]).ParentDimension;
                        slicer.AddUAL(list[i]);
                    }
                    items.Append(i > 0 ? " & " + list[i].Caption : list[i].Caption);
				
					// Each element is cached individually, in addition to the set cached below.
					UALName = "[" + list[i].Caption + "]";
					// cache the element and name
					if(formula.Formula.HasBoundObjects)
						this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, list[i], UALName);
					else
						this.txtExpression.UpdateUALCacheWithNewElement(list[i], UALName);
                }
                items.Append("]");

                var set = items.ToString();
                // The slicer is aggregated into a set under the whole text, such as "[North &
                // South]", and cached under that same text.
                var calc = slicer.Aggregate(AggregationTypes.Set, set);

				// cache the element and name
				if(formula.Formula.HasBoundObjects)
					this.txtExpression.UpdateUALFormulaCacheWithNewElement(formula.Formula, calc, set);
				else
					this.txtExpression.UpdateUALCacheWithNewElement(calc, set);
            }

			// Replaces the selection with the single name or the set text.
			this.txtExpression.SelectedView.ReplaceSelectedText(DocumentModificationType.ReplaceText, items.ToString());
			return;
        }


		#endregion


		/// <summary>
		/// Collects captions from the first measure-dimension set found in any non-results panel of
		/// the widget, keyed in lower case with empty values; with no such set the dictionary is
		/// empty.
		/// </summary>
		private Dictionary<string, string> ExtractFormulaNamesFromWidget(IWidget widget)
		{
			var customCaptions = new Dictionary<string, string>();

			var panels = widget.Panels;
			WidgetPanel widgetPanel = null;
			Set tempformula = null;
			bool found = false;
			// Panels are scanned in order and the search stops at the first measure set.
			for(int i = 0; i < panels.Length; i++)
			{
				widgetPanel = panels[i];
				if(widgetPanel.Type != PanelType.Results)
				{
					for(int j = 0; j < widgetPanel.Sets.Count; j++)
					{
                        if((widgetPanel.Sets[j] as Set).Dimensionality.DimensionType == DimensionTypes.Measure)
						{                   
							found = true;
							tempformula = widgetPanel.Sets[j] as Set;
							break;
						}
					}
				}

				if(found)
					break;
			}
			// The set's slicer is used as a MemberSlicer to read its members.
			if(tempformula != null)
			{
				var memberSlicer = tempformula.Slicer as MemberSlicer;
				for(int j = 0; j < memberSlicer.Members.Count; j++)
				{
					string result = null;
					// Keys are stored lower-cased, so "Sales" and "sales" share one key.
					if(!customCaptions.TryGetValue((memberSlicer.Members[j] as IMetadataElement).Caption, out result))
						customCaptions.Add((memberSlicer.Members[j] as IMetadataElement).Caption.ToLower(), "");
				}
			}
			return customCaptions;
		}

		/// <summary>
		/// Rebuilds the Insert Data menu each time it opens: visible measures, visible real
		/// non-measure dimensions, the datasource's calculated measures under Formulas, and a
		/// filter entry per dimension. Each click handler detaches itself, and the next rebuild
		/// creates new buttons.
		/// </summary>
		private void GenerateInsertButtons()
		{
			ButtonItem newButton = null;
			// fill in the available measures
			this.btnInsertMeasures.SubItems.Clear();
			// Measures come from level 0 of the first measure dimension; hidden ones and
			// non-measures are skipped.
			var mMembers = this.formula.DataSource.MeasureDimensions[0].Levels[0].Members;
			IMetadataElement member = null;
			for(int i = 0; i < mMembers.Count; i++)
			{
				if((mMembers[i] is IMeasure) && (mMembers[i] as IMeasure).Visible)
                {
					member = mMembers[i];
					newButton = new ButtonItem(member.UniqueName, member.Caption);
					newButton.Tag = member;
					newButton.Click += this.insertMeasure_Click;
                    this.btnInsertMeasures.SubItems.Add(newButton);
                }
			}

			// fill in the available dimensions
			IDimension dimension = null;
			this.btnInsertDimensions.SubItems.Clear();
			for(int i = 0; i < this.formula.DataSource.Dimensions.Count; i++)
			{
				dimension = this.formula.DataSource.Dimensions[i];
				// Only visible real dimensions outside the measure dimension become insert
				// entries; the same test drives the filter list below.
				if(dimension.DimensionType != DimensionTypes.Measure && dimension.Visible && dimension.IsRealDimension)
                {
					newButton = new ButtonItem("dItem" + i.ToString(), dimension.Caption);
					newButton.Style = eDotNetBarStyle.Office2007;
					newButton.Tag = dimension;
					newButton.Click += this.insertDimension_Click;
					newButton.Visible = true;

                    this.btnInsertDimensions.SubItems.Add(newButton);
                }
			}

			var manager = InformationSourceManagerDocument.GetManager();
            var dsDocument = manager.GetDataSource(this.txtExpression.DataSource);
            var calcMs = MetadataCache.Instance.GetCalculatedMeasures(dsDocument.DID);

			var set = this.txtExpression.IntelliPrompt.MemberList;

			member = null;

            //create my-formulas button group (includes simple calcs as well as compound)
            btnCustomFormulas.Visible = calcMs.Count > 0;
			// Formula buttons go into btnMyFormulas; btnCustomFormulas is shown only when
			// calculated measures exist.
			btnCustomFormulas.SubItems.Clear();
			if(calcMs.Count > 0)
			{
				// Formula buttons reuse the measure insert handler.
				var popupItem = this.btnMyFormulas;
				popupItem.SubItems.Clear();
				this.btnMyFormulas.Text = "Formulas";
				for(int i = 0; i < calcMs.Count; i++)
				{
					member = calcMs[i];
					newButton = new ButtonItem(member.UniqueName, member.Caption);
					newButton.Tag = member;
					newButton.Click += this.insertMeasure_Click;
					popupItem.SubItems.Add(newButton);
				}
				
			}
			else
			{
				this.btnMyFormulas.SubItems.Clear();
				this.btnMyFormulas.Text = "Formulas (<b>no formulas available</b>)";
			}

			// Cleared just before, so the header label is added on every rebuild.
			this.btnInsertFilter.SubItems.Clear();
			LabelItem labelItem = null;
			// The count is 0 right after Clear, so this block always runs.
			if(this.btnInsertFilter.SubItems.Count == 0)
			{
				labelItem = new LabelItem("lblNewFilter", "Insert New Filter By Dimensionality");
				labelItem.BackColor = System.Drawing.Color.FromArgb(221, 231, 238);
				labelItem.ForeColor = System.Drawing.Color.FromArgb(0, 21, 110);
				labelItem.SingleLineColor = System.Drawing.Color.FromArgb(197, 197, 197);
				labelItem.BorderType = eBorderType.SingleLine;
				labelItem.BorderSide = eBorderSide.Bottom;
				this.btnInsertFilter.SubItems.Add(labelItem);
			}
			for(int i = 0; i < this.formula.DataSource.Dimensions.Count; i++)
			{
				dimension = this.formula.DataSource.Dimensions[i];
				if(dimension.DimensionType != DimensionTypes.Measure && dimension.Visible && dimension.IsRealDimension)
                {
					newButton = new ButtonItem("dItem" + i.ToString(), dimension.Caption);
					newButton.Style = eDotNetBarStyle.Office2007;
					newButton.Tag = dimension;
					newButton.Click += this.newFilterDimension_Click;
					newButton.Visible = true;

                    this.btnInsertFilter.SubItems.Add(newButton);
                }
			}

			member = null;
			
			// The measured value under the caret is located with the same offset clamping as
			// txtExpression_Enter.
			if(this.txtExpression.Caret.Offset != -1 && this.txtExpression.Text != "")
			{
				if(this.intelliParser == null || this.intelliParser.FormulaString.ExpandedValue != this.txtExpression.Text)
					this.SyncParser();

				int position = this.txtExpression.Caret.Offset;
				ParsedElementInfo elementInfo = this.intelliParser.GetMeasuredValueAt(this.txtExpression.Caret.Offset == 0 ? 0 : this.txtExpression.Caret.Offset >= this.txtExpression.Text.Length ? (this.txtExpression.Caret.Offset - 1) : this.txtExpression.Caret.Offset);
				if(elementInfo != null)
				{
					if(elementInfo.Element != null)
					{
						if(elementInfo.Element is MeasuredValue)
						{
							member = (elementInfo.Element as MeasuredValue).Measure;
						}
					}
				}
			}

			// The data browser entry stays hidden and disabled.
			this.btnDataBrowser.Enabled = false;
			this.btnDataBrowser.Visible = false;
		}

		/// <summary>
		/// Applies toolbar labels, visibility and Apply state for the given mode and also stores it
		/// in isInEmptyNewFormulaState. Repository mode shows Apply without sub-items and disabled;
		/// widget mode shows add options for new formulas and an update option for existing ones.
		/// </summary>
		private void SetToolbarDisplayProperties(bool isInEmptyMode)
		{
			// Layout of the Apply button is suspended until all labels are set.
			this.btnApply.SuspendLayout = true;
			this.isInEmptyNewFormulaState = isInEmptyMode;

			// Repository formulas offer no sub-items; Apply stays disabled here until other code
			// enables it.
			if(this.isInRepositoryMode)
			{
				if(this.isInEmptyNewFormulaState)
				{
					this.btnApply.Tooltip = "Add as new formula into repository";
					this.btnCancel.Tooltip = "Cancel formula";

					this.btnApply.Enabled = false;
					this.btnApply.ShowSubItems = false;
				}
				else
				{
					this.btnApply.Tooltip = "Update formula in repository";
					this.btnCancel.Tooltip = "Cancel new formula";

					this.btnApply.Enabled = false;
					this.btnApply.ShowSubItems = false;
				}
			}
			else
			{
				// Widget formulas offer update and add choices as sub-items of Apply.
				this.btnApply.ShowSubItems = true;
				if(this.isInEmptyNewFormulaState)
				{
					// hide all update buttons, as this is a new formula
					this.btnApply.Enabled = false;
					this.btnUpdate.Visible = false;
					this.btnInsertRepository.Visible = true;
					this.btnAddAfter.Visible = true;
					this.btnAddBefore.Visible = true;

					if(this.formula != null)
					{
						this.btnApply.Tooltip = "Add new formula to <b>Widget</b>";
						this.btnCancel.Tooltip = "Cancel new formula";
						this.btnAddAfter.Text = "Add as new formula, <b>after</b> " + this.formula.Caption;
						this.btnAddBefore.Text = "Add as new formula, <b>before</b> " + this.formula.Caption;
						this.btnInsertRepository.Text = "Insert new formula into <b>Repository</b>";
					}
				}
				else
				{
					//enable buttons
					this.btnApply.Enabled = true;
					this.btnUpdate.Visible = true;
					this.btnInsertRepository.Visible = true;
					this.btnAddAfter.Visible = false;
					this.btnAddBefore.Visible = false;

					if(this.formula != null)
					{
						this.btnApply.Tooltip = "Apply  " + this.formula.Caption;
						this.btnCancel.Tooltip = "Cancel formula";
						this.btnUpdate.Text = "<b>Apply</b> " + this.formula.Caption;
						this.btnAddAfter.Text = "Add as new formula, <b>after</b> " + this.formula.Caption;
						this.btnAddBefore.Text = "Add as new formula, <b>before</b> " + this.formula.Caption;
						this.btnInsertRepository.Text = "Insert " + this.formula.Caption + " into <b>Repository</b>";
						this.btnIntelliScope.Tooltip = "Browse and insert data into formula";
					}
				}
			}
			this.btnApply.SuspendLayout = false;
		}

		/// <summary>
		/// Switches the view between Inactive, MakeActive and WithFocus. The line mode is set in
		/// every environment; the bars, editor background and environment lock change only in
		/// application environments. WithFocus reads formula.Caption, so a formula must be loaded
		/// first.
		/// </summary>
		public void SetFormulaMode(FormulaFocusMode mode)
		{
			// Visible modes restore SingleLine if the editor was hidden; Inactive hides it.
			if(mode == FormulaFocusMode.MakeActive || mode == FormulaFocusMode.WithFocus)
			{
				if(this.currentFormulaEditorMode == FormulaEditorMode.Hidden)
					this.currentFormulaEditorMode = FormulaEditorMode.SingleLine;
				this.SetEditorLineMode(this.currentFormulaEditorMode);
			}
			else if(mode == FormulaFocusMode.Inactive)
				this.SetEditorLineMode(FormulaEditorMode.Hidden);

			// Outside application environments the method returns here, so neither btnApply nor
			// currentFormulaFocusMode is updated below.
			if(GetEnvironment().Type != PrismEnvironmentType.Application)
				return;

			// Inactive: only the no-focus bar stays, and the environment is unlocked for the known
			// widget.
			if(mode == FormulaFocusMode.Inactive)
			{
				this.pnlCollapseExpandButton.Visible = false;
				if(this.barButtons.Visible)
					this.barButtons.Visible = false;
				if(this.barInFocus.Visible)
					this.barInFocus.Visible = false;
				this.pnlExpressionContainer.Visible = false;
				this.txtExpression.Visible = false;
				this.barNoFocus.Visible = true;
				this.barNoFocus.Refresh();

				// The environment command may be missing, so the unlock is skipped when it cannot
				// be created.
				var setenv = GetEnvironment().CreateCommand("SetEnvironmentLockState") as SetEnvironmentLockStateCommand;
				if(setenv != null)
				{
					if(dsConsumer != null)
						setenv.WidgetDID = dsConsumer.DID;
					setenv.Execute(EnvironmentLockState.Unlocked);
				}
			}
			else if(mode == FormulaFocusMode.MakeActive)
			{
				// MakeActive shows the formula on a white background with the in-focus bar; the
				// action buttons stay hidden and the lock is not changed.
				this.btnApply.Visible = false;
				this.btnCancel.Visible = false;
				this.btnIntelliScope.Visible = false;
				this.btnInsertFilter.Visible = false;
				this.btnInsertFunction.Visible = false;
				this.txtExpression.Enabled = true;
				this.txtExpression.Visible = true;
				this.pnlExpressionContainer.Visible = true;
				this.pnlCollapseExpandButton.Visible = true;
				if(this.barButtons.Visible)
					this.barButtons.Visible = false;
				if(this.barNoFocus.Visible)
					this.barNoFocus.Visible = false;

				var renderer = (VisualStudio2005SyntaxEditorRenderer)this.txtExpression.RendererResolved;
				renderer.TextAreaBackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(Color.White);
				renderer.SelectionMarginBackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(Color.White);
				this.barInFocus.Visible = true;
				this.barInFocus.Refresh();
			}
			else if(mode == FormulaFocusMode.WithFocus)
			{
				// WithFocus shows the action buttons on a highlighted background and relabels the
				// toolbar for the current state.
				this.btnApply.Visible = true;
				this.btnCancel.Visible = true;
				this.btnIntelliScope.Visible = true;
				this.txtExpression.Visible = true;
				this.txtExpression.Enabled = true;
				this.pnlExpressionContainer.Visible = true;
				this.pnlCollapseExpandButton.Visible = true;
				// This can disable Apply for a new formula, but the assignment after the branches
				// enables it again; callers that need it off disable it afterwards, as
				// PrepareNewFormula does.
				this.SetToolbarDisplayProperties(this.isInEmptyNewFormulaState);

				var renderer = (VisualStudio2005SyntaxEditorRenderer)this.txtExpression.RendererResolved;
				renderer.TextAreaBackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(ThemedColors.Office2007GroupHighlightColors[3]);
				renderer.SelectionMarginBackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(ThemedColors.Office2007GroupHighlightColors[3]);
				this.barButtons.Visible = true;
				if(this.barNoFocus.Visible)
					this.barNoFocus.Visible = false;

				var setenv = GetEnvironment().CreateCommand("SetEnvironmentLockState") as SetEnvironmentLockStateCommand;
				if(setenv != null)
				{
					if(dsConsumer != null)
						setenv.WidgetDID = dsConsumer.DID;
					// The lock is tagged with the formula caption and bound to the widget when one
					// is known.
					setenv.Tag = this.formula.Caption;
					setenv.Execute(EnvironmentLockState.Locked);
				}
			}
			// Runs for all three modes in application environments.
			this.btnApply.Enabled = true;
			this.barButtons.Refresh();
			// Recorded last, so the handlers reading the focus mode see the new mode only after
			// the switch is complete.
			this.currentFormulaFocusMode = mode;
		}

		/// <summary>
		/// Records the line mode; Hidden changes nothing else.
		/// </summary>
		public void SetEditorLineMode(FormulaEditorMode mode)
		{
			this.currentFormulaEditorMode = mode;
			// Hidden leaves the document settings as they were.
			if(mode == FormulaEditorMode.Hidden)
				return;

			// Both visible modes set Document.Multiline to true; they differ only through the wrap
			// and scrollbar settings in btnToggleMultiLine_Click.
			if(mode == FormulaEditorMode.SingleLine)
				this.txtExpression.Document.Multiline = true;
			else if(mode == FormulaEditorMode.MultiLine)
				this.txtExpression.Document.Multiline = true;
		}

		public FormulaEditorMode CurrentEditorMode
		{
			get { return this.currentFormulaEditorMode; }
		}

		public FormulaFocusMode CurrentFormulaFocusMode
		{
			get { return this.currentFormulaFocusMode; }
		}
		
		private void btnInsertNewFormula_Click(object sender, EventArgs e)
		{
			PrepareNewFormula();
		}

		/// <summary>
		/// Starts a new formula: replaces the working formula with a "New Formula" member of the
		/// current parent dimension, enters WithFocus and selects the placeholder text.
		/// </summary>
		private void PrepareNewFormula()
		{
			// Without a loaded formula no member is created, and SetFormulaMode below still reads
			// formula.Caption.
			if(this.formula != null)
			{
				this.formula = this.formula.ParentDimension.CreateCalculatedMember("New Formula");
				this.formula.Tag = "";

			}
			this.isInEmptyNewFormulaState = true;
			this.SetFormulaMode(FormulaFocusMode.WithFocus);
			this.txtExpression.Text = this.NEWFORMULA_TEXT;
			this.txtExpression.SelectedView.Selection.SelectAll();
			this.txtExpression.Focus();
			// Disabled after SetFormulaMode, which enables it on exit.
			this.btnApply.Enabled = false;
		}

		/// <summary>
		/// Placeholder text that the new-formula paths write and the first click clears.
		/// </summary>
		string NEWFORMULA_TEXT = "";

		/// <summary>
		/// Validates with parse only; NewFormulaInRepository returns false at once for invalid
		/// text.
		/// </summary>
		private void btnInsertRepository_Click(object sender, EventArgs e)
		{
			this.NewFormulaInRepository(this.IsValid());
		}

		/// <summary>
		/// Only restyles Apply with the accept image and tooltip; it saves nothing.
		/// </summary>
		private void btnAddBefore_Click(object sender, EventArgs e)
		{
			this.btnApply.SuspendLayout = true;
			var image = ResourceExtractor.GetImage("Formulas.accept.png");
			this.btnApply.Image = image;
			this.btnApply.Tooltip = "<b>Apply</b> Formula (Enter)";
			this.btnApply.SuspendLayout = false;
		}

		/// <summary>
		/// Leaving the editor hides the scope popup and forgets the focused measure, so re-entry
		/// calls ShowIntelliScope again.
		/// </summary>
		private void txtExpression_Leave(object sender, EventArgs e)
		{
			if(this.scope != null)
			{
				this.currentSmartTagElementInFocus = null;
				this.scope.HidePopup();
			}
			this.smartTagTokenStart = -1;
		}

		/// <summary>
		/// Tooltips on the expression box appear only in MakeActive, placed at the box's left edge
		/// 3 pixels below it; aggregation formulas get a read-only note, others a click-to-edit
		/// hint. Other modes cancel the tooltip.
		/// </summary>
		private void tooltipContainer_BeforeTooltipDisplay(object sender, SuperTooltipEventArgs e)
		{
			if(e.Source is UALTextBox)
			{
				// The enclosing test is on the tooltip source, so only the expression box is
				// handled; other sources are left untouched.
				if(this.CurrentFormulaFocusMode == FormulaFocusMode.MakeActive)
				{
					var tmpHeight = this.txtExpression.PointToScreen(new Point(0, 0));
					// Screen position just under the editor.
					int height = tmpHeight.Y + this.txtExpression.Height + 3;
					var tmpWidth = this.txtExpression.PointToScreen(new Point(0, 0));
					int width = tmpWidth.X;
					e.Location = new System.Drawing.Point(width, height);
					
					if(this.formula.IsAggregation)
					{
						e.TooltipInfo.BodyText = "<b>sub totals</b> are <b>read only</b> and cannot be edited";
						e.TooltipInfo.CustomSize = new System.Drawing.Size(240, 18);
					}
					else
					{
						e.TooltipInfo.CustomSize = new System.Drawing.Size(104, 18);
						e.TooltipInfo.BodyText = "<b>click</b> to <b>edit</b> formula";
					}
				}
				else
					e.Cancel = true;
			}
		}

		private void barButtons_KeyPress(object sender, KeyPressEventArgs e)
		{
		}

		/// <summary>
		/// After each document change while focused, repeats the measured-value lookup of
		/// txtExpression_Enter so the scope follows the caret.
		/// </summary>
		private void txtExpression_DocumentChanged(object sender, EventArgs e)
		{
			if(this.currentFormulaFocusMode == FormulaFocusMode.WithFocus)
			{
				if(this.txtExpression.Caret.Offset != -1 && this.txtExpression.Text != "")
				{
					mouseHoverOffset = txtExpression.Caret.Offset;
					if(this.intelliParser == null || this.intelliParser.FormulaString.ExpandedValue != this.txtExpression.Text)
						this.SyncParser();

					int position = this.txtExpression.Caret.Offset;
					ParsedElementInfo elementInfo = this.intelliParser.GetMeasuredValueAt(this.txtExpression.Caret.Offset == 0 ? 0 : this.txtExpression.Caret.Offset >= this.txtExpression.Text.Length ? (this.txtExpression.Caret.Offset - 1) : this.txtExpression.Caret.Offset);
					if(elementInfo != null && elementInfo.Element != null && elementInfo.Element is MeasuredValue)
					{
						IMetadataElement newElement = (elementInfo.Element as MeasuredValue).Measure;
						if(newElement != this.currentSmartTagElementInFocus || this.currentSmartTagElementInFocus == null || (this.scope != null && !this.scope.Visible))
						{
							this.currentSmartTagElementInFocus = newElement;
							ShowIntelliScope(elementInfo.Element as MeasuredValue, elementInfo.Offset, elementInfo.Length, true);
						}
					}
					else
					{
						if(this.scope != null)
							this.scope.HidePopup();
					}
				}
			}
		}
		#endregion

		#region Controls 

		#region Dispose (1) 

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Runs once: IsDisposed guards against a second disposal releasing the bars, popup and
            // handlers again.
            if (disposing && !this.IsDisposed)
            {
                if (components != null)
					components.Dispose();

				if(this.barButtons != null)
				{
                    // Sub-items are cleared before each toolbar item is disposed.
                    for(int i = 0; i < this.barButtons.Items.Count; i++)
                    {
                        this.barButtons.Items[i].SubItems.Clear();
                        this.barButtons.Items[i].Dispose();
                    }

                    this.barButtons.Dispose();
				}

				if(scope != null)
				{
					this.scope.Dispose();
					this.scope = null;
				}

				// The timer is stopped and its handler detached so no tick can run against a
				// disposed view.
				if(parseTimer != null)
				{
					this.parseTimer.Stop();
					parseTimer.Tick -= this.parseTimer_Elapsed;
					parseTimer = null;
				}

				if(tooltipContainer != null)
				{
					tooltipContainer.BeforeTooltipDisplay -= this.tooltipContainer_BeforeTooltipDisplay;
				}
                //when the instance of application is destroyed there is no need to keep a working handler
				if(this._env != null && this._env.IntelliContext != null)
				{
                    this._env.IntelliContext.DataObjectContextChanged -= this.IntelliContext_DataObjectContextChanged;
				}
				// Cleared only after the handler above has been detached through it.
				this._env = null;
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private ControlContainerItem controlContainerItem1;
		private ActiproSoftware.SyntaxEditor.SyntaxEditor syntaxEditor1;
		private PanelEx panelEx1;
		private PanelEx panelExUpperMargin;
		private Bar barButtons;
		private TextBox txtCaption;
		private Label lblCaption;
		private ButtonItem btnAddAfter;
		private ButtonItem btnInsertRepository;
		private ButtonItem btnApply;
		private ButtonItem btnCancel;
		private ButtonItem btnInsertFunction;
		private LabelItem labelItem1;
		private ButtonItem btnInsertFilter;
		private LabelItem lblFilterLabelOld;
		private ButtonItem btnIntelliScope;
		private Bar barInFocus;
		private Bar barNoFocus;
		private UALTextBox txtExpression;
		private PanelEx pnlExpressionContainer;
		private PanelEx pnlCollapseExpandButton;
		private ButtonItem buttonItem3;
		private LabelItem labelItem2;
		private ButtonItem buttonItem4;
		private ButtonItem buttonItem2;
		private ButtonItem btnNewFormula;
		private ButtonItem btnDataBrowser;
		private ButtonItem btnAddBefore;
		private ButtonItem btnUpdate;
		private ButtonItem buttonItem6;
		private ButtonItem btnInsertMeasures;
		private VScrollBar scollBar1;
		private System.Windows.Forms.Panel panel1;
		private ButtonItem btnInsertNewFormula;
		private PanelEx panelEx2;
		private ButtonItem btnCustomFormulas;
		private ButtonItem btnMyFormulas;
		private ButtonItem buttonItem5;
		private ButtonItem btnInsertDimensions;
		private ButtonItem buttonItem7;
		private DevComponents.DotNetBar.SuperTooltip tooltipContainer;
		private ComboBoxItem comboBoxItem1;
		private ButtonItem btnAddNewBlankFormula;
		private LabelItem labelItem3;
		private ComboBoxItem comboBoxItem2;
		private DevComponents.Editors.ComboItem comboItem1;
		private DevComponents.Editors.ComboItem comboItem2;
		private DevComponents.Editors.ComboItem comboItem3;
		private DevComponents.Editors.ComboItem comboItem4;
		private LabelItem labelItem5;
		
		/// <summary>
		/// Designer layout. panelEx1 fills the view and holds the expression container, scrollbar,
		/// caption box and three bars: barButtons (Cancel, Apply with Update, Add After, Add Before
		/// and Repository sub-items, and Insert Data), barInFocus and barNoFocus. The editor, its
		/// container and the bars other than barButtons start hidden, and SetFormulaMode controls
		/// visibility afterwards. The editor events are wired to the handlers in this class.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(FormulaEditorView));
			var document1 = new ActiproSoftware.SyntaxEditor.Document();
			var visualStudio2005SyntaxEditorRenderer1 = new ActiproSoftware.SyntaxEditor.VisualStudio2005SyntaxEditorRenderer();

			var editorViewButtonCommand1 = new EditorViewButtonCommand();
			var editorViewButtonCommand2 = new EditorViewButtonCommand();
			this.panelEx1 = new PanelEx();
			this.panelEx2 = new PanelEx();
			this.scollBar1 = new VScrollBar();
			this.pnlCollapseExpandButton = new PanelEx();
			this.pnlExpressionContainer = new PanelEx();
			this.txtExpression = new UALTextBox();
			this.txtCaption = new TextBox();
			this.lblCaption = new Label();
			this.panelExUpperMargin = new PanelEx();
			this.barInFocus = new Bar();
			this.btnInsertNewFormula = new ButtonItem();
			this.labelItem2 = new LabelItem();
			this.buttonItem4 = new ButtonItem();
			this.comboBoxItem1 = new ComboBoxItem();
			this.barNoFocus = new Bar();
			this.btnAddNewBlankFormula = new ButtonItem();
			this.labelItem3 = new LabelItem();
			this.comboBoxItem2 = new ComboBoxItem();
			this.comboItem1 = new DevComponents.Editors.ComboItem();
			this.comboItem2 = new DevComponents.Editors.ComboItem();
			this.comboItem3 = new DevComponents.Editors.ComboItem();
			this.comboItem4 = new DevComponents.Editors.ComboItem();
			this.barButtons = new Bar();
			this.btnCancel = new ButtonItem();
			this.btnApply = new ButtonItem();
			this.btnUpdate = new ButtonItem();
			this.btnAddAfter = new ButtonItem();
			this.btnAddBefore = new ButtonItem();
			this.btnInsertRepository = new ButtonItem();
			this.btnIntelliScope = new ButtonItem();
			this.labelItem5 = new LabelItem();
			this.btnInsertMeasures = new ButtonItem();
			this.buttonItem6 = new ButtonItem();
			this.btnCustomFormulas = new ButtonItem();
			this.btnInsertDimensions = new ButtonItem();
			this.buttonItem7 = new ButtonItem();
			this.btnMyFormulas = new ButtonItem();
			this.buttonItem5 = new ButtonItem();
			this.btnInsertFunction = new ButtonItem();
			this.labelItem1 = new LabelItem();
			this.btnInsertFilter = new ButtonItem();
			this.lblFilterLabelOld = new LabelItem();
			this.btnDataBrowser = new ButtonItem();
			this.controlContainerItem1 = new ControlContainerItem();
			this.buttonItem3 = new ButtonItem();
			this.buttonItem2 = new ButtonItem();
			this.btnNewFormula = new ButtonItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.tooltipContainer = new DevComponents.DotNetBar.SuperTooltip();
			this.panelEx1.SuspendLayout();
			this.pnlExpressionContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.barInFocus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barNoFocus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barButtons)).BeginInit();
			this.SuspendLayout();
			// 
			// panelEx1
			// 
			this.panelEx1.CanvasColor = System.Drawing.SystemColors.MenuBar;
			this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.panelEx1.Controls.Add(this.panelEx2);
			this.panelEx1.Controls.Add(this.scollBar1);
			this.panelEx1.Controls.Add(this.pnlCollapseExpandButton);
			this.panelEx1.Controls.Add(this.pnlExpressionContainer);
			this.panelEx1.Controls.Add(this.txtCaption);
			this.panelEx1.Controls.Add(this.lblCaption);
			this.panelEx1.Controls.Add(this.panelExUpperMargin);
			this.panelEx1.Controls.Add(this.barInFocus);
			this.panelEx1.Controls.Add(this.barNoFocus);
			this.panelEx1.Controls.Add(this.barButtons);
			this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelEx1.Location = new System.Drawing.Point(0, 0);
			this.panelEx1.Name = "panelEx1";
			this.panelEx1.Size = new System.Drawing.Size(910, 391);
			this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			this.panelEx1.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
			this.panelEx1.Style.BorderWidth = 0;
			this.panelEx1.Style.CornerDiameter = 1;
			this.panelEx1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Diagonal;
			this.panelEx1.Style.ForeColor.Color = System.Drawing.Color.Red;
			this.panelEx1.Style.GradientAngle = 90;
			this.panelEx1.StyleMouseDown.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx1.StyleMouseDown.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.panelEx1.StyleMouseDown.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.panelEx1.StyleMouseDown.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
			this.panelEx1.StyleMouseDown.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemPressedText;
			this.panelEx1.StyleMouseOver.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx1.StyleMouseOver.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.panelEx1.StyleMouseOver.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.panelEx1.StyleMouseOver.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(101)))), ((int)(((byte)(147)))), ((int)(((byte)(207)))));
			this.panelEx1.StyleMouseOver.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemHotText;
			this.panelEx1.TabIndex = 1;
			// 
			// panelEx2
			// 
			this.panelEx2.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
			this.panelEx2.CanvasColor = System.Drawing.SystemColors.Control;
			this.panelEx2.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.panelEx2.Location = new System.Drawing.Point(0, 123);
			this.panelEx2.Name = "panelEx2";
			this.panelEx2.Size = new System.Drawing.Size(120, 366);
			this.panelEx2.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panelEx2.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
			this.panelEx2.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
			this.panelEx2.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.panelEx2.Style.BorderWidth = 0;
			this.panelEx2.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.panelEx2.Style.GradientAngle = 90;
			this.panelEx2.TabIndex = 56;
			this.panelEx2.Visible = false;
			// 
			// scollBar1
			// 
			this.scollBar1.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
			this.scollBar1.Location = new System.Drawing.Point(890, 25);
			this.scollBar1.Name = "scollBar1";
			this.scollBar1.Size = new System.Drawing.Size(19, 366);
			this.scollBar1.TabIndex = 55;
			this.scollBar1.Visible = false;
			this.scollBar1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.scollBar1_Scroll);
			// 
			// pnlCollapseExpandButton
			// 
			this.pnlCollapseExpandButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
			this.pnlCollapseExpandButton.CanvasColor = System.Drawing.SystemColors.Control;
			this.pnlCollapseExpandButton.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.pnlCollapseExpandButton.Location = new System.Drawing.Point(890, 1);
			this.pnlCollapseExpandButton.Name = "pnlCollapseExpandButton";
			this.pnlCollapseExpandButton.Size = new System.Drawing.Size(19, 21);
			this.pnlCollapseExpandButton.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.pnlCollapseExpandButton.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.pnlCollapseExpandButton.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.pnlCollapseExpandButton.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.pnlCollapseExpandButton.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.pnlCollapseExpandButton.Style.GradientAngle = 90;
			this.pnlCollapseExpandButton.TabIndex = 54;
			this.pnlCollapseExpandButton.Visible = false;
			// 
			// pnlExpressionContainer
			// 
			this.pnlExpressionContainer.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.pnlExpressionContainer.CanvasColor = System.Drawing.SystemColors.Control;
			this.pnlExpressionContainer.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.pnlExpressionContainer.Controls.Add(this.txtExpression);
			this.pnlExpressionContainer.Location = new System.Drawing.Point(120, 2);
			this.pnlExpressionContainer.Name = "pnlExpressionContainer";
			this.pnlExpressionContainer.Size = new System.Drawing.Size(790, 386);
			this.pnlExpressionContainer.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.pnlExpressionContainer.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.pnlExpressionContainer.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.pnlExpressionContainer.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
			this.pnlExpressionContainer.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.pnlExpressionContainer.Style.GradientAngle = 90;
			this.pnlExpressionContainer.TabIndex = 53;
			this.pnlExpressionContainer.Visible = false;
			// 
			// txtExpression
			// 
			this.txtExpression.AllowDrop = true;
			this.txtExpression.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			this.txtExpression.Constants = ((System.Collections.Hashtable)(resources.GetObject("txtExpression.Constants")));
			this.txtExpression.CutCopyDragWithRtf = false;
			this.txtExpression.DataSource = null;
			this.txtExpression.Dock = System.Windows.Forms.DockStyle.Fill;
			document1.AutoTrimTrailingWhitespaceOnPaste = true;
			this.txtExpression.Document = document1;
			this.txtExpression.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtExpression.FormulaString = null;
			this.txtExpression.HideSelection = true;
			this.txtExpression.IndicatorMarginVisible = false;
			this.txtExpression.IndicatorMarginWidth = 0;
			this.txtExpression.Location = new System.Drawing.Point(0, 0);
			this.txtExpression.MinimumDisplayLineHeight = 10;
			this.txtExpression.Name = "txtExpression";
            visualStudio2005SyntaxEditorRenderer1.ResetAllPropertiesOnSystemColorChange = false;
			this.txtExpression.Renderer = visualStudio2005SyntaxEditorRenderer1;
			this.txtExpression.ScrollBarRightButtons.Add(editorViewButtonCommand1);
			this.txtExpression.ScrollBarRightButtons.Add(editorViewButtonCommand2);
			this.txtExpression.ScrollBarType = ActiproSoftware.SyntaxEditor.ScrollBarType.Smooth;
			this.txtExpression.Size = new System.Drawing.Size(790, 386);
			this.txtExpression.SplitType = ActiproSoftware.SyntaxEditor.SyntaxEditorSplitType.NoSplit;
			this.tooltipContainer.SetSuperTooltip(this.txtExpression, new DevComponents.DotNetBar.SuperTooltipInfo("", "", "<b>click</b> to <b>edit</b> formula", null, null, DevComponents.DotNetBar.eTooltipColor.Lemon, false, false, new System.Drawing.Size(104, 18)));
			this.txtExpression.TabIndex = 52;
			this.txtExpression.TabStop = false;
			this.txtExpression.UserMarginWidth = 1;
			this.txtExpression.Visible = false;
			this.txtExpression.WordWrap = ActiproSoftware.SyntaxEditor.WordWrapType.Word;
			this.txtExpression.WordWrapGlyphVisible = true;
			this.txtExpression.DocumentTextChanging += new ActiproSoftware.SyntaxEditor.DocumentModificationEventHandler(this.txtExpression_DocumentTextChanging);
			this.txtExpression.KeyTyping += new ActiproSoftware.SyntaxEditor.KeyTypingEventHandler(this.txtExpression_KeyTyping);
			this.txtExpression.ViewMouseHover += new ActiproSoftware.SyntaxEditor.EditorViewMouseEventHandler(this.txtExpression_ViewMouseHover);
			this.txtExpression.DocumentTextChanged += new ActiproSoftware.SyntaxEditor.DocumentModificationEventHandler(this.txtExpression_DocumentTextChanged);
			this.txtExpression.SelectionChanged += new ActiproSoftware.SyntaxEditor.SelectionEventHandler(this.txtExpression_SelectionChanged);
			this.txtExpression.KeyTyped += new ActiproSoftware.SyntaxEditor.KeyTypedEventHandler(this.txtExpression_KeyTyped);
			this.txtExpression.Enter += new System.EventHandler(this.txtExpression_Enter);
			this.txtExpression.DocumentChanged += new System.EventHandler(this.txtExpression_DocumentChanged);
			this.txtExpression.PasteDragDrop += new ActiproSoftware.SyntaxEditor.PasteDragDropEventHandler(this.txtExpression_PasteDragDrop);
			this.txtExpression.Click += new System.EventHandler(this.txtExpression_Click);
			this.txtExpression.IntelliPromptSmartTagClicked += new System.EventHandler(this.txtExpression_IntelliPromptSmartTagClicked);
			this.txtExpression.Leave += new System.EventHandler(this.txtExpression_Leave);
			this.txtExpression.DragDrop += new System.Windows.Forms.DragEventHandler(this.txtExpression_DragDrop);
			this.txtExpression.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtExpression_MouseDown);
			this.txtExpression.TokenMouseEnter += new ActiproSoftware.SyntaxEditor.EditorViewMouseEventHandler(this.txtExpression_TokenMouseEnter);
			this.txtExpression.IntelliPromptMemberListClosed += new System.ComponentModel.CancelEventHandler(this.txtExpression_IntelliPromptMemberListClosed);
			// 
			// txtCaption
			// 
			this.txtCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtCaption.Location = new System.Drawing.Point(168, 154);
			this.txtCaption.Name = "txtCaption";
			this.txtCaption.Size = new System.Drawing.Size(112, 21);
			this.txtCaption.TabIndex = 3;
			this.txtCaption.Visible = false;
			this.txtCaption.WordWrap = false;
			// 
			// lblCaption
			// 
			this.lblCaption.AutoSize = true;
			this.lblCaption.BackColor = System.Drawing.Color.Transparent;
			this.lblCaption.Location = new System.Drawing.Point(126, 158);
			this.lblCaption.Name = "lblCaption";
			this.lblCaption.Size = new System.Drawing.Size(38, 13);
			this.lblCaption.TabIndex = 6;
			this.lblCaption.Text = "Name:";
			this.lblCaption.Visible = false;
			// 
			// panelExUpperMargin
			// 
			this.panelExUpperMargin.CanvasColor = System.Drawing.SystemColors.Control;
			this.panelExUpperMargin.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelExUpperMargin.Location = new System.Drawing.Point(0, 50);
			this.panelExUpperMargin.Name = "panelExUpperMargin";
			this.panelExUpperMargin.Size = new System.Drawing.Size(910, 0);
			this.panelExUpperMargin.Style.Alignment = System.Drawing.StringAlignment.Center;
			this.panelExUpperMargin.Style.BackColor1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.panelExUpperMargin.Style.BackColor2.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.panelExUpperMargin.Style.BorderColor.Alpha = ((byte)(0));
			this.panelExUpperMargin.Style.BorderColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
			this.panelExUpperMargin.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
			this.panelExUpperMargin.Style.GradientAngle = 90;
			this.panelExUpperMargin.TabIndex = 16;
			// 
			// barInFocus
			// 
			this.barInFocus.AutoCreateCaptionMenu = false;
			this.barInFocus.CanCustomize = false;
			this.barInFocus.CanDockBottom = false;
			this.barInFocus.CanDockLeft = false;
			this.barInFocus.CanDockRight = false;
			this.barInFocus.CanDockTab = false;
			this.barInFocus.CanDockTop = false;
			this.barInFocus.CanReorderTabs = false;
			this.barInFocus.CanUndock = false;
			this.barInFocus.Dock = System.Windows.Forms.DockStyle.Top;
			this.barInFocus.DockSide = DevComponents.DotNetBar.eDockSide.Document;
			this.barInFocus.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.barInFocus.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnInsertNewFormula,
            this.labelItem2,
            this.buttonItem4,
            this.comboBoxItem1});
			this.barInFocus.Location = new System.Drawing.Point(0, 25);
			this.barInFocus.Name = "barInFocus";
			this.barInFocus.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.barInFocus.PaddingLeft = 3;
			this.barInFocus.RoundCorners = false;
			this.barInFocus.SaveLayoutChanges = false;
			this.barInFocus.Size = new System.Drawing.Size(910, 25);
			this.barInFocus.Stretch = true;
			this.barInFocus.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.barInFocus.TabIndex = 18;
			this.barInFocus.TabStop = false;
			this.barInFocus.Text = "bar2";
			this.barInFocus.Visible = false;
			// 
			// btnInsertNewFormula
			// 
			this.btnInsertNewFormula.Image = global::LanveRel.UALFormulaEditor.Properties.Resources.OkShadow_16;
			this.btnInsertNewFormula.ImagePaddingHorizontal = 20;
			this.btnInsertNewFormula.Name = "btnInsertNewFormula";
			this.btnInsertNewFormula.Text = "  New Formula";
			this.btnInsertNewFormula.Tooltip = "New Formula";
			this.btnInsertNewFormula.Click += new System.EventHandler(this.btnInsertNewFormula_Click);
			// 
			// labelItem2
			// 
			this.labelItem2.Name = "labelItem2";
			this.labelItem2.PaddingLeft = 10;
			this.labelItem2.Text = "Formula:";
			// 
			// buttonItem4
			// 
			this.buttonItem4.Enabled = false;
			this.buttonItem4.ImagePaddingHorizontal = 8;
			this.buttonItem4.Name = "buttonItem4";
			// 
			// comboBoxItem1
			// 
			this.comboBoxItem1.ComboWidth = 150;
			this.comboBoxItem1.DropDownHeight = 106;
			this.comboBoxItem1.ItemHeight = 14;
			this.comboBoxItem1.Name = "comboBoxItem1";
			this.comboBoxItem1.Visible = false;
			// 
			// barNoFocus
			// 
			this.barNoFocus.AutoCreateCaptionMenu = false;
			this.barNoFocus.CanCustomize = false;
			this.barNoFocus.CanDockBottom = false;
			this.barNoFocus.CanDockLeft = false;
			this.barNoFocus.CanDockRight = false;
			this.barNoFocus.CanDockTab = false;
			this.barNoFocus.CanDockTop = false;
			this.barNoFocus.CanReorderTabs = false;
			this.barNoFocus.CanUndock = false;
			this.barNoFocus.DockSide = DevComponents.DotNetBar.eDockSide.Document;
			this.barNoFocus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.barNoFocus.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnAddNewBlankFormula,
            this.labelItem3,
            this.comboBoxItem2});
			this.barNoFocus.Location = new System.Drawing.Point(18, 45);
			this.barNoFocus.Name = "barNoFocus";
			this.barNoFocus.PaddingLeft = 3;
			this.barNoFocus.RoundCorners = false;
			this.barNoFocus.SaveLayoutChanges = false;
			this.barNoFocus.Size = new System.Drawing.Size(904, 25);
			this.barNoFocus.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2000;
			this.barNoFocus.TabIndex = 17;
			this.barNoFocus.TabStop = false;
			this.barNoFocus.Text = "bar2";
			this.barNoFocus.Visible = false;
			// 
			// btnAddNewBlankFormula
			// 
			this.btnAddNewBlankFormula.ImagePaddingHorizontal = 20;
			this.btnAddNewBlankFormula.Name = "btnAddNewBlankFormula";
			this.btnAddNewBlankFormula.Text = "  New Formula";
			this.btnAddNewBlankFormula.Tooltip = "<b>New</b> Formula";
			this.btnAddNewBlankFormula.Visible = false;
			// 
			// labelItem3
			// 
			this.labelItem3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelItem3.Name = "labelItem3";
			this.labelItem3.PaddingLeft = 10;
			this.labelItem3.Text = "Formula:";
			this.labelItem3.Visible = false;
			// 
			// comboBoxItem2
			// 
			this.comboBoxItem2.ComboWidth = 150;
			this.comboBoxItem2.DropDownHeight = 106;
			this.comboBoxItem2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
			this.comboBoxItem2.Items.AddRange(new object[] {
            this.comboItem1,
            this.comboItem2,
            this.comboItem3,
            this.comboItem4});
			this.comboBoxItem2.Name = "comboBoxItem2";
			this.comboBoxItem2.Visible = false;
			// 
			// comboItem1
			// 
			this.comboItem1.Text = "Formula1";
			// 
			// comboItem2
			// 
			this.comboItem2.Text = "Formula2";
			// 
			// comboItem3
			// 
			this.comboItem3.Text = "Formula3";
			// 
			// comboItem4
			// 
			this.comboItem4.Text = "Formula4";
			// 
			// barButtons
			// 
			this.barButtons.AccessibleDescription = "bar2 (barButtons)";
			this.barButtons.AccessibleName = "bar2";
			this.barButtons.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
			this.barButtons.AutoCreateCaptionMenu = false;
			this.barButtons.BarType = DevComponents.DotNetBar.eBarType.StatusBar;
			this.barButtons.CanCustomize = false;
			this.barButtons.CanDockBottom = false;
			this.barButtons.CanDockLeft = false;
			this.barButtons.CanDockRight = false;
			this.barButtons.CanDockTab = false;
			this.barButtons.CanDockTop = false;
			this.barButtons.CanReorderTabs = false;
			this.barButtons.CanUndock = false;
			this.barButtons.Dock = System.Windows.Forms.DockStyle.Top;
			this.barButtons.DockSide = DevComponents.DotNetBar.eDockSide.Document;
			this.barButtons.Font = new System.Drawing.Font("Verdana", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.barButtons.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnCancel,
            this.btnApply,
            this.btnIntelliScope});
			this.barButtons.Location = new System.Drawing.Point(0, 0);
			this.barButtons.Name = "barButtons";
			this.barButtons.PaddingLeft = 3;
			this.barButtons.RoundCorners = false;
			this.barButtons.SaveLayoutChanges = false;
			this.barButtons.Size = new System.Drawing.Size(910, 25);
			this.barButtons.Stretch = true;
			this.barButtons.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
			this.barButtons.TabIndex = 15;
			this.barButtons.TabStop = false;
			this.barButtons.Text = "bar2";
			this.barButtons.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.barButtons_KeyPress);
			// 
			// btnCancel
			// 
			this.btnCancel.BeginGroup = true;
			this.btnCancel.Image = global::LanveRel.UALFormulaEditor.Properties.Resources.x_16;
			this.btnCancel.ImagePaddingHorizontal = 8;
			this.btnCancel.Name = "btnCancel";
            this.btnCancel.Text = "buttonItem4";
            this.btnCancel.Tooltip = "...";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnApply
			// 
			this.btnApply.Image = global::LanveRel.UALFormulaEditor.Properties.Resources.OkShadow_16;
			this.btnApply.ImagePaddingHorizontal = 15;
			this.btnApply.Name = "btnApply";
			this.btnApply.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnUpdate,
            this.btnAddAfter,
            this.btnAddBefore,
            this.btnInsertRepository});
			this.btnApply.Text = "buttonItem3";
			this.btnApply.Tooltip = "Apply Formula";
			this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
			// 
			// btnUpdate
			// 
			this.btnUpdate.ImagePaddingHorizontal = 8;
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Text = "<b>Update</b> Formula1";
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// btnAddAfter
			// 
			this.btnAddAfter.BeginGroup = true;
			this.btnAddAfter.ImagePaddingHorizontal = 8;
			this.btnAddAfter.Name = "btnAddAfter";
			this.btnAddAfter.Text = "Add New Formula, <b>After </b>unit sold";
			this.btnAddAfter.Click += new System.EventHandler(this.btnApplyNewFormula_Click);
			// 
			// btnAddBefore
			// 
			this.btnAddBefore.Enabled = false;
			this.btnAddBefore.ImagePaddingHorizontal = 8;
			this.btnAddBefore.Name = "btnAddBefore";
			this.btnAddBefore.Text = "Add New Formula, <b>Before</b> unit sold";
			this.btnAddBefore.Visible = false;
			this.btnAddBefore.Click += new System.EventHandler(this.btnAddBefore_Click);
			// 
			// btnInsertRepository
			// 
			this.btnInsertRepository.BeginGroup = true;
			this.btnInsertRepository.ImagePaddingHorizontal = 8;
			this.btnInsertRepository.Name = "btnInsertRepository";
			this.btnInsertRepository.Text = "Insert into <b>Repository</b>";
			this.btnInsertRepository.Click += new System.EventHandler(this.btnInsertRepository_Click);
			// 
			// btnIntelliScope
			// 
			this.btnIntelliScope.AutoExpandOnClick = true;
			this.btnIntelliScope.BeginGroup = true;
			this.btnIntelliScope.Image = global::LanveRel.UALFormulaEditor.Properties.Resources.add;
			this.btnIntelliScope.ImagePaddingHorizontal = 15;
			this.btnIntelliScope.Name = "btnIntelliScope";
			this.btnIntelliScope.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem5,
            this.btnInsertMeasures,
            this.btnInsertDimensions,
            this.btnMyFormulas,
            this.btnInsertFunction,
            this.btnInsertFilter,
            this.btnDataBrowser});
			this.btnIntelliScope.Text = "Insert Data";
			this.btnIntelliScope.Tooltip = "Insert existing members, formulas and filters";
			this.btnIntelliScope.PopupOpen += new DevComponents.DotNetBar.DotNetBarManager.PopupOpenEventHandler(this.btnIntelliScope_PopupOpen);
			// 
			// labelItem5
			// 
			this.labelItem5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
			this.labelItem5.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
			this.labelItem5.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.labelItem5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
			this.labelItem5.Name = "labelItem5";
			this.labelItem5.PaddingBottom = 1;
			this.labelItem5.PaddingLeft = 10;
			this.labelItem5.PaddingTop = 1;
			this.labelItem5.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
			this.labelItem5.Text = "Add Data...";
			// 
			// btnInsertMeasures
			// 
			this.btnInsertMeasures.ImagePaddingHorizontal = 8;
			this.btnInsertMeasures.Name = "btnInsertMeasures";
			this.btnInsertMeasures.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem6,
            this.btnCustomFormulas});
			this.btnInsertMeasures.Text = "Measures";
			// 
			// buttonItem6
			// 
			this.buttonItem6.ImagePaddingHorizontal = 8;
			this.buttonItem6.Name = "buttonItem6";
			// 
			// btnCustomFormulas
			// 
			this.btnCustomFormulas.BeginGroup = true;
			this.btnCustomFormulas.ImagePaddingHorizontal = 8;
			this.btnCustomFormulas.Name = "btnCustomFormulas";
			this.btnCustomFormulas.Text = "Custom Formulas";
			// 
			// btnInsertDimensions
			// 
			this.btnInsertDimensions.ImagePaddingHorizontal = 8;
			this.btnInsertDimensions.Name = "btnInsertDimensions";
			this.btnInsertDimensions.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem7});
			this.btnInsertDimensions.Text = "Dimensions";
			// 
			// buttonItem7
			// 
			this.buttonItem7.ImagePaddingHorizontal = 8;
			this.buttonItem7.Name = "buttonItem7";
			this.buttonItem7.Text = "buttonItem7";
			// 
			// btnMyFormulas
			// 
			this.btnMyFormulas.ImagePaddingHorizontal = 8;
			this.btnMyFormulas.Name = "btnMyFormulas";
			this.btnMyFormulas.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem5});
			this.btnMyFormulas.Text = "My Formulas";
			// 
			// buttonItem5
			// 
			this.buttonItem5.ImagePaddingHorizontal = 8;
			this.buttonItem5.Name = "buttonItem5";
			this.buttonItem5.Text = "buttonItem5";
			// 
			// btnInsertFunction
			// 
			this.btnInsertFunction.ImagePaddingHorizontal = 8;
			this.btnInsertFunction.Name = "btnInsertFunction";
			this.btnInsertFunction.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem1});
			this.btnInsertFunction.Text = "Functions";
			this.btnInsertFunction.Tooltip = "Insert new Function";
			this.btnInsertFunction.Visible = false;
			// 
			// labelItem1
			// 
			this.labelItem1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
			this.labelItem1.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
			this.labelItem1.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.labelItem1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
			this.labelItem1.Name = "labelItem1";
			this.labelItem1.PaddingBottom = 1;
			this.labelItem1.PaddingLeft = 10;
			this.labelItem1.PaddingTop = 1;
			this.labelItem1.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
			this.labelItem1.Text = "Numeric";
			// 
			// btnInsertFilter
			// 
			this.btnInsertFilter.AutoExpandOnClick = true;
			this.btnInsertFilter.ImagePaddingHorizontal = 8;
			this.btnInsertFilter.Name = "btnInsertFilter";
			this.btnInsertFilter.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.lblFilterLabelOld});
			this.btnInsertFilter.Text = "Filters";
			this.btnInsertFilter.Tooltip = "Insert new Filter";
			this.btnInsertFilter.Visible = false;
			// 
			// lblFilterLabelOld
			// 
			this.lblFilterLabelOld.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(221)))), ((int)(((byte)(231)))), ((int)(((byte)(238)))));
			this.lblFilterLabelOld.BorderSide = DevComponents.DotNetBar.eBorderSide.Bottom;
			this.lblFilterLabelOld.BorderType = DevComponents.DotNetBar.eBorderType.SingleLine;
			this.lblFilterLabelOld.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(21)))), ((int)(((byte)(110)))));
			this.lblFilterLabelOld.Name = "lblFilterLabelOld";
			this.lblFilterLabelOld.PaddingBottom = 1;
			this.lblFilterLabelOld.PaddingLeft = 10;
			this.lblFilterLabelOld.PaddingTop = 1;
			this.lblFilterLabelOld.SingleLineColor = System.Drawing.Color.FromArgb(((int)(((byte)(197)))), ((int)(((byte)(197)))), ((int)(((byte)(197)))));
			this.lblFilterLabelOld.Text = "Filter Dimensionality";
			// 
			// btnDataBrowser
			// 
			this.btnDataBrowser.BeginGroup = true;
			this.btnDataBrowser.ImagePaddingHorizontal = 8;
			this.btnDataBrowser.Name = "btnDataBrowser";
			this.btnDataBrowser.Text = "Data Browser...";
			this.btnDataBrowser.Click += new System.EventHandler(this.btnInsertUAL_Click);
			// 
			// controlContainerItem1
			// 
			this.controlContainerItem1.AllowItemResize = false;
			this.controlContainerItem1.Control = null;
			this.controlContainerItem1.MenuVisibility = DevComponents.DotNetBar.eMenuVisibility.VisibleAlways;
			this.controlContainerItem1.Name = "controlContainerItem1";
			// 
			// buttonItem3
			// 
			this.buttonItem3.ImagePaddingHorizontal = 8;
			this.buttonItem3.Name = "buttonItem3";
			this.buttonItem3.Text = "buttonItem3";
			// 
			// buttonItem2
			// 
			this.buttonItem2.Enabled = false;
			this.buttonItem2.ImagePaddingHorizontal = 8;
			this.buttonItem2.Name = "buttonItem2";
			// 
			// btnNewFormula
			// 
			this.btnNewFormula.ImagePaddingHorizontal = 8;
			this.btnNewFormula.Name = "btnNewFormula";
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.Transparent;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel1.Location = new System.Drawing.Point(910, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(0, 391);
			this.panel1.TabIndex = 2;
			this.panel1.Visible = false;
			// 
			// tooltipContainer
			// 
			this.tooltipContainer.AntiAlias = false;
			this.tooltipContainer.CheckOnScreenPosition = false;
			this.tooltipContainer.CheckTooltipPosition = false;
			this.tooltipContainer.LicenseKey = "00000000-0000-0000-0000-000000000000";
			this.tooltipContainer.ShowTooltipImmediately = true;
			this.tooltipContainer.BeforeTooltipDisplay += new DevComponents.DotNetBar.SuperTooltipEventHandler(this.tooltipContainer_BeforeTooltipDisplay);
			// 
			// FormulaEditorView
			// 
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.panelEx1);
			this.Controls.Add(this.panel1);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "FormulaEditorView";
			this.Size = new System.Drawing.Size(910, 391);
			this.Resize += new System.EventHandler(this.FormulaEditorView_Resize);
			this.Move += new System.EventHandler(this.FormulaEditorView_Move);
			this.panelEx1.ResumeLayout(false);
			this.panelEx1.PerformLayout();
			this.pnlExpressionContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.barInFocus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barNoFocus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barButtons)).EndInit();
			this.ResumeLayout(false);


		}
		#endregion Component Designer generated code
	#endregion Controls 

		#region Intellisense (2) 

		/// <summary>
		/// Opens the member list for one function group. Formulas lists the datasource's calculated
		/// measures, inserted as "[" + caption + "]"; other groups list functions of that type,
		/// inserted as "Name(" + ")". The list opens only when it has entries.
		/// </summary>
		protected void DisplayIntelliSensePopupList(UALIntelliSenseFunctionTypes intelliType)
        {
			this.UpdateFormulaStringWithExpression();
			// Formula entries carry the member as Tag so the list-closed handler can cache it.
			if(intelliType == UALIntelliSenseFunctionTypes.Formulas)
			{
				var manager = InformationSourceManagerDocument.GetManager();
                var dsDocument = manager.GetDataSource(this.txtExpression.DataSource);
                var cms = MetadataCache.Instance.GetCalculatedMeasures(dsDocument.DID);

				var set = this.txtExpression.IntelliPrompt.MemberList;
				set.Clear();

				IMetadataElement member = null;
				for(int i = 0; i < cms.Count; i++)
				{	member = cms[i];
					// Each entry inserts the caption between "[" and "]".
					set.Add(new IntelliPromptMemberListItem(member.Caption, IMAGE_CALCMEASURE, member.Caption, "[" + member.Caption, "]", member));
				}
				if(set.Count > 0)
					set.Show();
			}
			else
			{
				// Functions come from UALIntelliSense filtered by the chosen group.
				ArrayList funcs = UALIntelliSense.IntelliSense.GetFunctionsByType(intelliType);
				int imageIndex = 15;
				IntelliPromptMemberList set = this.txtExpression.IntelliPrompt.MemberList;
				// Function entries use the editor's reflection image list at index 15 and the
				// view's member list font.
				set.ImageList = SyntaxEditor.ReflectionImageList;
				set.Clear();
				set.Font = this.memberListFont;

				UALIntelliSenseFunction func = null;
				for(int i = 0; i < funcs.Count; i++)
				{
					func = funcs[i] as UALIntelliSenseFunction;
					// The description column shows the function's description.
					set.Add(new IntelliPromptMemberListItem(func.Name, imageIndex, UALIntelliSense.GetFunctionDescription(func.Name), func.Name + "(", ")"));
				}
				if(set.Count > 0)
					set.Show();
			}
        }

		/// <summary>
		/// Opens the main member list at the caret: measures first, then one folder entry per
		/// function group. A word already being typed is completed in place instead of opening the
		/// full list.
		/// </summary>
		protected void DisplayIntelliSensePopupList()
		{
			this.txtExpression.FormulaString.GetFunctionInfoAtOffset(this.txtExpression.Caret.Offset);

			IntelliPromptMemberList set = this.txtExpression.IntelliPrompt.MemberList;
			set.Sorted = false;
			set.Clear();


			var members = this.txtExpression.DataSource.MeasureDimensions[0].Levels[0].Members;
			IMetadataElement member = null;
			int imageIndex = 1;
			bool addBraceBefore = true;
			// The character before the caret is checked, clamped at 0 for a caret at the start.
			int endLocation = (this.txtExpression.Caret.Offset > 0) ? this.txtExpression.Caret.Offset - 1 : this.txtExpression.Caret.Offset;
			TextStream textStream = null;
			textStream = this.txtExpression.Document.GetTextStream(endLocation);
			// After a typed "[" the entries omit their own opening bracket.
			if(textStream.TokenText == "[")
				addBraceBefore = false;

			string returnStr = string.Empty;
			for(int i = 0; i < members.Count; i++)
			{
				member = members[i];
				returnStr = string.Empty;
				if(addBraceBefore)
					returnStr = "[" + member.Caption;
				else
					returnStr = member.Caption;
				// Each measure inserts its caption, with the closing "]" as the suffix.
				set.Add(new IntelliPromptMemberListItem(member.Caption, imageIndex, member.UniqueName, returnStr, "]", member));
			}

			// Group entries carry their function type as Tag, which the list-closed handler uses
			// to open the group's own list.
			imageIndex = IMAGE_FOLDER;
			IntelliPromptMemberListItem item = null;
			item = new IntelliPromptMemberListItem("All Functions", imageIndex, "List of all functions");
			item.Tag = UALIntelliSenseFunctionTypes.All;
			set.Add(item);
			item = new IntelliPromptMemberListItem("Set Functions", imageIndex, "Functions that return a set of members and can be used instead of explicit sets");
			item.Tag = UALIntelliSenseFunctionTypes.Set;
			set.Add(item);
			item = new IntelliPromptMemberListItem("Numeric Functions", imageIndex, "Functions that return a number");
			item.Tag = UALIntelliSenseFunctionTypes.Numeric;
			set.Add(item);
			item = new IntelliPromptMemberListItem("Member Functions", imageIndex, "Functions that return a single member and can be used instead of explicit members");
			item.Tag = UALIntelliSenseFunctionTypes.Member;
			set.Add(item);
			item = new IntelliPromptMemberListItem("Text Functions", imageIndex, "List of all functions that return text");
			item.Tag = UALIntelliSenseFunctionTypes.Text;
			set.Add(item);
            item = new IntelliPromptMemberListItem("Time Functions", imageIndex, "List of all functions that return a time member");
			item.Tag = UALIntelliSenseFunctionTypes.Time;
			set.Add(item);
            item = new IntelliPromptMemberListItem("Formulas", imageIndex, "List of all custom made formulas");
            item.Tag = UALIntelliSenseFunctionTypes.Formulas;
            set.Add(item);

			// Looks at the token that ends just before the selection end.
			var token = this.txtExpression.Document.GetTokenStream(this.txtExpression.Document.Tokens.IndexOf(txtExpression.SelectedView.Selection.EndOffset - 1)).Peek();
			if(token != null)
			{
				if(token.ID == 2)	// instead of token.Category == TokenCategory.Identifier
				{
					// Token ID 2 completes the partial word and returns without showing the whole
					// list.
					set.CompleteWord(token.StartOffset, token.Length);
					return;
				}
			}
			set.Show();
		}


		#endregion

		private void ShowIntelliScope(MeasuredValue mv, int offset, int width, bool showSmartTag)
		{
		}

	    #region Group By Dimensionality Methods

	    public AssignableCollection GetNonAggregatedScopeByDimensionality(AssignableCollection items)
	    {
			return null;
		}
			
		/// <summary>
		/// For each dimension of the measured value, asks for its scope by that dimension and then
		/// flattens it; returns the same instance it was given.
		/// </summary>
		private MeasuredValue TranslateAggregatedScopeIntoMembersScope(MeasuredValue mv)
		{
			for(int i = 0; i < mv.Dimensions.Count; i++)
			{
				mv.GetScopeByDimensionality(mv.Dimensions[i]);
				mv.FlattenScopeByDimensionality(mv.Dimensions[i]);
			}
			return mv;
		}

		#endregion

		#region IntelliScope Buttons / Popups (3) 

		/// <summary>
		/// Creates the scope popup on first use, wires its close handler and smart tag handle, then
		/// shows it over the data browser button's container for the formula's datasource.
		/// </summary>
		private void btnInsertUAL_MouseEnter(object sender, EventArgs e)
		{
            var manager = InformationSourceManagerDocument.GetManager();
            DataSourceDocument dsDocument = manager.GetDataSource(((MemberBase)this.formula).DataSource);

			// Created only once; later calls reuse it.
			if(this.scope == null)
			{
				scope = new global::LanveRel.InformationSharing.Views.MVScope.MVScope(GetEnvironment());
				scope.AfterClosed += new global::LanveRel.InformationSharing.Views.MVScope.MVScopeClosed(this.scope_AfterClosed);
				txtExpression.SetSmartTagHandle(this.scope.SmartTagHandle);
			}
			// The container's location is converted to screen coordinates to place the popup.
			var container = this.btnDataBrowser.ContainerControl as Control;
			Rectangle location = new Rectangle(this.PointToScreen(container.Location), container.Size);
			scope.ShowSmartTag(dsDocument, (MeasuredValue)null, location, "Scope Title");
		}

		private void btnInsertUALSubItem_PopupOpen(object sender, PopupOpenEventArgs e)
		{
		}

		/// <summary>
		/// Same caret lookup as txtExpression_Enter, but asks ShowIntelliScope for no smart tag.
		/// </summary>
		private void btnInsertUAL_Click(object sender, EventArgs e)
		{
			if(this.txtExpression.Caret.Offset != -1 && this.txtExpression.Text != "")
			{
				if(this.intelliParser == null || this.intelliParser.FormulaString.ExpandedValue != this.txtExpression.Text)
					this.SyncParser();

				int position = this.txtExpression.Caret.Offset;
				ParsedElementInfo elementInfo = this.intelliParser.GetMeasuredValueAt(this.txtExpression.Caret.Offset == 0 ? 0 : this.txtExpression.Caret.Offset >= this.txtExpression.Text.Length ? (this.txtExpression.Caret.Offset - 1) : this.txtExpression.Caret.Offset);
				if(elementInfo != null && elementInfo.Element != null && elementInfo.Element is MeasuredValue)
				{
					IMetadataElement newElement = (elementInfo.Element as MeasuredValue).Measure;
					if(newElement != this.currentSmartTagElementInFocus || this.currentSmartTagElementInFocus == null || (this.scope != null && !this.scope.Visible))
					{
						this.currentSmartTagElementInFocus = newElement;
						ShowIntelliScope(elementInfo.Element as MeasuredValue, elementInfo.Offset, elementInfo.Length, false);
					}
				}
				else
				{
					if(this.scope != null)
						this.scope.HidePopup();
				}
			}
		}

		#endregion

		/// <summary>
		/// Maps scrollbar events to editor scroll commands; other event types, such as thumb
		/// dragging, are ignored.
		/// </summary>
		private void scollBar1_Scroll(object sender, ScrollEventArgs e)
		{
			if(e.Type == ScrollEventType.SmallIncrement)//down arrow click
				this.txtExpression.SelectedView.ScrollDown();
			else if(e.Type == ScrollEventType.LargeIncrement)
				this.txtExpression.SelectedView.ScrollPageDown();
			else if(e.Type == ScrollEventType.SmallDecrement)//up arrow click
				this.txtExpression.SelectedView.ScrollUp();
			else if(e.Type == ScrollEventType.LargeDecrement)
				this.txtExpression.SelectedView.ScrollPageUp();
			else if(e.Type == ScrollEventType.First)
				this.txtExpression.SelectedView.ScrollToDocumentStart();
			else if(e.Type == ScrollEventType.Last)
				this.txtExpression.SelectedView.ScrollToDocumentEnd();
		}

		/// <summary>
		/// The insert menu is rebuilt from current metadata each time it opens.
		/// </summary>
		private void btnIntelliScope_PopupOpen(object sender, PopupOpenEventArgs e)
		{
			this.GenerateInsertButtons();
		}

		/// <summary>
		/// Records the hovered offset and mouse position for valid offsets only.
		/// </summary>
		private void txtExpression_TokenMouseEnter(object sender, EditorViewMouseEventArgs e)
		{
			if(e.HitTestResult.Offset != -1)
			{
				mouseHoverOffset = e.HitTestResult.Offset;
				mouseHoverLocation = e.Location;
			}
		}

		/// <summary>
		/// When the caret lands on a measure or calculated member, hides the scope popup and, if
		/// the consumer supports it, sends that element to the widget through its update command.
		/// Any exception is swallowed.
		/// </summary>
		private void txtExpression_SelectionChanged(object sender, SelectionEventArgs e)
		{
			try
			{
				this.caretLocationBeforeSmartTagClick = e.Selection.StartOffset;
				// Range selections are ignored; only a caret with start equal to end is examined.
				if(e.Selection.EndOffset == e.Selection.StartOffset)
				{
					IMetadataElement element = this.GetUALElementAtCaretPosition(this.caretLocationBeforeSmartTagClick);
					if(element != null && (element is IMeasure || element is CalculatedMember))
					{
						if(this.scope != null)
							this.scope.HidePopup();
						
						// Sent only when the consumer exposes this context command.
						if(this.dsConsumer != null && this.dsConsumer.ContextCommands.ContainsKey("UpdateWidgetWithCurrentUALExprssionInFormula"))
						{
							var command = this.dsConsumer.CreateContextCommand("UpdateWidgetWithCurrentUALExprssionInFormula") as UpdateWidgetWithCurrentUALExprssionInFormulaCommand;
                            var ual = new FormulaUALExpression();
							ual.UALExpressions.Add(element);

							// Members are sent as metadata expressions and dimensions as filters;
							// the type is left unset for other elements.
							if(element is IMember)
                                ual.UALTypes = UALExpressionForFormulaTypes.MetadataUAL;
							else if(element is IDimension)
                                ual.UALTypes = UALExpressionForFormulaTypes.Filter;
							command.UALExpressions.Add(ual);
							command.Execute();
						}
					}
					else
						this.currentSmartTagElementInFocus = null;
				}
			}
			catch
			{
			}
		}

	}
}
