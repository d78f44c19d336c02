/*
 * Connects a SyntaxEditor to an Evaluatable expression for highlighting, completion and error
 * squiggles. Once both are set and the expression has a data context, Bind loads a language
 * definition whose keyword, function and calculation lists are filled from the expression's member
 * scope, registers squiggle tagging and completion, copies the expression text into the editor and
 * subscribes to text and focus events. With syncing on, edits flow back into Evaluatable.Text.
 * While the editor has focus and auto-compiling is on, a timer revaluates squiggles; each edit
 * clears them and restarts the countdown, and losing focus stops the timer and revaluates once.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Xml;

using ActiproSoftware.Text;
using ActiproSoftware.Text.Implementation;
using ActiproSoftware.Windows.Controls.SyntaxEditor;
using ExpressionSyntax = LanveRel.InformationSourceManager.Expressions.Syntax;


using NQuery;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions
{
	public class SyntaxEditorLinker : System.ComponentModel.Component
	{
		/// <summary>
		/// Default delay in seconds before squiggles are revaluated, converted to milliseconds when
		/// the timer starts (2.0 gives 2000 ms).
		/// </summary>
		public const double AUTO_COMPILE_ELAPSED_INTERVAL = 2.0d;
		public const double SINGLE_LINE_HEIGHT = 20.0d;

		private SyntaxEditor _syntaxEditor;
		private Evaluatable _evaluatable;
		private LanveRel.InformationSourceManager.Expressions.Syntax.Functions _functions;
		private LanveRel.InformationSourceManager.Expressions.Syntax.Calculations _calculations;
		/// <summary>
		/// True after Bind has loaded the language and subscribed to editor events; it prevents a
		/// second subscription and makes Unbind a no-op when nothing is wired.
		/// </summary>
		private bool _bound;
		private bool _enableAutoPopupAfterDot;
		private bool _enableAutoPopupAfterCharacter;
		private NQuery.SourceLocation _parameterInfoLocation;
		private SquiggleTagger _squiggles;

		private bool _enableAutoReplace = true;
		private bool _enableAutoPopupAfterParenthesis = true;

		private bool _isEvaluatableSyncWithEditor = true;
		private bool _isAutoCompiling = true;
		private double _autoCompileInterval = AUTO_COMPILE_ELAPSED_INTERVAL;

		/// <summary>
		/// Exists only while the editor has focus with auto-compiling on; null means no revaluation
		/// is scheduled, and the text-change handler then skips the restart.
		/// </summary>
		private System.Windows.Forms.Timer _timer;

		private System.ComponentModel.IContainer components;

		#region constructors

		private SyntaxEditorLinker()
		{
			this.InitializeComponent();
		}

		public SyntaxEditorLinker(SyntaxEditor syntaxEditor)
			: this()
		{
			SyntaxEditor = syntaxEditor;
		}

		/// <summary>
		/// Gets the code squiggle tagger.
		/// </summary>
		protected SquiggleTagger Squiggles
		{
			get
			{
				// Created on first access from the current editor document and expression; later
				// changes to either do not replace it.
				if (_squiggles == null)
				{
					_squiggles = new SquiggleTagger(SyntaxEditor.Document, Evaluatable);
				}
				return _squiggles;
			}
		}

		protected bool CanBind
		{
			get
			{
				// A missing data context defers binding until the expression raises
				// DataContextChanged, whose handler checks this again.
				return (_syntaxEditor != null) && (Evaluatable != null) && (Evaluatable.DataContext != null) && !_bound;
			}
		}

		#endregion

		#region public properties

		#region EnableAutoPopupAfterCharacter

		public bool EnableAutoPopupAfterCharacter
		{
			get
			{
				return _enableAutoPopupAfterCharacter;
			}
			set
			{
				_enableAutoPopupAfterCharacter = value;
			}
		}

		#endregion

		#region IsEvaluatableSyncWithEditor

		public bool IsEvaluatableSyncWithEditor
		{
			get
			{
				return _isEvaluatableSyncWithEditor;
			}
			set
			{
				_isEvaluatableSyncWithEditor = value;
			}
		}

		#endregion

		#region IsAutoCompiling

		public bool IsAutoCompiling
		{
			get
			{
				return _isAutoCompiling;
			}
			set
			{
				_isAutoCompiling = value;
			}
		}

		#endregion

		#region AutoCompileInterval

		/// <summary>
		/// In seconds; it is read only when the editor gains focus, so a change takes effect on the
		/// next focus.
		/// </summary>
		public double AutoCompileInterval
		{
			get
			{
				return _autoCompileInterval;
			}
			set
			{
				_autoCompileInterval = value;
			}
		}

		#endregion

		#region SyntaxEditor

		/// <summary>
		/// Gets or sets the expression TextBox.
		/// </summary>
		public SyntaxEditor SyntaxEditor
		{
			get
			{
				return _syntaxEditor;
			}
			set
			{
				// Assigning the same editor returns early, so the language is not torn down and
				// rebuilt.
				if (value == SyntaxEditor)
					return;

				// Unbind runs before the field changes because it removes handlers through the
				// current editor reference.
				Unbind();

				_syntaxEditor = value;

				if (CanBind)
					Bind();
			}
		}

		#endregion

		#region Evaluatable

		/// <summary>
		/// Gets or sets the evaluatable expression.
		/// </summary>
		public Evaluatable Evaluatable
		{
			get
			{
				return _evaluatable;
			}
			internal set
			{
				// Detach from the old expression so its compilation and data-context events stop
				// reaching this linker.
				if (Evaluatable != null)
				{
					Evaluatable.DataContextChanged -= new EventHandler<EventArgs>(evaluatable_DataContextChanged);
					Evaluatable.CompilationFailed -= new EventHandler<CompilationFailedEventArgs>(evaluatable_CompilationFailed);
					Evaluatable.CompilationSucceeded -= new EventHandler<EventArgs>(evaluatable_CompilationSucceeded);
				}

				Unbind();

				_evaluatable = value;

				if (Evaluatable != null)
				{
					Evaluatable.DataContextChanged += new EventHandler<EventArgs>(evaluatable_DataContextChanged);
					Evaluatable.CompilationFailed += new EventHandler<CompilationFailedEventArgs>(evaluatable_CompilationFailed);
					Evaluatable.CompilationSucceeded += new EventHandler<EventArgs>(evaluatable_CompilationSucceeded);
				}

				if (CanBind)
					Bind();
			}
		}

		#endregion

		#region Functions

		public LanveRel.InformationSourceManager.Expressions.Syntax.Functions Functions
		{
			get
			{
				if (_functions == null)
				{
					// With no explicit set, the shared Instance is used; assigning null restores
					// that default.
					return LanveRel.InformationSourceManager.Expressions.Syntax.Functions.Instance;
				}
				return _functions;
			}
			set
			{
				_functions = value;
			}
		}

		#endregion

		#region Calculations

		public LanveRel.InformationSourceManager.Expressions.Syntax.Calculations Calculations
		{
			get
			{
				if (_calculations == null)
				{
					return LanveRel.InformationSourceManager.Expressions.Syntax.Calculations.Instance;
				}
				return _calculations;
			}
			set
			{
				_calculations = value;
			}
		}

		#endregion

		#endregion

		#region private helpers

		private void SetupLanguage()
		{
			this.SyntaxEditor.Document.OutliningMode = ActiproSoftware.Windows.Controls.SyntaxEditor.Outlining.OutliningMode.Manual;

			//Setup the language for the SyntaxEditor
			using (Stream languageStream = GetLanguageFileStream())
			{
				if (languageStream != null)
				{
					//Create and load a serializer that allows a language definition to be
					//  serialized back and forth from XML.
					SyntaxLanguageDefinitionSerializer serializer = new SyntaxLanguageDefinitionSerializer();

					//Load the language definition from the stream.
					SyntaxEditor.Document.Language = serializer.LoadFromStream(languageStream);

					// The next line expects the tagger to be available from the document's
					// Properties under its own type straight after registration, and points it at
					// the expression to check.
					SyntaxEditor.Document.Language.RegisterService<CodeDocumentTaggerProvider<SquiggleTagger>>(new CodeDocumentTaggerProvider<SquiggleTagger>(typeof(SquiggleTagger)));
					(SyntaxEditor.Document.Properties[typeof(SquiggleTagger)] as SquiggleTagger).Query = this.Evaluatable;

					// The completion provider captures the current Evaluatable, Functions and
					// Calculations; changes made to them later only take effect on the next Bind.
					SyntaxEditor.Document.Language.RegisterService<UalCompletionProvider>(new UalCompletionProvider(this.Evaluatable, this.Functions, this.Calculations));
				}
			}

			// Without a loaded definition the editor falls back to plain text, so
			// GetSquiggleTagger can later return null.
			if (SyntaxEditor.Document.Language == null)
				SyntaxEditor.Document.Language = SyntaxLanguage.PlainText;
		}

		private Stream GetLanguageFileStream()
		{
			XmlDocument langDefXml = null;
			// The resource name must match the embedded file's namespace-qualified path.
			using (Stream objStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Prism.Applications.Desktop.Common.Views.DataFormatting.Expressions.ExpressionLanguage.langdef"))
			{
				//Load the language definition XML from the stream.
				langDefXml = new XmlDocument();
				langDefXml.Load(objStream);
			}
			XmlNamespaceManager ns = new XmlNamespaceManager(langDefXml.NameTable);
			ns.AddNamespace("ns", "http://schemas.actiprosoftware.com/langdef/1.0");
			// Needs Evaluatable to be set, because the scope comes from its code assistance
			// context.
			ExpressionSyntax.ExpressionScopeInfo scopeInfo = GetScopeInfo();

			//Keyword
			string sKeywordPath = "/ns:LanguageDefinition/ns:LanguageDefinition.Lexer/ns:DynamicLexer/ns:State[@Key='Default']/ns:ExplicitPatternGroup[@TokenKey='Keyword']/ns:ExplicitPatterns";
			XmlNode nodeKeyword = langDefXml.SelectSingleNode(sKeywordPath, ns);
			// Replacing the pattern text makes the lexer highlight the names the expression
			// currently knows; SelectSingleNode returns null if the path does not match, so the
			// definition must keep these elements.
			nodeKeyword.InnerText = scopeInfo.GetKeywords();

			//Function
			string sFunctionPath = "/ns:LanguageDefinition/ns:LanguageDefinition.Lexer/ns:DynamicLexer/ns:State[@Key='Default']/ns:ExplicitPatternGroup[@TokenKey='Function']/ns:ExplicitPatterns";
			XmlNode nodeFunction = langDefXml.SelectSingleNode(sFunctionPath, ns);
			nodeFunction.InnerText = scopeInfo.GetFunctions();

			//Calculation
			string sCalculationPath = "/ns:LanguageDefinition/ns:LanguageDefinition.Lexer/ns:DynamicLexer/ns:State[@Key='Default']/ns:ExplicitPatternGroup[@TokenKey='Calculation']/ns:ExplicitPatterns";
			XmlNode nodeCalculation = langDefXml.SelectSingleNode(sCalculationPath, ns);
			nodeCalculation.InnerText = scopeInfo.GetCalculations();

			// The edited XML is saved to memory and rewound so the serializer reads from the
			// start; the caller disposes it through its using block.
			MemoryStream memoryStream = new MemoryStream();
			langDefXml.Save(memoryStream);
			memoryStream.Position = 0;

			return memoryStream;
		}

		private void EnsureBound()
		{
			// Throws if either side is missing; otherwise binds without checking the data context,
			// unlike CanBind.
			if (_syntaxEditor == null)
				throw new InvalidOperationException("The SyntaxEditor property has not been initialized.");
			if (Evaluatable == null)
				throw new InvalidOperationException("The Evaluatable property has not been initialized.");

			if (!_bound)
				Bind();
		}

		private void Bind()
		{
			if (_bound)
				return;

			SetupLanguage();

			SyntaxEditor.DocumentTextChanged += new EventHandler<ActiproSoftware.Windows.Controls.SyntaxEditor.EditorSnapshotChangedEventArgs>(_syntaxEditor_DocumentTextChanged);
			((UIElement)SyntaxEditor).GotFocus += new RoutedEventHandler(SyntaxEditor_GotFocus);
			((UIElement)SyntaxEditor).LostFocus += new RoutedEventHandler(SyntaxEditor_LostFocus);

			// This runs after the text handler is subscribed, so any DocumentTextChanged it raises
			// reaches that handler, which may write the same text back to the expression.
			_syntaxEditor.Text = Evaluatable.Text;

			_bound = true;
		}

		private void Unbind()
		{
			// Only event handlers are removed; the loaded language and any running timer stay as
			// they are.
			if (!_bound)
				return;

			_syntaxEditor.DocumentTextChanged -= new EventHandler<ActiproSoftware.Windows.Controls.SyntaxEditor.EditorSnapshotChangedEventArgs>(_syntaxEditor_DocumentTextChanged);
			((UIElement)SyntaxEditor).GotFocus -= new RoutedEventHandler(SyntaxEditor_GotFocus);
			((UIElement)SyntaxEditor).LostFocus -= new RoutedEventHandler(SyntaxEditor_LostFocus);

			_bound = false;
		}

		private ExpressionSyntax.ExpressionScopeInfo GetScopeInfo()
		{
			ExpressionSyntax.ExpressionScopeInfoBuilder expressionScopeInfoBuilder = new ExpressionSyntax.ExpressionScopeInfoBuilder();

			ICodeAssistanceContextProvider contextProvider = Evaluatable.GetCodeAssistanceContextProvider();
			// An empty location asks for every member visible in the expression, which the builder
			// sorts into keywords, functions and calculations.
			IMemberCompletionContext memberCompletionContext = contextProvider.ProvideMemberCompletionContext(SourceLocation.Empty);
			memberCompletionContext.Enumerate(expressionScopeInfoBuilder);
			return expressionScopeInfoBuilder.ScopeInfo;
		}

		#endregion

		#region Evaluatable event handlers

		private void evaluatable_DataContextChanged(object sender, EventArgs e)
		{
			// Rebinding reloads the language, so highlighting and completion reflect the members
			// of the new data context.
			Unbind();
			if (CanBind)
				Bind();
		}

		private void evaluatable_CompilationFailed(object sender, CompilationFailedEventArgs e)
		{
		}

		private void evaluatable_CompilationSucceeded(object sender, EventArgs e)
		{
		}

		#endregion

		#region SyntaxEditor event handlers

		private void SyntaxEditor_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			this.SyntaxEditor.Loaded -= new RoutedEventHandler(SyntaxEditor_Loaded);
			RevaluateSquiggles();
		}

		private void SyntaxEditor_LostFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			// A null timer means auto-compiling was off when focus arrived, so there is nothing to
			// stop.
			if (_timer == null)
				return;

			_timer.Tick -= new EventHandler(_timer_Tick);
			_timer.Stop();
			// The timer is discarded so the next focus creates a fresh one, then the final text is
			// checked once.
			_timer = null;

			RevaluateSquiggles();
		}

		private void SyntaxEditor_GotFocus(object sender, System.Windows.RoutedEventArgs e)
		{
			if (!this.IsAutoCompiling)
				return;

			if (_timer == null)
			{
				_timer = new System.Windows.Forms.Timer();
				_timer.Tick += new EventHandler(_timer_Tick);
			}
			// Fractional milliseconds are truncated; a value under 1 ms, such as 0 seconds, makes
			// the Interval setter throw.
			_timer.Interval = (int)TimeSpan.FromSeconds(this.AutoCompileInterval).TotalMilliseconds;
			_timer.Start();
		}

		private void _syntaxEditor_DocumentTextChanged(object sender, ActiproSoftware.Windows.Controls.SyntaxEditor.EditorSnapshotChangedEventArgs e)
		{
			// Edits are ignored until the editor has a data context and is loaded, so text set
			// earlier is not written back to the expression.
			if (SyntaxEditor.DataContext == null)
				return;

			if (SyntaxEditor == null || !SyntaxEditor.IsLoaded)
				return;

			if (this.IsEvaluatableSyncWithEditor)
			{
				if (Evaluatable != null && SyntaxEditor != null)
				{
					Evaluatable.Text = e.NewSnapshot.Text;
				}
			}

			if (this.IsAutoCompiling)
			{
				if (_timer != null)
				{
					// Stop then Start restarts the countdown, so revaluation waits for a pause in
					// typing: with a 2 s interval and a keystroke every second, nothing is
					// revaluated until typing stops for 2 s; clearing hides markers that no longer
					// match the edited text.
					_timer.Stop();
					ResetSquiggles();
					_timer.Start();
				}
			}
		}

		private void _syntaxEditor_GotFocus(object sender, System.EventArgs e)
		{
			if (!this.IsAutoCompiling)
				return;

			if (_timer == null)
			{
				_timer = new System.Windows.Forms.Timer();
				_timer.Tick += new EventHandler(_timer_Tick);
			}
			// Same steps as SyntaxEditor_GotFocus: a timer is created once and restarted with the
			// current interval.
			_timer.Interval = (int)TimeSpan.FromSeconds(this.AutoCompileInterval).TotalMilliseconds;
			_timer.Start();
		}

		private void _timer_Tick(object sender, EventArgs e)
		{
			// Each tick revaluates again, so squiggles refresh every interval for as long as the
			// editor keeps focus.
			RevaluateSquiggles();
		}

		private void _syntaxEditor_LostFocus(object sender, System.EventArgs e)
		{
			if (_timer == null)
				return;

			_timer.Tick -= new EventHandler(_timer_Tick);
			_timer.Stop();
			_timer = null;

			RevaluateSquiggles();
		}

		private void _syntaxEditor_IntelliPromptMemberListClosed(object sender, CancelEventArgs e)
		{
		}

		#endregion

		#region SquiggleTagger

		private void RevaluateSquiggles()
		{
			SquiggleTagger squiggleTagger = GetSquiggleTagger();
			// No tagger exists when the document fell back to plain text.
			if (squiggleTagger == null)
				return;

			squiggleTagger.Revaluate();
		}

		private SquiggleTagger GetSquiggleTagger()
		{
			// Reads the instance the language registered on the document, not the lazily created
			// Squiggles property.
			return SyntaxEditor.Document.Properties[typeof(SquiggleTagger)] as SquiggleTagger;
		}

		private void ResetSquiggles()
		{
			SquiggleTagger squiggleTagger = GetSquiggleTagger();
			if (squiggleTagger == null)
				return;

			squiggleTagger.Clear();
		}

		#endregion

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			// Unbind runs here only when disposing and the container is non-null.
			if (disposing && (components != null))
			{
				components.Dispose();
				Unbind();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

	}
}
