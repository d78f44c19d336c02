/*
 * An abstract page document that owns a page visual and tracks the page's zoom, auto-fit modes,
 * scroll position and size settings. Construction creates the visual through HierarchyFactory and
 * registers the page in the environment's RDT. The class attributes attach context commands per
 * environment, and the page enables or disables them whenever the selection in ContextDocuments or
 * the ReadOnly flag changes. Before and after each command runs, the page forwards it to the
 * visual through a reflected method named after the command type, or through a generic handler if
 * there is none. Default size settings are stored in ResourcesService under a key per page kind,
 * and pasted elements are added by chaining AddElement commands.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Managers.Clipboard;
using LanveRel.InformationSharing.Printing;
using System.Drawing.Printing;
using LanveRel.InformationSharing.Serialization.CopyData;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Printing;
using Prism.Runtime.AES.Serialization;
using LanveRel.Visualization.Canvas;
using LanveRel.InformationSharing.Commands;

using CanvasCommands = LanveRel.Visualization.Canvas.Commands;
using DPoint = System.Drawing.Point;
using DDrawing = System.Drawing.Drawing2D;
using PointF = System.Drawing.PointF;
using Prism.Runtime.Base.Online;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;

namespace LanveRel.InformationSharing.Documents
{
    // Each attribute attaches a context command to this document, and the flags select the
    // environments (Desktop, IntelliApp) that get it; alignment, spacing and page-settings dialogs
    // are Desktop-only here.
    [AttachContextCommandAttribute(typeof(RemoveElementsCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommandAttribute(typeof(CanvasCommands.SetDefaultHorizontalSpacingCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommandAttribute(typeof(Runtime.AES.Commands.SetChildrenInContextCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommandAttribute(typeof(Runtime.AES.Commands.SetValueCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommandAttribute(typeof(Runtime.AES.Commands.ChainsCommand))]
    [AttachContextCommandAttribute(typeof(MoveToNextPageCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommandAttribute(typeof(MoveToPreviousPageCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]

    [AttachContextCommand(typeof(CanvasCommands.SuspendDrawingCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]

    [AttachContextCommand(typeof(PrintCurrentPageCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]

    [AttachContextCommand(typeof(CanvasCommands.ZoomInCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommand(typeof(CanvasCommands.ZoomOutCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommand(typeof(CanvasCommands.SetZoomCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommand(typeof(CanvasCommands.AutoFitPageCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommand(typeof(CanvasCommands.AutoFitWidthCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommand(typeof(DuplicatePageCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]

    [AttachContextCommand(typeof(RenameDocumentCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]

    [AttachContextCommand(typeof(ShowPageSettingsCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(UpdatePageSettingsCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommand(typeof(CanvasCommands.AlignElementsRightCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CopyWidgetVisualToClipboard), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommand(typeof(SelectAllCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]

    [AttachContextCommand(typeof(AddElementCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommand(typeof(MoveChildElementsCommand), PrismEnvironmentType.Desktop | PrismEnvironmentType.IntelliApp)]
    [AttachContextCommand(typeof(CanvasCommands.AlignElementCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.AlignElementsTopCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.AlignElementsLeftCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.SetSpacingCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.AlignElementsBottomCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.AlignElementsCenterCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.AlignElementsMiddleCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.RemoveHorizontalSpacingCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.RemoveVerticalSpacingCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.MakeEqualVerticalSpacingCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.MakeEqualHorizontalSpacingCommand), PrismEnvironmentType.Desktop)]
    [AttachContextCommand(typeof(CanvasCommands.SetDefaultVerticalSpacingCommand), PrismEnvironmentType.Desktop)]
    public abstract class PageDocument : HistoryDocument, IIntelliPage, IRenderable, ICopyPasteConsumer
    {
        /// <summary>
        /// Gets a value indicating whether this instance supports edges.
        /// </summary>
        /// <value><c>true</c> if this instance supports edges; otherwise, <c>false</c>.</value>
        public abstract bool SupportEdges
        {
            get;
        }

        /// <summary>
        /// Gets the type of the page as intelli object page type.
        /// </summary>
        /// <value>The type of the page.</value>
        public abstract IntelliPageType PageType { get; }
        // Assigned in InitPage from HierarchyFactory.CreateVisual and disposed in Dispose; most
        // members below check it for null before use.
        protected IPageVisual _visual;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageDocument"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public PageDocument(Runtime.AES.Documents.IDocument parent)
            : base(parent)
        {
            // The visual is created and the page added to the RDT before the size settings are
            // assigned, so the SizeSettings setter runs on a registered page.
            InitPage();
            SizeSettings = GetDefaultSizeSettings(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageDocument"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="parent">The parent.</param>
        public PageDocument(string title, IDocument parent)
            : base(parent)
        {
            // Runs after InitPage and the size-settings assignment in the base chain; the same
            // title becomes both _name and _title.
            PrismNullArgumentException.VerifyNotNull(title, "title");
            _name = _title = title;
            InitPage();
            SizeSettings = GetDefaultSizeSettings(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageDocument"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="did">The did.</param>
        /// <param name="title">The title.</param>
        public PageDocument(IDocument parent, string did, string title)
            : this(parent, did)
        {
            // The chained constructor has already run InitPage and assigned size settings by the
            // time the title is checked and stored.
            PrismNullArgumentException.VerifyNotNull(title, "title");
            _name = _title = title;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageDocument"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="did">The did.</param>
        public PageDocument(IDocument parent, string did)
            : base(parent, did)
        {
            // This constructor assigns the size settings before InitPage, the reverse of the
            // parent-only constructor.
            SizeSettings = GetDefaultSizeSettings(this);
            InitPage();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageDocument"/> class.
        /// </summary>
        /// <param name="env">The env.</param>
        /// <param name="did">The did.</param>
        /// <param name="title">The title.</param>
        public PageDocument(Runtime.AES.Host.Environment env, string did, string title)
            : this(env, did)
        {
            // Chains to the environment constructor, so the title is validated only after InitPage
            // has run.
            PrismNullArgumentException.VerifyNotNull(title, "title");
            _name = _title = title;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PageDocument"/> class.
        /// </summary>
        /// <param name="env">The env.</param>
        /// <param name="did">The did.</param>
        public PageDocument(Runtime.AES.Host.Environment env, string did)
            : base(env, did)
        {
            // The environment-based constructors never assign SizeSettings, so it stays null until
            // set, and the margins command then takes its null branch.
            InitPage();
        }

        /// <summary>
        /// Inits the page.
        /// </summary>
        protected virtual void InitPage()
        {
            // InitPage is virtual and called from the constructors, so an override in a derived
            // class runs before that class's own constructor body.
            _visual = HierarchyFactory.CreateVisual(this);
            // Registration in the RDT is undone per element ID by HandleAddElementException when
            // an AddElement command fails.
            _env.RDT.AddDocument(this);
        }

        #region commands
        // Sets the page-margins command state from the size settings. Nothing happens if either
        // argument is null. With no size settings, margins are hidden on the parent document and
        // the command is disabled. Otherwise the command is enabled only when AutoSize is off, and
        // ShowPageMargins is left as it is.
        internal void UpdatePageMarginsVisibilityCommand(PrismDocument pdoc, PageMarginsVisibilityState cmd)
        {
            if (cmd == null)
            {
                return;
            }
            if (pdoc == null)
            {
                return;
            }
            if (SizeSettings == null)
            {
                pdoc.Attributes.ShowPageMargins = false;
                cmd.Enabled = false;
                return;
            }
            cmd.Enabled = !SizeSettings.AutoSize;
        }
        #endregion

        #region default page size settings

        // Stores or clears the default size settings shared by every page of the same kind. A null
        // page is ignored, and null settings remove the stored resource. Serialization errors are
        // swallowed, and EndXml runs in the finally block so that it is paired with BeginWriteXml
        // even when the write fails.
        internal static void SetDefaultSizeSettings(PageDocument pdoc, PageSizeSettings settings)
        {
            if (pdoc == null)
            {
                return;
            }
            string defSize = GetDefaultSizeSettingsKey(pdoc);
            if (settings == null)
            {
                Prism.Runtime.Base.ResourcesService.Remove(defSize);
                return;
            }
            try
            {
                settings.Serialize(Prism.Runtime.Base.ResourcesService.BeginWriteXml(defSize));
            }
            catch (Exception)
            {
            }
            finally
            {
                Prism.Runtime.Base.ResourcesService.EndXml(defSize);
            }
        }
        // Picks the resource key: QuestionDocument pages share "Question.defsize", and every other
        // page type shares "Sheet.defsize".
        internal static string GetDefaultSizeSettingsKey(PageDocument pdoc)
        {
            string defSize = "Sheet.defsize";
            if (pdoc is QuestionDocument)
            {
                defSize = "Question.defsize";
            }
            return defSize;
        }

        // Returns the stored default for the page's kind, or PageSizeSettings.DefaultCustom if no
        // resource exists or reading it throws. EndXml runs in finally to pair with BeginReadXml.
        // The constructors pass this page as pdoc.
        internal PageSizeSettings GetDefaultSizeSettings(PageDocument pdoc)
        {
            PageSizeSettings setting = LanveRel.Visualization.Canvas.PageSizeSettings.DefaultCustom;
            string defSize = GetDefaultSizeSettingsKey(pdoc);

            if (Prism.Runtime.Base.ResourcesService.Contains(defSize))
            {
                try
                {
                    setting = PageSizeSettings.Deserialize(Prism.Runtime.Base.ResourcesService.BeginReadXml(defSize));
                }
                catch (Exception)
                {
                    setting = PageSizeSettings.DefaultCustom;
                }
                finally 
                {
                    Prism.Runtime.Base.ResourcesService.EndXml(defSize);
                }
            }

            return setting;
        }
        #endregion default page size settings

        #region properties
        // Null until a parent-based constructor assigns the stored default.
        PageSizeSettings _pageSizeSettings = null;

        /// <summary>
        /// Gets or sets the size settings.
        /// </summary>
        /// <value>The size settings.</value>
        public PageSizeSettings SizeSettings
        {
            get
            {
                return _pageSizeSettings;
            }
            set
            {
                // The value is stored first, including null. The margins command is refreshed only
                // when the value is non-null, the parent's context contains this page's DID, and
                // the parent owns the "PDoc_PageMarginsVisiblity" command.
                _pageSizeSettings = value;
                if ((_pageSizeSettings != null)
                    && (Parent != null)
                    && Parent.ContextDocuments.ContainsKey(DID)
                    && Parent.ContextCommands.ContainsKey("PDoc_PageMarginsVisiblity"))
                {
                    UpdatePageMarginsVisibilityCommand(Parent, Parent.ContextCommands["PDoc_PageMarginsVisiblity"] as PageMarginsVisibilityState);
                }
            }
        }

        // 1 means 100%; the setter keeps it within 0.40 to 3.10.
        private double oZoomFactor = 1;

        /// <summary>
        /// Gets or sets the zoom factor.
        /// </summary>
        /// <value>The zoom factor.</value>
        public double ZoomFactor
        {
            get
            {
                return oZoomFactor;
            }
            set
            {
                // Clamps the zoom, e.g. 3.5 becomes 3.10 and 0.2 becomes 0.40.
                double zf = Math.Min(Math.Max(value, 0.40f), 3.10f);
                oZoomFactor = zf;
                if (ContextCommands.ContainsKey("Page_SetZoom"))
                {
                    LanveRel.Visualization.Canvas.Commands.SetZoomCommand zc = ContextCommands["Page_SetZoom"] as LanveRel.Visualization.Canvas.Commands.SetZoomCommand;
                    zc.NewZoomFactor = oZoomFactor;
                    zc.RefreshUI();
                    // ZoomIn and ZoomOut are enabled from the incoming value, not the clamped one:
                    // setting 3.5 stores 3.10 and disables ZoomIn because 3.5 is not below 3.10.
                    // Both are updated only when the Page_SetZoom command exists.
                    UpdateCommandState("ZoomIn", (value < 3.10f));
                    UpdateCommandState("ZoomOut", (value > 0.40f));
                }
                // Raised on every assignment, even when the clamped value has not changed.
                RaisePropertyChanged("ZoomFactor");
            }
        }

        /// <summary>
        /// Gets the parent prism document.
        /// </summary>
        /// <value>The parent prism document.</value>
        public PrismDocument ParentPrismDocument
        {
            get
            {
                // Null when there is no parent or the parent is not a PrismDocument.
                return Parent as PrismDocument;
            }
        }

        /// <summary>
        /// Gets the visual.
        /// </summary>
        /// <value>The visual.</value>
        public IPageVisual Visual
        {
            get
            {
                return _visual;
            }
        }
        #endregion 

        #region constants
        /// <summary>
        /// Gets the canvas margin.
        /// </summary>
        /// <value>The canvas margin.</value>
        public virtual int CanvasMargin
        {
            get
            {
                // 2 pixels around the canvas when read-only, 16 when editable; derived pages may
                // override.
                int margin = 2;
                if (!ReadOnly)
                {
                    margin = 16;
                }
                return margin;
            }
        }

        /// <summary>
        /// Gets the scrollable size element margin.
        /// </summary>
        /// <value>The scrollable size element margin.</value>
        public virtual int ScrollableSizeElementMargin
        {
            get
            {
                // 4 when read-only, 16 when editable.
                int margin = 4;
                if (!ReadOnly)
                {
                    margin = 16;
                }
                return margin;
            }
        }
        #endregion

        #region digaro properties

        bool _autoFitPage = false;
        // AutoFitPage and AutoFitWidth exclude each other: turning one on first turns the other
        // off, while turning one off leaves the other alone. With AutoFitWidth true, setting
        // AutoFitPage true sets AutoFitWidth false, and that call stops because its value is
        // false, so the two setters do not loop.
        internal bool AutoFitPage
        {
            get
            {
                return _autoFitPage;
            }
            set
            {
                if (value && AutoFitWidth)
                {
                    AutoFitWidth = false;
                }
                _autoFitPage = value;
                // Reflects the new flag on the matching auto-fit command.
                UpdateStateCommand("Page_AutoFitPage", value);
            }
        }

        bool _autoFitToWidth = false;
        internal bool AutoFitWidth 
        {
            get
            {
                return _autoFitToWidth;
            }
            set
            {
                if (value && AutoFitPage)
                {
                    AutoFitPage = false;
                }
                _autoFitToWidth = value;
                UpdateStateCommand("Page_AutoFitWidth", value);                
            }
        }

        bool _loading = false;
        // Plain flag; this class only stores it.
        public bool Loading
        {
            get
            {
                return _loading;
            }
            set
            {
                _loading = value;
            }
        }        

        // Starts at Point.Empty; this class only stores it.
        private DPoint oScrollPosition = DPoint.Empty;
        
        internal DPoint ScrollPosition
        {
            get
            {
                return oScrollPosition;
            }
            set
            {
                oScrollPosition = value;
            }
        }
        #endregion digaro properties


        #region copy/paste handlers

        /// <summary>
        /// Appends the page copy data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="supportUndo">if set to <c>true</c> [support undo].</param>
        /// <param name="giveContext">if set to <c>true</c> [give context].</param>
        public virtual void AppendPageCopyData(PageCopyData data, bool supportUndo, bool giveContext)
        {
            // Adds pasted elements as one chain. Each element gets an AddElement command that
            // neither takes context nor records undo, so the ChainsC command runs them as a single
            // unit. The DIDs are collected in element order so that, with giveContext, the new
            // elements become the page's context afterwards. With no elements, an empty chain runs
            // and the context is set to an empty array.
            if (Disposed)
            {
                return;
            }

            string[] DIDLIST = new string[data.Elements.Count];

            ChainsCommand chainsCommand = this.CreateContextCommand("ChainsC") as ChainsCommand;
            chainsCommand.SupportUndo = supportUndo;
            for (int i = 0; i < data.Elements.Count; i++)
            {
                DIDLIST[i] = data.Elements[i].DID;
                AddElementCommand addCommand = this.CreateContextCommand("AddElement") as AddElementCommand;
                addCommand.GiveContextAfterAddition = false;
                addCommand.SupportUndo = false;
                addCommand.NewDocument = data.Elements[i];
                chainsCommand.AddCommand(addCommand, null);
            }
            chainsCommand.SupportUndo = true;
            chainsCommand.Execute();     
            if (giveContext)
            {
                UpdateContext(DIDLIST);
            }
        }

        #endregion copy/paste handlers

        #region command handlers

        #region zoom command handling
        #region Page_ZoomIn
        /// <summary>
        /// Commands the execution finished_ zoom in command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="e">The <see cref="Prism.Runtime.AES.CommandEventArgs"/> instance containing the event data.</param>
        public virtual void CommandExecutionFinished_ZoomInCommand(LanveRel.Visualization.Canvas.Commands.ZoomInCommand command, CommandEventArgs e)
        {
            // Steps zoom up by 0.15 and rounds to hundredths: 1.00 gives 1.15, and 1.15 gives
            // 1.30. At 3.10 the result 3.25 is clamped back to 3.10, and ZoomIn is disabled. Any
            // explicit zoom turns off both auto-fit modes.
            ZoomFactor = (int)(Math.Round((ZoomFactor + 0.15f) * 100)) / (float)100.0;

            AutoFitWidth = false;
            AutoFitPage = false;
        }
        #endregion Page_ZoomIn
        #region Page_ZoomOut
        /// <summary>
        /// Commands the execution finished_ zoom out command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="e">The <see cref="Prism.Runtime.AES.CommandEventArgs"/> instance containing the event data.</param>
        public virtual void CommandExecutionFinished_ZoomOutCommand(LanveRel.Visualization.Canvas.Commands.ZoomOutCommand command, CommandEventArgs e)
        {
            // Steps zoom down by 0.15 with the same rounding: 0.55 gives 0.40, and 0.40 gives
            // 0.25, which is clamped to 0.40 and disables ZoomOut because 0.25 is not above 0.40.
            ZoomFactor = (int)(Math.Round((ZoomFactor - 0.15f) * 100)) / (float)100.0;

            AutoFitWidth = false;
            AutoFitPage = false;
        }
        #endregion Page_ZoomOut

        #region Page_SetZoom
        /// <summary>
        /// Commands the execution finished_ set zoom command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="e">The <see cref="Prism.Runtime.AES.CommandEventArgs"/> instance containing the event data.</param>
        public virtual void CommandExecutionFinished_SetZoomCommand(LanveRel.Visualization.Canvas.Commands.SetZoomCommand command, CommandEventArgs e)
        {
            // The command's value passes through the same clamp, and the auto-fit modes are then
            // cleared.
            ZoomFactor = command.NewZoomFactor;

            AutoFitWidth = false;
            AutoFitPage = false;
        }
        #endregion Page_SetZoom

        #region Page_AutoFitPage
        /// <summary>
        /// Commands the execution finished_ auto fit page command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="e">The <see cref="Prism.Runtime.AES.CommandEventArgs"/> instance containing the event data.</param>
        public virtual void CommandExecutionFinished_AutoFitPageCommand(LanveRel.Visualization.Canvas.Commands.AutoFitPageCommand command, CommandEventArgs e)
        {
            // The command's State goes through the setter, so turning fit-page on also turns
            // fit-width off.
            AutoFitPage = command.State;
        }
        #endregion Page_AutoFitPage
        #region Page_AutoFitWidth
        /// <summary>
        /// Commands the execution finished_ auto fit width command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="e">The <see cref="Prism.Runtime.AES.CommandEventArgs"/> instance containing the event data.</param>
        public virtual void CommandExecutionFinished_AutoFitWidthCommand(LanveRel.Visualization.Canvas.Commands.AutoFitWidthCommand command, CommandEventArgs e)
        {
            // Turning fit-width on turns fit-page off through the setter.
            AutoFitWidth = command.State;
        }
        #endregion Page_AutoFitWidth
        #endregion zoom command handling

        #endregion command handlers

        #region methods

        /// <summary>
        /// Updates the commands on textbox focus.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        internal virtual void UpdateCommandsOnTextboxFocus(bool state)
        {
            // With state false, element removal, zoom, select-all and undo/redo are disabled; with
            // state true they are re-enabled. RemoveElements is re-enabled only if something is
            // selected, and zoom is re-enabled without checking the zoom limits.
            UpdateCommandState("RemoveElements", (state && (ContextDocuments.Count > 0)));
            UpdateCommandState("ZoomIn", state);
            UpdateCommandState("ZoomOut", state);
            UpdateCommandState("Page_SelectAll", state);
            if (Parent != null
                && Parent.ContextDocuments.Count > 0
                && Parent.ContextDocuments[0] is ICopyPasteConsumer)
            {
                // Points the clipboard at the parent's first context document, if that document
                // takes part in copy/paste.
                AESClipboard.Instance.UpdateCopyPasteContext(Parent.ContextDocuments[0] as ICopyPasteConsumer);
            }
            _env.CommandManager.UndoRedoDisabled = !state;            
        }

        void UpdateSpacingCommands()
        {
            // Spacing commands need an editable page and at least two selected elements.
            bool state = !ReadOnly && (ContextDocuments.Count > 1);
            UpdateCommandState("Page_SetSpacing", state);
            UpdateCommandState("Page_RemoveVerticalSpacing", state);
            UpdateCommandState("Page_RemoveHorizontalSpacing", state);
            UpdateCommandState("Page_MakeEqualVerticalSpacing", state);
            UpdateCommandState("Page_MakeEqualHorizontalSpacing", state);
            UpdateCommandState("Page_SetDefaultVerticalSpacing", state);
            UpdateCommandState("Page_SetDefaultHorizontalSpacing", state);
        }

        void UpdateAlignmentCommands()
        {
            // Alignment likewise needs an editable page and at least two selected elements.
            bool state = !ReadOnly && (ContextDocuments.Count > 1);
            UpdateCommandState("Page_AlignElement", state);
            UpdateCommandState("Page_AlignTop", state);
            UpdateCommandState("Page_AlignBottom", state);
            UpdateCommandState("Page_AlignRight", state);
            UpdateCommandState("Page_AlignLeft", state);
            UpdateCommandState("Page_AlignMiddle", state);
            UpdateCommandState("Page_AlignCenter", state);
        }

        void UpdateMISCPAGECommands()
        {
            // Removal needs an editable page and at least one selected element. Copying a widget
            // visual needs a selection but works on read-only pages too.
            UpdateCommandState("RemoveElements", (!ReadOnly && ContextDocuments.Count > 0));
            UpdateCommandState("Page_DuplicatePage", (!ReadOnly));
            UpdateCommandState("AddElement", (!ReadOnly));
            UpdateCommandState("Widget_CopyVisualToClipboard", (ContextDocuments.Count > 0));
        }

        /// <summary>
        /// Updates the commands.
        /// </summary>
        protected virtual void UpdateCommands()
        {
            // Called whenever ReadOnly is set; UpdateContext calls the same three helpers
            // directly.
            UpdateAlignmentCommands();
            UpdateSpacingCommands();
            UpdateMISCPAGECommands();
        }

        // Rolls back a failed AddElement by removing its new document ID from Children,
        // ContextDocuments and the RDT wherever it is present. It returns true both when there is
        // nothing to clean (no ID) and after cleanup.
        bool HandleAddElementException(AddElementCommand cmd, Exception e)
        {
            if (string.IsNullOrEmpty(cmd.NewDocumentId))
            {
                return true;
            }
            if (Children.ContainsKey(cmd.NewDocumentId))
            {
                Children.Remove(cmd.NewDocumentId);
            }
            if (ContextDocuments.ContainsKey(cmd.NewDocumentId))
            {
                ContextDocuments.Remove(cmd.NewDocumentId);
            }
            if (_env.RDT.ContainsDocument(cmd.NewDocumentId))
            {
                _env.RDT.RemoveDocument(cmd.NewDocumentId);
            }
            return true;
        }
        #endregion

        #region document overrides
        /// <summary>
        /// Handles the command exception.
        /// </summary>
        /// <param name="cmd">The cmd.</param>
        /// <param name="e">The e.</param>
        /// <returns></returns>
        public override bool HandleCommandException(Runtime.AES.Commands.ICommand cmd, Exception e)
        {
            // AddElement failures go to the local rollback; every other command type falls through
            // to the base handler.
            if (cmd is AddElementCommand)
            {
                return HandleAddElementException(cmd as AddElementCommand, e);
            }
            return base.HandleCommandException(cmd, e);
        }

        /// <summary>
        /// Sets a value indicating whether [read only].
        /// </summary>
        /// <value><c>true</c> if [read only]; otherwise, <c>false</c>.</value>
        public override bool ReadOnly
        {
            set
            {
                // The base value is set first so that UpdateCommands reads the new ReadOnly state.
                base.ReadOnly = value;
                UpdateCommands();
            }
        }

        /// <summary>
        /// Gets the root.
        /// </summary>
        /// <value>The root.</value>
        public new PrismDocument Root
        {
            get
            {
                // Null when there is no parent; otherwise the base Root cast to PrismDocument,
                // which is null for any other document type.
                if (Parent == null)
                {
                    return null;
                }
                return base.Root as PrismDocument;
            }
        }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <value>The parent.</value>
        public new PrismDocument Parent
        {
            get
            {
                // Hides the base Parent with a typed version; code holding the base type still
                // gets the base property.
                return base.Parent as PrismDocument;
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public override void Dispose()
        {
            // The visual is disposed before the base document.
            if (_visual != null)
            {
                _visual.Dispose();
            }
            base.Dispose();
        }

        /// <summary>
        /// Activates the context.
        /// </summary>
        public override void ActivateContext()
        {
            base.ActivateContext();
            // Base activation runs first, and the visual is told it gained context only while the
            // parent is updating context.
            if ((Parent != null)
                && Parent.IsUpdatingContext
                && _visual != null)
            {
                _visual.HandleGainContext();
            }
        }

        /// <summary>
        /// Deactivates the context.
        /// </summary>
        public override void DeactivateContext()
        {
            // The visual hears about the lost context before base deactivation, the reverse of the
            // order in ActivateContext.
            if (_visual != null)
            {
                _visual.HandleLostContext();
            }
            base.DeactivateContext();
        }

        /// <summary>
        /// Updates the context.
        /// </summary>
        /// <param name="values">The values.</param>
        public override void UpdateContext(string[] values)
        {
            if (Disposed)
            {
                return;
            }
            // A null selection becomes an empty array before it reaches the base.
            if (values == null)
            {
                values = new string[] { };
            }
            base.UpdateContext(values);
            // The selection has changed, so command states are recomputed from the new
            // ContextDocuments count.
            UpdateAlignmentCommands();
            UpdateSpacingCommands();
            UpdateMISCPAGECommands();
            // The clipboard is pointed at this page only when the new selection is non-empty.
            if (values.Length > 0)
            {
                AESClipboard.Instance.UpdateCopyPasteContext(this as ICopyPasteConsumer);
            }
        }

        /// <summary>
        /// Called before a command executes.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="Prism.Runtime.AES.CommandBeforeExecutionArgs"/> instance containing the event data.</param>
        public override void OnCommandBeforeExecution(Runtime.AES.Commands.ICommand source, CommandBeforeExecutionArgs e)
        {
            base.OnCommandBeforeExecution(source, e);
            if (_visual != null)
            {
                // Looks up a public method on the visual named after the command's type, e.g.
                // ZoomInCommand maps to CommandBeforeExecution_ZoomInCommand, and calls it with
                // (source, e). Exceptions it throws are reported, not rethrown; through reflection
                // they arrive wrapped in a TargetInvocationException. The generic
                // HandleCommandBeforeExecution runs only when no such method exists.
                System.Reflection.MethodInfo mi1 = _visual.GetType().GetMethod("CommandBeforeExecution_" + source.GetType().Name);
                if (mi1 != null)
                {
                    try
                    {
                        mi1.Invoke(_visual, new object[] { source, e });
                    }
                    catch (Exception excp)
                    {
                        ErrorReporting.ReportException(new PrismExceptionWrap(excp, true,
                            this.GetType().Name + "." + source.GetType().Name));
                    }
                }
                else 
                {
                    _visual.HandleCommandBeforeExecution(source, e);
                }
            }
        }

        /// <summary>
        /// Called when [command execution finished].
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The e.</param>
        public override void OnCommandExecutionFinished(Runtime.AES.Commands.ICommand source, CommandEventArgs e)
        {
            base.OnCommandExecutionFinished(source, e);
            if (_visual != null)
            {
                // Same dispatch after execution: a public CommandExecutionFinished_<command type
                // name> method on the visual if one exists, otherwise HandleCommandAfterExecution.
                // The base notification always runs first.
                System.Reflection.MethodInfo mi2 = _visual.GetType().GetMethod("CommandExecutionFinished_" + source.GetType().Name);
                if (mi2 != null)
                {
                    try
                    {
                        mi2.Invoke(_visual, new object[] { source, e });
                    }
                    catch (Exception excp)
                    {
                        ErrorReporting.ReportException(new PrismExceptionWrap(excp, true,
                            this.GetType().Name + "." + source.GetType().Name));
                    }
                }
                else
                {
                    _visual.HandleCommandAfterExecution(source, e);
                }
            }
        }
        #endregion document overrides

        #region copy/paste implementation
        /// <summary>
        /// Gets a value indicating whether [allow paste].
        /// </summary>
        /// <value><c>true</c> if [allow paste]; otherwise, <c>false</c>.</value>
        public bool AllowPaste
        {
            get
            {
                // Paste needs an editable page whose visual has no focused textbox.
                return (!ReadOnly && !(_visual != null && _visual.HasFocusedTextbox));
            }
        }

        /// <summary>
        /// Gets a value indicating whether [allow copy].
        /// </summary>
        /// <value><c>true</c> if [allow copy]; otherwise, <c>false</c>.</value>
        public virtual bool AllowCopy
        {
            get
            {
                // Copy additionally needs at least one selected element.
                return (!ContextDocuments.IsEmpty && !ReadOnly && !(_visual != null && _visual.HasFocusedTextbox));
            }
        }

        /// <summary>
        /// Cuts the copy data.
        /// </summary>
        public virtual void CutCopyData()
        {
            // Cutting removes every selected element in one undoable RemoveElements command.
            RemoveDocumentsCommand cmd = this.CreateContextCommand("RemoveElements") as RemoveDocumentsCommand;
            cmd.SupportUndo = true;
            cmd.Execute(ContextDocuments.DIDArray);
        }

        /// <summary>
        /// Copies this instance.
        /// </summary>
        /// <returns></returns>
        public virtual object Copy()
        {
            // The base page supplies no copy data.
            return null;
        }

        /// <summary>
        /// Pastes the specified o.
        /// </summary>
        /// <param name="o">The o.</param>
        public virtual void Paste(object o)
        {
            // Only shifts the pasted data to the mouse position when the mouse is over the visual;
            // no elements are added here.
            PageCopyData data = o as PageCopyData;
            if (_visual.IsMouseOver)
            {
                data.ApplyRelativeLocation(_visual.RelativeMouseCoord);
            }
        }
        #endregion

        #region printing support

        public IIteratedRenderer Renderer
        {
            // Each read builds a new PageRenderer over the parent's PrintManager.
            get { return new PageRenderer(Parent.PrintManager, this); }
        }
        #endregion
    }
}
