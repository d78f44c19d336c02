/*
 * The abstract base for a document that stands for one element placed on a page. It keeps the
 * element's location, its normal and minimised sizes, its appearance key, and its lock and header
 * flags. Each Set method returns early when the value is unchanged; otherwise it stores the value,
 * sets IsDirty only when asked and raises a property-changed event. Finished move, resize, scale
 * and z-order commands update that state through the CommandExecutionFinished_ handlers. Command
 * events and context activation are passed first to the attached host visual, then to the content
 * visual when it is a separate object.
 */
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents.Widgets.Grids;
using LanveRel.InformationSharing.Widgets.ViewModels;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization.Canvas.Commands;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Common.Serialization;
using System.Drawing;
using System.Xml;

namespace LanveRel.InformationSharing.Documents
{
    /// <summary>
    /// Context commands are attached either by type or by a fully qualified type-name string.
    /// </summary>
    [AttachContextCommandAttribute(typeof(ResizeElementCommand))]
    [AttachContextCommandAttribute(typeof(MoveElementCommand))]
    [AttachContextCommandAttribute("Prism.Runtime.AES.Commands.RenameDocumentCommand")]
    [AttachContextCommand(typeof(GiveFocusCommand))]
    [AttachContextCommand("LanveRel.InformationSharing.Commands.RefreshElementCommand")]
    [AttachContextCommand(typeof(SaveWidgetToRepisitory))]
    [AttachContextCommandAttribute(typeof(SetOrderCommand))]
    [AttachContextCommand(typeof(SendToBackCommand))]
    [AttachContextCommand(typeof(BringToFrontCommand))]
    [AttachContextCommand(typeof(BringForwardCommand))]
    [AttachContextCommand(typeof(SendBackwardCommand))]
    [AttachContextCommand(typeof(ScaleElementCommand))]
    [AttachContextCommand("Prism.Runtime.AES.Commands.ChainsCommand")]
    [AttachContextCommand(typeof(SetValueCommand))]
    public abstract class ElementDocument : HistoryDocument, IContext, IModifiable
    {
        bool oMinimized = false;
        /// <summary>
        /// The normal and minimised sizes are stored separately, and CurrentSize picks one by
        /// oMinimized, so resizing a minimised element leaves the normal size untouched.
        /// </summary>
        Size oSize = Size.Empty, oMinimizedSize = Size.Empty;
        /// <summary>
        /// The location starts at DrawingConstants.MinPoint rather than the origin.
        /// </summary>
        Point oLocation = DrawingConstants.MinPoint;
        protected int oAppearanceType;
        /// <summary>
        /// _visual is the content and _visualhost is the frame around it; both stay null until
        /// AttachVisuals runs.
        /// </summary>
        private IElementVisual _visual;
        private IElementHostVisual _visualhost;
        private bool _isLocked = false;
        private bool _isCanvasHeaderEnabled = true;

        #region Constructors

        /// <summary>
        /// Every constructor calls InitalizeDocument, so each instance is added to the
        /// environment's RDT once the base constructor has run.
        /// </summary>
        public ElementDocument(string title, IDocument parent) : base(parent) { InitalizeDocument(); Title = title; }
        public ElementDocument(IDocument parent) : base(parent) { InitalizeDocument(); }
        public ElementDocument(string title, IDocument parent, string DID) : base(parent, DID) { Title = title; InitalizeDocument(); }
        public ElementDocument(IDocument parent, string did) : base(parent, did) { InitalizeDocument(); }
        public ElementDocument(Environment env, string did) : base(env, did) { InitalizeDocument(); }
        public ElementDocument(Environment env) : base(env) { InitalizeDocument(); }

        private void InitalizeDocument()
        {
            _env.RDT.AddDocument(this);
        }
        #endregion

        #region General
        #region Properties - Read
        /// <summary>
        /// This is null when the parent is not a PageDocument; the z-order handler relies on that
        /// to do nothing.
        /// </summary>
        public PageDocument ParentPage { get { return this.Parent as PageDocument; } }
        public bool IsLocked { get { return _isLocked; } }
        public bool IsCanvasHeaderEnabled { get { return _isCanvasHeaderEnabled; } }
        public IElementVisual View { get { return _visual; } }
        public IElementHostVisual VisualHost { get { return _visualhost; } }
        public virtual int AppearanceType { get { return oAppearanceType; } }
        public bool Minimized { get { return oMinimized; } }
        public Point Location { get { return oLocation; } }
        public Size Size { get { return oSize; } }
        /// <summary>
        /// For example, a minimised element with Size 300x200 and MinimizedSize 300x24 reports
        /// 300x24 here.
        /// </summary>
        public Size CurrentSize { get { return oMinimized ? oMinimizedSize : oSize; } }
        public Size MinimizedSize { get { return oMinimizedSize; } }
        public int Top { get { return oLocation.Y; } }
        public int Left { get { return oLocation.X; } }
        public int Width { get { return oSize.Width; } }
        public int Height { get { return oSize.Height; } }

