/*
 * Maps canvas coordinates to control coordinates under zoom, scrolling and centering, computes
 * fit-to-width and fit-to-page zoom factors, steps the zoom, and recomputes the document rectangle
 * and scroll area from the extents of the elements. UpdateCanvasSize writes oDocumentRectangle,
 * and both ConvertCanvasToAbsolute methods read it, so conversions reflect the last recalculation.
 * Keyboard move sessions run over oSelections and end with a canvas size update. It also finds
 * elements by EID with a recursive search, closes popups and text editors, and declares the canvas
 * events together with methods that raise some of them.
 */
using System;
using LanveRel.Visualization.Canvas.Common;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Collections;

namespace LanveRel.Visualization.Canvas
{
    public partial class Canvas : System.Windows.Forms.UserControl, IDropable, IDragSource, IScrollable
    {
        #region READ ONLY locals

        #endregion READ ONLY locals

        #region protected consts

        #endregion protected consts

        #region public readonly
        #endregion public readonly

        #region cosnts

        #endregion cosnts

        #region protected readonly

        #endregion protected readonly

        #region readonly

        #endregion readonly

        #region public static fields

        #endregion public static fields

        #region internal static fields
        #endregion internal static fields

        #region public fields
        #endregion public fields

        #region protected fields
        #endregion protected fields

        #region internal fields
        #endregion internal fields

        #region private fields
        #endregion private fields

        #region public Properties
        #endregion public Properties

        #region protected Properties
        #endregion protected Properties

        #region internal Properties
        #endregion internal Properties

        #region private Properties
        #endregion private Properties

        #region protected methods
        #region protected StartKeyMovmentSession
        /// <summary>
        /// Sets oMovedInKeySession before notifying the selections, so the flag is already true
        /// while each element starts its key move; pair every call with EndKeyMovmentSession.
        /// </summary>
        protected virtual void StartKeyMovmentSession()
        {
            oMovedInKeySession = true;
            for (int i = 0; i < oSelections.Count; i++)
            {
                oSelections[i].ForceKeyMoveStart();
            } // for...
        } // protected virtual void StartKeyMovmentSession()
        #endregion protected StartKeyMovmentSession

        #region protected EndKeyMovmentSession
        /// <summary>
        /// Clears the session flag, ends the key move on each selected element, then recalculates
        /// the canvas size once for the whole session rather than once per element.
        /// </summary>
        protected virtual void EndKeyMovmentSession()
        {
            oMovedInKeySession = false;
            for (int i = 0; i < oSelections.Count; i++)
            {
                oSelections[i].ForceKeyMoveEnd();
                // Assigns each element's Location to itself after ForceKeyMoveEnd, so the final
                // position passes through the Location setter once more.
                oSelections[i].Location = oSelections[i].Location;
            } // for...
            // Runs after the loop so the document rectangle covers every selection's final
            // position.
            UpdateCanvasSize();
        } // protected virtual void EndKeyMovmentSession()
        #endregion protected EndKeyMovmentSession
        #endregion protected methods

        #region public methods

        #region public ConvertCanvasToAbsoluteFloat
        /// <summary>
        /// Subtracts the document origin from the canvas point, zooms it and adds the zoomed scroll
        /// position. It then applies a right-to-left offset and, when the page is not auto-sized
        /// and a scroll bar is absent or disabled, centers the zoomed document on that axis;
        /// fractions are kept throughout.
        /// </summary>
        public virtual System.Drawing.PointF ConvertCanvasToAbsoluteFloat(float x, float y)
        {
            System.Drawing.Point pScrollPos = this.CustomScrollPosition;

            float _x = this.ZoomFloat(x - this.oDocumentRectangle.X) + this.ZoomFloat(pScrollPos.X);
            float _y = this.ZoomFloat(y - this.oDocumentRectangle.Y) + this.ZoomFloat(pScrollPos.Y);

            // In right-to-left layout with a visible vertical scroll bar, x is shifted by 2
            // pixels.
            if (this.RightToLeft == RightToLeft.Yes && this._vsbar != null && this._vsbar.Visible)
            {
                _x += 2;
            } // if...
            System.Drawing.Size pSize = this.CustomClientSize;

            // Centering applies only on an axis without a usable scroll bar: with a client width
            // of 800 and a zoomed document width of 600, _x grows by 100.
            if (this._hsbar == null || !this._hsbar.Enabled)
            {
                if ((this.SizeSettings != null) && (!this.SizeSettings.AutoSize))
                {
                    _x += (pSize.Width - this.Zoom(this.oDocumentRectangle.Width)) / 2F;
                } // if ((this.SizeSettings != null) && (!this.SizeSettings .AutoSize))
            } // if (this._hsbar == null || !this._hsbar .Enabled)
            // Same centering rule for the vertical axis, based on the client height and the zoomed
            // document height.
            if (this._vsbar == null || !this._vsbar.Enabled)
            {
                if ((this.SizeSettings != null) && (!this.SizeSettings.AutoSize))
                {
                    _y += (pSize.Height - this.Zoom(this.oDocumentRectangle.Height)) / 2F;
                } // if ((this.SizeSettings != null) && (!this.SizeSettings .AutoSize))
            } // if (this._vsbar == null || !this._vsbar .Enabled)
            return new System.Drawing.PointF(_x, _y);
        }
        #endregion public ConvertCanvasToAbsoluteFloat

