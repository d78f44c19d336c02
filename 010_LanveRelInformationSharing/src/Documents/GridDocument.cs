/*
 * Drives a pivot-style grid widget. A Report holds the rendered matrix and its row, column and
 * background sets, while a WidgetData model keeps the same sets in ROWS, COLUMNS, BG and measures
 * panels for the widget editor and the query builder. Most behaviour runs in
 * OnCommandExecutionFinished, which reacts to finished commands by refreshing, formatting totals,
 * applying theme colours, rebuilding the widget data after a batch panel update, or inserting and
 * replacing formula members. Query results come back through UpdateQueriable and are loaded into
 * the report either from an OLAP reader or through a local aggregation path. The
 * _isUpdatingWidgetData flag silences Data_MetadataChanged while this class edits panels itself,
 * and the report supplied by SetElementData is read almost everywhere without a null check, so
 * that call must come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Appearance.Styles;
using LanveRel.GridServices.Matrix;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Common;
using LanveRel.InformationSharing.Documents.Widgets.Grid.Selection;
using LanveRel.InformationSharing.Views.WidgetDataEditor;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Builders;
using LanveRel.IntelliAppServices.Data.DataMarks;
using LanveRel.IntelliAppServices.Data.QueryOperations;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Expressions.DataContext;
using LanveRel.InformationSourceManager.MetadataRefresh;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas;
using Prism.Libraries.QuestionComposition;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Parsing;
using Prism.Libraries.QuestionComposition.Parsing.Calculations;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Drawing.Theme;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Sorting;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Common.Timers;
using IVisualFormatProvider = LanveRel.GridServices.IVisualFormatProvider;

namespace LanveRel.InformationSharing.Documents {
    /// <summary>
    /// Represents a grid document.
    /// </summary>
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.PopulateNextPagesCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.InsertSetIntoDimensionCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.CreateBackgroundWidgetCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ExportQADataToExcelWithDialogCommand")]
    [AttachContextCommandAttribute(typeof(LanveRel.InformationSharing.Commands.AutoSizeWidth))]
    [AttachContextCommandAttribute(typeof(LanveRel.InformationSharing.Commands.AutoSizeHeight))]
    [AttachContextCommandAttribute(typeof(LanveRel.InformationSharing.Commands.AutoSizeBoth))]
    [AttachContextCommandAttribute(typeof(LanveRel.InformationSharing.Commands.AutoSizeNone))]
    [AttachContextCommandAttribute(typeof(LanveRel.Visualization.Canvas.Commands.FitToPageCommand))]
    [AttachContextCommandAttribute(typeof(LanveRel.Visualization.Canvas.Commands.FitToVisibleAreaCommand))]
    [AttachContextCommandAttribute("LanveRel.IntelliAppServices.WidgetMetadataChangedCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.RestartGridCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.PopulateReportCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AddFormulaIntoRepositoryCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ShowWidgetQueryCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AddUALExpressionCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.UpdateUALExpressionCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.PreviewUALExpressionFromWidgetCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.UpdateWidgetWithCurrentUALExprssionInFormulaCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AddNewFormulaCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.EditFormulaCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.UpdateFormulaCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.CheckFormulaCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TotalSumCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TotalAverageCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TotalCountCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TotalMinCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.TotalMaxCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.RenameRangeCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.EditGridInFullScreenCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.EditGridInCanvasCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SelectRangesCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SelectRangesPositionsCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SelectValueRangesCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.FreezeGridViewCommand")]
    [AttachContextCommandAttribute("LanveRel.IntelliAppServices.ChangeWidgetDataCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.EditWidgetDataCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.UpdateWidgetDataCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.BatchUpdateWidgetDataCommand")]
    [AttachContextCommandAttribute(typeof(CopyWidgetDataToClipboard))]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AddSetCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.InsertSetCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ReplaceSetCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ApplySetFilterCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ClearSetFilterCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SortCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SortOptionsCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.RemoveMemberCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.HideSelectedMembersCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.KeepOnlySelectedMembersCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ExpandMemberCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.CollapseMemberCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.RefreshGridCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.DettachPivotPartCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.RefreshGridValuesCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AttachIndicatorToMeasureCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.CellFormattingGridVerticalDataBarsCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.CellFormattingGridHorizontalDataBarsCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SetDateTimeStylePreviewCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AutoSizeColumnCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AutoSizeRowCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AutoSizeColumnsAndRowsCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeFontColorCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeBackColorCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeBorderColorCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeBorderStylesSelectionCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.IntelliTheme.ChangeBorderWidthsSelectionCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.Commands.SetChildrenInContextCommand")]
    [AttachContextCommandAttribute("Prism.Runtime.AES.Commands.UpdateDocumentsUICommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SwitchWidgetDocumentToExcelCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ExportWidgetsToExcelCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.AddNewQuickFormulaCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.SaveAsTemporaryExcelCommand")]
    [AttachContextCommandAttribute("LanveRel.InformationSharing.Commands.ExportQADataToExcelCommand")]
    public class GridDocument : SelectionWidgetDocument, IDatasourceConsumer, IPlaceholderResolver, IPrismMetadataOwner, IWidgetV2, ISelectionWidget, IQueriable, IIntelliDataObject, IEnabled, IAutoSize, IVisualFormatProvider
    {
        #region Members

        /// <summary>
        /// Gets the default root node name nde.
        /// </summary>
        public const string _RootNode = "Grid";

        /// <summary>
        /// Gets the gridview closed command constant.
        /// </summary>
        public const string SetViewClosedCommand = "SetViewClosed";
        
        private CalculatedMember currentFormula;
        protected MatrixRangeCollection selectedMemberRanges = new MatrixRangeCollection();
        // Selection controller for the grid cells; every constructor creates it, and
        // ClearSelection, SetSelection and CurrentValue work through it.
        private Selector _selector = null;
        private bool oIsInQueryErrorState;
        // Id of the attached data source document. Restart clears it and a batch update sets it
        // from the data source of the updated sets; while it is null or empty, CurrentValue
        // returns null.
        private string dataSourceDID;
        // Last enabled state pushed to the command lists by the Enabled setter. It starts false,
        // so the first assignment of true turns every command on, and later assignments of the
        // same value leave the commands alone.
        private bool dataSourceEnabled = false;
        // The grid's element data, assigned only by SetElementData; the getters and command
        // handlers below read it directly.
        protected Report report;
        protected int calculationsCounter;
        // Suffix counter for GenerateNewFormulaName; one constructor seeds it, and the others
        // leave it at zero.
        protected int newFormulaCounter;
        protected Hashtable oGridParts;
        protected bool oIsFreeFormed;
        protected bool enabled;
        // Last result handed to UpdateQueriable, stored even when it is a query error. The
        // EndUpdateCommand branch of OnCommandExecutionFinished does nothing until it is set.
        private IIntelliQuery intelliQuery;
        // Set when a batch widget data update reaches the report refresh stage;
        // dataChangedSinceLastBatch keeps that command's DataChanged value.
        private bool originatedFromBatchUpdateCmd;
        private bool dataChangedSinceLastBatch;
        // True after a pivot batch update found an empty column panel and put a generated
        // placeholder column in its place.
        protected bool hasNoColumnsInPanels;
        protected bool hasNoRowsInPanels;
        private bool _isInScopeHierarchy;
        // Re-entrancy guard: while it is true, Data_MetadataChanged ignores widget data metadata
        // events. Each place in this class that edits panels raises it before the edit and lowers
        // it after, so the document's own panel changes do not trigger a second metadata refresh.
        internal bool _isUpdatingWidgetData;
        // Every constructor sets this to ScopeBindings.None.
        private ScopeBindings _scopeBinding;
        protected HiPerfTimer timer = new HiPerfTimer();

        /// <summary>
        /// Gets the associated data source document.<br/>
        /// If the data source document is not attached null is returned.
        /// </summary>
        public DataSourceDocument DataSourceDocument
        {
            get
            {
                // Looked up from the information source manager on every read rather than cached,
                // so it reflects the current attachment and can be null.
                return InformationSourceManagerDocument.GetManager().GetDataSource(this);
            }
        }

        /// <summary>
        /// Gets all the sets used by the grid.
        /// </summary>
        public IAssignableEnumerator AssignablesEnumerator
        {
            get
            {
                // Merges every set the grid uses into one dictionary: dimension sets first, then
                // matrix sets, original sets, background sets and filter sets. An entry is added
                // only if its UniqueID is not present yet, so the first source wins. A set whose
                // id appears in both Sets and FilterSets is returned once, as the instance from
                // Sets.
                AssignableDictionary assignables = new AssignableDictionary();
                assignables.AddRange((IAssignableEnumerator)report.DimensionSets);

                for (int i = 0; i < report.Matrix.Sets.Count; i++)
                {
                    if (!assignables.Contains(report.Matrix.Sets[i].UniqueID))
                        assignables.Add(report.Matrix.Sets[i]);
                }

                for (int i = 0; i < report.Matrix.OriginalSets.Count; i++)
                {
                    if (!assignables.Contains(report.Matrix.OriginalSets[i].UniqueID))
                        assignables.Add((IAssignable)report.Matrix.OriginalSets[i]);
                }

                for (int i = 0; i < report.Matrix.BackgoundSets.Count; i++)
                {
                    if (!assignables.Contains(report.Matrix.BackgoundSets[i].UniqueID))
                        assignables.Add(report.Matrix.BackgoundSets[i]);
                }

                SetCollection filterSets = report.Matrix.FilterSets;
                for (int i = 0; i < filterSets.Count; i++)
                {
                    if (!assignables.Contains(filterSets[i].UniqueID))
                        assignables.Add((IAssignable)filterSets[i]);
                }

                return assignables;
            }
        }

        /// <summary>
        /// Gets or sets the id of the attached data source document.
        /// </summary>
        public string DataSourceDID
        {
            get
            {
                return dataSourceDID;
            }
            set
            {
                dataSourceDID = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the grid and its commands are enabled.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // The element refresh runs only on an actual change, as an invalidate-only repaint
                // with no undo entry.
                if (enabled != value)
                {
                    enabled = value;
                    RefreshElementCommand cmd = this.CreateContextCommand("Element_Refresh") as RefreshElementCommand;
                    cmd.SupportUndo = false;
                    cmd.InvalidateOnly = true;
                    cmd.Execute();
                }

                enabled = value;

                // Command enabling is tracked separately in dataSourceEnabled, so both lists are
                // walked only when the new value differs from the one last pushed to them.
                if (dataSourceEnabled == value)
                    return;

                dataSourceEnabled = value;

                // The document commands and the context commands both follow the same flag.
                for (int i = 0; i < _commands.Count; i++)
                    _commands[i].Enabled = dataSourceEnabled;

                for (int i = 0; i < _contextCommands.Count; i++)
                    _contextCommands[i].Enabled = dataSourceEnabled;
            }
        }

        public bool SupportUALFormulaExpression
        {
            get
            {
                return true;
            }
        }

        public IMetadataElement UALFormulaExpression
        {
            get
            {
                // Walks the selected ranges in order and returns the member of the first
                // MemberRange whose member is a CalculatedMember. With no selection, or no such
                // range, the result is null.
                if (report.Matrix.SelectedRanges.Count > 0)
                {
                    MemberRange memberRange = null;
                    for (int i = 0; i < report.Matrix.SelectedRanges.Count; i++)
                    {
                        if (report.Matrix.SelectedRanges[i] is MemberRange)
                        {
                            memberRange = report.Matrix.SelectedRanges[i] as MemberRange;

                            if (memberRange.Member is CalculatedMember)
                                return memberRange.Member;

                            if (memberRange.Member is IMeasure)
                            {
                                IDimension dimension = memberRange.Member.ParentDimension;
                                dimension.CreateCalculatedMember(((IMetadataElement)memberRange.Member).Caption);
                            }
                        }
                    }
                }
                return null;
            }
            set
            {
                this.CreateContextCommand("UpdateFormula");
            }
        }

        // Chooses or builds the formula to preview for the selected element and runs the
        // PreviewUALExpressionFromWidget command with it. A measure gets a new calculated member
        // that wraps it; a calculated member is previewed as it stands; a plain member or null
        // only sets the focus mode. The branches are tested in order, so an element that matches
        // several types takes the first matching branch. Returns true only when a formula was
        // passed to the command.
        private bool PreviewUALExpression(IMetadataElement element, bool inEditMode)
        {
            PreviewUALExpressionFromWidgetCommand cmd = this.CreateContextCommand("PreviewUALExpressionFromWidget") as PreviewUALExpressionFromWidgetCommand;
            CalculatedMember formula = null;
            string formulaString = string.Empty;

            if (element is IMeasure)
            {
                IMeasure measure = element as IMeasure;
                formula = measure.ParentDimension.CreateCalculatedMember(element.Caption, measure.ParentLevel);
                // The formula text is the caption in square brackets. A measure captioned Sales
                // gives [Sales], which is also stored in Tag and used as the cache key below.
                formulaString = "[" + element.Caption + "]";
                formula.Tag = formulaString;

                // The UAL cache maps formula text to the element it names. The entry is added only
                // when the key is absent, because Dictionary.Add throws on a duplicate key and the
                // same measure can be previewed many times.
                Dictionary<string, IMetadataElement> ualMap = DataSourceDocument.UALCache.Map;
                IMetadataElement existing = null;
                if (!ualMap.TryGetValue(formulaString, out existing))
                    ualMap.Add(formulaString, element);

                // The parse tree binds the bracketed text to the measure, the text is inserted as
                // the whole formula string, and Build produces a formula that refers only to that
                // measure.
                CalcParseTree parseTree = new CalcParseTree(formula.DataSource);
                parseTree.BoundObjectDefinitions.Add(formulaString, element);
                parseTree.FormulaString.Insert(0, formulaString);
                formula.Formula = parseTree.Build();

                cmd.FocusMode = FormulaFocusMode.InFocus;
            }
            else if (element is CalculatedMember)
            {
                formula = element as CalculatedMember;
                formulaString = formula.Formula.FormulaString;
                formula.Tag = formulaString;

                cmd.FocusMode = FormulaFocusMode.InFocus;
            }
            else if (element is IMember)
            {
                cmd.FocusMode = FormulaFocusMode.NoFocus;
            }
            else if (element == null)
            {
                cmd.FocusMode = FormulaFocusMode.NoFocus;
            }

            // Edit mode overrides whichever focus mode the element type chose.
            if (inEditMode)
                cmd.FocusMode = FormulaFocusMode.InEditMode;

            // With a formula, the command receives it, this grid and the original element.
            // Otherwise it runs with no arguments so the preview is still updated, and the method
            // reports false.
            if (formula != null)
            {
                cmd.Execute(formula, this, new object[] { element });
                return true;
            }

            cmd.Execute();
            return false;
        }

        /// <summary>
        /// Gets the selection controller of the grid.
        /// </summary>
        public Selector Selector
        {
            get
            {
                return _selector;
            }
        }

        // Every constructor sets this to true.
        public bool IsAutoUpdateEnabled
        {
            get;
            set;
        }

        public ScopeBindings ScopeBinding
        {
            get
            {
                return _scopeBinding;
            }
            set
            {
                // Same-value assignments are ignored, and no property change is raised while the
                // document is initializing.
                if (_scopeBinding == value)
                    return;

                _scopeBinding = value;

                if (!base.IsInitializing)
                    base.RaisePropertyChanged("ScopeBinding");
            }
        }

        public IntelliValueType SelectionType
        {
            get
            {
                // Selections from this grid are always published as tuples.
                return IntelliValueType.Tuple;
            }
        }

        public bool ClearSelection(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            // The backup is cleared even when there is nothing to clear. An empty selector returns
            // false with no repaint and no propagation. Otherwise the selection is cleared, the
            // grid is repainted, and the query manager updates linked widgets as the three flags
            // request.
            Selector.ClearBackup();

            if (Selector.IsEmpty)
                return false;

            Selector.Clear(false);
            this.CreateContextCommand("Element_Refresh").Execute();
            Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            return true;
        }

        /// <summary>
        /// Selects the members of a tuple value in the grid (as ChartDocument does for its points),
        /// repaints and passes the change on. Other values, or members the grid does not show,
        /// leave nothing selected and report no change.
        /// </summary>
        public bool SetSelection(SelectionChangedSources source, IntelliValue value, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh)
        {
            // Returns false before touching the selector's backup when there is no tuple value or
            // no selector.
            if (value == null || !value.IsTuple || Selector == null)
                return false;
            Selector.ClearBackup();
            // Only a successful selection repaints and propagates; a tuple whose members are not
            // in the grid leaves nothing to refresh.
            bool result = Selector.SelectMembers(value.ValueAsTuple);
            if (result)
            {
                this.CreateContextCommand("Element_Refresh").Execute();
                Root.IntelliApp.QueryManager.ChangeWidgetsData(this, updateOutgoingWidgets, updateScopeHierarchy, refresh);
            }
            return result;
        }

        public IntelliValue CurrentValue
        {
            get
            {
                // No value is published unless the selector holds data cells, a data source id is
                // set, and at least one row or column dimension exists.
                if (Selector == null || !Selector.IsDataSelection || string.IsNullOrEmpty(dataSourceDID) || GetDimensions(PanelType.X | PanelType.Y).Count == 0)
                    return null;

                SetCollection groups = null;
                // Groups are built only when the matrix has values and is not a single empty
                // value. For one value whose Value is empty, groups stays null and an IntelliValue
                // with no groups is still returned.
                if (report.Matrix.Values != null && report.Matrix.Values.Length != 0)
                {
                    if (report.Matrix.Values.Length != 1 || !string.IsNullOrEmpty(report.Matrix.Values[0].Value))
                    {
                        SetCollection ungroupedSets = new SetCollection();
                        // Selected members that can be grouped become groups; those that cannot
                        // are collected in ungroupedSets and appended afterwards, so both kinds
                        // appear in the published value.
                        groups = SetTools.CreateGroups(Selector.GetSelectedMembers(false, true, ungroupedSets), false);
                        groups.Add(ungroupedSets.OfType<Set>());
                    }
                }

                return new IntelliValue(this, groups);
            }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the GridDocument class.
        /// </summary>
        /// <param name="title">Document title.</param>
        /// <param name="parent">Document parent.</param>
        /// <param name="layoutStyle">Layout style.</param>
        public GridDocument(string title, IDocument parent, ReportLayoutStyle layoutStyle)
            : this(title, parent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the GridDocument class.
        /// </summary>
        /// <param name="parent">Document parent.</param>
        public GridDocument(IDocument parent)
            : this(string.Empty, parent)
        {
        }

        /// <summary>
        /// Initializes a new instance of the GridDocument class.
        /// </summary>
        /// <param name="title">Document title.</param>
        /// <param name="parent">Document parent.</param>
        public GridDocument(string title, IDocument parent)
            : base(title, parent )
        {
            // Only this constructor also creates memberRangesDocument, sets AutoSize and disables
            // the full-screen and canvas edit commands; the other constructors leave
            // memberRangesDocument null.
            widgetXData = GetDefaultWidgetData();

            this.LeftColumnsWidth = -1;
            this.RightColumnsWidth = -1;
            memberRangesDocument = new MemberRangesDocument("SelectedMembers", this);

            _selector = new Selector(this);
            // The AutoSize setter updates the commands attached to the IAS_AutoSizeBoth context
            // command, so it relies on the base constructor having registered that command.
            AutoSize = AutoSizeTypes.BothWays;

            ContextCommands["EditGridInFullScreen"].Enabled = false;
            ContextCommands["EditGridInCanvas"].Enabled = false;

            this.IsAutoUpdateEnabled = true;
            this._isInScopeHierarchy = true;
            this._scopeBinding = ScopeBindings.None;
        }

        /// <summary>
        /// Initializes a new instance of the GridDocument class.
        /// </summary>
        /// <param name="title">Document title.</param>
        /// <param name="parent">Document parent.</param>
        /// <param name="DID">Document id.</param>
        /// <param name="layout">Layout style.</param>
        public GridDocument(string title, IDocument parent, string DID, ReportLayoutStyle layout)
            : base(title, parent, DID)
        {
            // Same shared setup as the other constructors, without memberRangesDocument and
            // without the AutoSize and edit-command changes made by the title-and-parent
            // constructor.
            this.LeftColumnsWidth = -1;
            this.RightColumnsWidth = -1;

            _selector = new Selector(this);
            this.IsAutoUpdateEnabled = true;
            this._isInScopeHierarchy = true;
            this._scopeBinding = ScopeBindings.None;
            widgetXData = GetDefaultWidgetData();
        }

        /// <summary>
        /// Initializes a new instance of the GridDocument class.
        /// </summary>
        /// <param name="title">Document title.</param>
        /// <param name="parent">Document parent.</param>
        /// <param name="DID">Document id.</param>
        public GridDocument(string title, IDocument parent, string DID)
            : base(title, parent, DID)
        {
            this.LeftColumnsWidth = -1;
            this.RightColumnsWidth = -1;

            _selector = new Selector(this);
            this.IsAutoUpdateEnabled = true;
            this._isInScopeHierarchy = true;
            this._scopeBinding = ScopeBindings.None;
            widgetXData = GetDefaultWidgetData();
        }

        /// <summary>
        /// Initializes a new instance of the GridDocument class.
        /// </summary>
        /// <param name="title">Document title.</param>
        /// <param name="parent">Document parent.</param>
        /// <param name="DID">Document id.</param>
        /// <param name="formulaCounter">FormulaCounter.</param>
        public GridDocument(string title, IDocument parent, string DID,int formulaCounter)
            : base(title, parent, DID)
        {
            this.LeftColumnsWidth = -1;
            this.RightColumnsWidth = -1;

            _selector = new Selector(this);
            this.IsAutoUpdateEnabled = true;
            this._isInScopeHierarchy = true;
            this._scopeBinding = ScopeBindings.None;

            // Seeding the counter lets GenerateNewFormulaName continue numbering from
            // formulaCounter instead of from zero.
            newFormulaCounter = formulaCounter;
            widgetXData = GetDefaultWidgetData();
        }

        /// <summary>
        /// Initializes a new instance of the GridDocument class.
        /// </summary>
        /// <param name="env">Document Environment.</param>
        /// <param name="did">Document DID.</param>
        public GridDocument(Prism.Runtime.AES.Host.Environment env, string did)
            : base(env, did)
        {
            this.LeftColumnsWidth = -1;
            this.RightColumnsWidth = -1;

            _selector = new Selector(this);
            this.IsAutoUpdateEnabled = true;
            this._isInScopeHierarchy = true;
            this._scopeBinding = ScopeBindings.None;
            widgetXData = GetDefaultWidgetData();
        }

        #endregion
        #region WidgetEditor Section
        // Reacts to metadata changes in the widget data by rebuilding the report's metadata.
        // Background sets are collected from the BG panel. Each ROWS and COLUMNS item is walked by
        // the drill helper, which swaps in drilled background sets and collects undrilled sets as
        // affected. The whole update is skipped while this class is itself editing the panels.
        private void Data_MetadataChanged(object sender, MetadataChangedArgs e)
        {
            if (_isUpdatingWidgetData)
                return;

            List<Set> backgoundPanel = new List<Set>(
                from item in widgetXData.Panels["BG"].OfType<SetItem>()
                select item.Set);

            List<Set> panelAffectedRows = new List<Set>();

            foreach (SetItem item in widgetXData.Panels["ROWS"].OfType<SetItem>())
            {
                Data_MetadataChangedDrillHelper(item, backgoundPanel, panelAffectedRows);
            }

            // Panels is virtual; the first Y panel it returns also receives every column set
            // walked below.
            var rangePanel = (from WidgetPanel panel in Panels where panel.Type == PanelType.Y select panel).FirstOrDefault();

            List<Set> panelAffectedColumns;

            panelAffectedColumns = new List<Set>();

            foreach (SetItem item in widgetXData.Panels["COLUMNS"].OfType<SetItem>())
            {
                Data_MetadataChangedDrillHelper(item, backgoundPanel, panelAffectedColumns);
                rangePanel.AddSet(item.Set);
            }

            // OnCommandExecutionFinished answers a finished BeginUpdateCommand by locking the
            // report for execution.
            Execute<BeginUpdateCommand>();

            this.Report.RefreshMetadata(DataSourceDocument.DataSource, panelAffectedRows.ToArray(),
                                        panelAffectedColumns.ToArray(),backgoundPanel.ToArray());
        }

        // Walks one panel item and its children recursively. An expanded or drilled item replaces
        // every background set of the same dimensionality with a set built from its drilled
        // slicer. An item that is not drilled adds its set to affectedPanel, and non-leaf items
        // recurse into their SetItem children. For an expanded but undrilled Time item, the Time
        // background set is swapped and the Time set is still reported as affected.
        private void Data_MetadataChangedDrillHelper(SetItem item, List<Set> backgroundPanel, List<Set> affectedPanel)
        {
            if (item.IsExpanded || item.IsDrilled)
            {
                backgroundPanel.RemoveAll((set) => { return set.Dimensionality == item.Dimensionality; });
                backgroundPanel.Add(new Set(item.DrilledSlicer));
            }
            if (!item.IsDrilled)
                affectedPanel.Add(item.Set);

            if (!item.IsLeaf)
            {
                foreach (SetItem childItem in item.Children.OfType<SetItem>())
                {
                    Data_MetadataChangedDrillHelper(childItem, backgroundPanel, affectedPanel);
                }
            }
        }

        // Runs the same walk as Data_MetadataChanged without touching the report. bg starts as the
        // BG panel's sets and is edited by drilled items, while rows and cols receive the
        // undrilled sets of the ROWS and COLUMNS panels.
        protected void Data_ExtractPanelsData(out List<Set> rows, out List<Set> cols, out List<Set> bg)
        {
            rows = new List<Set>();
            cols = new List<Set>();
            bg = widgetXData.Panels["BG"].OfType<SetItem>().Select((item) => { return item.Set; }).ToList();
            foreach (SetItem item in widgetXData.Panels["ROWS"].OfType<SetItem>())
            {
                Data_MetadataChangedDrillHelper(item, bg, rows);
            }

            foreach (SetItem item in widgetXData.Panels["COLUMNS"].OfType<SetItem>())
            {
                Data_MetadataChangedDrillHelper(item, bg, cols);
            }
        }

        // The widget data model. Deserialization replaces it as a whole, and so does a batch
        // update that brings a completely new set of panels.
        private LanveRel.IntelliAppServices.Data.WidgetData widgetXData;
        public WidgetData GetWidgetData()
        {
            if (this.widgetXData != null)
            {
                return this.widgetXData;
            }
            else
                return null;
        }

        // Builds the standard widget data: hybrid mode, the metadata handler, rows, columns,
        // background and measures panels, and a pivot query builder that does not page. The
        // measures panel is given the ROWS and COLUMNS keys.
        private WidgetData GetDefaultWidgetData()
        {
            var data = new WidgetData(this);
            data.IsHybridMode = true;
            data.MetadataChanged += new EventHandler<MetadataChangedArgs>(Data_MetadataChanged);
            data.Panels.Add(new RowsPanel(data));
            data.Panels.Add(new ColumnsPanel(data));
            data.Panels.Add(new BgPanel(data));
            data.Panels.Add(new MeasuresPanel(data, new[] { "ROWS", "COLUMNS" }));
            data.QueryBuilder = new PivotQueryBuilder(data);
            data.QueryBuilder.IsPagedQuery = false;

            return data;
        }

        // Adopts deserialized widget data and fills in whatever it lacks from the report, so the
        // report must already be set. Its metadata handler is hooked first, which is why each
        // panel addition below runs with _isUpdatingWidgetData raised.
        internal void SetWidgetDataFromDeserialization(WidgetData wData)
        {
            widgetXData = wData;
            widgetXData.IsHybridMode = true;

            widgetXData.MetadataChanged += new EventHandler<MetadataChangedArgs>(Data_MetadataChanged);

            // A missing panel is created and seeded with deep clones of the report's matching
            // sets, so panel items and report sets are separate instances.
            if (!widgetXData.Panels.ContainsKey("ROWS"))
            {
                _isUpdatingWidgetData = true;
                wData.Panels.Add(new RowsPanel(wData));
                wData.Panels["ROWS"].AddRange(Report.RowSets.OfType<IAssignable>().Select(a => a.DeepClone(true)));
                _isUpdatingWidgetData = false;
            }

            if (!widgetXData.Panels.ContainsKey("COLUMNS"))
            {
                _isUpdatingWidgetData = true;
                wData.Panels.Add(new ColumnsPanel(wData));
                wData.Panels["COLUMNS"].AddRange(Report.ColumnSets.OfType<IAssignable>().Select(a => a.DeepClone(true)));
                _isUpdatingWidgetData = false;
            }

            if (!widgetXData.Panels.ContainsKey("BG"))
            {
                _isUpdatingWidgetData = true;
                wData.Panels.Add(new BgPanel(wData));
                wData.Panels["BG"].AddRange(Report.BackgroundSets.OfType<IAssignable>().Select(a => a.DeepClone(true)));
                _isUpdatingWidgetData = false;
            }

            // An absent or empty measures panel is rebuilt from the measures set found in ROWS, or
            // failing that in COLUMNS, using the first measure dimension of the attached data
            // source. With no data source it stays empty.
            MeasuresPanel mPanel = (MeasuresPanel)wData.Panels.TryGetValue("MEASURES");
            if (mPanel == null || mPanel.IsEmpty)
            {
                _isUpdatingWidgetData = true;
                if (mPanel == null)
                {
                    mPanel = new MeasuresPanel(wData, new[] { "ROWS", "COLUMNS" });
                    wData.Panels.Add(mPanel);
                }
                DataSourceDocument ds = wData.Datasource;
                if (ds != null)
                {
                    SetItem newSI = (SetItem)wData.Panels["ROWS"][ds.DataSource.MeasureDimensions[0]];
                    if (newSI == null)
                        newSI = (SetItem)wData.Panels["COLUMNS"][ds.DataSource.MeasureDimensions[0]];
                    if (newSI != null && newSI.IsMeasures)
                    {
                        // The measure members are read from the slicer's Members Of The Same
                        // Dimension parameter and cloned into the panel.
                        mPanel.AddRange(((IEnumerable<IAssignable>)((IParameterized)newSI.Set.Slicer).Parameters["Members Of The Same Dimension"].Value).Select(a => a.DeepClone(true)));
                    }
                }
                _isUpdatingWidgetData = false;
            }

            InitExH();
        }

        private void InitExH()
        {

        }


        // Fills the existing ROWS, COLUMNS and BG panels from the report without cloning, so after
        // this call the panels and the report hold the same set instances.
        internal void SetWidgetDataFromOldDeserialization()
        {
            _isUpdatingWidgetData = true;
            widgetXData.Panels["ROWS"].AddRange(report.RowSets.Cast<IAssignable>());
            widgetXData.Panels["COLUMNS"].AddRange(report.ColumnSets.Cast<IAssignable>());
            widgetXData.Panels["BG"].AddRange(report.BackgroundSets.Cast<IAssignable>());
            _isUpdatingWidgetData = false;
        }

        // Every constructor starts both side column widths at -1.
        public int LeftColumnsWidth
        {
            get;
            set;
        }

        public int RightColumnsWidth
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// Gets or sets whether the widget is free formed.
        /// </summary>
        public bool IsFreeFormed
        {
            get
            {
                return oIsFreeFormed;
            }
            set
            {
                oIsFreeFormed = value;
            }
        }

        // Created once per instance and never replaced; callers edit this dictionary in place
        // through TextWrappedColumns.
        Dictionary<string, bool> _textWrappedColumns = new Dictionary<string, bool>();
        public Dictionary<string, bool> TextWrappedColumns
        {
            get
            {
                return this._textWrappedColumns;
            }
        }

        internal bool _isUsingDataBoundNumericFormatting = true;

        /// <summary>
        /// Member Ranges
        /// </summary>
        protected MemberRangesDocument memberRangesDocument;
        public MemberRangesDocument MembersDocument
        {
            get { return this.memberRangesDocument; }
        }

        /// <summary>
        /// Gets the grid element data.
        /// </summary>
        public Report Report
        {
            get
            {
                return report;
            }
        }

        /// <summary>
        /// Gets or sets whether the widget ignores empty values in calculations.
        /// </summary>
        public virtual bool IgnoreEmptyValues
        {
            get
            {
                // Reads as false while no report is attached; the setter, by contrast, needs a
                // report.
                if (report != null)
                {
                    return report.Matrix.IgnoreEmptyValues;
                }
                else
                    return false;
            }
            set
            {
                report.Matrix.IgnoreEmptyValues = value;
            }
        }

        /// <summary>
        /// Gets the newformula counter.
        /// </summary>
        public int CurrentFormulaCounter
        {
            get
            {
                return newFormulaCounter;
            }
        }

        public void AssignSetsFromDeserialization(AssignableDictionary sets, AssignableDictionary originalSets, AssignableDictionary filterSets)
        {
            // Null original or filter dictionaries are replaced with empty ones before the
            // hand-off, so the report always receives three dictionaries.
            if (originalSets == null)
                originalSets = new AssignableDictionary();
            if (filterSets == null)
                filterSets = new AssignableDictionary();

            report.AssignSetsFromDeserialization(sets, originalSets, filterSets);
        }

        public void AssignSetsFromDeserialization(AssignableDictionary sets)
        {
            report.AssignSetsFromDeserialization(sets);
        }

        IEnumerable<VisualFormat> IVisualFormatProvider.GetFormats(IAssignable item)
        {
            // Formats come from the current widget data model.
            return Data.ExtractFormats(item);
        }

        /// <summary>
        /// Restarts the grid.
        /// </summary>
        public virtual void Restart()
        {
            // Clearing the data source id makes CurrentValue return null until a data source is
            // attached again.
            Report.Restart();
            this.DataSourceDID = null;
        }

        private void Report_ExecutionFinished(object sender, ReportExecutionFinishedEventArgs e)
        {
            // One-shot handler that only detaches itself; report_MetaDataModifiedForBatch attaches
            // it.
            Report.ExecutionFinished -= new Report.ReportExecutionFinishedHandler(Report_ExecutionFinished);
        }

        /// <summary>
        /// Returns a new formula name that will be used to create a new formula.
        /// <remarks>
        /// Used internally by program.
        /// </remarks>
        /// </summary>
        /// <returns>A new formula name based on a search for the existing 
        /// formulae in the current report.</returns>
        public string GenerateNewFormulaName()
        {
            // The name comes only from the counter. With the counter at 3, this returns Formula3
            // and leaves the counter at 4; existing formula names are not consulted.
            string newFormulaName = "Formula" + newFormulaCounter.ToString();
            newFormulaCounter = newFormulaCounter + 1;
            return newFormulaName;
        }
        #region StatusBar Members
        public void UpdateStatusBar()
        {
            // Status is shown only when this grid and its parent page are both in context.
            if (!base.IsInContext || Parent == null || !(Parent is PageDocument) || !(Parent as PageDocument).IsInContext)
                return;
            if (report.Matrix.IsEmpty)
            {
                GetEnvironment().StatusBar.UpdateWidgetStatus("No Data");
            }
            else
            {
                // The vertical panel range supplies the rows and the horizontal one adds columns.
                // With column headers present, widths of 2 and 5 give 7 columns. With no
                // horizontal range only the vertical width counts, and with no column headers the
                // column count is 0.
                PanelRange mbrPR = report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
                PanelRange colPR = report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);

                int maxRows = 0, maxColumnWidth = 0;

                if (colPR != null)
                {
                    maxColumnWidth = report.Matrix.ColumnHeaders.Count > 0 ? mbrPR.Width + colPR.Width : 0;
                }
                else
                {
                    maxColumnWidth = report.Matrix.ColumnHeaders.Count > 0 ? mbrPR.Width : 0;
                }
                // One header row is taken off when the panel is at least two high: height 10
                // reports 9 rows, and height 1 reports 1.
                maxRows = mbrPR.Panel.Height >= 2 ? (mbrPR.Panel.Height - 1) : mbrPR.Panel.Height;
                
                // When the report has a worker state, its MaxRows replaces the row count computed
                // above.
                if (Report.WorkerState != null)
                {
                    GetEnvironment().StatusBar.UpdateWidgetStatus("Rows: " + (Report.WorkerState.MaxRows).ToString() + " ,Columns : " + maxColumnWidth.ToString());
                }
                else
                {
                    GetEnvironment().StatusBar.UpdateWidgetStatus("Rows: " + maxRows.ToString() + "  Columns : " + maxColumnWidth.ToString());
                }
            }
        }

        public void ClearStatusBar()
        {
            GetEnvironment().StatusBar.ResetWidgetStatus();
        }
        #endregion
        #region Other Public Members
        public override void Dispose()
        {
            // The report is disposed before the base document and must be present.
            report.Dispose();
            base.Dispose();
        }

        public void AutoConnectToDataSource()
        {
        }

        #endregion
        #region IDocument Members
        public override void OnProcessCommand(ICommand command, CommandEventArgs e)
        {
            base.OnProcessCommand(command, e);
        }

        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            // Collects whether any branch below needs a final element refresh. Branches may set it
            // and one may clear it, and a single refresh runs at the end.
            bool widgetRefreshOnCellFormat = false;
            base.OnCommandExecutionFinished(source, e);

            if (source is SelectRangesCommand)
                HandleSelectRangesCommand(source, e);

            // Adding or inserting sets, inserting into a dimension and adding a formula each
            // trigger an emulated grid refresh, unless the report is in an asynchronous batch
            // refresh.
            if ((source is AddSetCommand)&& !Report.AsyncBatchRefresh)
                (this.CreateContextCommand("RefreshGrid") as RefreshGridCommand).EmulatedExecute();

            if ((source is InsertSetCommand)&& !Report.AsyncBatchRefresh)
                (this.CreateContextCommand("RefreshGrid") as RefreshGridCommand).EmulatedExecute();

            if ((source is InsertSetIntoDimensionCommand)&& !Report.AsyncBatchRefresh)
                (this.CreateContextCommand("RefreshGrid") as RefreshGridCommand).EmulatedExecute();

            if ((source is AddNewFormulaCommand) && !Report.AsyncBatchRefresh)
                (this.CreateContextCommand("RefreshGrid") as RefreshGridCommand).EmulatedExecute();

            // The data bar direction changes, and a repaint is requested, only when the new
            // direction differs from the current one.
            if ((source is CellFormattingGridVerticalDataBarsCommand) && (report.Appearance.DataBarsDirection != LayoutDirection.vertical))
            {
                report.Appearance.DataBarsDirection = LayoutDirection.vertical;
                widgetRefreshOnCellFormat = true;
            }

            if ((source is CellFormattingGridHorizontalDataBarsCommand) && (report.Appearance.DataBarsDirection != LayoutDirection.horizontal))
            {
                report.Appearance.DataBarsDirection = LayoutDirection.horizontal;
                widgetRefreshOnCellFormat = true;
            }

            // Turning a total on always requests a refresh. When it also created a new total, the
            // total's member range under the first slicer range of its dimension is marked as an
            // aggregation and given bold, bottom-right aligned member formatting and bold value
            // formatting. Turning a total off removes the aggregation formatting and clears the
            // refresh request.
            if (source is TotalCommand)
            {
                widgetRefreshOnCellFormat = true;

                StateCommand sc = source as StateCommand;
                TotalCommand tc = source as TotalCommand;

                if (sc.State && tc.NewTotalCreated)
                {
                    DimensionRange rng = null;
                    MemberRange totalRange = null;

                    rng = report.Matrix.DimensionRanges[tc.Aggregation.ParentDimension.UniqueName] as DimensionRange;
                    totalRange = rng.SlicerRanges[0].Children[tc.Aggregation.UniqueName] as MemberRange;

                    if (totalRange != null)
                    {
                        // Formatting total
                        totalRange.IsAggregation = true;
                        // The appearance is flagged as changed and moved to a new generation
                        // before the range is registered and its formats are created.
                        Report.Appearance.NewFormatApplied = true;
                        Report.Appearance.CurrentGeneration++;
                        Report.Appearance.AddModifiedMemberRange(totalRange);
                        // The member format may change any property, while the value format
                        // changes only the font; both take the appearance's current rank.
                        IRangeFormat memberRangeFormat = report.Appearance.CreateNewMemberRangeFormat(totalRange, RangeFormatModification.Any);
                        memberRangeFormat.Style.TextFont = Prism.Runtime.Common.Styles.FontManager.ChangeFontStyle(memberRangeFormat.Style.TextFont, FontStyle.Bold, true);
                        memberRangeFormat.Style.TextAlignment = ContentAlignment.BottomRight;

                        memberRangeFormat.Rank = Report.Appearance.CurrentRank;

                        IRangeFormat valueRangeFormat = report.Appearance.CreateNewValueRangeFormat(totalRange, RangeFormatModification.Font);
                        valueRangeFormat.Style.TextFont = Prism.Runtime.Common.Styles.FontManager.ChangeFontStyle(valueRangeFormat.Style.TextFont, FontStyle.Bold, true);
                        valueRangeFormat.Rank = Report.Appearance.CurrentRank;
                    }
                    widgetRefreshOnCellFormat = true;
                }
                else if (!sc.State)
                {
                    widgetRefreshOnCellFormat = false;
                    Report.Appearance.CheckAndRemove(tc.Aggregation.UniqueName, MemberRangeChange.Aggregation);
                }
            }

            if (source is LanveRel.InformationSharing.Commands.SetDateTimeStylePreviewCommand)
            {
                widgetRefreshOnCellFormat = true;
            }

            // Attaching an indicator ends handling here, skipping every later branch, the Enabled
            // update and the final refresh.
            if (source is AttachIndicatorToMeasureCommand)
            {
                return;
            }
            if (source is HideSelectedMembersCommand)
            {
                (this.CreateContextCommand("RefreshGrid") as RefreshGridCommand).Execute(false);
            }

            if (source is ManageHiddenMembersCommand)
            {
                ManageHiddenMembersCommand cmd = source as ManageHiddenMembersCommand;
                bool setsModified = cmd.HiddenMembersModified;
            }

            // Sorting refreshes the grid with the OLAP flag of the attached connection, so it
            // needs an attached data source document.
            if(source is SortCommand)
            {
                (this.CreateContextCommand("RefreshGrid") as RefreshGridCommand).Execute(DataSourceDocument.DataSource.ParentConnection.IsOlap);
            }

            // With no member ranges selected, a back colour change applies to the whole widget.
            // The previous placeholder colour is kept on the command, and both the placeholder and
            // the control colours take the new one.
            if (source is ChangeBackColorCommand && !this.MembersDocument.HasSelectedRanges)
            {
                (source as ChangeBackColorCommand).PreviousColor = (Color)Theme[ThemeBodyColorDefs.Placeholder];

                Theme.SetBodyColor(ThemeBodyColorDefs.Placeholder, (source as ChangeBackColorCommand).NewColor);
                Theme.SetBodyColor(ThemeBodyColorDefs.ControlColor, (source as ChangeBackColorCommand).NewColor);

                widgetRefreshOnCellFormat = true;
            }

            if (source is ChangeBorderColorCommand)
            {
                // Border colour changes apply to both the placeholder border and the cell lines.
                Theme.SetBorderColor((source as ChangeBorderColorCommand).NewColor, new ThemeBorderDefs[2] { ThemeBorderDefs.Placeholder, ThemeBorderDefs.CellLine });
                widgetRefreshOnCellFormat = true;
            }

            // A theme origin change applies the theme's GridTheme template to the formatting
            // template, resets the default data bar colour, refreshes any existing appearance
            // backup and moves the appearance to a new generation. It runs only when a view
            // exists.
            if (source is ThemeOriginModifiedCommand && View != null)
            {
                ThemeOriginModifiedCommand originModifiedCmd = source as ThemeOriginModifiedCommand;
                
                IThemeTemplate gridThemeTemplate = originModifiedCmd.Theme.GetCustomDef("GridTheme") as IThemeTemplate;

                Report.Appearance.DefaultDataBarFormat.Style.DataBarColor = Color.Red;
                report.Appearance.FormattingTemplate.ApplyThemeTemplate(gridThemeTemplate);

                if(report.Appearance.HasBackUpInfo)
                    report.Appearance.Backup();

                Report.Appearance.CurrentGeneration++;

                widgetRefreshOnCellFormat = true;

            }
            
            if (source is RefreshCommand)
            {
                UpdateStatusBar();
            }

            // Begin and end updates bracket work on the report; begin locks it for execution.
            if (source is BeginUpdateCommand)
            {
                Report.LockForExecution();
            }

            // End unlocks the report only once a query result exists. In grid mode it first
            // signals that execution finished, then publishes a metadata change without undo or
            // UI.
            if (source is EndUpdateCommand && intelliQuery != null)
            {
                if (!IsChartMode)
                {
                    report.InitiateReportExecutionFinished();
                }
                Report.UnlockAfterExecution();
                
                WidgetMetadataChangedCommand wmdCmd = this.CreateContextCommand("IntelliApp_WidgetMetadatChanged") as WidgetMetadataChangedCommand;
                ((DocCommand)wmdCmd).SupportUndo = false;
                wmdCmd.SupportUI = false;
                wmdCmd.Execute();
            }

            if (source is WidgetMetadataChangedCommand)
            {
                widgetRefreshOnCellFormat = true;
            }
            
            if (source is ManipulateDataCommand)
            {
                
                WidgetMetadataChangedCommand wmdCmd = this.CreateContextCommand("IntelliApp_WidgetMetadatChanged") as WidgetMetadataChangedCommand;
                ((DocCommand)wmdCmd).SupportUndo = false;
                wmdCmd.SupportUI = false;
                wmdCmd.Execute();
                
            }

            // After a batch update of the editor panels, the data source is taken from the first
            // set of a chosen panel: Panels[1] by default, Panels[0] for tables and list boxes,
            // and the first non-empty panel for pivots.
            if (source is BatchUpdateWidgetDataCommand)
            {
                BatchUpdateWidgetDataCommand batchCmd = source as BatchUpdateWidgetDataCommand;
                WidgetPanel measurePanel = (source as BatchUpdateWidgetDataCommand).Panels[1];

                if (this is TableDocument)
                {
                    measurePanel = (source as BatchUpdateWidgetDataCommand).Panels[0];
                }
                else if (this is PivotDocument)
                {
                    for(int i = 0; i < (source as BatchUpdateWidgetDataCommand).Panels.Length;i++)
                    {
                        if((source as BatchUpdateWidgetDataCommand).Panels[i].Sets.Count > 0)
                        {
                            measurePanel = (source as BatchUpdateWidgetDataCommand).Panels[i];
                            break;
                        }
                    }
                }
                else if(this is ListBoxDocument)
                {
                    measurePanel = (source as BatchUpdateWidgetDataCommand).Panels[0];
                }

                DataSource ds = null;

                if (measurePanel.Sets.Count > 0)
                    ds = (measurePanel.Sets[0] as Set).DataSource;

                // Without a data source, the grid is restarted and repainted and nothing else
                // happens.
                bool executeQueryAndRefresh = (ds == null);

                if (executeQueryAndRefresh)
                {
                    this.CreateContextCommand("RestartGrid").Execute();
                    var freezeCmd = this.CreateContextCommand("Element_Refresh") as RefreshElementCommand;
                    
                    freezeCmd.SupportUI = false;
                    freezeCmd.SupportUndo = false;
                    freezeCmd.Execute();
                }
                else
                {
                    // Otherwise the data source id is taken from the manager, the report is
                    // unlocked and the view is frozen before the new query and sets are built.
                    dataSourceDID = LanveRel.InformationSourceManager.Documents.InformationSourceManagerDocument.GetManager().GetDataSource(ds).DID;
                    Report.UnlockAfterExecution();
                    FreezeGridViewCommand freezeCmd = this.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
                    freezeCmd.Execute();

                    bool calcPanel = false, measData = false;
                    bool measures = false;
                    Set set = null;
                    QuerySection queryRow = null, queryColumn = null;

                    Prism.Libraries.QuestionComposition.Data.Query query = new Prism.Libraries.QuestionComposition.Data.Query(ds);


                    WidgetPanel[] panels = (source as BatchUpdateWidgetDataCommand).Panels;

                    // Which panel types are read depends on the widget: Y panels for all three
                    // types, X panels only for pivots, and Z panels for all three. Only
                    // TableDocument, PivotDocument and ListBoxDocument set any of these flags.
                    if (this is TableDocument)
                    {
                        calcPanel = true;
                        measures = true;
                    }
                    else if (this is PivotDocument)
                    {
                        calcPanel = true;
                        measData = true;
                        measures = true;
                    }
                    else if (this is ListBoxDocument)
                    {
                        calcPanel = true;
                        measures = true;
                    }

                    List<Set> affectedSets = new List<Set>();

                    Set[] rows = null, columns = null, bg = null;
                    Hashtable hashSets = new Hashtable();

                    // A set counts as affected when the matrix was empty before this update or
                    // when the report has no set of its dimensionality. The matrix state is
                    // captured once, before any sets are collected.
                    bool oldMatrixEmpty = report.Matrix.IsEmpty;

                    for (int i = 0; i < panels.Length; i++)
                    {
                        // Each row set becomes its own query row section.
                        if (calcPanel && panels[i].Type == PanelType.Y)
                        {
                            rows = new Set[panels[i].Sets.Count];
                            for (int j = 0; j < panels[i].Sets.Count; j++)
                            {
                                queryRow = new QuerySection();
                                set = panels[i].Sets[j] as Set;
                                rows[j] = set;
                                queryRow.Slicers.Add(set.Slicer);
                                query.Rows.Add(queryRow);

                                if (oldMatrixEmpty || report.FindSetByDimensionality(set.Dimensionality) == null)
                                    affectedSets.Add(set);
                            }
                        }
                        else if (measData && panels[i].Type == PanelType.X)
                        {
                            // Have User Measures on the Column axis
                            if (panels[i].IsEmpty)
                            {
                                // Generating dummy panel.
                                this.hasNoColumnsInPanels = true;
                                // A pivot with an empty column panel gets one generated column: a
                                // calculated member named emptyFormula in the first measure
                                // dimension, holding that dimension's default formula. It is
                                // wrapped in a member slicer and a set and added as the only
                                // column section.
                                columns = new Set[1];
                                IDimension d = this.DataSourceDocument.DataSource.MeasureDimensions[0];

                                var calcMeasure = d.CreateCalculatedMember("emptyFormula");
                                calcMeasure.Formula = Prism.Libraries.QuestionComposition.Data.Calculations.CalculationFormula.GetDefaultFormula(this.DataSourceDocument.DataSource.MeasureDimensions[0]);

                                var memberSlicer = new MemberSlicer();
                                memberSlicer.AddUAL(calcMeasure);

                                Set s = new Set(memberSlicer);
                                columns[0] = s;

                                queryColumn = new QuerySection();
                                queryColumn.Slicers.Add(memberSlicer);
                                query.Columns.Add(queryColumn);

                                if (oldMatrixEmpty || report.FindSetByDimensionality(d) == null)
                                    affectedSets.Add(s);
                            }
                            else
                            {
                                this.hasNoColumnsInPanels = false;
                                columns = new Set[panels[i].Sets.Count];
                                for (int j = 0; j < panels[i].Sets.Count; j++)
                                {
                                    set = panels[i].Sets[j] as Set;
                                    columns[j] = set;
                                    queryColumn = new QuerySection();
                                    queryColumn.Slicers.Add(set.Slicer);
                                    query.Columns.Add(queryColumn);

                                    if (oldMatrixEmpty || report.FindSetByDimensionality(set.Dimensionality) == null)
                                        affectedSets.Add(set);
                                }
                            }
                        }
                        else if (measures && panels[i].Type == PanelType.Z)
                        {
                            // Background sets are deep-cloned, and the clones fill bg and the
                            // query scope. hashSets maps each original set key to its clone, and
                            // Hashtable.Add throws if two background sets share a key.
                            WidgetPanel bgPanel = panels[i];
                            bg = new Set[bgPanel.Sets.Count];

                            set = null;
                            for (int j = 0; j < bgPanel.Sets.Count; j++)
                            {
                                set = (bgPanel.Sets[j] as Set).DeepClone() as Set;
                                bg[j] = set;
                                hashSets.Add((bgPanel.Sets[j] as Set).Key, set);
                                query.Scope.Add(set.Slicer);
                            }
                        }
                    }
                    // The count sums the array lengths, so two row sets, one column set and no
                    // background give 3. Zero means there is nothing to show and takes the restart
                    // path below.
                    int affectedSetsCount = 0;
                    if (rows != null)
                        affectedSetsCount += rows.Length;
                    if (columns != null)
                        affectedSetsCount += columns.Length;
                    if (bg != null)
                        affectedSetsCount += bg.Length;
                    _isUpdatingWidgetData = true;

                    // Hierarchies are cloned before the panels change so they can be put back on
                    // whichever widget data ends up in use.
                    LanveRel.IntelliAppServices.Data.Hierarchies stashedHierarchy = null;
                    if (widgetXData != null && widgetXData.HierarchyManager.Hierarchies.Count > 0)
                    {
                        stashedHierarchy = widgetXData.HierarchyManager.Hierarchies.Clone();
                    }

                    // When only totals changed and panels exist, the current widget data is kept,
                    // and the new sets' calculations below are copied onto the matching panel
                    // items and hierarchy items.
                    if (batchCmd.TotalsModified && widgetXData.Panels.Count > 0)
                    {
                        // measurePars is keyed by dimension unique name across both the ROWS and
                        // COLUMNS items, and bgDimPars across the new row and column sets, so
                        // Dictionary.Add throws if one dimension appears twice.
                        Dictionary<string, DataPanelItem> measurePars = new Dictionary<string, DataPanelItem>();
                        Dictionary<string, Set> bgDimPars = new Dictionary<string, Set>();

                        var rowsPanel = widgetXData.Panels["ROWS"];
                        List<IDimension> dims = new List<IDimension>();
                        foreach (DataPanelItem item in rowsPanel)
                            measurePars.Add((item.Assignable as Set).Dimensionality.UniqueName, item);

                        for (int i = 0; rows != null && i < rows.Length; i++)
                        {
                            dims.Add(rows[i].Dimensionality);
                            bgDimPars.Add(rows[i].Dimensionality.UniqueName, rows[i]);
                            var item = rowsPanel[rows[i].Dimensionality];
                            if (item != null)
                            {
                                // The copy runs only when the panel item holds a different
                                // instance; on the same instance, clearing first would empty the
                                // very list being copied.
                                if (item.Assignable != rows[i])
                                {
                                    (item.Assignable as Set).CalculationsBelow.Clear();
                                    for (int j = 0; j < rows[i].CalculationsBelow.Count; j++)
                                        (item.Assignable as Set).CalculationsBelow.Add(rows[i].CalculationsBelow[j]);
                                }

                                foreach (LanveRel.IntelliAppServices.Data.Hierarchy hier in widgetXData.HierarchyManager.Hierarchies)
                                {
                                    HierarchyItem hi = hier.Root.Get(rows[i].Dimensionality);

                                    // we found a setItem for the row dimension in hierarchy so update it's calcbelow
                                    if (hi != null && item.Assignable != rows[i])
                                    {
                                        hi.Set.CalculationsBelow.Clear();
                                        for (int j = 0; j < rows[i].CalculationsBelow.Count; j++)
                                            hi.Set.CalculationsBelow.Add(rows[i].CalculationsBelow[j]);
                                    }
                                }
                                
                            }
                        }

                        var colPanel = widgetXData.Panels["COLUMNS"];
                        dims = new List<IDimension>();
                        foreach (DataPanelItem item in colPanel)
                            measurePars.Add((item.Assignable as Set).Dimensionality.UniqueName, item);

                        for (int i = 0; columns != null && i < columns.Length; i++)
                        {
                            dims.Add(columns[i].Dimensionality);
                            bgDimPars.Add(columns[i].Dimensionality.UniqueName, columns[i]);
                            var item = colPanel[columns[i].Dimensionality];
                            if (item != null)
                            {
                                if (item.Assignable != columns[i])
                                {
                                    (item.Assignable as Set).CalculationsBelow.Clear();
                                    for (int j = 0; j < columns[i].CalculationsBelow.Count; j++)
                                        (item.Assignable as Set).CalculationsBelow.Add(columns[i].CalculationsBelow[j]);
                                }

                                foreach (LanveRel.IntelliAppServices.Data.Hierarchy hier in widgetXData.HierarchyManager.Hierarchies)
                                {
                                    HierarchyItem hi = hier.Root.Get(columns[i].Dimensionality);

                                    // we found a setItem for the column dimension in hierarchy so update it's calcbelow
                                    if (hi != null && item.Assignable != columns[i])
                                    {
                                        hi.Set.CalculationsBelow.Clear();
                                        for (int j = 0; j < columns[i].CalculationsBelow.Count; j++)
                                            hi.Set.CalculationsBelow.Add(columns[i].CalculationsBelow[j]);
                                    }
                                }
                            }
                        }
                    }
                    else // completely new set
                    {
                        // Otherwise a new widget data is built from the new sets, keeping the
                        // scope blacklist and any hierarchies of the old one.
                        WidgetData newWData = GetDefaultWidgetData();
                        newWData.QueryBuilder.ScopeBlacklist = widgetXData.QueryBuilder.ScopeBlacklist;

                        newWData.Panels["ROWS"].AddRange(rows);
                        newWData.Panels["COLUMNS"].AddRange(columns);
                        newWData.Panels["BG"].AddRange(bg);

                        if (widgetXData != null && widgetXData.HierarchyManager.Hierarchies.Count > 0)
                        {
                            stashedHierarchy = widgetXData.HierarchyManager.Hierarchies.Clone();
                        }

                        Dictionary<string, IEnumerable<VisualFormat>> numFormatMap =
                            new Dictionary<string, IEnumerable<VisualFormat>>();
                        Dictionary<string, IEnumerable<VisualFormat>> nameFormatMap =
                            new Dictionary<string, IEnumerable<VisualFormat>>();

                        // Formats of old non-background items are indexed both by item key and by
                        // the assignable's expression; for each key, the first item found wins.
                        foreach (var item in widgetXData.Panels.EnumerateAll())
                        {
                            if (item.Host is BgPanel || !item.HasFormats)
                                continue; //do nothing for this case

                            if (!numFormatMap.ContainsKey(item.Key))
                                numFormatMap.Add(item.Key, item.Formats);

                            var key = item.Assignable.ToExpression();
                            if (!nameFormatMap.ContainsKey(key))
                                nameFormatMap.Add(key, item.Formats);
                        }

                        foreach (var item in newWData.Panels.EnumerateAll())
                        {
                            IEnumerable<VisualFormat> formatList;
                            // A new item takes formats by key first and by expression second, so
                            // an item whose key changed but whose expression did not still keeps
                            // its formats.
                            if (numFormatMap.TryGetValue(item.Key, out formatList)
                                || nameFormatMap.TryGetValue(item.Assignable.ToExpression(), out formatList))
                            {
                                item.Formats.AddRange(formatList);
                            }
                        }

                        //missing formatting for grid
                        if (!IsChartMode)
                        {
                            // In grid mode, each measure item without a numeric mask format
                            // receives the default one.
                            foreach (DataPanelItem item in
                                        newWData.Panels.Get<MeasuresPanel>().Items.Where(m => !m.HasFormats || (m.Formats.OfType<NumericMaskFormat>().FirstOrDefault()) == null))
                            {
                                ((Collection<VisualFormat>)item.Formats).Add(DataFormattingDefaults.GetDefaultNumericMaskFormat());
                            }
                        }

                        // The old panels are emptied before the new widget data replaces them.
                        foreach (DataPanel pnl in widgetXData.Panels)
                        {
                            pnl.Clear(); //clean the old panel
                        }

                        widgetXData = newWData;

                        if (stashedHierarchy != null)
                        {
                            widgetXData.HierarchyManager.Hierarchies = stashedHierarchy;
                        }
                    }

                    if (stashedHierarchy != null)
                    {
                        widgetXData.HierarchyManager.Hierarchies = stashedHierarchy;
                    }
                    _isUpdatingWidgetData = false;

                    // With no sets at all, the grid is restarted and repainted, and handling ends
                    // here.
                    if (affectedSetsCount == 0)
                    {
                        this.CreateContextCommand("RestartGrid").Execute();
                        var refreshCmd = this.CreateContextCommand("Element_Refresh") as RefreshElementCommand;

                        refreshCmd.SupportUI = false;
                        refreshCmd.SupportUndo = false;
                        refreshCmd.Execute();
                        return;
                    }
                    else
                    {
                        // The report's metadata is rebuilt only when the command says the data
                        // changed. In grid mode a refresh then runs with no UI, no undo and no
                        // Prism metadata update, marked as updating the data source.
                        originatedFromBatchUpdateCmd = true;
                        dataChangedSinceLastBatch = batchCmd.DataChanged;

                        if (dataChangedSinceLastBatch)
                        {
                            report.RefreshMetadata(ds, rows, columns, bg);
                        }

                        if (!IsChartMode)
                        {
                            RefreshCommand cmd = this.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
                            cmd.SupportUI = false;
                            ((DocCommand)cmd).SupportUndo = false;
                            cmd.UpdatePrismMetadata = false;
                            cmd.IsUpdatingDatasource = true;
                            cmd.Execute();
                        }
                    }
                }
            }

            // On first execution (not on undo or redo), the member given as the first argument is
            // replaced by the edited formula. The replacement happens in the measures set of ROWS,
            // or of COLUMNS when ROWS has none, and numeric sorts that used the old member are
            // switched to the formula.
            if (source is UpdateUALExpressionCommand)
            {
                UpdateUALExpressionCommand cmd = source as UpdateUALExpressionCommand;

                if (cmd.UndoRedoState == UndoRedoState.Initialization)
                {
                    CalculatedMember formula = cmd.Formula;
                    object[] args = cmd.Arguments;

                    _ = formula.ParentDimension;
                    LayoutDirection dropDirection = LayoutDirection.vertical;
                    SetItem dropTarget = (SetItem)widgetXData.Panels["ROWS"][DataSourceDocument.DataSource.MeasureDimensions[0]];
                    if (dropTarget == null)
                    {
                        dropDirection = LayoutDirection.horizontal;
                        dropTarget = (SetItem)widgetXData.Panels["COLUMNS"][DataSourceDocument.DataSource.MeasureDimensions[0]];
                    }

                    IAssignable oldMember = args[0] as IAssignable;

                    if (formula != null && oldMember != null)
                    {
                        if (oldMember is IMeasure)
                        {
                            // Editing a measure marks the new formula's caption, so a measure
                            // captioned Sales becomes Sales*.
                            formula.Caption = formula.Caption + "*";
                        }
                        formula.UniqueName = CMTools.GetUniqueId(formula);

                        // if we used to be sorted by this member we need to update the sortinginformation
                        if (report.Matrix.SortingInfoCollection.Count > 0)
                        {
                            // Only numeric sorts keep a tuple of member ranges. An entry pointing
                            // at the old member is removed, and a range for the formula is
                            // inserted at the same index, keeping the tuple order.
                            for (int i = 0; i < report.Matrix.SortingInfoCollection.Count; i++)
                            {
                                LanveRel.GridServices.Sorting.SortingInformation sortInfo = report.Matrix.SortingInfoCollection[i];
                                if (sortInfo.IsNumericSort)
                                {
                                    for (int j = 0; j < sortInfo.ValuesTuple.Count; j++)
                                    {
                                        if (sortInfo.ValuesTuple[j] is MemberRange &&
                                            ((sortInfo.ValuesTuple[j] as MemberRange).Member as IMetadataElement).UniqueName == oldMember.UniqueID)
                                        {
                                            sortInfo.ValuesTuple.Remove(j);
                                            MemberRange mRange = new MemberRange(formula, dropDirection);
                                            sortInfo.ValuesTuple.Insert(j, mRange);
                                        }
                                    }
                                }
                            }
                        }
                        
                        ((MemberSlicer)dropTarget.Set.Slicer).ReplaceUAL(oldMember as IMember, formula);
                        // After the slicer swap, the panels are updated and the widget data is
                        // refreshed.
                        widgetXData.Panels.UpdateAssignable(dropTarget.Set, false);
                        widgetXData.Refresh(false,true);
                    }
                }
            }
            
            
            // On first execution, a copy of the formula is inserted right after its related member
            // in a clone of that dimension's set, and the clone then replaces the report's set.
            if (source is AddUALExpressionCommand)
            {
                AddUALExpressionCommand cmd = source as AddUALExpressionCommand;
                if (cmd.UndoRedoState == UndoRedoState.Initialization)
                {
                    CalculatedMember formula = cmd.Formula;
                    object[] args = cmd.Arguments;

                    IDimension selectedDimension = formula.ParentDimension;
                    Set replacedSet = Report.FindSetByDimensionality(selectedDimension);
                    SlicerRange replacedSr = Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality(selectedDimension);

                    IMetadataElement memberRelatedToFormula = args[0] as IMetadataElement;

                    if (memberRelatedToFormula != null)
                    {
                        Set set = (Report.FindSetByDimensionality(selectedDimension).DeepClone()) as Set;

                        // If the related member is at index i in the slicer, the new member goes
                        // to i+1: members A, B, C with B related give A, B, new, C. A member that
                        // is not found leaves everything unchanged.
                        int index = (set.Slicer as MemberSlicer).Members.IndexOf(memberRelatedToFormula.UniqueName);
                        bool replaceSet = false;
                        CalculatedMember calculatedMenmber = null;

                        if (index > -1)
                        {
                            MemberSlicer memberSlict = (MemberSlicer)set.Slicer;
                            calculatedMenmber = formula.ParentDimension.CreateCalculatedMember(formula.Caption, formula.ParentLevel);
                            calculatedMenmber.Formula = formula.Formula;
                            calculatedMenmber.Caption += "";

                            if (index == memberSlict.Members.Count)
                                memberSlict.AddUAL(calculatedMenmber);
                            else 
                                memberSlict.InsertUAL(index + 1, calculatedMenmber);
                                
                            replaceSet = true;
                        }
                        if (replaceSet)
                        {
                            // ReplaceSet receives the report's current set and the edited clone.
                            ReplaceSetCommand rsCommand = this.CreateContextCommand("ReplaceSet") as ReplaceSetCommand;
                            rsCommand.Execute(replacedSet, set);

                            widgetRefreshOnCellFormat = true;
                        }
                    }
                }
            }


            // Any dimension range in the matrix enables the grid and, through the Enabled setter,
            // its commands.
            if (report.Matrix.DimensionRanges.Count > 0)
                Enabled = true;

            // One refresh, without an undo entry, covers every branch that asked for it.
            if (widgetRefreshOnCellFormat)
            {
                RefreshElementCommand cmd = this.CreateContextCommand("Element_Refresh") as RefreshElementCommand;
                cmd.SupportUndo = false;
                cmd.Execute(); 
            }
        }

        // One-shot handler for a report metadata change during a batch. It detaches itself and
        // attaches Report_ExecutionFinished, which is also one-shot. An empty matrix is executed
        // directly, unlocked and repainted; otherwise a refresh command runs and
        // RefreshCommandForBatch_OnExecutionFinished finishes the work.
        protected void report_MetaDataModifiedForBatch(object sender)
        {
            Report.MetaDataModified -= new Report.ReportMetaDataModifiedEventHandler(report_MetaDataModifiedForBatch);
            Report.ExecutionFinished += new Report.ReportExecutionFinishedHandler(Report_ExecutionFinished);

            if (report.Matrix.IsEmpty)
            {
                report.Execute(false);
                Report.UnlockAfterExecution();
                RefreshElementCommand cmd = this.CreateContextCommand("Element_Refresh") as RefreshElementCommand;
                cmd.SupportUI = false;
                cmd.SupportUndo = false;
                
                cmd.Execute();
             
            }
            else
            {
                RefreshCommand cmd = this.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
                cmd.OnExecutionFinished += new CommandExecuteFinishedDelegate(RefreshCommandForBatch_OnExecutionFinished);
                cmd.SupportUI = false;
                ((DocCommand)cmd).SupportUndo = false;
                cmd.UpdatePrismMetadata = false;
                cmd.IsUpdatingDatasource = true;
                cmd.Execute();
                
            }
        }

        // Detaches itself from the refresh command and publishes a metadata change without undo or
        // UI. In chart mode it also refreshes only the attached grid data.
        protected void RefreshCommandForBatch_OnExecutionFinished(ICommand source, CommandEventArgs e)
        {
            source.OnExecutionFinished -= new CommandExecuteFinishedDelegate(RefreshCommandForBatch_OnExecutionFinished);
            WidgetMetadataChangedCommand wmdCmd = this.CreateContextCommand("IntelliApp_WidgetMetadatChanged") as WidgetMetadataChangedCommand;
            ((DocCommand)wmdCmd).SupportUndo = false;
            wmdCmd.SupportUI = false;
            wmdCmd.Execute();

            if (IsChartMode)
            {
                Report.RefreshAttachedGridDataOnly();
            }
        }

        // Turns the selected ranges into one formula UAL expression for the formula being edited.
        // Member ranges give their members, and field ranges give the dimension found for each
        // field. Other range types build nothing, and no command runs. The cast for each element
        // assumes every range is of the given type.
        private void InsertUALExpressions(MatrixRangeCollection elements, RangeTypes rangeTypes)
        {
            List<FormulaUALExpression> foundExpressions = new List<FormulaUALExpression>();
            FormulaUALExpression fe = null;
            if (rangeTypes == RangeTypes.Members)
            {
                fe = new FormulaUALExpression();
                for (int i = 0; i < elements.Count; i++)
                {
                    fe.UALExpressions.Add((elements[i] as MemberRange).Member as IMetadataElement);
                }
                fe.UALTypes = UALExpressionForFormulaTypes.Members;
            }
            else if (rangeTypes == RangeTypes.Fields)
            {
                fe = new FormulaUALExpression();
                for (int i = 0; i < elements.Count; i++)
                {
                    IDimension d = report.Matrix.FindDimensionFromFieldRange(elements[i] as FieldRange);
                    fe.UALExpressions.Add(d);
                }
                fe.UALTypes = UALExpressionForFormulaTypes.Dimensions;
            }

            if (fe != null)
            {
                UpdateFormulaWithUALExprssionCommand cmd = GetEnvironment().CreateCommand("UpdateFormulaWithUALExprssion") as UpdateFormulaWithUALExprssionCommand;
                cmd.UALExpressions.Add(fe);
                cmd.Execute();
            }

        }

        // Handles a finished range selection in three steps. First it acts on the first selected
        // range according to the environment lock state. Then it enables context commands for the
        // kind of ranges selected. Finally it rebuilds the member ranges document that holds the
        // current selection, which also drives Sort, ClearSetFilter and ManageHiddenMembers.
        protected void HandleSelectRangesCommand(ICommand source, CommandEventArgs e)
        {
            if (source is SelectRangesCommand)
            {
                #region Action Code
                if (report.Matrix.SelectedRanges.Count > 0)
                {
                    SelectRangesCommand cmd = source as SelectRangesCommand;

                    // With no lock, the first selected range is previewed as a formula; with the
                    // editor lock, the selected ranges are inserted into the formula being edited.
                    if (base.GetEnvironment().LockState == EnvironmentLockState.None)
                    {
                        IMatrixRange range = report.Matrix.SelectedRanges[0] as IMatrixRange;

                        IMetadataElement mdElement = null;

                        if (range is MemberRange)
                        {
                            SetItem si = (SetItem)widgetXData.Panels["ROWS"][(range as MemberRange).Member.ParentDimension];
                            if (si == null)
                                si = (SetItem)widgetXData.Panels["COLUMNS"][(range as MemberRange).Member.ParentDimension];

                            mdElement = (range as MemberRange).Member as IMetadataElement;
                        }
                        else if (range is FieldRange)
                        {
                            IDimension d = report.Matrix.FindDimensionFromFieldRange(range as FieldRange);
                            mdElement = d as IMetadataElement;
                        }
                        PreviewUALExpression(mdElement, false);
                    }
                    else if (base.GetEnvironment().LockState == EnvironmentLockState.Editor)
                    {
                        InsertUALExpressions(cmd.Ranges, cmd.AvailableRangeTypes);
                    }
                }
                #endregion
                #region Enabling and Disabling Context Menu Items

                // Members, levels, dimensions and member value ranges share one enabling rule;
                // field ranges and every other type get fixed settings below.
                if ((((source as SelectRangesCommand)).AvailableRangeTypes).Equals(RangeTypes.Members) ||
                    (((source as SelectRangesCommand)).AvailableRangeTypes).Equals(RangeTypes.Levels) ||
                    (((source as SelectRangesCommand)).AvailableRangeTypes).Equals(RangeTypes.Dimension) ||
                    (((source as SelectRangesCommand)).AvailableRangeTypes).Equals(RangeTypes.MemberValueRange)
                    )
                {
                    bool isCalculatedMember = false, isAggregation = false;
                    bool isMember = false, hasChildren = false;
                    ISlicer slicer = null;

                    // The scan stops at the first calculated member, so isMember and hasChildren
                    // reflect only the members before it. A member with children followed by a
                    // calculated member sets all three flags, which disables EditFormula because
                    // isMember is true.
                    for (int i = 0; i < (source as SelectRangesCommand).Ranges.Count; i++)
                    {
                        if ((source as SelectRangesCommand).Ranges[i] is MemberRange)
                        {
                            if (((source as SelectRangesCommand).Ranges[i] as MemberRange).Member is CalculatedMember)
                            {
                                isCalculatedMember = true;
                                isAggregation = (((source as SelectRangesCommand).Ranges[i] as MemberRange).Member as CalculatedMember).IsAggregation;
                                break;
                            }

                            isMember = true;

                            if (((source as SelectRangesCommand).Ranges[i] as MemberRange).Member.HasChildren)
                                hasChildren = true;
                        }
                    }

                    // The slicer is taken from the first range according to its kind. For member
                    // value ranges it stays null, which disables AddNewFormula.
                    if ((source as SelectRangesCommand).Ranges.Count > 0)
                    {
                        if ((((source as SelectRangesCommand)).AvailableRangeTypes).Equals(RangeTypes.Levels))
                            slicer = ((source as SelectRangesCommand).Ranges[0] as LevelRange).DimensionRange.SlicerRanges[0].Slicer;
                        else if ((((source as SelectRangesCommand)).AvailableRangeTypes).Equals(RangeTypes.Dimension))
                            slicer = ((source as SelectRangesCommand).Ranges[0] as DimensionRange).SlicerRanges[0].Slicer;
                        else if ((((source as SelectRangesCommand)).AvailableRangeTypes).Equals(RangeTypes.Members))
                        {
                            IMember m = ((source as SelectRangesCommand).Ranges[0] as MemberRange).Member;
                            slicer = report.FindSetByDimensionality(m.ParentDimension).Slicer;
                        }
                    }

                    if (!isCalculatedMember)
                    {
                        base.ContextCommands["RefreshGrid"].Enabled = true;
                        base.ContextCommands["ExpandMember"].Enabled = hasChildren;
                        base.ContextCommands["CollapseMember"].Enabled = hasChildren;

                        base.ContextCommands["RemoveMember"].Enabled = true;

                        base.ContextCommands["AddNewFormula"].Enabled = (slicer is MemberSlicer && (source as SelectRangesCommand).Ranges.Count > 0);
                        base.ContextCommands["EditFormula"].Enabled = false;
                    }
                    else
                    {
                        base.ContextCommands["RefreshGrid"].Enabled = false;
                        base.ContextCommands["ExpandMember"].Enabled = false;
                        base.ContextCommands["CollapseMember"].Enabled = false;

                        base.ContextCommands["AddNewFormula"].Enabled = (slicer is MemberSlicer && (source as SelectRangesCommand).Ranges.Count > 0);
                        base.ContextCommands["RemoveMember"].Enabled = true;
                        base.ContextCommands["EditFormula"].Enabled = !isAggregation && !isMember;
                    }
                }
                else if ((((source as SelectRangesCommand)).AvailableRangeTypes).Equals(RangeTypes.Fields) == true)
                {
                    base.ContextCommands["RefreshGrid"].Enabled = false;
                    base.ContextCommands["ExpandMember"].Enabled = false;
                    base.ContextCommands["CollapseMember"].Enabled = false;

                    base.ContextCommands["RemoveMember"].Enabled = true;

                    base.ContextCommands["AddNewFormula"].Enabled = false;
                    base.ContextCommands["EditFormula"].Enabled = false;
                }
                else
                {
                    base.ContextCommands["RefreshGrid"].Enabled = false;
                    base.ContextCommands["ExpandMember"].Enabled = false;
                    base.ContextCommands["CollapseMember"].Enabled = false;
                    base.ContextCommands["RemoveMember"].Enabled = false;

                    base.ContextCommands["AddNewFormula"].Enabled = false;
                    base.ContextCommands["EditFormula"].Enabled = false;
                }
                #endregion
                #region Update Currently Selected Members

                SelectRangesCommand src = source as SelectRangesCommand;

                MatrixRangeCollection ranges1 = new MatrixRangeCollection();
                MatrixRangeCollection ranges2 = new MatrixRangeCollection();
                int selCounter = 0;
                bool calcCmd = false;

                // The member ranges document is cleared and refilled from this selection; d1 ends
                // as the dimension of the last range that sets it.
                memberRangesDocument.ClearSelectedRanges();
                IDimension d1 = null;
                for (int i = 0; i < src.Ranges.Count; i++)
                {
                    if (src.Ranges[i] is SlicerRange)
                    {
                        ranges1.Add(src.Ranges[i]);
                        selCounter++;
                    }
                    else if (src.Ranges[i] is CalculationRange)
                    {
                        ranges2.Add(src.Ranges[i]);
                        selCounter++;
                        calcCmd = true;
                    }
                    else if (src.Ranges[i] is MemberRange)
                    {
                        selCounter++;
                        if (!memberRangesDocument.MemberRanges.ContainsKey(src.Ranges[i].Key))
                            memberRangesDocument.MemberRanges.Add(src.Ranges[i]);
                        calcCmd = true;
                        d1 = (src.Ranges[i] as MemberRange).Member.ParentDimension;
                    }
                    else if (src.Ranges[i] is LevelRange)
                    {
                        // A level selection adds the level and every member of its dimension's
                        // first slicer range that belongs to that level. It also counts the
                        // distinct parent levels among all those members. When they all sit on one
                        // level, the selection is promoted to the whole dimension: level ranges
                        // are cleared and the dimension range goes first.
                        calcCmd = true;

                        memberRangesDocument.LevelRanges.Add(src.Ranges[i] as LevelRange);
                        MemberRange m1 = null;
                        
                        Hashtable hashTblForLevels = new Hashtable((src.Ranges[i] as LevelRange).DimensionRange.Dimensionality.Levels.Count);

                        int levelCount = 0;
                        for (int j = 0; j < (src.Ranges[i] as LevelRange).DimensionRange.SlicerRanges[0].Children.Count; j++)
                        {
                            m1 = (src.Ranges[i] as LevelRange).DimensionRange.SlicerRanges[0].Children[j] as MemberRange;

                            if (((source as SelectRangesCommand).Ranges[i] as LevelRange).DimensionRange.SlicerRanges[0].Children[j] is MemberRange && (((source as SelectRangesCommand).Ranges[i] as LevelRange).DimensionRange.SlicerRanges[0].Children[j] as MemberRange).LevelRange.Key.Equals(src.Ranges[i].Key))
                            {
                                memberRangesDocument.MemberRanges.Add(m1);
                            }

                            if (!hashTblForLevels.ContainsKey((m1.Member as IMember).ParentLevel.UniqueName))
                            {
                                hashTblForLevels.Add((m1.Member as IMember).ParentLevel.UniqueName, null);
                                levelCount++;
                            }

                        }

                        if (levelCount == 1)
                        {
                            memberRangesDocument.LevelRanges.Clear();
                            memberRangesDocument.DimensionRanges.Insert(0, (src.Ranges[i] as LevelRange).DimensionRange);
                        }

                    }
                    else if (src.Ranges[i] is DimensionRange)
                    {
                        memberRangesDocument.DimensionRanges.Add(src.Ranges[i]);
                        d1 = (src.Ranges[i] as DimensionRange).Dimensionality;
                    }
                    else if (src.Ranges[i] is DimensionFieldRange)
                    {
                        // A spanned dimension field selection brings in the whole dimension range
                        // and all of its member ranges.
                        if (src.SpannedSelection && src.Ranges[i].SpannedSelection)
                        {
                            DimensionRange dimRange = report.Matrix.DimensionRanges[(src.Ranges[i] as DimensionFieldRange).Dimensionality.UniqueName] as DimensionRange;
                            memberRangesDocument.DimensionRanges.Add(dimRange);

                            MatrixRangeCollection mrcCol = Report.Matrix.SlicerRanges.FindSlicerRangeByDimensionality((src.Ranges[i] as DimensionFieldRange).Dimensionality).Children;
                            memberRangesDocument.MemberRanges.Add(mrcCol);
                        }
                        calcCmd = true;
                        if (!memberRangesDocument.FieldRanges.ContainsKey(src.Ranges[i].Key))
                            memberRangesDocument.FieldRanges.Add(src.Ranges[i]);

                        d1 = report.Matrix.FindDimensionFromFieldRange(src.Ranges[i] as FieldRange as DimensionFieldRange);

                    }
                    else if (src.Ranges[i] is FieldRange && !(src.Ranges[i] is DimensionFieldRange))
                    {
                        // A spanned field selection selects and adds every member range of the
                        // level that matches the field key, each at most once.
                        if (src.SpannedSelection)
                        {
                            LevelRange levelRangeFromFieldRange = report.Matrix.FindLevelRangeFromKey((src.Ranges[i] as FieldRange).Key);

                            if (levelRangeFromFieldRange != null)
                            {
                                for (int kk = 0; kk < levelRangeFromFieldRange.DimensionRange.SlicerRanges[0].Children.Count; kk++)
                                {
                                    if (((MatrixRangeBase)((levelRangeFromFieldRange.DimensionRange.SlicerRanges[0].Children[kk] as MemberRange).LevelRange)).Key.Equals(((MatrixRangeBase)(levelRangeFromFieldRange)).Key))
                                    {
                                        levelRangeFromFieldRange.DimensionRange.SlicerRanges[0].Children[kk].Selected = true;

                                        if (!memberRangesDocument.MemberRanges.ContainsKey(levelRangeFromFieldRange.DimensionRange.SlicerRanges[0].Children[kk].Key))
                                            memberRangesDocument.MemberRanges.Add(levelRangeFromFieldRange.DimensionRange.SlicerRanges[0].Children[kk]);
                                    }
                                }

                                if (src.Ranges[i] is MemberRange && !memberRangesDocument.MemberRanges.ContainsKey(((MatrixRangeBase)(src.Ranges[i] as MemberRange)).Key))
                                    memberRangesDocument.MemberRanges.Add(src.Ranges[i]);
                            }

                        }
                        calcCmd = true;
                        memberRangesDocument.FieldRanges.Add(src.Ranges[i]);

                        d1 = report.Matrix.FindDimensionFromFieldRange(src.Ranges[i] as FieldRange);

                    }
                    else if (src.Ranges[i] is ValueRange)
                    {
                        calcCmd = true;
                        memberRangesDocument.ValueRanges.Add(src.Ranges[i]);
                    }
                }

                // The first time, the member ranges document is put in context; after that, its
                // command states are refreshed and this document's UI is updated.
                if (calcCmd)
                {
                    if (!base.ContextDocuments.ContainsKey(memberRangesDocument.DID))
                    {
                        SetChildrenInContextCommand cmd = this.CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand;
                        cmd.SetDocumentsIDInContext(memberRangesDocument.DID);
                        ((DocCommand)cmd).SupportUndo = false;
                        cmd.SupportUI = false;
                        cmd.Execute();
                    }
                    else
                    {
                        memberRangesDocument.RefreshCommandsState();

                        UpdateDocumentsUICommand cmd = this.CreateContextCommand("UpdateDocumentsUI") as UpdateDocumentsUICommand;

                        cmd.SetDocumentIDToUpdate(this.DID);
                        ((DocCommand)cmd).SupportUndo = false;
                        cmd.SupportUI = true;
                        cmd.Execute();
                    }
                }

                // Sort enabling depends on the Fields and Members bits of the available range
                // types.
                if (calcCmd)
                {
                    bool ascendingSortingState = false;

                    if ((long)(((source as SelectRangesCommand).AvailableRangeTypes) & RangeTypes.Fields) == 4)
                    {
                        ascendingSortingState = true;
                    }
                    else if ((long)(((source as SelectRangesCommand).AvailableRangeTypes) & RangeTypes.Members) == 1)
                    {
                        ascendingSortingState = true;
                    }

                    base.ContextCommands["Sort"].Enabled = ascendingSortingState;
                }

                // ClearSetFilter and ManageHiddenMembers follow the last dimension found in the
                // selection, and both are disabled when there is none.
                if (d1 != null)
                    base.ContextCommands["ClearSetFilter"].Enabled = this.report.HasFilterSetsForDimensionality(d1);
                else
                    base.ContextCommands["ClearSetFilter"].Enabled = false;

                if (base.ContextCommands.ContainsKey("ManageHiddenMembers"))
                {
                    if (d1 != null)
                        base.ContextCommands["ManageHiddenMembers"].Enabled = this.report.HasHiddenMembersForDimensionality(d1);
                    else
                        base.ContextCommands["ManageHiddenMembers"].Enabled = false;
                }
                #endregion
            }
        }


        public override void ActivateContext()
        {
            // The two data bar commands are kept mutually exclusive to match the report's current
            // direction.
            if (Report.Appearance.DataBarsDirection.Equals(LayoutDirection.vertical))
            {
                (base.ContextCommands["CellFormattingGridVerticalDataBars"] as CellFormattingGridVerticalDataBarsCommand).State = true;
                (base.ContextCommands["CellFormattingGridHorizontalDataBars"] as CellFormattingGridHorizontalDataBarsCommand).State = false;

            }
            else
            {
                (base.ContextCommands["CellFormattingGridVerticalDataBars"] as CellFormattingGridVerticalDataBarsCommand).State = false;
                (base.ContextCommands["CellFormattingGridHorizontalDataBars"] as CellFormattingGridHorizontalDataBarsCommand).State = true;
            }

            // ActivateContext reads the report above and memberRangesDocument here, both without
            // null checks.
            UpdateStatusBar();
            memberRangesDocument.RefreshCommandsState();
            base.ActivateContext();
        }

        public override void DeactivateContext()
        {
            // If the member ranges document is the active context, every context document is
            // deactivated before the base deactivation.
            ClearStatusBar();

            if (memberRangesDocument != null && memberRangesDocument.IsActiveContext)
            {
                for (int i = 0; i < base.ContextDocuments.Count; i++)
                {
                    var c = base.ContextDocuments[i] as ContextDocument;
                    c.DeactivateContext();
                }
            }
            base.DeactivateContext();
        }
        
        protected internal override void ApplyBackgroundColor(ChangeBackColorCommand cmd)
        {
            // Only the placeholder's main colour is changed.
            this.Theme[ThemeBodyColorDefs.Placeholder].MainColor = cmd.NewColor;
        }

        #endregion IDocument Members
        #region IDataSource Members
        /// <summary>
        /// Sets the data document.
        /// </summary>
        /// <param name="data">Data document.</param>
        public override void SetElementData(object data)
        {
            // Anything other than a Report is ignored. A report is stored and the context is
            // activated at once, which syncs the data bar commands and the status bar with it.
            if (!(data is Report))
                return;

            report = data as Report;

            ActivateContext();
        }
        #endregion IDataSource Members

        /// <summary>
        /// Occurs when data has been populated.
        /// </summary>
        /// <param name="gridData">Grid data.</param>
        /// <param name="args">Event arguments.</param>
        public void OnGridDataPopulationFinished(object gridData, EventArgs args)
        {
        }

        /// <summary>
        /// gets panel by dataitem
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ReportPanel GetPanelByDataItem(WidgetEditorDataItem item)
        {
            //find the panel of this item 
            for (int i = 0; i < report.Layout.Body.Panels.Count; i++)
            {
                // Returns the first body panel whose direction matches the item's axis (Y
                // vertical, X horizontal, Z none), or null if none does.
                ReportPanel rp = report.Layout.Body.Panels[i] as ReportPanel;
                if (item.Type == PanelType.Y && rp.Direction == LayoutDirection.vertical)
                    return rp;
                else if (item.Type == PanelType.X && rp.Direction == LayoutDirection.horizontal)
                    return rp;
                else if (item.Type == PanelType.Z && rp.Direction == LayoutDirection.none)
                    return rp;
            }
            return null;
        }

        # region IAutoSize Members

        protected AutoSizeTypes autoSize;
        public AutoSizeTypes AutoSize
        {
            get
            {
                return autoSize;
            }
            set
            {
                // The new value is passed on to the commands attached to IAS_AutoSizeBoth so that
                // their states match.
                this.autoSize = value;

                (base.ContextCommands["IAS_AutoSizeBoth"] as LanveRel.InformationSharing.Commands.AutoSizeBoth).UpdateAttachedCommands(value);
            }
        }
        #endregion

        #region IIntelliDataObject Members

        private PropertyBag _attachedProperties;
        public Prism.Runtime.Base.ObjectModel.PropertyBag AttachedProperties
        {
            get
            {
                // Created on first access.
                if (_attachedProperties == null)
                {
                    _attachedProperties = new PropertyBag();
                }
                return _attachedProperties;
            }
        }

        #endregion

        #region IWidgetModel Members

        public LanveRel.IntelliAppServices.IWidget LinkedWidget
        {
            // No linked widget is reported.
            get { return null; }
        }

        // Only background (Z) inputs are handled. An empty panel set is first rebuilt from the
        // report's sets. Then the given dimensions are removed from BG, and the report's
        // background sets are replaced by deep clones of what remains, all under the update guard.
        public void RemoveInputs(DimensionDictionary dims, PanelType axis)
        {
            if (axis.Equals(PanelType.X))
            {

            }
            else if (axis.Equals(PanelType.Y))
            {

            }
            else if (axis.Equals(PanelType.Z))
            {
                _isUpdatingWidgetData = true;

                if (this.widgetXData.Panels.IsEmpty)
                {
                    this.widgetXData.IsHybridMode = true;
                    this.widgetXData.QueryBuilder = new PivotQueryBuilder(this.widgetXData);
                    this.widgetXData.Panels.Add(new RowsPanel(this.widgetXData));
                    this.widgetXData.Panels.Add(new ColumnsPanel(this.widgetXData));
                    this.widgetXData.Panels.Add(new BgPanel(this.widgetXData));

                    this.widgetXData.Panels["ROWS"].AddRange(report.RowSets.Cast<IAssignable>());
                    this.widgetXData.Panels["COLUMNS"].AddRange(report.ColumnSets.Cast<IAssignable>());
                    this.widgetXData.Panels["BG"].AddRange(report.BackgroundSets.Cast<IAssignable>());
                }

                this.widgetXData.Panels["BG"].Remove(dims);
                report.Matrix.BackgoundSets.Clear();
                report.Matrix.BackgoundSets.AddRange(this.widgetXData.Panels.Get<LanveRel.IntelliAppServices.Data.Panels.BgPanel>()
                    .Items.Select((item)=>{return item.Assignable.DeepClone(true);}));
                _isUpdatingWidgetData = false;
            }
        }

        // Only Z (background) inputs change the widget, and a value without a tuple is ignored.
        public virtual void UpdateInput(IntelliValue v, PanelType axis)
        {
            if (v.ValueAsTuple == null)
                return;
            if (axis.Equals(PanelType.X))
            {

            }
            else if (axis.Equals(PanelType.Y))
            {

            }
            else if (axis.Equals(PanelType.Z))
            {
                _isUpdatingWidgetData = true;

                if (this.widgetXData.Panels.IsEmpty)
                {
                    this.widgetXData.IsHybridMode = true;
                    this.widgetXData.QueryBuilder = new PivotQueryBuilder(this.widgetXData);
                    this.widgetXData.Panels.Add(new RowsPanel(this.widgetXData));
                    this.widgetXData.Panels.Add(new ColumnsPanel(this.widgetXData));
                    this.widgetXData.Panels.Add(new BgPanel(this.widgetXData));

                    this.widgetXData.Panels["ROWS"].AddRange(report.RowSets.Cast<IAssignable>());
                    this.widgetXData.Panels["COLUMNS"].AddRange(report.ColumnSets.Cast<IAssignable>());
                    this.widgetXData.Panels["BG"].AddRange(report.BackgroundSets.Cast<IAssignable>());
                }

                BgPanel bgpanel = (BgPanel)this.widgetXData.Panels["BG"];

                // Each incoming set replaces the background set of the same dimensionality or is
                // appended. With Region=East in BG, a tuple of Region=West and Product=Bikes
                // replaces Region and adds Product.
                foreach (Set set in v.ValueAsTuple)
                {
                    var res = bgpanel.ReplaceByDimensionality(set);
                    if (!res)
                        bgpanel.Add(set);
                }

                // The report's background sets are then rebuilt from clones of the panel items, so
                // the report and the panel do not share instances.
                report.Matrix.BackgoundSets.Clear();
                report.Matrix.BackgoundSets.AddRange(this.widgetXData.Panels.Get<LanveRel.IntelliAppServices.Data.Panels.BgPanel>()
                    .Items.Select((item) => { return item.Assignable.DeepClone(true); }));
                _isUpdatingWidgetData = false;
            }
        }

        // The axis is a flag mask. Each requested axis adds the dimensionality of each of its
        // report sets, in rows, columns, background order, so X|Y lists row dimensions before
        // column dimensions.
        public virtual DimensionDictionary GetDimensions(PanelType axis)
        {
            DimensionDictionary dims = new DimensionDictionary(report.Matrix.DimensionRanges.Count);
            ArrayList sets = null;
            if ((axis & PanelType.Y) == PanelType.Y)
            {
                sets = report.RowSets;

                for (int i = 0; i < sets.Count; i++)
                    dims.Add((sets[i] as Set).Dimensionality);
            }

            if ((axis & PanelType.X) == PanelType.X)
            {
                sets = report.ColumnSets;
                for (int i = 0; i < sets.Count; i++)
                    dims.Add((sets[i] as Set).Dimensionality);
            }
            
            if ((axis & PanelType.Z) == PanelType.Z)
            {
                sets = report.BackgroundSets;
                for (int i = 0; i < sets.Count; i++)
                    dims.Add((sets[i] as Set).Dimensionality);
            }
            return dims;
        }
        #endregion

        public bool HasNoColumnsInPanels
        {
            get { return this.hasNoColumnsInPanels; }
            set { hasNoColumnsInPanels = value; }
        }

        public bool HasNoRowsInPanels
        {
            get { return this.hasNoRowsInPanels; }
            set { hasNoRowsInPanels = value; }
        }

        #region IAnalticalPanel Members

        public virtual WidgetPanel[] Panels
        {
            get 
            {
                // The base grid supplies no panels; subclasses override this.
                return null;
            }
            set
            {
            }
        }

        public Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignableCollection CurrentSelection
        {
            get
            {
                // Built from the members of the member ranges document's member ranges at the time
                // of the call.
                IAssignableCollection selection = new AssignableDictionary();

                for (int i = 0; i < this.MembersDocument.MemberRanges.Count; i++)
                {
                    selection.Add((this.MembersDocument.MemberRanges[i] as MemberRange).Member);
                }

                return selection;
            }
        }

        public virtual IAnalyticalPanel Container
        {
            get
            {
                // When the parent is not an analytical panel, the grandparent is tried. Otherwise
                // the parent itself is cast, which gives null when there is no parent.
                if (this.Parent != null && !(this.Parent is IAnalyticalPanel))
                {
                    return this.Parent.Parent as LanveRel.IntelliAppServices.IAnalyticalPanel;
                }
                else
                    return this.Parent as LanveRel.IntelliAppServices.IAnalyticalPanel;
            }
        }

        public bool IsInScopeHierarchy
        {
            get { return  this._isInScopeHierarchy; }
            set 
            {
                // Unlike ScopeBinding, this raises the change notification even while
                // initializing.
                if (this._isInScopeHierarchy == value)
                    return;

                _isInScopeHierarchy = value;

                base.RaisePropertyChanged("IsInScopeHierarchy");
            }
        }

        #endregion

        #region IQueriable Members
        
        // Builds a query from the report's current sets: one row section per row set, one column
        // section per column set when the body has at least two panels, background slicers as
        // scope, and the matrix sorting. It edits the sets' member slicers in place, removing
        // empty members and calculated entries before they go into the query.
        private Prism.Libraries.QuestionComposition.Data.Query BuildOldQuery()
        {
            LevelReadOnlyCollection currentLevels = null;
            ILevel[] extractedLevels;
            QuerySection queryRow = new QuerySection();

            Prism.Libraries.QuestionComposition.Data.Query query = new Prism.Libraries.QuestionComposition.Data.Query(DataSourceDocument.DataSource);
            ArrayList rows = report.RowSets;
            ArrayList columns = report.ColumnSets;
            ArrayList bg = report.BackgroundSets;
            Set[] rs = new Set[rows.Count];
            Set[] cs = new Set[columns.Count];
            Set[] bs = new Set[bg.Count];

            int q;
            for (q = 0; q < rows.Count; q++)
                rs[q] = rows[q] as Set;
            for (q = 0; q < columns.Count; q++)
                cs[q] = columns[q] as Set;
            for (q = 0; q < bg.Count; q++)
                bs[q] = bg[q] as Set;

            int i, j;
            if (report.Layout.Body.Panels.Count > 0)
            {
                MemberSlicer newSlicer;
                for (i = 0; i < rs.Length; i++)
                {
                    if (rs[i] != null)
                    {
                        currentLevels = rs[i].Slicer.GetLevels();
                        extractedLevels = new ILevel[currentLevels.Count];
                        for (j = 0; j < currentLevels.Count; j++)
                            extractedLevels[j] = currentLevels[j];

                        if (rs[i].Slicer is MemberSlicer)
                        {
                            newSlicer = (MemberSlicer)rs[i].Slicer;
                            // The loop runs backwards so RemoveAt does not shift indexes not yet
                            // visited.
                            for (int k = newSlicer.Members.Count - 1; k >= 0; k--)
                            {
                                if (newSlicer.Members[k] is EmptyMember)
                                    newSlicer.Parameters[0].Value.RemoveAt(k);
                            }

                            //remove calcs from query
                            if (rs[i].CalculationsAbove.Count > 0)
                            {
                                // Calculations above take precedence: a set that has any keeps its
                                // calculations below in the slicer.
                                for (int k = 0; k < rs[i].CalculationsAbove.Count; k++)
                                {
                                    if (rs[i].Slicer.Parameters[0].Value.ContainsUniqueId(rs[i].CalculationsAbove[k].UniqueID))
                                        rs[i].Slicer.Parameters[0].Value.RemoveByUniqueId(rs[i].CalculationsAbove[k].UniqueID);
                                }
                            }
                            else if (rs[i].CalculationsBelow.Count > 0)
                            {
                                for (int k = 0; k < rs[i].CalculationsBelow.Count; k++)
                                {
                                    if (rs[i].Slicer.Parameters[0].Value.ContainsUniqueId(rs[i].CalculationsBelow[k].UniqueID))
                                        rs[i].Slicer.Parameters[0].Value.RemoveByUniqueId(rs[i].CalculationsBelow[k].UniqueID);
                                }
                            }
                        }
                        queryRow = new QuerySection();
                        queryRow.Slicers.Add(rs[i].Slicer);
                        query.Rows.Add(queryRow);
                        //hack here for checking to drill if we dont add we get null members error
                        if (report.Matrix.ExpandableMemberRangeCollections.ContainsKey(rs[i].Slicer.Dimensionality.UniqueName))
                        {
                            // The drill list is looked up by the dimension's unique name.
                            queryRow.MembersToDrill = (report.Matrix.ExpandableMemberRangeCollections[rs[i].Slicer.Dimensionality.UniqueName] as MemberRangeCollection);
                        }
                    }
                }
            }

            // Column sets are queried only when there are at least two body panels.
            if (report.Layout.Body.Panels.Count >= 2)
            {
                for (i = 0; i < cs.Length; i++)
                {
                    if (cs[i] != null)
                    {
                        currentLevels = cs[i].Slicer.GetLevels();
                        extractedLevels = new ILevel[currentLevels.Count];

                        for (j = 0; j < currentLevels.Count; j++)
                            extractedLevels[j] = currentLevels[j];

                        if (cs[i].Slicer is MemberSlicer)
                        {
                            MemberSlicer newSlicer = (MemberSlicer)cs[i].Slicer;
                            for (int k = newSlicer.Members.Count - 1; k >= 0; k--)
                            {
                                if (newSlicer.Members[k] is EmptyMember)
                                    newSlicer.Parameters[0].Value.RemoveAt(k);
                            }

                            if (cs[i].CalculationsAbove.Count > 0)
                            {
                                for (int k = 0; k < cs[i].CalculationsAbove.Count; k++)
                                {
                                    if (cs[i].Slicer.Parameters[0].Value.ContainsUniqueId(cs[i].CalculationsAbove[k].UniqueID))
                                        cs[i].Slicer.Parameters[0].Value.RemoveByUniqueId(cs[i].CalculationsAbove[k].UniqueID);
                                }
                            }
                            else if (cs[i].CalculationsBelow.Count > 0)
                            {
                                for (int k = 0; k < cs[i].CalculationsBelow.Count; k++)
                                {
                                    if (cs[i].Slicer.Parameters[0].Value.ContainsUniqueId(cs[i].CalculationsBelow[k].UniqueID))
                                        cs[i].Slicer.Parameters[0].Value.RemoveByUniqueId(cs[i].CalculationsBelow[k].UniqueID);
                                }
                            }
                        }

                        queryRow = new QuerySection();
                        queryRow.Slicers.Add(cs[i].Slicer);
                        query.Columns.Add(queryRow);
                        //hack here for checking to drill if we dont add we get null members error
                        if (report.Matrix.ExpandableMemberRangeCollections.ContainsKey(cs[i].Slicer.Dimensionality.UniqueName))
                        {
                            queryRow.MembersToDrill = (report.Matrix.ExpandableMemberRangeCollections[cs[i].Slicer.Dimensionality.UniqueName] as MemberRangeCollection);
                        }
                    }
                }
            }

            if ((bs != null) && (bs.Length > 0))
            {
                for (i = 0; i < bs.Length; i++)
                {
                    query.Scope.Add(bs[i].Slicer);
                }
            }

            // Each numeric sort replaces the sorting tuple, so the last numeric sort wins. Textual
            // sorts add one entry per dimension, and Dictionary.Add throws if two of them sort on
            // the same dimension.
            LanveRel.GridServices.Sorting.SortingInformation si = null;
            query.OLAPSortInfo = new SortInfo();
            query.OLAPSortInfo.SortAxisRows = this.report.Matrix.ApplyNumericRowSorting;

            query.OLAPSortInfo.SortedDimensions = new Dictionary<string, Prism.Runtime.Common.Sorting.SortingType>();
            for (int x = 0; x < report.Matrix.SortingInfoCollection.Count; x++)
            {
                si = report.Matrix.SortingInfoCollection[x];

                if (si.IsNumericSort == true)
                {
                    query.OLAPSortInfo.SortingTuple = new List<Prism.Libraries.QuestionComposition.Data.IMember>();
                    query.OLAPSortInfo.ValueSortType = si.Type;

                    for (int h = 0; h < si.ValuesTuple.Count; h++)
                    {
                        query.OLAPSortInfo.SortingTuple.Add((si.ValuesTuple[h] as MemberRange).Member);
                    }
                }
                else
                {
                    query.OLAPSortInfo.SortedDimensions.Add(si.DimensionForTextualSort.UniqueName, (Prism.Runtime.Common.Sorting.SortingType)si.Type);
                }
            }

            return query;
        }

        public virtual Prism.Libraries.QuestionComposition.Data.IQuery Query
        {
            get
            {
                // Null without a data source document or for a non-OLAP provider. Otherwise a new
                // query is built on each read, which also edits the report's slicers as
                // BuildOldQuery does.
                if (this.DataSourceDocument == null)
                    return null;

                if(!ProvidersService.ISOlapProvider(this.DataSourceDocument.DataSource))
                {
                    return null;
                }

                IQuery q = null;

                if (q == null)
                {
                    q = BuildOldQuery();
                }

                return q;
            }
        }
        public bool InQueryErrorState
        {
            get
            {
                return oIsInQueryErrorState;
            }
            set
            {
                oIsInQueryErrorState = value;
            }
        }

        public bool IsChartMode
        {
            get
            {
                // A grid hosted inside a chart document works in chart mode, which skips several
                // grid-only refresh and formatting steps in this class.
                return this.Parent is ChartDocument;
            }
        } 

        public void UpdateQueriable(IIntelliQuery queryResult, Prism.Libraries.QuestionComposition.UalClient.QueryResult r)
        {
            // An error result is stored and the view is frozen; nothing is loaded.
            if (queryResult.ResultObj is QueryError)
            {
                intelliQuery = queryResult;
                FreezeGridViewCommand cmd = this.CreateContextCommand("FreezeGridView") as FreezeGridViewCommand;
                cmd.Execute(false);
                return;
            }

            intelliQuery = queryResult;

            // In grid mode, an existing appearance backup is refreshed before the new data
            // arrives.
            if (!IsChartMode && this.report.Appearance.HasBackUpInfo)
            {
                this.report.Appearance.Backup();
            }

            // OLAP results are read straight from the remote reader. Otherwise a database reader
            // may first go through local aggregation, then is wrapped in a UalDataReader for the
            // query and loaded; the using block disposes the wrapper.
            if (widgetXData != null && DataSourceDocument.DataSource.ParentConnection.IsOlap)
            {
                report.BatchRefreshFromRemoteReader((IUalDataReader)r.ResultObj);
            }
            else
            {
                PivotQueryBuilder pvBuilder = (PivotQueryBuilder)widgetXData.QueryBuilder;
                if (r.ResultObj is IDbReader)
                {
                    IDbReader reader = (IDbReader)r.ResultObj;

                    LocalAggregationResultOp op = new LocalAggregationResultOp();

                    if (op.CanExecute(widgetXData, queryResult, reader))
                    {
                        op.Execute(widgetXData, queryResult, reader);
                    }
                    
                    using (UalDataReader dataReader = new UalDataReader(reader, (Prism.Libraries.QuestionComposition.Data.Query)queryResult.Query))
                    {
                        report.BatchRefreshFromRemoteReader(dataReader);
                    }
                }
            }           
        }

        public IIntelliQuery IntelliQuery
        {
            get { return this.intelliQuery; }
        }

        #endregion

        #region IPlaceholderResolver
        object IPlaceholderResolver.GetValue(PlaceholderRef r)
        {
            object value = null;
            bool fixedEntry = false;

            // The placeholder name picks a selection widget among the data's siblings, and its
            // current value supplies the target values. The data source default is used when there
            // is no such widget or it yields null.
            ISelectionWidget selector = LanveRel.IntelliAppServices.Data.DataMarks.SelectionWidgetDataMark.GetWidget(Data.Siblings, r.Name);

            DataSource ds = DataSourceDocument.DataSource;

            if (selector != null)
            {
                value = DataMark.GetTargetValuesNative(ds, null, selector.CurrentValue, r.RequestedType, out fixedEntry);
            }

            if (value == null)
                value = DataMark.GetDefaultValueNative(ds, r.RequestedType, out fixedEntry);

            return value;
        }
        #endregion

        #region IIntelliQueriable Members

        // Applies refreshed metadata. With widget data, each updated assignable is pushed into the
        // panels and, if requested, only the update state is refreshed. Without it, the report's
        // row, column and background sets are matched to updated sets by unique name and the
        // report metadata is rebuilt.
        public void UpdateMetadata(LanveRel.InformationSourceManager.MetadataRefresh.MetadataUpdateArgs args)
        {
            // if widgetXData is sensibly set use it
            if (widgetXData != null)
            {
                foreach (IAssignable a in args.UpdatedMetadata)
                    widgetXData.Panels.UpdateAssignable(a, false);

                if (args.ExecuteQuery == true)
                {
                    LanveRel.IntelliAppServices.RefreshCommand.ExecuteUpdateStateOnly(this);
                }
                return;
            }

            AssignableDictionary updates = args.UpdatedMetadata;
            Set newObj = null;
            System.Collections.Generic.Dictionary<string, Set> bgDims = new System.Collections.Generic.Dictionary<string, Set>(updates.Count);
            // Only Set entries are indexed, by unique name, and a later set with the same name
            // makes Dictionary.Add throw.
            for (int i = 0; i < updates.Count; i++)
            {
                newObj = updates[i] as Set;
                if (newObj != null)
                    bgDims.Add(newObj.UniqueName, newObj);
            }
            ArrayList rowSets = report.RowSets;
            ArrayList colSets = report.ColumnSets;
            ArrayList bgSets = report.BackgroundSets;
            Set[] extractedSetRows = new Set[rowSets.Count];
            Set[] extractedSetColumns = new Set[colSets.Count];
            Set[] extractedSetBackground = new Set[bgSets.Count];

            int j2;

            // A report set whose unique name has an update is swapped for the new set; otherwise
            // it is kept. For sets A and B with only B updated, the row array becomes A and the
            // new B.
            for (j2 = 0; j2 < rowSets.Count; j2++)
            {
                if (bgDims.ContainsKey((rowSets[j2] as Set).UniqueName))
                {
                    newObj = bgDims[(rowSets[j2] as Set).UniqueName];
                }
                else
                    newObj = rowSets[j2] as Set;

                extractedSetRows[j2] = newObj;
            }
            for (j2 = 0; j2 < colSets.Count; j2++)
            {
                if (bgDims.ContainsKey((colSets[j2] as Set).UniqueName))
                {
                    newObj = bgDims[(colSets[j2] as Set).UniqueName];
                }
                else
                    newObj = colSets[j2] as Set;

                extractedSetColumns[j2] = newObj;
            }
            for (j2 = 0; j2 < bgSets.Count; j2++)
            {
                if (bgDims.ContainsKey((bgSets[j2] as Set).UniqueName))
                {
                    newObj = bgDims[(bgSets[j2] as Set).UniqueName];
                }
                else
                    newObj = bgSets[j2] as Set;

                extractedSetBackground[j2] = newObj;
            }

            // The batch handler is detached so this refresh does not enter the batch path.
            report.MetaDataModified -= new Report.ReportMetaDataModifiedEventHandler(report_MetaDataModifiedForBatch);

            (this.CreateContextCommand("IntelliApp_WidgetMetadatChanged") as WidgetMetadataChangedCommand).Execute();

            var p = this.Parent;
            var ds = this.DataSourceDocument;

            report.RefreshMetadata(DataSourceDocument.DataSource, extractedSetRows, extractedSetColumns, extractedSetBackground);

            // The query runs only when requested, with no UI, no undo and no Prism metadata
            // update.
            if (args.ExecuteQuery == true)
            {
                RefreshCommand cmd = this.CreateContextCommand("IntelliApp_RefreshElement") as RefreshCommand;
                cmd.SupportUI = false;
                ((DocCommand)cmd).SupportUndo = false;
                cmd.UpdatePrismMetadata = false;
                cmd.IsUpdatingDatasource = true;
                cmd.Execute();
            }


        }

        #endregion

        #region ICopyWidgetDataToClipboard Members

        // Copies the grid as tab-separated text. The header line joins, for each column, the texts
        // of rows 1 through columnHeaderRow with slashes. Each later row gives numeric values,
        // dashes for empty values and member captions, with an empty cell for any other range.
        public virtual void CommandExecutionFinished_CopyWidgetDataToClipboard(CopyWidgetDataToClipboard command, CommandEventArgs e)
        {
            if (this.Report == null)
                return;

            int columnHeaderRow = 0;
            StringBuilder sb = new StringBuilder();

            Point[] vOffsets = new Point[this.Report.Layout.Body.Panels.Count];

            for (int i = 0; i < vOffsets.Length; i++)
            {
                ReportPanel rp = (ReportPanel)this.Report.Layout.Body.Panels[i];

                if (!rp.IsEmpty)
                {
                    switch (rp.Direction)
                    {
                        // columnHeaderRow becomes the Y location of the last non-empty vertical
                        // panel; horizontal panels change nothing.
                        case LayoutDirection.vertical: columnHeaderRow = rp.Location.Y;
                            break;
                        case LayoutDirection.horizontal:
                            break;
                    }
                }
            }
            IMatrixRange range;
            int maxRows = this.Report.Matrix.RowCount;
            int maxColumns = this.Report.Matrix.ColCount;

            for (int j = 0; j < maxColumns; j++)
            {
                for(int i = 1; i <= columnHeaderRow; i++)
                {
                    range = this.Report.Matrix.FindRangeFromPosition(i, j);

                    if (range != null)
                    {
                        // A slash goes before every header text found below row 1. Sales in row 1
                        // and Total in row 2 give Sales/Total, while Total alone gives /Total.
                        if(i > 1)
                             sb.Append("/");
                        sb.Append(range.Value);
                    }
                }
                // No tab is written after the last column.
                if (j < maxColumns -1 )
                    sb.Append("\t");
            }

            sb.Append(System.Environment.NewLine);

            for (int i = columnHeaderRow+1; i < maxRows; i++)
            {
                for (int j = 0; j < maxColumns; j++)
                {
                    
                    range = this.Report.Matrix.FindRangeFromPosition(i, j);

                    if (range is ValueRange)
                    {
                        // Spaces are removed from the unmasked value before parsing. An empty
                        // result is written as a dash, and a number is written with four decimals,
                        // so 1234.5 becomes 1234.5000.
                        string value = (range as ValueRange).UnMaskedValue.Replace(" ", string.Empty);

                        if (value.Length == 0)
                        {
                            sb.Append("-");
                        }
                        else
                        {
                            double incomingValue = double.Parse(string.Format(value, System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowExponent));
                            sb.Append(incomingValue.ToString("#0.0000"));
                        }
                    }
                    else if (range is MemberRange)
                    {
                        sb.Append(range.Value);
                    }

                    if(j < maxColumns - 1)
                        sb.Append("\t");
                }
                sb.Append(System.Environment.NewLine);
            }

            CopyWidgetDataToClipboard.CopyCsvToClipboard(sb.ToString());
        }

        #endregion

        #region IWidgetV2 Members

        /// <summary>
        /// The GridDocument is the last component to be converted to WidgetX frontend. This is the transient state. Calling these methods is undefined.
        /// </summary>
        public void SyncFromWidgetX()
        {
        }


        /// <summary>
        /// The GridDocument is the last component to be converted to WidgetX frontend. This is the transient state. Calling these methods is undefined.
        /// </summary>
        public void SyncToWidgetX()
        {
        }

        public override Prism.Runtime.AES.IntelliTheme.ThemeBodyColorDefs BodyColorDefs
        {
            get
            {
                // The placeholder colour is added to the base body colour definitions.
                return ThemeBodyColorDefs.Placeholder | base.BodyColorDefs;
            }
        }

        public override ThemeBorderDefs BorderDefs
        {
            get
            {
                return ThemeBorderDefs.Placeholder | base.BorderDefs;
            }
        }

        public override void CreateCustomDefinitions(CustomDefinitions defs)
        {
            base.CreateCustomDefinitions(defs);
            // Adds the pivot theme and scrollbar definitions after the base ones.
            defs.Add(new Core.InformationSharing.CanvasViews.Sheet.PivotThemeDefenition(defs.Theme));
            defs.Add(new LanveRel.Visualization.Canvas.Themes.ScrollbarDef(defs.Theme));
        }

        public IntelliAppManagerDocument IntelliApp
        {
            get 
            {
                PrismDocument prism = Root;
                // Null when the document has no root.
                return prism != null ? prism.IntelliApp : null; 
            }
        }

        public WidgetData Data
        {
            get 
            {
                // Same object that GetWidgetData returns.
                return this.widgetXData;
            }
        }
        #endregion
    }
}