        #endregion

        /// <summary>
        /// With makeDirty false the value still changes and the event is still raised, but IsDirty
        /// is left as it was.
        /// </summary>
        public virtual void SetAppearanceType(int value, bool makeDirty)
        {
            if (oAppearanceType == value) return;
            oAppearanceType = value;
            if (makeDirty) IsDirty = true;
            RaisePropertyChanged("AppearanceType");
        }

        /// <summary>
        /// Sets one of the canvas appearance keys without marking the document modified.
        /// </summary>
        public void SetAppearanceType(LanveRel.Visualization.Canvas.CCanvasGraphicElementAppearanceTypes value)
        {
            SetAppearanceType((int)value, false);
        }

        public void SetIsMinimized(bool value, bool makeDirty)
        {
            if (oMinimized == value) return;
            oMinimized = value;
            if (makeDirty) IsDirty = true;
            RaisePropertyChanged("Minimized");
        }

        public void SetMinimizedSize(Size value, bool makeDirty)
        {
            if (value.Equals(oMinimizedSize)) return;
            oMinimizedSize = value;
            if (makeDirty) IsDirty = true;
            RaisePropertyChanged("MinimizedSize");
        }

        public void SetLocation(Point value, bool makeDirty)
        {
            if (value.Equals(oLocation)) return;
            oLocation = value;
            if (makeDirty) IsDirty = true;
            RaisePropertyChanged("Location");
        }

        public void SetSize(Size value, bool makeDirty)
        {
            if (value.Equals(oSize)) return;
            oSize = value;
            if (makeDirty) IsDirty = true;
            RaisePropertyChanged("Size");
        }
        /// <summary>
        /// The lock state is kept in the field even when no host is attached yet. An attached host
        /// is written only when its own flag differs.
        /// </summary>
        public void SetIsLocked(bool value, bool makeDirty)
        {
            if (_isLocked == value) return;
            _isLocked = value;
            if (_visualhost != null && _visualhost.Locked != value)
                _visualhost.Locked = value;
            if (makeDirty) IsDirty = true;
            RaisePropertyChanged("IsLocked");
        }
        /// <summary>
        /// While minimised, a resize goes to MinimizedSize and leaves Size alone; otherwise it
        /// changes Size.
        /// </summary>
        public void SetSizeWithCurrentMinimizedContext(Size value, bool makeDirty)
        {
            if (Minimized) SetMinimizedSize(value, makeDirty);
            else SetSize(value, makeDirty);
        }

        /// <summary>
        /// The flag reaches the screen only if the content visual's host implements
        /// ICanvasHeaderOwner; otherwise only the field changes.
        /// </summary>
        public void SetIsCanvasHeaderVisible(bool value, bool makeDirty)
        {
            if (_isCanvasHeaderEnabled == value) return;
            _isCanvasHeaderEnabled = value;
            if (_visual != null)
            {
                ICanvasHeaderOwner owner = _visual.Host as ICanvasHeaderOwner;
                if (owner != null && owner.IsCanvasHeaderEnabled != value)
                    owner.IsCanvasHeaderEnabled = value;
            }
            if (makeDirty) IsDirty = true;
            RaisePropertyChanged("IsCanvasHeaderEnabled");
        }

        /// <summary>
        /// Both visuals are required. The method links them both ways (host content and visual
        /// host), and a vmElementHost also gets a back-reference to this document.
        /// </summary>
        public virtual void AttachVisuals(IElementVisual visual, IElementHostVisual visualHost)
        {
            PrismNullArgumentException.VerifyNotNull(visual, "visual");
            PrismNullArgumentException.VerifyNotNull(visualHost, "visualHost");
            _visual = visual;
            _visualhost = visualHost;
            _visualhost.Content = _visual;
            _visual.Host = _visualhost;
            if (_visualhost is vmElementHost)
                (_visualhost as vmElementHost).Document = this;
        }

        /// <summary>
        /// This does nothing in the base class.
        /// </summary>
        public virtual void SetElementData(object data)
        {
        }

