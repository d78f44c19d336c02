/*
 * Shows one PageDocument of the environment on the canvas and keeps the canvas and the document
 * model in step. UpdateCanvas loads the page's element visuals, selection, margins, size settings,
 * zoom and scroll position into the base canvas. User actions on the canvas (moves, removals, edge
 * edits, selection, zoom, scroll) are sent back as context commands on the page or edge documents.
 * The shared _freezeCommandExecution flag is set around each command so that canvas events raised
 * while the command runs do not send a second command. A selection made while a mouse button is
 * held is parked in _nextSelection and applied as page context on mouse-up or after a drag. The
 * canvas also hosts a WPF control on empty question pages and builds its popup menus.
 */
using System.Windows.Forms;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Edges;
using LanveRel.Visualization.Canvas.GraphicElements.RichEdit;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.AES;

using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Interfaces;
using Prism.Runtime.Common.Menus;

using Prism.Runtime.AES.Host;


using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;

using Prism.Runtime.Base.Online;
using Prism.Runtime.Base;

using Prism.Libraries.QuestionComposition;

using System.Windows.Media;
using System.Windows.Input;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Security.Permissions;
using System.Drawing;
using System.IO;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;

using LanveRel.Visualization.Canvas.Commands;
using LanveRel.Visualization.Canvas.Interfaces;

using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Commands;
using SizeChangedEventArgs = LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs;


namespace LanveRel.InformationSharing.CanvasViews
{
    /// <summary>
    /// Canvas bound to one page, set either by ID or by UpdateCanvas. Most handlers return early
    /// when no page is loaded or when Updating or _freezeCommandExecution is set.
    /// </summary>
    public class ISCanvas : EnvCanvas
    {
		#region region fields

		/// <summary>
		/// Page currently shown. It is set by UpdateCanvas and replaced by the ID setter's RDT
		/// lookup; null means no page.
		/// </summary>
		private PageDocument _currpage;
        /// <summary>
        /// EIDs of a selection that changed while a mouse button was down. OnMouseUpOnCanvas or
        /// DragManager_MouseUpAfterDrag applies it as context, and then it is cleared.
        /// </summary>
        private List<string> _nextSelection;

        private ISCanvasMenu _menu;

        /// <summary>
        /// Host for the WPF empty-page control. It is created lazily in AttachEmptyPageControl, and
        /// UpdateEmptyPageControlHost removes and disposes it.
        /// </summary>
        private ElementHost _emptyPageControlHost;
        /// <summary>
        /// True while SetEmptyPageControlLocation resizes the host, so the child's SizeChanged
        /// handler does not re-enter it.
        /// </summary>
        private bool _isUpdateingEmptyPageSize;

        /// <summary>
        /// -1 means no forced margin, so the page's own CanvasMargin is used.
        /// </summary>
        private int _forcedMargin = -1;
        private bool _showScrollbars = true;

        /// <summary>
        /// _mouseUpLocation and _mouseSelectionSize hold the rectangle used by the last page popup
        /// menu; LastInsersionMenuRectangle returns them. They start at int.MinValue and an empty
        /// size until a menu is shown.
        /// </summary>
        private System.Drawing.Point _mouseUpLocation = new System.Drawing.Point(int.MinValue, int.MinValue);
        private System.Drawing.Size _mouseSelectionSize = System.Drawing.Size.Empty;
        private System.Drawing.Drawing2D.GraphicsPath _highlightPath;

        #endregion

        /// <summary>
        /// Subscribes to drag mouse-up and snap changes; Dispose removes both handlers.
        /// </summary>
        public ISCanvas(Prism.Runtime.AES.Host.Environment env) : base(env)
        {			
			_menu = new ISCanvasMenu(this);

            DragManager.MouseUpAfterDrag += new EventHandler(DragManager_MouseUpAfterDrag);
            Settings.SnapChanged += new CanvasSettings.SnapChangedHandler(Settings_SnapChanged);
		}

        /// <summary>
        /// The handlers are removed with new delegate instances, which works because delegates
        /// compare equal by target and method. The work runs only once, on disposing and while not
        /// yet disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                DragManager.MouseUpAfterDrag -= new EventHandler(DragManager_MouseUpAfterDrag);
                Settings.SnapChanged -= new CanvasSettings.SnapChangedHandler(Settings_SnapChanged);