        #region public ConvertCanvasToAbsolute
        /// <summary>
        /// Integer form of ConvertCanvasToAbsoluteFloat with the same steps; the centering offset
        /// uses integer division, so a leftover of 201 pixels adds 100 here where the float version
        /// adds 100.5.
        /// </summary>
        public virtual System.Drawing.Point ConvertCanvasToAbsolute(int x, int y)
        {
            System.Drawing.Point pScrollPos = this.CustomScrollPosition;

            int _x = this.Zoom(x - this.oDocumentRectangle.X) + this.Zoom(pScrollPos.X);
            int _y = this.Zoom(y - this.oDocumentRectangle.Y) + this.Zoom(pScrollPos.Y);

            if (this.RightToLeft == RightToLeft.Yes && this._vsbar != null && this._vsbar.Visible)
            {
                _x += 2;
            } // if...
            System.Drawing.Size pSize = this.CustomClientSize;

            if (this._hsbar == null || !this._hsbar.Enabled)
            {
                if ((this.SizeSettings != null) && (!this.SizeSettings.AutoSize))
                {
                    _x += (pSize.Width - this.Zoom(this.oDocumentRectangle.Width)) / 2;
                } // if ((this.SizeSettings != null) && (!this.SizeSettings .AutoSize))
            } // if (this._hsbar == null || !this._hsbar .Enabled)
            if (this._vsbar == null || !this._vsbar.Enabled)
            {
                if ((this.SizeSettings != null) && (!this.SizeSettings.AutoSize))
                {
                    _y += (pSize.Height - this.Zoom(this.oDocumentRectangle.Height)) / 2;
                } // if ((this.SizeSettings != null) && (!this.SizeSettings .AutoSize))
            } // if (this._vsbar == null || !this._vsbar .Enabled)
            return new System.Drawing.Point(_x, _y);
        } // public virtual System.Drawing.Point ConvertCanvasToAbsolute(int x, int y)
        #endregion public ConvertCanvasToAbsolute

        #region public FitToWidthZoomFactorValue
        /// <summary>
        /// Ratio of client width to page width plus both page margins plus 16 pixels for scroll
        /// bars; with no SizeSettings it is 1. Example: page width 800, _pageMargin 20, client
        /// width 856 gives 856 / (800 + 40 + 16) = 1.0.
        /// </summary>
        public float FitToWidthZoomFactorValue
        {
            get
            {
                // Counted twice, once per side, so 16 pixels of width are kept free.
                const int halfScrollWidth = 8;
                if (this.SizeSettings == null)
                {
                    return 1;
                } // if (this.SizeSettings == null) { return 1; }
                double newWidth = 0;
                double space = 0;
                float result;

                System.Drawing.Size pSize = this.SizeSettings.SizeInPixels;
                newWidth = pSize.Width + (this._pageMargin * 2) + halfScrollWidth * 2;
                space = this.CustomClientSize.Width;

                result = (float)(space / newWidth);
                return result;
            } // get
        } // public float FitToWidthZoomFactorValue
        #endregion public FitToWidthZoomFactorValue

