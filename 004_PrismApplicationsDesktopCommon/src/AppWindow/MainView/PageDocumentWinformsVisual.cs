/*
 * Keeps the on-canvas visuals of one page document. It finds the MainView through the document's
 * environment window. It builds an element visual for each child ElementDocument into an ordered
 * list and a DID lookup map, then keeps both in step with the canvas. Context changes attach or
 * detach those visuals and switch the view's active page. Command handlers add, remove or gate
 * elements after page commands run. GetElements rebuilds the visuals whenever the list count and
 * child count disagree, and many entry points return early when no view was found.
 */
using Prism.Applications.Desktop.Common.AppWindow.CommandBehaviors;
using LanveRel.InformationSharing.CanvasViews.TopLayers;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Commands;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Prism.Applications.Desktop.Common.AppWindow.MainView
{
    public partial class PageDocumentWinformsVisual : XmlAble, LanveRel.Visualization.Canvas.Interfaces.IPageVisual
    {
        /// <summary>
        /// Null when the environment window is neither an AppWindowBase whose View is a MainView
        /// nor a PrismDocumentControl; methods that check it then do nothing.
        /// </summary>
        protected MainView _view;
        protected LanveRel.InformationSharing.Documents.PageDocument _doc;
        /// <summary>
        /// Element visuals in the order SetZOrder rearranges and GetElements returns; null after
        /// Dispose until CreateElement or CreateElements makes a new one.
        /// </summary>
        protected List<LanveRel.Visualization.Canvas.Interfaces.IElementVisual> _list;
        /// <summary>
        /// Maps each element's DID to the same visual held in _list; both are filled, emptied and
        /// dropped together.
        /// </summary>
        protected Dictionary<string, LanveRel.Visualization.Canvas.Interfaces.IElementVisual> _map;

        // **** Constructors

        public PageDocumentWinformsVisual(LanveRel.InformationSharing.Documents.PageDocument doc)
        {
            PrismNullArgumentException.VerifyNotNull(doc, "doc");

            _doc = doc;

            // Only these two window types yield a view; an AppWindowBase whose View is not a
            // MainView leaves _view null through the as cast.
            if (_doc.GetEnvironment().GetEnvironmentWindow() is Prism.Applications.Desktop.Common.AppWindow.AppWindowBase)
                _view = ((_doc.GetEnvironment().GetEnvironmentWindow() as Prism.Applications.Desktop.Common.AppWindow.AppWindowBase).View as MainView);
            else if (_doc.GetEnvironment().GetEnvironmentWindow() is PrismDocumentControl)
                _view = (_doc.GetEnvironment().GetEnvironmentWindow() as PrismDocumentControl).View;
            _list = new List<LanveRel.Visualization.Canvas.Interfaces.IElementVisual>();
            _map = new Dictionary<string, LanveRel.Visualization.Canvas.Interfaces.IElementVisual>();
        }

        public System.Drawing.Point ConvertAbsoluteToCanvas(int x, int y)
        {
            return _view.Canvas.ConvertAbsoluteToCanvas(x, y);
        }

        public bool HasFocusedTextbox
        {
            get
            {
                // Reports false instead of reaching into a missing view or canvas.
                if (_view == null || _view.Canvas == null)
                    return false;
                return _view.Canvas.HasFocusedTextbox;
            }
        }

        public int GridSize
        {
            get
            {
                return _view.Canvas.GridSize;
            }
        }

        public LanveRel.InformationSharing.Documents.PageDocument Document
        {
            get
            {
                return this._doc;
            }
        }

        public bool IsMouseOver
        {
            get
            {
                return _view.Canvas.IsOverCanvas(System.Windows.Forms.Cursor.Position);
            }
        }

        public System.Drawing.Point RelativeMouseCoord
        {
            get
            {
                return _view.Canvas.ConvertAbsoluteToCanvas(_view.Canvas.PointToClient(System.Windows.Forms.Cursor.Position));
            }
        }

        public virtual bool IsInSync
        {
            get
            {
                // Only counts are compared, so a count difference triggers a rebuild in
                // GetElements; a null list also counts as out of sync.
                return (_list != null && _list.Count == _doc.Children.Count);
            }
        }

        public bool HasElements
        {
            get
            {
                return (_list != null && _list.Count > 0);
            }
        }

        public bool IsActive
        {
            get
            {
                // True when the parent's ContextDocuments contain this page's DID; false when
                // there is no document or no parent.
                return (_doc == null) ? false : (_doc.Parent == null) ? false : _doc.Parent.ContextDocuments.ContainsKey(_doc.DID);
            }
        }

        public void Dispose()
        {
            if (_list == null)
                return;
            // Each element's host is disposed before the collections are dropped; a later
            // CreateElement or CreateElements starts new ones.
            _list.ForEach(lmnt => { lmnt.Host.Dispose(); });
            _list = null;
            _map = null;
        }

        public virtual Bitmap Render(string[] eids)
        {
            // The base page renders nothing; the question and sheet visuals override this.
            return null;
        }
        // **** Private methods

        private LanveRel.Visualization.Canvas.Interfaces.IElementVisual CreateElement(ElementDocument edoc)
        {
            if (_view == null) return null;
            // Recreates the collections when Dispose has cleared them.
            if (_list == null)
            {
                _list = new List<LanveRel.Visualization.Canvas.Interfaces.IElementVisual>();
                _map = new Dictionary<string, LanveRel.Visualization.Canvas.Interfaces.IElementVisual>();
            }

            // Image elements are forced to the normal appearance before their view models are
            // built.
            if (edoc is ImageDocument)
                edoc.SetAppearanceType(CCanvasGraphicElementAppearanceTypes.Normal);

            // A false result means no visual host could be built; the null return makes
            // CreateElements delete this child.
            if (!HierarchyFactory.CreateViewModels(edoc, _view.Canvas, true))
                return null;

            // The widget's query error state is refreshed, and a widget left in error gets a
            // top-layer element from Factory.CreateOnQueryEnd over its host.
            if (edoc is IWidget)
            {
                IWidget iwidget = edoc as IWidget;
                LanveRel.InformationSharing.CanvasViews.StateElements.QueryErrorElement.UpdateElementState(edoc.View, iwidget);
                if (iwidget.InQueryErrorState)
                    edoc.VisualHost.TopLayerElement = (GraphicElementBase)Factory.CreateOnQueryEnd(iwidget, edoc.View);
            }

            edoc.VisualHost.Locked = edoc.IsLocked;

            if (edoc.VisualHost is LanveRel.Visualization.Canvas.Interfaces.ICanvasHeaderOwner)
                (edoc.VisualHost as LanveRel.Visualization.Canvas.Interfaces.ICanvasHeaderOwner).IsCanvasHeaderEnabled = edoc.IsCanvasHeaderEnabled;

            // Set the viewmodel's location from the xml attribute 'Location'
            (edoc.VisualHost as MovableGraphicElement).MoveTo(edoc.Location);

            // Set the viewmodel's size from the xml attribute 'Size'
            if (!(edoc is LanveRel.InformationSharing.Documents.Slicers.SlicerDocument))
                (edoc.VisualHost as MovableGraphicElement).ResizeTo(edoc.Size);

            // Post-creation runs only after the host has its lock, header flag, location and size.
            edoc.View.HandlePostCreation();

            // Dictionary.Add throws on a DID already in the map, so each element may be created
            // once per collection; HandleCommandAfterExecution checks the canvas before calling
            // here.
            _map.Add(edoc.DID, edoc.View);
            _list.Add(edoc.View);

            return edoc.View;
        }

        // **** Public functions

        public void CreateElements()
        {
            // Both collections are replaced before the view check, so a page without a view ends
            // with empty collections, not stale ones.
            _map = new Dictionary<string, LanveRel.Visualization.Canvas.Interfaces.IElementVisual>();
            _list = new List<LanveRel.Visualization.Canvas.Interfaces.IElementVisual>();
            if (_view == null)
                return;
            for (int i = 0; i < _doc.Children.Count; i++)
            {
                if (_doc.Children[i] is ElementDocument)
                {
                    LanveRel.Visualization.Canvas.Interfaces.IElementVisual lmnt;
                    try
                    {
                        lmnt = CreateElement(_doc.Children[i] as ElementDocument);
                    }
                    catch (Exception ex)
                    {
                        // An element that throws is reported in the exception window, tagged with
                        // its document type name, and then treated like one that produced no
                        // visual.
                        ExceptionWindow.ShowWindow(new PrismExceptionWrap(ex, true, "ViewCreation." + _doc.Children[i].GetType().Name), "Error loading widget.");
                        lmnt = null;
                    }
                    // Remove incompatible documents that cannot have a visual host
                    if (lmnt == null)
                    {
                        // The failed child is deleted and i is stepped back so slot i is examined
                        // again on the next pass.
                        _doc.Children[i].Delete();
                        i--;
                    }
                }
            }
        }

        public void SetZOrder(string id, int newindex)
        {
            if (_view == null)
                return;
            if (string.IsNullOrEmpty(id) || _list == null)
                return;
            // Clamps the target into 0..Count, using the count before the element is removed.
            newindex = Math.Max(0, Math.Min(_list.Count, newindex));
            // id must be a key of _map; the indexer throws KeyNotFoundException otherwise.
            var lmnt = _map[id];
            int oldindex = _list.IndexOf(lmnt);
            if (oldindex == newindex)
                return;
            _list.RemoveAt(oldindex);

            // A forward move of more than one slot lands one earlier after the removal. Example:
            // five elements, old 1, new 4: four remain, new becomes 3, and the element ends at
            // index 3. Old 1, new 2 keeps 2.
            if (oldindex < newindex)
                if (newindex - oldindex > 1) // Because of the difference in question of "behind or in front of".
                    newindex--;

            // Example: five elements, old 4, new 5: the gap is 1, so there is no decrement, but
            // only four remain, so new becomes 4 and the element is appended.
            if (newindex > _list.Count)
                newindex = _list.Count;
            _list.Insert(newindex, lmnt);
        }

        internal void RemoveChild_Internal(string eid)
        {
            if (string.IsNullOrEmpty(eid) || _list == null)
                return;
            LanveRel.Visualization.Canvas.Interfaces.IElementVisual lmnt;
            // Unknown ids are ignored, so removing the same id twice does nothing the second time.
            if (!_map.TryGetValue(eid, out lmnt))
                return;
            _map.Remove(eid);
            _list.Remove(lmnt);
        }

        public List<LanveRel.Visualization.Canvas.Interfaces.IElementVisual> GetElements(System.Drawing.Rectangle cliprect)
        {
            // A count mismatch rebuilds every visual from the children before filtering.
            if (!IsInSync)
                CreateElements();
            // Returns a new list of the elements whose host bounds intersect cliprect, kept in
            // _list order.
            return _list.Where(e => e.Host.Bounds.IntersectsWith(cliprect)).ToList();
        }

        public virtual void HandleGainContext()
        {
            // Activation is skipped while this page or its parent is loading, or when the page has
            // no parent.
            if (_view == null || _doc.Loading || _doc.Parent == null || _doc.Parent.Loading)
                return;
            _view.ActivatePage(_doc);
            // Every element is told it is attached only after the view has switched to this page.
            for (int i = 0; _list != null && i < _list.Count; i++)
                _list[i].HandleAfterAttachedToCanvas();
            RaisePropertyChanged("IsActive");
        }

        public virtual void HandleLostContext()
        {
            if (_view == null || _list == null)
                return;
            // Each element is notified before its host is detached from the canvas; the view
            // deactivates the page afterwards.
            for (int i = 0; i < _list.Count; i++)
            {
                _list[i].HandleBeforeDettachedFromCanvas();
                (_list[i].Host as GraphicElementBase).SetCanvas(null);
            }
            _view.DeactivatePage();
            RaisePropertyChanged("IsActive");
        }

        public virtual void HandleCommandBeforeExecution(Prism.Runtime.AES.Commands.ICommand command, CommandBeforeExecutionArgs e)
        {
            if (_view == null)
                return;
            // Align commands proceed only when the canvas has a selection; other commands are left
            // unchanged.
            if (command is LanveRel.Visualization.Canvas.Commands.AlignElementCommand)
                e.ContinueExecution = !_view.Canvas.Selections.IsEmpty;
        }

        /// <summary>
        /// An element added to the page on the canvas is put on the canvas, one removed from it
        /// is taken off; the align, spacing and size commands act on its selected widgets; sheets
        /// add their own handling (highlighting).
        /// </summary>
        public virtual void HandleCommandAfterExecution(Prism.Runtime.AES.Commands.ICommand command, CommandEventArgs e)
        {
            // Runs only for the page the canvas currently shows, and only while the canvas is not
            // freezing command handling.
            if (_view == null || _view.Canvas.FreezeCommandExecution || _view.Canvas.PageDocument != _doc)
                return;
            var added = command is AddElementCommand ? ((AddElementCommand)command).NewDocument as ElementDocument : null;
            // An added element is attached only if the canvas lacks its DID and a visual was
            // built; its host then joins the canvas and the visual is told it is attached.
            if (added != null && !_view.Canvas.Elements.Contains(added.DID) && CreateElement(added) != null)
            {
                var host = (MovableGraphicElement)added.VisualHost;
                host.SetCanvas(_view.Canvas);
                _view.Canvas.Add(host);
                added.View.HandleAfterAttachedToCanvas();
            }
            if (command is RemoveElementsCommand)
            {
                string[] ids = ((RemoveElementsCommand)command).IdsToRemove;
                // Removed ids leave the canvas first, then _list and _map; ids missing from the
                // map are skipped.
                _view.Canvas.Remove(ids, false);
                Array.ForEach(ids, RemoveChild_Internal);
            }
            // The shared canvas behaviors run for every command that gets past the guard,
            // including adds and removes.
            CanvasCommandBehaviors.Apply(_view.Canvas, command);
        }
    }
}
