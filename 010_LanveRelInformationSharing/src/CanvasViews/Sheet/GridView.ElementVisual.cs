/*
 * Connects a grid control to a GridDocument that sits on a canvas. Initialize wraps the control in
 * a GridContainer owner, copies the document's title, location, size, corner theme and header
 * button keys to it, and subscribes to owner events. Dispose removes those subscriptions and the
 * report and worker handlers, then releases images, cursors and graphics. The document is never
 * held as a field: each use goes through GridDocument, which looks it up again by the stored DID.
 * Owner events push size and auto-size mode back into the document, header buttons decide their
 * visibility from document and data-source state, and begin/end update commands switch the owner's
 * image caching on and off.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Text;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.IntelliTheme;

using LanveRel.GridServices;
using LanveRel.GridServices.Serialization;
using LanveRel.IntelliAppServices.Query;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.Grid;
using LanveRel.Visualization.Canvas.CanvasHeader;

using LanveRel.Visualization.SIGrid;
using LanveRel.Visualization.Widgets;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;

using Prodige.Drawing;
using Prism.Runtime.Common.Drawing.Theme;
using Canvas = LanveRel.Visualization.Canvas.Canvas;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	public partial class GridView : CanvasGrid, ITitledElement, IElementVisual, IThemedVisual
	{
        #region constructor
        /// <summary>
        /// oEnv and oDocDID must be set first, because every later use of GridDocument resolves the
        /// document from these two fields. Freezed stays true while the owner is built with its
        /// layout suspended, and is cleared again further down.
        /// </summary>
        protected void Initialize(GridDocument doc, Canvas c)
        {
            oEnv = doc.GetEnvironment();
            oDocDID = doc.DID;
            BackColor = Color.White;
            
            widgetMenu = CreateGridPopupMenu();
            _resizer = new Resizer(this);

            oOwner = new GridContainer(c, oDocDID);
            Freezed = true;
            // Paired with the oOwner.ResumeLayout call near the end, so the title, size, handler
            // and theme changes below are laid out once rather than after each step.
            this.oOwner.SuspendLayout();
            ((TitledHeaderOwner)oOwner).TitleBox.Updating = true;

            ((MovableGraphicElement)oOwner).Title = doc.Title;

            ((TitledHeaderOwner)oOwner).TitleBox.Updating = false;

            oOwner.AutoSize = AutoSizeTypes.Normal;
            oOwner.Location = doc.Location;
            ((MovableControlContainer)oOwner).Control = this;
            // The size is applied after the grid is set as the container's control, so the control
            // is already hosted when the container takes the document's size.
            oOwner.Size = doc.Size;

            // Create the widget title propagator
            this.oHeaderPropagator = new WidgetHeaderPropagator(oOwner, ((TitledHeaderOwner)oOwner).TitleBox, doc.Header);

            ((MovableGraphicElement)oOwner).ScaleEnd += new EventHandler(oOwner_ScaleEnd);
            // Each handler added here is removed in Dispose through a new delegate instance. That
            // removal works because delegates compare equal when they have the same target and
            // method.
            oOwner.AutoSizeCanceled += new EventHandler(oOwner_AutoSizeCanceled);
            ((GraphicElementContainer)oOwner).MouseUpOnContainer += new MouseEventHandler(oOwner_MouseUpOnContainer);
            oOwner.AutoSized += new EventHandler(this.oOwner_AutoSized);
            oOwner.EditboxTextChanged += new GridContainer.TextSessionHandler(oOwner_EditboxTextChanged);

            // Style
            ((TitledHeaderOwner)oOwner).ShowTitleBox = doc.ShowTitle;
            ((TitledHeaderOwner)oOwner).MouseDownOnTitle += new MouseEventHandler(oOwner_MouseDownOnTitle);

            // The empty element is what the container shows when the grid has nothing to display.
            // It starts in the EmptyAxes state.
            oOwner.EmptyElement = new GridEmptyElement(c, doc);
            oOwner.EmptyElement.MouseUpOnContainer += EmptyElement_MouseUpOnContainer;
            UpdateEmptyElement(GridEmptyElement.ElementType.EmptyAxes);

            // The indexer takes several border definitions and returns one ThemeBorderDef that
            // holds the rounding flag, the diameter and the width. Casting the width to int
            // truncates any fraction, so 1.8 becomes 1.
            ThemeBorderDef roundingTheme = doc.Theme[new ThemeBorderDefs[] { ThemeBorderDefs.CornersRounding, ThemeBorderDefs.CornersDiameter }];
            ((TitledHeaderOwner)oOwner).RoundedCorners = roundingTheme.RoundedCorners;
            ((TitledHeaderOwner)oOwner).CornerDiameter = roundingTheme.Diameter;
            ((TitledHeaderOwner)oOwner).BorderWidth = (int)roundingTheme.Width;

            // The order in which the keys are added is the order the header buttons are listed.
            // Whether each one actually appears is decided by CanLoadHeaderButton. The
            // SelectionOrientation key has the same prefix as the
            // HeaderButton_SelectionOrientation_GetState and _Execute methods below.
            oOwner.HeaderButtonsKeys.Add("HeaderButton_Tooltip");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_RefreshWidget");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_SelectionOrientation");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_ClearSelection");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_ScopeInput");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_ManageDataFormatting");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_Menu");

            // Sets the field directly, which ends the freeze that the Freezed property started
            // before the owner was configured.
            oFreezed = false;

            this.ResumeLayout();
            oOwner.ResumeLayout();

            barPainter = new RectangleBarPainter();
            // Enum.Parse converts between two enums with the same name in different namespaces by
            // matching member names. GridServices.BarType.Normal becomes "Normal", which parses to
            // Widgets.BarType.Normal. If the target enum had no member with that name, Enum.Parse
            // would throw ArgumentException.
            barPainter.PainterType = (LanveRel.Visualization.Widgets.BarType)Enum.Parse(typeof(LanveRel.Visualization.Widgets.BarType), LanveRel.GridServices.BarType.Normal.ToString());
            barPainter.PainterStyle = (LanveRel.Visualization.Widgets.BarStyle)Enum.Parse(typeof(LanveRel.Visualization.Widgets.BarStyle), LanveRel.GridServices.BarStyle.Normal.ToString());
            quickFunctionsState = new QuickFunctionsState();
            // New quick functions generated by quickFunctionsState are passed back to this grid
            // through OnNewQuickFunction.
            quickFunctionsState.NewlyGeneratedFunctionCallback = this.OnNewQuickFunction;
            // The as cast gives null when the "GridTheme" custom definition is not an
            // IThemeTemplate, and that null is then passed to ApplyThemeTemplate.
            var theme = ((TitledHeaderOwner)this.oOwner).Theme.GetCustomDef("GridTheme") as IThemeTemplate;

            this.Report.Appearance.FormattingTemplate.ApplyThemeTemplate(theme);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// The IsDisposed check makes a second call return at once, so the handler removals and
        /// Dispose calls below run at most once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.IsDisposed)
                return;

            m_Rows.RowsAdded -= newRowsPopulated;

            DisposeTooltipTimer();

            // Invalidate window & vertical caches
            InvalidateAllCache();

            // Report
            report.NewMemberRange -= OnReportNewMemberRange;
            report.NewRange -= OnReportNewRange;
            report.ExecutionFinished -= OnReportExecutionFinished;

            // Owner
            ((MovableGraphicElement)oOwner).ScaleEnd -= new EventHandler(oOwner_ScaleEnd);
            oOwner.AutoSizeCanceled -= new EventHandler(oOwner_AutoSizeCanceled);
            ((GraphicElementContainer)oOwner).MouseUpOnContainer -= new MouseEventHandler(oOwner_MouseUpOnContainer);
            oOwner.AutoSized -= new EventHandler(this.oOwner_AutoSized);
            oOwner.EditboxTextChanged -= new GridContainer.TextSessionHandler(oOwner_EditboxTextChanged);

            // The worker's three handlers are removed before the worker is disposed and cleared,
            // so nothing on the report points back to this grid through the worker.
            if ((report != null) && (report.WorkerState != null) && (report.WorkerState.Worker != null))
            {
                report.WorkerState.Worker.DoWork -= new DoWorkEventHandler(worker_DoWork);
                report.WorkerState.Worker.ProgressChanged -= new ProgressChangedEventHandler(worker_ProgressChanged);
                report.WorkerState.Worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                report.WorkerState.Worker.Dispose();
                report.WorkerState.Worker = null;
            }

            // Report
            report = null;

            if (verticalSpannedSelectionCursor != null)
                verticalSpannedSelectionCursor.Dispose();

            if (horizontalSpannedSelectionCursor != null)
                horizontalSpannedSelectionCursor.Dispose();

            // Each image is disposed and its field set to null, so any later code that tests the
            // field sees that it has been released.
            if (expandImage != null)
            {
                expandImage.Dispose();
                expandImage = null;
            }

            if (collapseImage != null)
            {
                collapseImage.Dispose();
                collapseImage = null;
            }

            if (verticalSpannedSelectionCursor != null)
            {
                verticalSpannedSelectionCursor.Dispose();
                verticalSpannedSelectionCursor = null;
            }

            if (horizontalSpannedSelectionCursor != null)
            {
                horizontalSpannedSelectionCursor.Dispose();
                horizontalSpannedSelectionCursor = null;
            }

            if (selectionCross != null)
                selectionCross.Dispose();

            // Graphics
            if (g != null)
                g.Dispose();

            // The base class is disposed last, after every resource owned at this level has been
            // released.
            base.Dispose(disposing);
        }
        #endregion

        #region protected methods
        /// <summary>
        /// The report is stored only if none is attached yet. The sizing, the ExecutionFinished
        /// subscription and the cell binding below still use the argument.
        /// </summary>
        protected virtual void AttachReport(Report report)
        {
            if (this.report == null)
                this.report = report;

            this.Name = "SIGrid";
            this.BackColor = Color.White;

            // The grid is sized to the full matrix. For example, a matrix with 10 rows and 4
            // columns makes a grid with 10 rows and 4 columns.
            Redim(report.Matrix.RowCount, report.Matrix.ColCount); // To view the complete matrix
            report.ExecutionFinished += OnReportExecutionFinished;

            // The virtual cells read their content from the report's matrix. The visual model is
            // assigned before BindToGrid, so the cells already have the report's styles when they
            // are bound.
            matrixCells = new VirtualMatrixCells(report.Matrix);
            matrixCells.VisualModel = new MatrixVisualModel(report.Styles, this);
            matrixCells.BindToGrid(this);
        }

        public bool KeepSelectionAfterRefresh
        {
            get { return keepSelectionAfterRefresh; }
            set { keepSelectionAfterRefresh = value; }
        }

        public bool HoverOverRange
        {
            get { return hoverOverRange; }
            set { hoverOverRange = value; }
        }

        public bool ResizeVertically
        {
            get { return resizeVertically; }
            set { resizeVertically = value; }
        }

        public bool ResizeHorizontally
        {
            get { return resizeHorizontally; }
            set { resizeHorizontally = value; }
        }

        public bool ResizeHorizontallyRowsRestricted
        {
            get { return resizeHorizontallyRowsRestricted; }
            set { resizeHorizontallyRowsRestricted = value; }
        }

        public bool HasGlobalRowHeight
        {
            get { return hasGlobalRowHeight; }
            set { hasGlobalRowHeight = value; }
        }

        public bool SingleDimensionality
        {
            get { return singleDimensionality; }
            set { singleDimensionality = value; }
        }

        public bool ShowVerticalFields
        {
            get { return showVerticalFields; }
            set { showVerticalFields = value; }
        }

        public bool ShowHorizontalFields
        {
            get { return showHorizontalFields; }
            set { showHorizontalFields = value; }
        }
        /// <summary>
        /// Any AutoSize value other than Normal counts as auto-size mode.
        /// </summary>
        public override bool IsInAutoSizeMode()
        {
            return !(GridDocument.AutoSize == AutoSizeTypes.Normal);
        }

        #endregion

        #region public accessors
        /// <summary>
        /// The document is looked up in the environment's RDT on every access, with no caching. The
        /// as cast gives null whenever the object found is not a GridDocument.
        /// </summary>
        public GridDocument GridDocument
        {
            get { return oEnv.RDT.FindDocument(oDocDID) as GridDocument; }
        }

        public IMatrixRange HighlightedRange
        {
            get { return highlightedRange; }
        }

        internal bool IsInFullScreen
        {
            get { return oInFullScreenMode; }
            set { oInFullScreenMode = value; }
        }

        public string ContainerEID
        {
            get { return ((GraphicElementBase)oOwner).EID; }
        }
        public Report Report
        {
            get { return report; }
        }

        #endregion

        #region Dimension Propagation
        /// <summary>
        /// Writes the container's new size into the document. The second argument passed to SetSize
        /// is true.
        /// </summary>
        protected void oOwner_AutoSized(object sender, EventArgs e)
        {
            GridDocument.SetSize(((GraphicElementBase)oOwner).Size, true);
        }

        /// <summary>
        /// When scaling ends, the container's auto-size mode is copied into the document, so the
        /// document always records the mode the user left it in.
        /// </summary>
        protected void oOwner_ScaleEnd(object sender, EventArgs e)
        {
            GridDocument.AutoSize = oOwner.AutoSize;
        }
        protected void oOwner_AutoSizeCanceled(object sender, EventArgs e)
        {
            // Freezed reads true while the document's AutoSize is reset to Normal, so any code
            // that checks it during that change sees the grid as frozen.
            oFreezed = true;
            GridDocument.AutoSize = AutoSizeTypes.Normal;
            oFreezed = false;
        }
        #endregion

        #region Header Button Group Property Providers

        /// <summary>
        /// The branches are checked in order and the first match decides the result. ClearSelection
        /// and RefreshWidget need a data source DID; ClearSelection also needs a data selection.
        /// The tooltip button always loads. Next and previous page need an Abacus data source and a
        /// matrix that is neither empty nor partly empty and has values. Any other button loads
        /// whenever the document is not read-only. In a read-only document, orientation, scope
        /// input, menu, drag grip and every unlisted button get false. A null document gives false
        /// for every button.
        /// </summary>
        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            GridDocument doc = GridDocument;
            if (doc == null)
                return false;

            DataSourceDocument ds = doc.DataSourceDocument;
            if (button is ClearSelectionButton)
            {
                return !string.IsNullOrEmpty((Document as IDatasourceConsumer).DataSourceDID)
                       && GridDocument.Selector.IsDataSelection;
            }
            else if (button is RefreshWidgetButton)
            {
                return !string.IsNullOrEmpty((Document as IDatasourceConsumer).DataSourceDID);
            }
            else if (button is HeaderTooltipButton)
            {
                return true;
            }
            else if (button is NextPageButton)
            {
                return ds != null && ds.IsAbacus
                       && (!doc.Report.Matrix.IsEmpty
                           && !doc.Report.Matrix.IsPartiallyEmpty
                           && doc.Report.Matrix.Values != null
                           && doc.Report.Matrix.Values.Length != 0);
            }
            else if (button is PreviousPageButton)
            {
                return ds != null && ds.IsAbacus
                       && (!doc.Report.Matrix.IsEmpty
                           && !doc.Report.Matrix.IsPartiallyEmpty
                           && doc.Report.Matrix.Values != null
                           && doc.Report.Matrix.Values.Length != 0);
            }
            else if (button is ManageDataFormattingButton)
            {
                return ((GridDocument)Document).Data.HasDatasource;
            }
            else if (!GridDocument.ReadOnly)
            {
                return true;
            }
            else if (button is SelectionOrientationButton)
            {
                return false;
            }
            else if (button is ApplyScopeInputButton)
            {
                return false;
            }
            else if (button is HeaderMenuButton)
            {
                return false;
            }
            else if (button is DragGrip)
            {
                return false;
            }

            return false;
        }

        #endregion

        #region Header Toggle Button Property Providers

        public bool HeaderButton_SelectionOrientation_GetState()
        {
            // The toggle shows as checked when the selector is in Data orientation.
            return GridDocument.Selector.SelectionOrientation == SelectionOrientation.Data;
        }

        /// <summary>
        /// When the toggle is checked, the selection is cleared first and the orientation then
        /// becomes Data. When it is unchecked, the orientation becomes Formatting first and the
        /// clear follows. The owner is then invalidated so the selection change is repainted.
        /// </summary>
        public void HeaderButton_SelectionOrientation_Execute(StateButtonExeArgs args)
        {
            if (args.Checked)
            {
                GridDocument.Selector.Clear(false);
                GridDocument.Selector.SelectionOrientation = SelectionOrientation.Data;
            }
            else
            {
                GridDocument.Selector.SelectionOrientation = SelectionOrientation.Formatting;
                GridDocument.Selector.Clear(false);
            }
            oOwner.Invalidate();
        }

        #endregion

        #region IElementVisual Members
        public WidgetHeaderPropagator HeaderPropagator
        {
            get { return oHeaderPropagator; }
        }
        public IElementHostVisual Host
        {
            get { return oOwner; }
            // The setter ignores its value. The host is always the container created in
            // Initialize.
            set { }
        }

        public IContext Document
        {
            get { return GridDocument; }
        }

        public Runtime.AES.Host.Environment Environment
        {
            get { return oEnv; }
        }

        /// <summary>
        /// Starts populating the grid, then applies the document's stored auto-size mode to the
        /// container. The false argument is passed to UpdateAutoSize.
        /// </summary>
        public void HandlePostCreation()
        {
            InitiateSynPopulation();
            oOwner.UpdateAutoSize(GridDocument.AutoSize, false);
        }

        /// <summary>
        /// Replays a size change that was deferred because the container had no canvas yet. The
        /// flag is cleared before the replay, so the change runs once.
        /// </summary>
        public void HandleAfterAttachedToCanvas()
        {
            if (_wasSizeChanged)
            {
                _wasSizeChanged = false;
                OnGridSizeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// While the container is not on a canvas, the change is only recorded in _wasSizeChanged.
        /// The base class always receives EventArgs.Empty, not the caller's argument.
        /// </summary>
        public override void OnGridSizeChanged(System.EventArgs e)
        {
            if (((GraphicElementBase)oOwner).Canvas == null)
            {
                _wasSizeChanged = true;
                return;
            }

            base.OnGridSizeChanged(EventArgs.Empty);
        }

        public void HandleBeforeDettachedFromCanvas()
        {

        }

        public bool Freezed
        {
            get { return oFreezed; }
            set { oFreezed = value; }
        }

        public void HandleGainContext()
        {
        }
        /// <summary>
        /// Only a non-data (formatting) selection is cleared when the grid loses context. A data
        /// selection is kept. The report check comes first, so a grid with no report skips the
        /// selector entirely.
        /// </summary>
        public virtual void HandleLostContext()
        {
            if (((this.report != null) && (!this.GridDocument.Selector.IsDataSelection)))
            {
                this.GridDocument.Selector.Clear(false);
            }
        }


        /// <summary>
        /// Begin update turns caching on only when the container is on a canvas, is not caching yet
        /// and the zoomed area is within ImageCacheMaxPivotArea. The area passed in is Width ×
        /// Height, for example 800 × 600 = 480 000, and Canvas.Zoom scales it before the
        /// comparison. UpdateCachedImage runs right after caching is enabled, so a cached image
        /// exists as soon as caching is on. End update always turns caching off.
        /// </summary>
        public virtual void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e)
        {
            if (command is BeginUpdateCommand)
            {
                if (this.oOwner != null)
                {
                    if ((this.oOwner.Canvas != null) && (!this.oOwner.UseImageCaching))
                    {
                        // We will enable the caching if the pivot surface is less than a specified amount (600 000 pixels)
                        if ((this.oOwner.Canvas.Zoom(this.Width * this.Height) <= ImageCacheMaxPivotArea))
                        {
                            this.oOwner.UseImageCaching = true;
                            this.oOwner.UpdateCachedImage();
                        }
                    }
                }
            }
            else if (command is EndUpdateCommand)
            {
                this.oOwner.UseImageCaching = false;
            }
        }
        #endregion
    }
    }