        #region public FitToPageZoomFactorValue
        /// <summary>
        /// Computes the height ratio the same way as FitToWidthZoomFactorValue, then takes the
        /// smaller of it and the width factor so the whole page fits both ways; a height ratio of
        /// 0.8 against a width factor of 0.9 yields 0.8.
        /// </summary>
        public float FitToPageZoomFactorValue
        {
            get
            {
                const int halfScrollWidth = 8;
                if (this.SizeSettings == null)
                {
                    return 1;
                } // if (this.SizeSettings == null) { return 1; }
                double newHeight = 0;
                double space = 0;
                float result;

                System.Drawing.Size pSize = this.SizeSettings.SizeInPixels;
                newHeight = pSize.Height + (this._pageMargin * 2) + halfScrollWidth * 2;
                space = this.CustomClientSize.Height;

                result = (float)(space / newHeight);
                float wFactor = this.FitToWidthZoomFactorValue;
                if (wFactor < result)
                {
                    result = wFactor;
                }
                return result;
            } // get
        } // public float FitToPageZoomFactorValue
        #endregion public FitToPageZoomFactorValue

        #region public ZoomIn
        /// <summary>
        /// Adds _ZoomDelta and rounds to two decimals before assigning through the ZoomFactor
        /// property, so float error does not build up over repeated steps; 1.0 plus 0.1 is stored
        /// as 1.1 rather than 1.1000000238.
        /// </summary>
        public void ZoomIn()
        {
            float newZoomFactor = this.oZoomFactor + _ZoomDelta;
            newZoomFactor = ((int)Math.Round(newZoomFactor * 100F)) / 100F;
            this.ZoomFactor = newZoomFactor;
        } // public void ZoomIn()
        #endregion public ZoomIn

        #region public ZoomOut
        /// <summary>
        /// Mirror of ZoomIn: subtracts _ZoomDelta and applies the same two-decimal rounding before
        /// assigning ZoomFactor.
        /// </summary>
        public void ZoomOut()
        {
            float newZoomFactor = this.oZoomFactor - _ZoomDelta;
            newZoomFactor = ((int)Math.Round(newZoomFactor * 100F)) / 100F;
            this.ZoomFactor = newZoomFactor;
        } // public void ZoomOut()
        #endregion public ZoomOut

        #region internal ResetFocusedElement
        /// <summary>
        /// Called from another thread, it re-runs itself on the control's thread through the
        /// synchronous Invoke and returns. The element's Focused flag is cleared before the
        /// reference is dropped, so the element does not stay marked as focused.
        /// </summary>
        internal void ResetFocusedElement()
        {
            if (this.InvokeRequired)
            {
                Invoke(new NullHandler(this.ResetFocusedElement));
                return;
            } // if...
            if (this.FocusedElement != null)
            {
                this.FocusedElement.Focused = false;
                this.FocusedElement = null;
            } // if...
        } // internal void ResetFocusedElement()
        #endregion internal ResetFocusedElement

        #region internal ResetLastMouseDownElement
        /// <summary>
        /// Forgets the element recorded for the last mouse-down.
        /// </summary>
        internal void ResetLastMouseDownElement()
        {
            this.oLastMouseDown = null;
        } // internal void ResetLastMouseDownElement()
        #endregion internal ResetLastMouseDownElement

        #region protected ElementSearch

        /// <summary>
        /// Depth-first search that tests the container itself, then each child's EID before
        /// descending into that child, and returns the first match in child order, or null if none.
        /// currElement must not be null. result is reassigned only for container children, but a
        /// non-null value is returned at once, so a stale value never carries into later
        /// iterations.
        /// </summary>
        protected virtual GraphicElementBase ElementSearch(string EID, GraphicElementContainer currElement)
        {
            if (currElement.EID == EID)
            {
                return currElement;
            } // if...

            GraphicElementBase result = null;
            for (int i = 0; i < currElement.Children.Count; i++)
            {
                if (currElement.Children[i].EID == EID)
                {
                    return currElement.Children[i];
                } // if...
                if (currElement.Children[i] is GraphicElementContainer)
                {
                    result = this.ElementSearch(EID, currElement.Children[i] as GraphicElementContainer);
                } // if...
                if (result != null)
                {
                    return result;
                } // if...
            } // for...
            return null;
        } // protected virtual GraphicElementBase ElementSearch(string EID, GraphicElementContainer currElement)
        #endregion protected ElementSearch