        /// <summary>
        /// The ordering commands are enabled exactly when the document is not read-only.
        /// </summary>
        private void UpdateOrederingCommands()
        {
            bool value = !ReadOnly;
            UpdateCommandState("Element_Ordering", value);
            UpdateCommandState("SendToBack", value);
            UpdateCommandState("BringToFront", value);
            UpdateCommandState("BringForward", value);
            UpdateCommandState("SendBackward", value);
        }
        /// <summary>
        /// This enables the insert and move-page commands while the document is not read-only.
        /// </summary>
        protected virtual void UpdateMISCCommands()
        {
            bool value = !ReadOnly;
            UpdateCommandState("PrismDoc_Insert", value);
            UpdateCommandState("PrismDocument.MovePage", value);
        }
        /// <summary>
        /// This runs on every ReadOnly assignment; the base version refreshes only the ordering
        /// commands.
        /// </summary>
        protected virtual void UpdateCommands()
        {
            UpdateOrederingCommands();
        }
        #endregion

        #region Command Handling

        /// <summary>
        /// The four z-order commands all go through the SetOrderCommand handler, so they share one
        /// reordering path.
        /// </summary>
        public virtual void CommandExecutionFinished_BringToFrontCommand(BringToFrontCommand command, CommandEventArgs e)
        {
            CommandExecutionFinished_SetOrderCommand(command, e);
        }
        public virtual void CommandExecutionFinished_SendToBackCommand(SendToBackCommand command, CommandEventArgs e)
        {
            CommandExecutionFinished_SetOrderCommand(command, e);
        }
        public virtual void CommandExecutionFinished_BringForwardCommand(BringForwardCommand command, CommandEventArgs e)
        {
            CommandExecutionFinished_SetOrderCommand(command, e);
        }
        public virtual void CommandExecutionFinished_SendBackwardCommand(SendBackwardCommand command, CommandEventArgs e)
        {
            CommandExecutionFinished_SetOrderCommand(command, e);
        }
        /// <summary>
        /// The page visual is reordered by DID, and then the page's child list is moved to match.
        /// For example, an element at index 0 with NewIndex 2 ends up at index 2 in both.
        /// </summary>
        public virtual void CommandExecutionFinished_SetOrderCommand(SetOrderCommand command, CommandEventArgs e)
        {
            PageDocument pd = ParentPage;
            if (pd == null) return;
            pd.Visual.SetZOrder(this.DID, command.NewIndex);
            // Parent.Children is the same collection as pd.Children here, because pd is Parent
            // cast to PageDocument.
            pd.Children.Move(Parent.Children.IndexOf(this), command.NewIndex);
        }
        public virtual void CommandExecutionFinished_MoveElementCommand(MoveElementCommand command, CommandEventArgs e)
        {
            SetLocation(command.NewLocation, true);
        }
        public virtual void CommandExecutionFinished_ResizeElementCommand(ResizeElementCommand command, CommandEventArgs e)
        {
            SetSizeWithCurrentMinimizedContext(command.NewSize, true);
        }
        /// <summary>
        /// The location is applied before the size, and the size follows the minimised state as in
        /// a resize.
        /// </summary>
        public virtual void CommandExecutionFinished_ScaleElementCommand(ScaleElementCommand command, CommandEventArgs e)
        {
            SetLocation(command.NewLocation, true);
            SetSizeWithCurrentMinimizedContext(command.NewSize, true);
        }
        /// <summary>
        /// The currently shown size is recorded as the previous size, so the minimised size is
        /// recorded while the element is minimised.
        /// </summary>
        public virtual void CommandBeforeExecution_ScaleElementCommand(ScaleElementCommand command, CommandEventArgs e)
        {
            command.PrevLocation = Location;
            command.PrevSize = CurrentSize;
        }
        #endregion

        #region IContext
        /// <summary>
        /// This is null when there is no parent, or when the parent's root is not a PrismDocument.
        /// </summary>
        public PrismDocument Root
        {
            get
            {
                if (Parent == null) return null;
                return Parent.Root as PrismDocument;
            }
        }

        public override bool ReadOnly
        {
            set
            {
                // The base stores the flag first, so that UpdateCommands reads the new ReadOnly
                // value.
                base.ReadOnly = value;
                UpdateCommands();
            }
        }