                _menu = null;
                _nextSelection = null;
                _currpage = null;
            }
            base.Dispose(disposing);
        }

        #region methods

        /// <summary>
        /// On sheet pages the current rubber-band rectangle is turned into the menu rectangle and
        /// highlighted. On other pages a menu is shown only when no element is current, with an
        /// empty size, so LastInsersionMenuRectangle is zero-sized at the selection location.
        /// </summary>
        internal void ShowPagePopupMenu()
        {
            if (FocusLessState) return;

            if (PageDocument is SheetDocument)
            {
                bool showInsrt;
                // Size and location are copied before EndSelection so the highlight and
                // LastInsersionMenuRectangle still have them after the selection ends.
                _mouseSelectionSize = MouseSelection.SelectionRectangle.Size;
                _mouseUpLocation = MouseSelection.SelectionRectangle.Location;

                // Insert items appear only when at least one side reaches the grid size. With
                // GridSize 10, a 4x25 rectangle gives true, while a 4x6 rectangle gives false.
                if (_mouseSelectionSize.Width < GridSize && _mouseSelectionSize.Height < GridSize) showInsrt = false;
                else showInsrt = true;

                MouseSelection.EndSelection();
                this.Invalidate();

                _highlightPath = CommonDrawingFunctions.GetRoundRectangle(new System.Drawing.Rectangle(_mouseUpLocation, _mouseSelectionSize), 0);
                Highlight.Pen = MouseSelection.Pen;
                Highlight.HighlightPath(_highlightPath);

                ShowPopupMenu(_menu.GenerateMenu(showInsrt));
            }
            else if (CurrentElement == null)
            {
                _mouseSelectionSize = System.Drawing.Size.Empty;
                _mouseUpLocation = MouseSelection.SelectionRectangle.Location;
                ShowPopupMenu(_menu.GenerateMenu(false));
            }
        }
        #endregion

        #region properties
        /// <summary>
        /// The new value is applied to any existing scrollbars at once, and UpdateCanvas applies it
        /// again when a page loads.
        /// </summary>
        public bool ShowScrollbars
        {
            get { return _showScrollbars; }
            set
            {
                _showScrollbars = value;
                if (VerticalScrollbar != null) VerticalScrollbar.Visible = value;
                if (HorizontalScrollbar != null) HorizontalScrollbar.Visible = value;
                Invalidate(true);
            }
        }

        /// <summary>
        /// -1 restores the page's margin and an element margin of 4. Any other value becomes
        /// PageMargin with an element margin of 0; for example, 0 gives PageMargin 0 and
        /// ScrollableSizeElementMargin 0. The canvas size is then recomputed, auto-sized when
        /// SizeSettings says so.
        /// </summary>
        public int ForcedMargin
        {
			get { return _forcedMargin; }
            set
            {
                _forcedMargin = value;
                if (value == -1)
                {
                    ScrollableSizeElementMargin = 4;
                    if (_currpage != null)
                    {
                        PageMargin = _currpage.CanvasMargin;
                    }
                }
                else
                {
                    ScrollableSizeElementMargin = 0;
                    PageMargin = value;
                }
                UpdateCanvasSize(SizeSettings != null && SizeSettings.AutoSize);
            }
        }

        /// <summary>
        /// Read from the application settings manager on each access.
        /// </summary>
        public CanvasSettings Settings
        {
            get { return ApplicationInstance.Instance.SettingsManager.GetSettings<CanvasSettings>(PrismEnvironmentType.Server, "CanvasSettings"); }
        }

        public PageDocument PageDocument
        {
            get { return _currpage; }
        }

        internal System.Drawing.Rectangle LastInsersionMenuRectangle
        {
            get { return new System.Drawing.Rectangle(_mouseUpLocation, _mouseSelectionSize); }
        }
        #endregion

        #region Theme
		/// <summary>
		/// Taken from the page when it is IThemed, otherwise null. Assignments are ignored.
		/// </summary>
		public override Theme Theme
		{
            get { return (_currpage is IThemed) ? (_currpage as IThemed).Theme : null; }
            set { }
		}
		#endregion

        #region Override Properties

        /// <summary>
        /// base.ID is set first. A null value clears the page. Otherwise the ID is looked up in the
        /// RDT, and DocumentNotFoundException is thrown when the result is not a PageDocument,
        /// including when the document exists but has another type.
        /// </summary>
        public override string ID
        {
            get { return base.ID; }
            set
            {
                base.ID = value;
                if (value == null)
                {
                    _currpage = null;
                    return;
                }
                _currpage = Environment.RDT.FindDocument(ID) as PageDocument;

                if (_currpage == null)
                {
                    throw new DocumentNotFoundException(ID);
                }
            }
        }

        /// <summary>
        /// Returns false without a page and true when the page's parent is writable. Otherwise the
        /// viewer rights of the parent decide. Assignments are ignored.
        /// </summary>
        public override bool AllowResizeDrag
        {
            get
            {
                if (_currpage == null) return false;
                PrismDocument parent = _currpage.Parent;
                if (!parent.ReadOnly) return true;
                return PageDocument.Parent.Settings.ViewerRights.AllowWidgetsResizeDrag;
            }
            set { }
        }

        #endregion

        #region Edges Methods

        /// <summary>
        /// Looks in the edge list of the start element, taken as IConnectable, and returns the
        /// first edge that equals eData. Returns null when none matches.
        /// </summary>
        public Edge GetEdge(EdgeData eData)
        {
            MovableGraphicElement start = Elements[eData.StartPointDID];
            MovableGraphicElement end = Elements[eData.EndPointDID];
            List<Edge> connections = Edges[(start as IConnectable)];
            for (int i = 0; i < connections.Count; i++)
            {
                if (eData.Equals(connections[i]))
                {
                    return connections[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Resolves the hotspot at each stored endpoint location through the element's
        /// ConnectionsManager and builds an Edge with the given EID. The edge is not added to the
        /// canvas here.
        /// </summary>
        public Edge CreateEdge(EdgeData eData, string eid)
        {
            MovableGraphicElement start = Elements[eData.StartPointDID];
            MovableGraphicElement end = Elements[eData.EndPointDID];

            IHotspot startpoint = (start as IConnectable).ConnectionsManager.GetHotSpot(eData.StartPointLocation);
            IHotspot endpoint = (end as IConnectable).ConnectionsManager.GetHotSpot(eData.EndPointLocation);

            EndPoint fep = new EndPoint(EndPointTypes.Start, startpoint);
            EndPoint sep = new EndPoint(EndPointTypes.End, endpoint);

            return new Edge(this, fep, sep, eData.Type, eid);
        }

        /// <summary>
        /// Edges that GetEdge cannot find are skipped.
        /// </summary>
        public void RemoveEdgesFromCanvas(EdgeData[] edges)
        {
            for (int i = 0; i < edges.Length; i++)
            {
                Edge fEdge = GetEdge(edges[i]);
                if (fEdge != null)
                {
                    Edges.Remove(fEdge, false);
                }
            }
        }

        public void AddEdgeToCanvas(EdgeDocument edoc)
        {
            AddEdgeToCanvas(edoc.EdgeData, edoc.DID);
        }

        /// <summary>
        /// Adds the edge only when no equal edge is already on the canvas, so a repeated add is
        /// ignored.
        /// </summary>
        public void AddEdgeToCanvas(EdgeData edgedata, string eid)
        {
            if (GetEdge(edgedata) == null)
            {
                Edges.Add(CreateEdge(edgedata, eid), false);
            }
        }

        /// <summary>
        /// Swaps the old edge data for the new by removing the old edge and adding the new one.
        /// </summary>
        public void UpdateEdgeInCanvas(EdgeData previousEdge, EdgeData newEdge)
        {
            Edge edge = GetEdge(previousEdge);
            // When the old edge is not on the canvas but the new one already is, the update has
            // already been applied, so nothing is done. When neither is found, there is no EID
            // to reuse, so nothing is done either.
            if (edge == null) return;

            RemoveEdgesFromCanvas(new EdgeData[] { previousEdge });
            // Passing the old edge's EID keeps the same document ID across the update.
            AddEdgeToCanvas(newEdge, edge.EID);
        }
        #endregion

        #region Focus/Context methods

        /// <summary>
        /// Keeps only the EIDs that are children of the page and sets them as the page's context
        /// through SetChildrenInContext. A null list is treated as empty, so the context is set to
        /// nothing.
        /// </summary>
        private void GainContextForChildren(List<string> docs)
        {
            if (_currpage == null) return;

            if (docs == null)
            {
                docs = new List<string>(0);
            }

            // The list passed in is filtered in place. The index advances only when an item is
            // kept, because RemoveAt shifts later items down; for example, ["a","x","b"] with x
            // not a child becomes ["a","b"].
            for (int i = 0; i < docs.Count; )
            {
                if (!_currpage.Children.ContainsKey(docs[i]))
                {
                    docs.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // The command runs between BeginUpdate and EndUpdate of the environment's command
            // manager.
            Environment.CommandManager.BeginUpdate();
            SetChildrenInContextCommand command = _currpage.CreateContextCommand("SetChildrenInContext") as SetChildrenInContextCommand;
            command.SetDocumentsIDInContext(docs.ToArray());
            command.Execute();
            Environment.CommandManager.EndUpdate();
        }

        /// <summary>
        /// A null EID is ignored; otherwise a one-item list is sent.
        /// </summary>
        private void GainContextForChildren(string eid)
        {
            if (eid == null) return;
            List<string> docs = new List<string>(1);
            docs.Add(eid);
            GainContextForChildren(docs);
        }

        private void GainContextForChildren(GraphicElementsCollection children)
        {
            GainContextForChildren(children.ToEIDList());
        }

        #endregion

        #region Override methods

        /// <summary>
        /// Closes any open context menu and stores the new scroll position on the page, so
        /// UpdateCanvas can restore it later.
        /// </summary>
        protected override void OnScrollPositionChanged(LanveRel.Visualization.Canvas.Common.ScrollChangedEventArgs e)
        {
            base.OnScrollPositionChanged(e);
            if (_freezeCommandExecution || Updating) return;
            if (_currpage == null) return;

            if (Environment.GetEnvironmentWindow().ContextMenuHost.IsContextMenuVisible)
            {
                Environment.GetEnvironmentWindow().ContextMenuHost.CloseContextMenu();
            }
            _currpage.ScrollPosition = e.Position;
        }

        /// <summary>
        /// Sends the new zoom through Page_SetZoom. The freeze flag stops zoom events raised by the
        /// command from sending it again.
        /// </summary>
        protected override void OnZoomFactorChanged(ZoomFactorChangedEventArgs e, bool invalidate)
        {
            base.OnZoomFactorChanged(e, invalidate);
            if (_freezeCommandExecution || Updating) return;
            if (_currpage == null) return;
            if (Environment.GetEnvironmentWindow().ContextMenuHost.IsContextMenuVisible)
            {
                Environment.GetEnvironmentWindow().ContextMenuHost.CloseContextMenu();
            }

            _freezeCommandExecution = true;
            (_currpage.CreateContextCommand("Page_SetZoom") as SetZoomCommand).Execute(e.ZoomFactor);
            _freezeCommandExecution = false;
        }

        /// <summary>
        /// Stores a clone of the canvas size settings on the page, so the page does not share the
        /// canvas's instance.
        /// </summary>
        protected override void OnPageSizeSettingsChanged()
        {
            base.OnPageSizeSettingsChanged();
            if (_freezeCommandExecution) return;
            if (PageDocument == null) return;
            _currpage.SizeSettings = SizeSettings.Clone();
        }

        /// <summary>
        /// Commits element positions through Page_MoveChildElements as an EID list plus an
        /// EID-to-location map. Dictionary.Add requires each EID to appear only once in the
        /// collection.
        /// </summary>
        private void RelocateElements(GraphicElementsCollection elements)
        {
            List<string> eidList = new List<string>(elements.Count);
            Dictionary<string, System.Drawing.Point> movedElements = new Dictionary<string, System.Drawing.Point>(elements.Count);
            for (int i = 0; i < elements.Count; i++)
            {
                eidList.Add(elements[i].EID);
                movedElements.Add(elements[i].EID, elements[i].Location);
            }
            _freezeCommandExecution = true;
            (PageDocument.CreateContextCommand("Page_MoveChildElements") as MoveChildElementsCommand).Execute(eidList, movedElements);
            _freezeCommandExecution = false;
        }

        /// <summary>
        /// Only drops onto GraphicElementBase matter. If the target's top-level element is not yet
        /// in the page context, that element alone is passed to GainContextForChildren.
        /// </summary>
        protected override void OnBeforeDropOnElement(LanveRel.Visualization.Canvas.Interfaces.IDropable dropable, System.Windows.Forms.DragEventArgs e)
        {
            base.OnBeforeDropOnElement(dropable, e);

            if (!(dropable is GraphicElementBase)) return;
            GraphicElementBase droppedonElement = dropable as GraphicElementBase;

            if (!_currpage.ContextDocuments.ContainsKey(droppedonElement.TopLevelElement.EID))
            {
                GainContextForChildren(droppedonElement.TopLevelElement.EID);
            }
        }

        /// <summary>
        /// The selected elements' positions are committed before the base class ends the
        /// key-movement session.
        /// </summary>
        protected override void EndKeyMovmentSession()
        {
            RelocateElements(Selections.SelectedElements);
            base.EndKeyMovmentSession();
        }

        /// <summary>
        /// Commits the final positions of the moved elements before the base handler runs.
        /// </summary>
        protected override void OnElementsRelocationEnded(GraphicElementsEventArgs e)
        {
            RelocateElements(e.Elements);
            base.OnElementsRelocationEnded(e);
        }

        /// <summary>
        /// The base handler runs first. If it did not cancel,
        /// RemoveElementsCommand.CheckBeforeRemove decides, and a false result cancels the removal.
        /// </summary>
        protected override bool OnBeforeElementsRemoval(CancelableEIDSEventArgs e)
        {
            base.OnBeforeElementsRemoval(e);

            if (!e.Cancel)
            {
                e.Cancel = !LanveRel.InformationSharing.Commands.RemoveElementsCommand.CheckBeforeRemove(Environment, e.Elements);
            }
            return e.Cancel;
        }

        /// <summary>
        /// Sends the canvas removal to the page as a RemoveElements command with the
        /// CheckWithIntelliapp check turned off.
        /// </summary>
        protected override void OnElementsRemoved(EIDSEventArgs e)
        {
            base.OnElementsRemoved(e);
            if (Updating || _freezeCommandExecution) return;

            _freezeCommandExecution = true;
            var cmd = PageDocument.CreateContextCommand("RemoveElements") as LanveRel.InformationSharing.Commands.RemoveElementsCommand;
            cmd.CheckWithIntelliapp = false;
            cmd.Execute(e.Elements);
            _freezeCommandExecution = false;
        }

        /// <summary>
        /// Any pending selection is dropped first. With no mouse button down, the new selection
        /// becomes the page context at once; during a mouse gesture it is stored in _nextSelection
        /// for mouse-up.
        /// </summary>
        protected override void OnSelectionChanged(LanveRel.Visualization.Canvas.Common.SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);

            if (_freezeCommandExecution || Updating) return;
            _nextSelection = null;

            if (System.Windows.Forms.Control.MouseButtons == MouseButtons.None)
            {
                _freezeCommandExecution = true;
                GainContextForChildren(e.Objects.ToEIDList());
                _freezeCommandExecution = false;
            }
            else
            {
                _nextSelection = e.Objects.ToEIDList();
            }
        }

        /// <summary>
        /// Activates the context of the first focused element's document, when that document is an
        /// ElementDocument. e.Elements must hold at least one entry.
        /// </summary>
        protected override void OnFocusedSelectionChanged(EIDSEventArgs e)
        {
            base.OnFocusedSelectionChanged(e);
            var elementDocument = Environment.RDT.GetDocument(e.Elements[0]) as ElementDocument;
            if (elementDocument != null)
            {
                _freezeCommandExecution = true;
                elementDocument.ActivateContext();
                _freezeCommandExecution = false;
            }
        }

        /// <summary>
        /// A selected edge that is not yet in context becomes the context, and any pending
        /// selection is dropped. A deselected edge that is in context clears the context only when
        /// no selection is pending, so a pending one can take over at mouse-up.
        /// </summary>
        protected override void OnEdgeSelectionChanged(EdgeEventArgs e)
        {
            base.OnEdgeSelectionChanged(e);

            // Used to prevent redundant commands when update are made behind an Edge selection change.
            if (_freezeCommandExecution || Updating) return;

            // The freeze flag is set after the Children check below, so an edge outside the page
            // returns without leaving the flag set.
            if (!_currpage.Children.ContainsKey(e.Edge.EID)) return;
            _freezeCommandExecution = true;

            if (e.Edge.Selected)
            {
                if (!_currpage.ContextDocuments.ContainsKey(e.Edge.EID))
                {
                    GainContextForChildren(e.Edge.EID);
                    _nextSelection = null;
                }
            }
            else
            {
                if (_currpage.ContextDocuments.ContainsKey(e.Edge.EID))
                {
                    if (_nextSelection == null || _nextSelection.Count == 0)
                    {
                        GainContextForChildren(new List<string>(0));
                    }
                }
            }

            _freezeCommandExecution = false;
        }

        /// <summary>
        /// Looks up the edge's EdgeDocument by EID and sends its new endpoints through
        /// UpdateEdgeEndPoints.
        /// </summary>
        public override void OnEdgeUpdated(EdgeEventArgs e)
        {
            base.OnEdgeUpdated(e);
            if (_freezeCommandExecution || Updating) return;

            EdgeDocument edoc = Environment.RDT.GetDocument(e.Edge.EID) as EdgeDocument;
            _freezeCommandExecution = true;
            (edoc.CreateContextCommand("UpdateEdgeEndPoints") as UpdateEdgeEndPointsCommand).Execute(EdgeData.FromEdge(e.Edge));
            _freezeCommandExecution = false;
        }

        /// <summary>
        /// Sends the removed canvas edges to the page as a RemoveEdges command.
        /// </summary>
        protected override void OnEdgesRemoved(EdgesEventArgs e)
        {
            base.OnEdgesRemoved(e);
            if (_currpage == null) return;
            if (Updating || _freezeCommandExecution) return;

            _freezeCommandExecution = true;
            (_currpage.CreateContextCommand("RemoveEdges") as RemoveEdgesCommand).Execute(e.Edges);
            _freezeCommandExecution = false;
        }

        /// <summary>
        /// Sends the first edge in the arguments through AddEdge. The canvas edge then takes the
        /// new document's ID as its EID, which links it to the created document.
        /// </summary>
        public override void OnEdgeAdded(EdgesEventArgs e)
        {
            base.OnEdgeAdded(e);
            if (_currpage == null) return;
            if (_freezeCommandExecution || Updating) return;

            _freezeCommandExecution = true;

            AddEdgeCommand cmd = _currpage.CreateContextCommand("AddEdge") as AddEdgeCommand;
            cmd.Execute(EdgeData.FromEdges(e.Edges)[0], false);
            e.Edges[0].EID = cmd.NewDocumentId;

            _freezeCommandExecution = false;
        }

        #endregion

        #region UpdateCanvas

        /// <summary>
        /// A null page is ignored. Drawing is suspended and BeginUpdate is called before any state
        /// is loaded, and both are undone at the end.
        /// </summary>
        public void UpdateCanvas(PageDocument page)
        {
            if (page == null) return;
            SuspendDrawing = true;

            _nextSelection = null;

            _currpage = page;
            // The ID setter looks the page's DID up in the RDT and replaces _currpage with the
            // result. It throws if no PageDocument is found under that DID.
            ID = page.DID;
            BeginUpdate();

            // A forced margin overrides the page's own margin.
            PageMargin = (ForcedMargin == -1) ? page.CanvasMargin : ForcedMargin;
            ScrollableSizeElementMargin = page.ScrollableSizeElementMargin;

            Snapper.Enabled = Settings.Snap;

            ElementsManager.Elements.Clear();

            if (HorizontalScrollbar != null) HorizontalScrollbar.Visible = ShowScrollbars;
            if (VerticalScrollbar != null)
            {
                if (!VerticalScrollbar.Visible) VerticalScrollbar.Visible = ShowScrollbars;
            }

            SizeSettings = page.SizeSettings;

            // For pages that are not auto-sized, zoom is set before the elements load.
            // AutoFitWidth wins over AutoFitPage, and either fit mode writes the resulting zoom
            // back to the page.
            if (!SizeSettings.AutoSize)
            {
                if (page.AutoFitWidth)
                {
                    this.ZoomFactor = FitToWidthZoomFactorValue;
                    page.ZoomFactor = this.ZoomFactor;
                }
                else if (page.AutoFitPage)
                {
                    this.ZoomFactor = FitToPageZoomFactorValue;
                    page.ZoomFactor = this.ZoomFactor;
                }
                else
                {
                    this.ZoomFactor = (float)page.ZoomFactor;
                }
            }

            bool loadedFromBlob = false;
            // A page with ElementDocument children but no visual elements gets them created here.
            // Each of those children is then told when it is attached to the canvas.
            if (!page.Visual.HasElements && page.Children.OfType<ElementDocument>().Count() > 0)
            {
                loadedFromBlob = true;
                page.Visual.CreateElements();
            }

            LanveRel.Visualization.Canvas.Common.GraphicElementsCollection elements = new GraphicElementsCollection();

            GraphicElementBase elem;

            foreach (var childDocument in page.Children.OfType<ElementDocument>())
            {
                // Disposed children, and children whose VisualHost is not a GraphicElementBase,
                // are skipped.
                if (!childDocument.Disposed)
                {
                    elem = childDocument.VisualHost as GraphicElementBase;
                    if (elem != null)
                    {
                        elem.SetCanvas(this);
                        elements.Add(elem);
                        if (loadedFromBlob)
                        {
                            childDocument.View.HandleAfterAttachedToCanvas();
                        }
                    }

                }
            }

            // All elements are added at once after being bound to this canvas.
            ElementsManager.Elements.AddRange(elements);

            SizeSettings = page.SizeSettings;

            // Edges are cleared silently, so no edge-removal commands are sent.
            Edges.SilentClear();

            // The page's context documents become the canvas selection without raising selection
            // commands.
            SilentSelectElements(page.ContextDocuments.DIDArray, true);

            // Elements come to the front on mouse-down only on question pages. Edges can be edited
            // only when the page supports edges and is writable.
            MouseDownBringToFront = (page is QuestionDocument);
            SupportEdges = page.SupportEdges;
            EnableEdges = page.SupportEdges && !page.ReadOnly;

            // For auto-sized pages the canvas size is computed from the loaded elements first, and
            // then zoom is set with the same rules as above.
            if (SizeSettings.AutoSize)
            {
                UpdateCanvasSize(true);

                if (page.AutoFitWidth)
                {
                    this.ZoomFactor = FitToWidthZoomFactorValue;
                    page.ZoomFactor = this.ZoomFactor;
                }
                else if (page.AutoFitPage)
                {
                    this.ZoomFactor = FitToPageZoomFactorValue;
                    page.ZoomFactor = this.ZoomFactor;
                }
                else
                {
                    this.ZoomFactor = (float)page.ZoomFactor;
                }
            }

            // Restores the scroll position stored by OnScrollPositionChanged.
            CustomScrollPosition = page.ScrollPosition;

            EndUpdate();
            SuspendDrawing = false;
        }

        /// <summary>
        /// Removes and disposes any existing host. A new EmptyQuestionControl is attached only for
        /// a question page with no children, when support-site access is allowed, the control is
        /// not suspended and its flag is on.
        /// </summary>
        public void UpdateEmptyPageControlHost()
        {
            if (_emptyPageControlHost != null)
            {
                Controls.Remove(_emptyPageControlHost);
                DettachEmptyPageControl(_emptyPageControlHost.Child as System.Windows.Controls.UserControl);
                _emptyPageControlHost.Dispose();
                _emptyPageControlHost = null;
            }

            System.Windows.Controls.UserControl emptyPageControl = null;

            if (AppStatics.IsSupportWebsiteAccessAllowed && PageDocument is QuestionDocument &&
                PageDocument.Children.Count == 0 && !EmptyQuestionControl.IsSuspended && FlagsService.Get("IS_IsShowingEmptyQuestionControl", true))
            {
                emptyPageControl = new EmptyQuestionControl(this);
            }
            else
            {
                if (PageDocument.Children.Count == 0 && FlagsService.Get("IS_IsShowingEmptySheetControl", true))
                { }
            }
            if (emptyPageControl != null)
            {
                AttachEmptyPageControl(emptyPageControl);
            }
        }

        /// <summary>
        /// Creates the host with width 400 when none exists, or detaches its current child. Then it
        /// hooks the new control's SizeChanged, adds the host to Controls only once, and positions
        /// it.
        /// </summary>
        private void AttachEmptyPageControl(System.Windows.Controls.UserControl c)
        {
            if (_emptyPageControlHost == null)
            {
                _emptyPageControlHost = new ElementHost();
                _emptyPageControlHost.Width = 400;
            }
            else if (_emptyPageControlHost.Child != null)
            {
                DettachEmptyPageControl(_emptyPageControlHost.Child as System.Windows.Controls.UserControl);
            }
            c.SizeChanged += HandleEmptyPageControlSizeChanged;

            _emptyPageControlHost.Child = c;
            if (!Controls.Contains(_emptyPageControlHost)) Controls.Add(_emptyPageControlHost);
            SetEmptyPageControlLocation();
            // Asks WPF to re-query the CanExecute state of its commands now that a new control is
            // shown.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Unhooks SizeChanged so a detached control no longer moves the host, and clears the
        /// host's child.
        /// </summary>
        private void DettachEmptyPageControl(System.Windows.Controls.UserControl c)
        {
            if (c != null)
            {
                c.SizeChanged -= HandleEmptyPageControlSizeChanged;
            }
            if (_emptyPageControlHost != null)
            {
                _emptyPageControlHost.Child = null;
            }
        }

        /// <summary>
        /// Docks the host to the right edge with a 2-pixel inset. For a 1000x600 client size and
        /// width 400 this gives Left 598, Top 2, Height 596. Nothing happens while frozen or when
        /// the bounds are unchanged.
        /// </summary>
        private void SetEmptyPageControlLocation()
        {
            if (_emptyPageControlHost == null) return;
            if (_freezeCommandExecution) return;

            int Left = CustomClientSize.Width - _emptyPageControlHost.Width - 2;
            int Top = 2;
            int Width = _emptyPageControlHost.Width;
            int Height = CustomClientSize.Height - 4;

            if (_emptyPageControlHost.Left == Left && _emptyPageControlHost.Top == Top &&
                _emptyPageControlHost.Width == Width && _emptyPageControlHost.Height == Height) return;

            try
            {
                _isUpdateingEmptyPageSize = true;
                _emptyPageControlHost.SuspendLayout();
                _emptyPageControlHost.Location = new System.Drawing.Point(Left, Top);
                _emptyPageControlHost.Size = new System.Drawing.Size(Width, Height);
                _emptyPageControlHost.ResumeLayout(false);
            }
            finally
            {
                _isUpdateingEmptyPageSize = false;
            }
        }

        /// <summary>
        /// Skipped while the host is being resized here, which prevents a resize loop.
        /// </summary>
        private void HandleEmptyPageControlSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (_isUpdateingEmptyPageSize) return;
            SetEmptyPageControlLocation();
        }

        #endregion

        #region Drag/Drop

        /// <summary>
        /// No drops while focus-less or without a page. Otherwise HierarchyFactory decides whether
        /// the page supports the type.
        /// </summary>
        protected override bool IsDropAllowed(Type type)
        {
            if (FocusLessState) return false;
            if (_currpage == null) return false;
            return HierarchyFactory.IsSupported(_currpage, type);
        }

        #endregion

        #region Textboxes

        /// <summary>
        /// After the base shows the box, calls the page's UpdateCommandsOnTextboxFocus with false;
        /// the hide methods pass true.
        /// </summary>
        protected override void ShowTextBox(SITextBox tBox)
        {
            if (FocusLessState) return;
            base.ShowTextBox(tBox);

            if (IsDisposed) return;
            if (_currpage == null) return;

            _currpage.UpdateCommandsOnTextboxFocus(false);
        }

        /// <summary>
        /// Before the base hides the box, the edited element's z-index is reset to its position in
        /// the page's Children unless MouseDownBringToFront is set. For example, a child at index 3
        /// gets SetZIndex(3).
        /// </summary>
        protected override void HideTextBox()
        {
            if (IsDisposed || IsDisposing) return;
            if (InnerTextBox == null) return;
            if (!InnerTextBox.Visible) return;
            if (InnerTextBox.CurrentTextBox == null) return;

            if (_currpage != null && InnerTextBox != null && InnerTextBox.CurrentTextBox != null &&
                 InnerTextBox.CurrentTextBox.TopLevelElement != null && !this.MouseDownBringToFront)
            {
                string eid = InnerTextBox.CurrentTextBox.TopLevelElement.EID;
                int index = _currpage.Children.IndexOf(eid);
                if (index > -1)
                {
                    InnerTextBox.CurrentTextBox.TopLevelElement.SetZIndex(index);
                }
            }

            base.HideTextBox();

            if (IsDisposed) return;
            if (_currpage == null) return;

            _currpage.UpdateCommandsOnTextboxFocus(true);
        }

        /// <summary>
        /// Same z-index restore as HideTextBox for the rich-text editor, done only while in rich
        /// edit mode.
        /// </summary>
        protected override void HideTXTextWrap()
        {
            // if this has been disposed, take no action
            if (IsDisposed || IsDisposing) return;
            if (InnerTXTextWrap == null) return;
            if (!InnerTXTextWrap.RTB.Visible) return;
            if (InnerTXTextWrap.CurrentTextBox == null) return;

            if (_currpage != null && this.IsInRichEditMode &&
                InnerTXTextWrap.CurrentTextBox.TopLevelElement != null && !this.MouseDownBringToFront)
            {
                string eid = InnerTXTextWrap.CurrentTextBox.TopLevelElement.EID;
                int index = _currpage.Children.IndexOf(eid);
                if (index > -1)
                {
                    InnerTXTextWrap.CurrentTextBox.TopLevelElement.SetZIndex(index);
                }
            }

            base.HideTXTextWrap();

            // if this has been disposed, take no action
            if (IsDisposed) return;
            if (_currpage == null) return;

            _currpage.UpdateCommandsOnTextboxFocus(true);
        }

        /// <summary>
        /// Follows the same order as ShowTextBox: base first, then the page is updated unless
        /// disposed or without a page.
        /// </summary>
        protected override void ShowTXTextWrap(RichEditElement richEdit)
        {
            if (FocusLessState) return;
            base.ShowTXTextWrap(richEdit);

            // if this has been disposed, take no action
            if (IsDisposed) return;
            if (_currpage == null) return;

            _currpage.UpdateCommandsOnTextboxFocus(false);
        }
        #endregion

        #region Mouse
        /// <summary>
        /// When the environment is unlocked, the canvas is focus-less and nothing is under the
        /// cursor, the pending formula edit is cancelled before normal mouse handling.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (Environment.LockState == EnvironmentLockState.Unlocked && FocusLessState && ElementsManager.CurrentObject == null)
            {
                ApplyFormulaEditCommand command = Environment.CreateCommand("ApplyFormulaEdit") as ApplyFormulaEditCommand;
                command.Cancel = true;
                command.Execute();
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// A plain single right-click opens the page menu, but not with Shift or Ctrl held, in text
        /// edit, on a read-only page, or when the click was on an object or the header. Any
        /// selection parked during the gesture is then applied as context.
        /// </summary>
        protected override void OnMouseUpOnCanvas(System.Windows.Forms.MouseEventArgs e)
        {
            if (FocusLessState) return;
            if (PageDocument == null) return;

            if (e.Clicks == 1 && e.Button == MouseButtons.Right && (System.Windows.Forms.Control.ModifierKeys & (Keys.Shift | Keys.Control)) == 0 &&
                 !IsInTextEditMode && !PageDocument.ReadOnly && oLastMouseDown == null && !ElementsManager.CanvasHeader.MouseDown)
            {
                ShowPagePopupMenu();
            }

            if (_nextSelection != null)
            {
                _freezeCommandExecution = true;
                GainContextForChildren(_nextSelection);
                _freezeCommandExecution = false;
                _nextSelection = null;
            }

            base.OnMouseUpOnCanvas(e);
        }

        /// <summary>
        /// For writable pages, builds Lock and shortcut-header items from the ElementDocuments in
        /// context and puts a "Settings" label on top when any item was added.
        /// </summary>
        protected override void OnRightClickOnMultiSelection()
        {
            if (FocusLessState) return;
            if (oUpdating) return;
            base.OnRightClickOnMultiSelection();

            if (!PageDocument.ReadOnly)
            {
                PrismCustomContextMenuItems items = new PrismCustomContextMenuItems();

                if (LockElementItem.CanExecute(PageDocument.ContextDocuments.OfType<ElementDocument>()))
                {
                    items.Add(LockElementItem.Create(PageDocument.ContextDocuments.OfType<ElementDocument>()));
                }

                if (ShowShortcutsHeader.CanExecute(PageDocument.ContextDocuments.OfType<ElementDocument>()))
                {
                    items.Add(ShowShortcutsHeader.Create(PageDocument.ContextDocuments.OfType<ElementDocument>()));
                }

                if (!items.IsEmpty)
                {
                    items.Insert(0, new PrismLabelItem("Settings"));
                }

                ShowPopupMenu("Canvas_MultiSelection", items);
            }
        }
        #endregion

        #region Keyboard
        /// <summary>
        /// An unhandled Delete removes the context elements through RemoveElements. It does nothing
        /// when there is no context, the page is disposed or read-only, or while dragging or
        /// scaling.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (!e.Handled)
            {
                switch (e.KeyData)
                {
                    case Keys.Delete:
                        if (_currpage != null)
                        {
                            if (_currpage.Disposed ||
                                _currpage.ContextDocuments.Count == 0) return;
                        }

                        if (DragManager.IsDragging) return;
                        if (Scaler.IsScaling) return;

                        if (_currpage == null || _currpage.ReadOnly) return;
						_currpage.CreateContextCommand("RemoveElements").Execute();
                        break;
                }
            }
        }

        /// <summary>
        /// Reports an assertion when the handle is created off the environment's thread, but
        /// creates it anyway.
        /// </summary>
        protected override void CreateHandle()
        {
            if (Environment.InvokeRequired)
            {
                ErrorReporting.Assert(false, "ISCanvas", "CreateHandle", "Non-Main Thread");
            }
            base.CreateHandle();
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Re-applies fit-to-width or fit-to-page zoom and moves the empty-page host before the
        /// base handles the resize.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            if (PageDocument != null)
            {
                if (PageDocument.AutoFitWidth)
                {
                    this.ZoomFactor = FitToWidthZoomFactorValue;
                }
                else if (PageDocument.AutoFitPage)
                {
                    this.ZoomFactor = FitToPageZoomFactorValue;
                }
                SetEmptyPageControlLocation();
            }
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Applies a selection parked during a drag once the drag ends, in the same way as
        /// OnMouseUpOnCanvas.
        /// </summary>
        private void DragManager_MouseUpAfterDrag(object sender, EventArgs e)
        {
            if (_nextSelection != null)
            {
                _freezeCommandExecution = true;
                GainContextForChildren(_nextSelection);
                _freezeCommandExecution = false;
                _nextSelection = null;
            }
        }

        /// <summary>
        /// The snap setting is applied to the canvas only while a sheet page is shown.
        /// </summary>
        private void Settings_SnapChanged(CanvasSettings settings, bool newValue)
        {
            if (!(_currpage is SheetDocument)) return;
            Snapper.Enabled = newValue;
        }
        #endregion
    }
}