        #region public UpdateCanvasSize
        /// <summary>
        /// Returns false without any work while recalculation is suspended. The page rectangle is
        /// updated only when SizeSettings exists and has AutoSize set; otherwise only the document
        /// rectangle and scroll area change.
        /// </summary>
        public virtual bool UpdateCanvasSize()
        {


            if (this.oSuspendCanvasSizeRecalculation)
            {
                return false;
            } // if...
            bool updatePage = false;
            if (this.SizeSettings != null)
            {
                updatePage = this.SizeSettings.AutoSize;
            } // if...
            return this.UpdateCanvasSize(updatePage);
        } // public virtual bool UpdateCanvasSize()
        #endregion public UpdateCanvasSize

        #region protected internal UpdateCanvasSize
        /// <summary>
        /// Called from another thread, it runs on the control's thread through Invoke and returns
        /// that call's result.
        /// </summary>
        protected internal virtual bool UpdateCanvasSize(bool updatePage)
        {
            if (this.InvokeRequired)
            {
                return (bool)this.Invoke(new BoolBoolHandler(this.UpdateCanvasSize), new object[] { updatePage });
            }

            if (this.oSuspendCanvasSizeRecalculation)
            {
                return false;
            } // if...
            // The extents of all managed elements drive both the document origin and its size.
            System.Drawing.Point bottomRightMost = this.oManager.Elements.BottomRightMost();
            System.Drawing.Point topLeftMost = this.oManager.Elements.TopLeftMost();
            int margin = this._scrollableSizeElementMargin;
            // The origin is never right of or below -_pageMargin. Example: _pageMargin 20, margin
            // 10, top-left element at (50, -40) gives _x = min(40, -20) = -20 and _y = min(-50,
            // -20) = -50.
            int _x = Math.Min(topLeftMost.X - margin, -this._pageMargin);
            int _y = Math.Min(topLeftMost.Y - margin, -this._pageMargin);
            this.oDocumentRectangle.Location = new System.Drawing.Point(_x, _y);
            // Without SizeSettings the document is a fixed 20 by 20 pixels from the computed
            // origin.
            int width = 20;
            int height = 20;
            if (this.SizeSettings != null)
            {
                // Extends to the larger of the right-most element plus margin and the minimum page
                // width plus page margin, measured from _x. Example: right-most X 300, margin 10,
                // minimum width 800, _pageMargin 20, _x -20 gives max(310, 820) + 20 = 840.
                width = Math.Max(bottomRightMost.X + margin, (this.SizeSettings.MinSizeInPixels.Width + this._pageMargin)) - _x;
                height = Math.Max(bottomRightMost.Y + margin, (this.SizeSettings.MinSizeInPixels.Height + this._pageMargin)) - _y;
            } // if (this.SizeSettings != null)
            this.oDocumentRectangle.Size = new System.Drawing.Size(width, height);
            // The scroll area is resized only when the document size differs from
            // oCustomScrollArea, avoiding needless scroll updates.
            if (!this.oDocumentRectangle.Size.Equals(this.oCustomScrollArea))
            {
                this.UpdateScrollSize(new System.Drawing.Size(this.oDocumentRectangle.Size.Width, this.oDocumentRectangle.Size.Height), true, true, false);
            }


            // The last argument to UpdatePageRectangle is true only when neither Updating nor
            // _freezeCommandExecution is set. PageSizeSettingsChanged is raised, and true
            // returned, only when UpdatePageRectangle returns true.
            if (updatePage)
            {
                if (this.oSizeSettings.UpdatePageRectangle(this.oDocumentRectangle.X, this.oDocumentRectangle.Y, this.oDocumentRectangle.Width, this.oDocumentRectangle.Height, (!this.Updating && !this._freezeCommandExecution)))
                {
                    this.OnPageSizeSettingsChanged();

                    return true;
                }
            }
            return false;
        } // protected internal virtual bool UpdateCanvasSize(bool updatePage)
        #endregion protected internal UpdateCanvasSize
        #endregion public methods

        #region private methods

        #region private CloseAllCanvasPopups
        /// <summary>
        /// A visible popup is closed at the current cursor position. _suspendNextMouseDown becomes
        /// true only if ClosePopup returns true and the button is the left one; otherwise it is set
        /// to false, and it is left unchanged when no popup is visible. Both text edit modes are
        /// then left.
        /// </summary>
        private void CloseAllCanvasPopups(System.Windows.Forms.MouseButtons button)
        {
            if (this.PopupForm != null && this.PopupForm.Visible)
            {
                this._suspendNextMouseDown = (this.ClosePopup(System.Windows.Forms.Cursor.Position, true) && button == MouseButtons.Left);
            } // if (this.PopupForm != null) 
            if (this.IsInTextEditMode == true)
            {
                HideTextBox();
            } // if...
            if (this.IsInRichEditMode == true)
            {
                HideTXTextWrap();
            } // if...
        } // private void CloseAllCanvasPopups(System.Windows.Forms.MouseButtons button)
        #endregion private CloseAllCanvasPopups