        /// <summary>
        /// After reparenting, the host title is refreshed from Title while the content visual is
        /// marked Freezed. Freezed is cleared before Invalidate asks the host to repaint.
        /// </summary>
        public override void SetParent(ContextDocument parent)
        {
            base.SetParent(parent);
            if (parent != null && _visual != null)
            {
                _visual.Freezed = true;
                _visual.Host.Title = this.Title;
                _visual.Freezed = false;
                _visual.Host.Invalidate();
            }
        }

        public override void OnProcessCommand(ICommand command, CommandEventArgs e)
        {
            base.OnProcessCommand(command, e);
            // Processing stops here for elements whose grandparent exists but is not a
            // PrismDocument. This applies to elements nested below another element rather than
            // placed directly on a page of the root.
            if (this.Parent != null && Parent.Parent != null && !(Parent.Parent is PrismDocument))
                return;
            // Refresh, grid-freeze, data-attach, metadata-change and begin/end-update commands
            // never trigger the context registration below.
            if (command is RefreshElementCommand)
                return;
            if (command is FreezeGridViewCommand)
                return;
            if (command is AttachGridDataCommand)
                return;
            if (command is LanveRel.IntelliAppServices.WidgetMetadataChangedCommand)
                return;
            if (command is LanveRel.IntelliAppServices.Query.BeginUpdateCommand)
                return;
            if (command is LanveRel.IntelliAppServices.Query.EndUpdateCommand)
                return;

            // When the grandparent context does not yet list the parent page's DID, a
            // SetChildrenInContext command is run to add it. Later commands then find it present
            // and skip this step.
            if (Parent != null && Parent.Parent is IContext)
            {
                IContext c = Parent.Parent as IContext;
                if (c != null && !c.ContextDocuments.ContainsKey(Parent.DID))
                {
                    SetChildrenInContextCommand scc = c.CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand;
                    scc.SetDocumentIDInContext(Parent.DID);
                    scc.Execute();
                }
            }
        }
        public override void OnCommandExecutionFinished(ICommand source, CommandEventArgs e)
        {
            // Only document commands aimed at this element are handled, and silent executions skip
            // the visuals and the base call altogether.
            if (!(source is IDocCommand) || (source as IDocCommand).Document != this) return;
            if (source.ExecutedSilently) return;
            if (_visualhost != null && !_visualhost.Freezed)
                _visualhost.HandleCommandAfterExecution(source, e);
            // The content visual is reached only if the host did not set Handled, is a different
            // object from the host, and is not frozen.
            if (!e.Handled && _visual != null && _visual != _visualhost && !_visual.Freezed)
                _visual.HandleCommandAfterExecution(source, e);
            base.OnCommandExecutionFinished(source, e);
        }
        public override void OnCommandBeforeExecution(ICommand source, CommandBeforeExecutionArgs e)
        {
            if (!(source is IDocCommand) || (source as IDocCommand).Document != this) return;
            // Unlike the finished path, the base runs before the visuals here. The content visual
            // is also skipped once ContinueExecution has been cleared.
            base.OnCommandBeforeExecution(source, e);
            if (_visualhost != null && !_visualhost.Freezed)
                _visualhost.HandleCommandBeforeExecution(source, e);
            if (!e.Handled && e.ContinueExecution && _visual != null && _visual != _visualhost && !_visual.Freezed)
                _visual.HandleCommandBeforeExecution(source, e);
        }
        /// <summary>
        /// The base is activated first, then the host, then the content visual when it is a
        /// separate object; deactivation below uses the same order.
        /// </summary>
        public override void ActivateContext()
        {
            base.ActivateContext();
            if (_visualhost != null)
                _visualhost.HandleGainContext();
            if (_visual != null && _visual != _visualhost)
                _visual.HandleGainContext();
        }
        public override void DeactivateContext()
        {
            base.DeactivateContext();
            if (_visualhost != null)
                _visualhost.HandleLostContext();
            if (_visual != null && _visual != _visualhost)
                _visual.HandleLostContext();
        }

        #endregion

        #region IModifiable
        /// <summary>
        /// For IModifiable, the caption is the document title and the object key is its DID.
        /// </summary>
        string IModifiable.Caption
        {
            get { return this.Title; }
        }
        string IModifiable.ObjectKey
        {
            get { return this.DID; }
        }

        #endregion

        #region serialization
        public override void Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer)
        {
            // Writing is delegated to the HierarchyFactory writer in Document mode, and
            // shouldSerializeHistory is passed through unchanged.
            HierarchyFactory.GetWriter(ssid, this, SerializationMethod.Document, shouldSerializeHistory).Serialize(writer);
        }
        #endregion
    }
}