        #region private IsOverDisabledScrollBars
        /// <summary>
        /// True when the point lies within the bounds of a scroll bar that is visible but disabled.
        /// Bounds are in the parent's coordinates, so x and y must be given in that space.
        /// </summary>
        private bool IsOverDisabledScrollBars(int x, int y)
        {
            bool result = false;
            if (this._hsbar != null && this._hsbar.Visible && !this._hsbar.Enabled)
            {
                var _hsbarBounds = this._hsbar.Bounds;
                if (_hsbarBounds.Contains(x, y))
                {
                    result = true;
                } // if...
            } // if...
            if (this._vsbar != null && this._vsbar.Visible && !this._vsbar.Enabled)
            {
                var _vsbarBounds = this._vsbar.Bounds;
                if (_vsbarBounds.Contains(x, y))
                {
                    result = true;
                } // if...
            } // if...
            return result;
        }
        #endregion private IsOverDisabledScrollBars
        #endregion private methods

        #region public events
        #region public event FocusLessStateChanged
        /// <summary>
        /// The On methods below raise several of these events; each one checks for subscribers
        /// before invoking, so raising with no subscribers does nothing.
        /// </summary>
        public event System.EventHandler FocusLessStateChanged;
        #endregion public event FocusLessStateChanged

        #region public event BeforeElementsCopied
        public event EIDSCancelableEventHandler BeforeElementsCopied;
        #endregion public event BeforeElementsCopied

        #region public event PopupClosed
        public event PopupClosedEventHandler PopupClosed;
        #endregion public event PopupClosed

        #region public event EdgesRemoved
        public event EdgesHandler EdgesRemoved;
        #endregion public event EdgesRemoved

        #region public event GridSizeChanged
        public event System.EventHandler GridSizeChanged;
        #endregion public event GridSizeChanged

        #region public event EdgesAdded
        public event EdgesHandler EdgesAdded;
        #endregion public event EdgesAdded

        #region public event EdgeSelectionChanged
        public event EdgeHandler EdgeSelectionChanged;
        #endregion public event EdgeSelectionChanged

        #region public event EdgeUpdated
        public event EdgeHandler EdgeUpdated;
        #endregion public event EdgeUpdated

        #region public event DragDropped
        public event ControlBoxDropHandler DragDropped;
        #endregion public event DragDropped

        #region public event FilesDropped
        public event StringArrayEventHandler FilesDropped;
        #endregion public event FilesDropped

        #region public event FilesDragEnter
        public event CancelableStringArrayEventHandler FilesDragEnter;
        #endregion public event FilesDragEnter

        #region public event BeforeDrop
        public event CancelableEventHandler BeforeDrop;
        #endregion public event BeforeDrop

        #region public event DragDropFromControlBox
        public event ControlBoxDropHandler DragDropFromControlBox;
        #endregion public event DragDropFromControlBox

        #region public event PageSizeSettingsChanged
        public event System.EventHandler PageSizeSettingsChanged;
        #endregion public event PageSizeSettingsChanged

        #region public event ZoomFactorChangedInternal
        public event ZoomFactorChangedHandler ZoomFactorChangedInternal;
        #endregion public event ZoomFactorChangedInternal

        #region public event ZoomFactorChanged
        public event ZoomFactorChangedHandler ZoomFactorChanged;
        #endregion public event ZoomFactorChanged

        #region public event ZoomSessionEnded
        public event System.EventHandler ZoomSessionEnded;
        #endregion public event ZoomSessionEnded

        #region public event BeforeDropOnElement
        public event System.Windows.Forms.DragEventHandler BeforeDropOnElement;
        #endregion public event BeforeDropOnElement

        #endregion public events

        #region protected events
        #endregion protected events

        #region internal events
        #endregion internal events

        #region private events
        #endregion private events

        #region public delegates
        #endregion public delegates

        #region public event functions

        #region public OnGridSizeChanged
        /// <summary>
        /// Raises GridSizeChanged with the canvas as sender and empty event data.
        /// </summary>
        public virtual void OnGridSizeChanged()
        {
            if (this.GridSizeChanged != null)
            {
                this.GridSizeChanged(this, new System.EventArgs());
            } // if...
        } // public virtual void OnGridSizeChanged()
        #endregion public OnGridSizeChanged

        #region protected internal OnBeforeDropOnElement
        /// <summary>
        /// The drop target element, not the canvas, is passed as the sender.
        /// </summary>
        protected internal virtual void OnBeforeDropOnElement(LanveRel.Visualization.Canvas.Interfaces.IDropable element, System.Windows.Forms.DragEventArgs e)
        {
            if (this.BeforeDropOnElement != null)
            {
                this.BeforeDropOnElement(element, e);
            } // if...
        } // protected internal virtual void OnBeforeDropOnElement(LanveRel.Visualization.Canvas.Interfaces.IDropable element, System.Windows.Forms.DragEventArgs e)
        #endregion protected internal OnBeforeDropOnElement

        #region protected internal OnEdgeSelectionChanged
        /// <summary>
        /// Returns without raising when oUpdating is already set, and holds the flag set while the
        /// handlers run, so selection changes that handlers trigger do not raise the event again. A
        /// handler exception leaves oUpdating set, because no finally block resets it.
        /// </summary>
        protected internal virtual void OnEdgeSelectionChanged(EdgeEventArgs e)
        {
            if (this.oUpdating)
            {
                return;
            } // if...
            // Always true here, since the method has already returned when oUpdating was set.
            bool updating = !this.oUpdating;
            if (updating)
            {
                this.oUpdating = true;
            } // if...
            if (this.EdgeSelectionChanged != null)
            {
                this.EdgeSelectionChanged(this, e);
            } // if (this.EdgeSelectionChanged != null)
            if (updating)
            {
                this.oUpdating = false;
            } // if...
        } // protected internal virtual void OnEdgeSelectionChanged(EdgeEventArgs e)
        #endregion protected internal OnEdgeSelectionChanged

        #region protected OnPopupClosed
        /// <summary>
        /// Passes the popup close details through to PopupClosed subscribers, with the canvas as
        /// sender.
        /// </summary>
        protected virtual void OnPopupClosed(PopupClosedEventArgs e)
        {
            if (this.PopupClosed != null)
            {
                this.PopupClosed(this, e);
            }
        } // protected virtual void OnPopupClosed(PopupClosedEventArgs e)
        #endregion protected OnPopupClosed

        #region public virtual void OnEdgeUpdated(EdgeEventArgs e)
        /// <summary>
        /// Raises EdgeUpdated with the given edge data and the canvas as sender.
        /// </summary>
        public virtual void OnEdgeUpdated(EdgeEventArgs e)
        {
            if (this.EdgeUpdated != null)
            {
                this.EdgeUpdated(this, e);
            } // if...
        } // public virtual void OnEdgeUpdated(EdgeEventArgs e)
        #endregion public virtual void OnEdgeUpdated(EdgeEventArgs e)

        #region public virtual void OnEdgeAdded(EdgesEventArgs e)
        /// <summary>
        /// Raises the plural EdgesAdded event with the given edge data.
        /// </summary>
        public virtual void OnEdgeAdded(EdgesEventArgs e)
        {
            if (this.EdgesAdded != null)
            {
                this.EdgesAdded(this, e);
            } // if...
        } // public virtual void OnEdgeAdded(EdgesEventArgs e)
        #endregion public virtual void OnEdgeAdded(EdgesEventArgs e)

        #region protected internal virtual void OnEdgesRemoved(EdgesEventArgs e)
        /// <summary>
        /// Raises EdgesRemoved with the given edge data and the canvas as sender.
        /// </summary>
        protected internal virtual void OnEdgesRemoved(EdgesEventArgs e)
        {
            if (this.EdgesRemoved != null)
            {
                this.EdgesRemoved(this, e);
            } // if...
        } // protected internal virtual void OnEdgesRemoved(EdgesEventArgs e)
        #endregion protected internal virtual void OnEdgesRemoved(EdgesEventArgs e)

        #endregion public event functions
    } // partial class Canvas : System.Windows.Forms.UserControl
} // namespace LanveRel.Visualization.Canvas
