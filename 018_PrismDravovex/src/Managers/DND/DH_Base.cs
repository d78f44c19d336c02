/*
 * Implements the handlers a DNDmanager delegates drag events to. An abstract base holds the host,
 * drag payload and drag type; a file handler accepts or rejects dropped paths; and a roots handler
 * moves selected elements as adorners. A roots drag is launched by InitiateRootsDrag, which builds
 * one DraggedRootAdorner per draggable element, offsets them against the pointer and calls
 * DragDrop.DoDragDrop with a DragData carrying that list. InvokeDragStart adds the adorners to the
 * host's adorner layer and opens a snap session, and InvokeDragging moves them by snapped or
 * grid-fitted deltas. InvokeDrop writes adorner locations back to the elements, and InvokeDragEnd
 * removes the adorners, closes the snap session and clears the handler's state. InvokeDragging,
 * InvokeDrop and InvokeDragEnd do nothing unless InvokeDragStart produced a non-empty adorner
 * list.
 */
namespace Prism.Dravovex.Managers.DND {

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Prism.Runtime.Base;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.DragAndDrop;

    using Prism.Dravovex.Managers.Edges;
    using Prism.Dravovex.Managers.Snapping;

    /// <summary>
    /// Holds per-drag state that a concrete handler fills in: the owning manager, the DragData
    /// payload and the DragTypes value.
    /// </summary>
    public abstract class DH_Base {

        // flag for current drag and drop operation to determine if "Copy" is allowed
        private bool _supportCopy;
        private DNDmanager _host;
        protected DragData _data;
        protected DragTypes _dragType;

        /// <summary>
        /// The bool hooks report whether the handler accepts the drag start, keeps handling a move,
        /// or lets the drag leave the host.
        /// </summary>
        internal abstract bool AllowLeave(DragEventArgs e);
        internal abstract bool InvokeDragStart(DragEventArgs e);
        internal abstract bool InvokeDragging(DragEventArgs e);
        internal abstract void InvokeDragEnd(DragEventArgs e);
        internal abstract void InvokeDrop(DragEventArgs e);

        protected DH_Base(DNDmanager host) {
            _host = host;
        }
        public DNDmanager Host => _host;
        /// <summary>
        /// Only subclasses can change it. DH_Roots turns it on, and DH_Files leaves it false.
        /// </summary>
        public bool SupportCopy {
            get {
                return _supportCopy;
            }
            protected set {
                _supportCopy = value;
            }
        }
        public DragData Data {
            get => _data;
            internal set => _data = value;
        }
        public DragTypes DragType {
            get => _dragType;
            internal set => _dragType = value;
        }
    }

    public class DH_Files: DH_Base {

        internal DH_Files(DNDmanager host): base(host) {
        }

        /// <summary>
        /// FileDrop data is the array of dropped paths. Host.OnFilesDragEnter may set Cancel, and
        /// Data and DragType are assigned only when it did not. The return value reports whether
        /// the drag was accepted.
        /// </summary>
        internal override bool InvokeDragStart(DragEventArgs e) {
            var data = (string[]) e.Data.GetData(DataFormats.FileDrop);
            var cancelableData = new CancelableStringArrayEventArgs(data, true);
            Host.OnFilesDragEnter(cancelableData);
            if(!cancelableData.Cancel) {
                _data = new DragData(data);
                _dragType = DragTypes.Files;
            }
            return !cancelableData.Cancel;
        }
        /// <summary>
        /// File drags need no per-move work, so every move is accepted.
        /// </summary>
        internal override bool InvokeDragging(DragEventArgs e) {
            return true;
        }
        internal override void InvokeDragEnd(DragEventArgs e) {
        }
        internal override void InvokeDrop(DragEventArgs e) {
        }
        internal override bool AllowLeave(DragEventArgs e) {
            return true;
        }
    }

    public class DH_Roots: DH_Base {

        // - - -
        public const int MinDeltaToInitiateDrag = 4;
        // - - -
        private Point _lastProcessedMousePos;
        /// <summary>
        /// Elements behind the adorners, in the same order. They are handed to the snap session and
        /// to Host.OnRootDragEnded.
        /// </summary>
        private Prism.Dravovex.Controls.LMNTS _draggedOrigins;
        /// <summary>
        /// The last adorner in the list. Its bounds drive snapping, and its location turns a snap
        /// suggestion into a delta that moves every adorner equally, preserving their relative
        /// layout.
        /// </summary>
        private DraggedRootAdorner _focusedDrag;
        /// <summary>
        /// Taken from _data in InvokeDragStart and set to null in InvokeDragEnd.
        /// </summary>
        private List<DraggedRootAdorner> _draggedAdorners;
        // - - -

        internal DH_Roots(DNDmanager host, DragData data): base(host) {
            // The payload is prepared by the caller, usually InitiateRootsDrag via CanHandle, so
            // no adorner work happens here.
            _data = data;
            _dragType = DragTypes.Roots;
            SupportCopy = true;
        }

        /// <summary>
        /// Returns true when the drag should be treated as leaving the host. That happens when
        /// Escape is held, the pointer is outside the host's visible area, the window is inactive,
        /// or the element under the pointer is not inside the host.
        /// </summary>
        internal override bool AllowLeave(DragEventArgs e) {
            if(Keyboard.IsKeyDown(Key.Escape)) {
                return true;
            }
            Point pInHost = MouseTools.GetPosition(Host.Host);
            double width = 0;
            double height = 0;
            // A ScrollViewer is measured by its viewport, so scrolled-out content counts as
            // outside. A host that is neither type keeps width and height at 0, so every position
            // counts as outside.
            if(Host.Host is System.Windows.Controls.ScrollViewer) {
                width = (Host.Host as System.Windows.Controls.ScrollViewer).ViewportWidth;
                height = (Host.Host as System.Windows.Controls.ScrollViewer).ViewportHeight;
            } else if(Host.Host is FrameworkElement) {
                width = (Host.Host as FrameworkElement).ActualWidth;
                height = (Host.Host as FrameworkElement).ActualHeight;
            }
            // Edges count as outside. With a 200×100 viewport, X = 0 or X = 200 already allows
            // leaving.
            if((pInHost.X <= 0) || (pInHost.Y <= 0) || (pInHost.X >= width) || (pInHost.Y >= height)) {
                return true;
            }
            var currentWin = Window.GetWindow(Host.Host);
            if(!currentWin.IsActive) {
                return true;
            }
            Point pInCurrentWin = MouseTools.GetPosition(currentWin);
            var fWinLoc = currentWin.InputHitTest(pInCurrentWin) as DependencyObject;
            // Hit-tests at the pointer inside the window and walks up from the hit element.
            // Leaving is allowed when no ancestor is the host element.
            return DependencyTools.FindAncestor<FrameworkElement>(fWinLoc, v => v == Host.Host) == null;
        }
        internal override bool InvokeDragStart(DragEventArgs e) {
            // - - - step 01 - resolve dragged adorners...
            _draggedAdorners = _data.Data as List<DraggedRootAdorner>;
            // A payload that is not a non-empty adorner list rejects the drag.
            if((_draggedAdorners == null) || (_draggedAdorners.Count == 0)) {
                return false;
            }
            // - - - step 02 - transform to the geometry. (move all adorners relatively to their current pt to Drawing Context :: host)...
            Point positionInTransform = MouseTools.GetPosition(Host.TransformRef);
            _draggedOrigins = new Prism.Dravovex.Controls.LMNTS(_draggedAdorners.Count);
            for(int i = 0; i < _draggedAdorners.Count; i++) {
                // Each origin element is flagged as dragging while its adorner is added to the
                // layer. InvokeDragEnd and InvokeDrop clear that flag again.
                DNDmanager.SetIsDragging(_draggedAdorners[i].Origin, true);
                Host.AdornerLayer.Add(_draggedAdorners[i]);
                _draggedOrigins.Add(_draggedAdorners[i].Origin);
            }
            _focusedDrag = _draggedAdorners[_draggedAdorners.Count - 1];
            // InitiateRootsDrag shifted the adorners by the reversed pointer position. Moving them
            // by the current pointer position in TransformRef places them relative to the pointer.
            DH_Roots.TranslateByCoordinate(_draggedAdorners, positionInTransform);
            // - - - step 03 - update positions...
            Host.AdornerLayer.Update(Host.AdornerRef);
            Snapper.TryStartSnapSession(Host.Host, new Snaps(_focusedDrag, Rect.Empty), _draggedOrigins);
            // Later deltas are measured from this position, not from the mouse-down point.
            _lastProcessedMousePos = positionInTransform;
            return true;
        }
        internal override bool InvokeDragging(DragEventArgs e) {
            if((_draggedAdorners == null) || (_draggedAdorners.Count == 0)) {
                return false;
            }
            var pointInTransform = MouseTools.GetPosition(Host.TransformRef);
            // The delta is the pointer movement since the last applied step. It is measured in
            // TransformRef coordinates, like the adorners.
            var delta = Points.Subtract(pointInTransform, _lastProcessedMousePos);
            // Computed from the raw delta before snapping, and used only when no snap session is
            // active.
            var deltaGridFitted = DependencyProperties.FitToGridSize(delta, Host.Host);
            var mustGridFit = true;
            if(Points.IsEmpty(delta)) {
                return true;
            }
            var snapper = Snapper.TryGetSnapper(Host.Host);
            if((snapper != null) && snapper.IsSnapping) {
                // Tries the focused adorner's bounds at the unsnapped destination. When a snap
                // applies, grid fitting is skipped.
                var snapRect = Rect.Offset(_focusedDrag.Bounds, delta.X, delta.Y);
                mustGridFit = false;
                // While copying, the snapper is told to ignore the elements it would otherwise
                // avoid.
                snapper.IgnoreElementsToAvoid = Host.IsCopying;
                snapper.ApplySnap(snapRect);
                // A non-empty snap result replaces the delta with the distance from the focused
                // adorner to the suggested rectangle.
                if(!snapper.Snaps.IsEmpy) {
                    Rect rSuggested = snapper.Snaps.SuggestedRectangle;
                    delta.X = rSuggested.X - _focusedDrag.Location.X;
                    delta.Y = snapper.Snaps.SuggestedRectangle.Y - _focusedDrag.Location.Y;
                }
            }
            if(mustGridFit) {
                delta = deltaGridFitted;
            }
            // Movement under one grid cell fits to zero and returns here without advancing
            // _lastProcessedMousePos. Small moves therefore accumulate: with a grid of 8, a 3 px
            // move is ignored, and the move reaches 8 px before the adorners jump.
            if(Points.IsEmpty(delta)) {
                return true;
            }
            // - - - step 02 - update positions...
            for(int i = 0; i < _draggedAdorners.Count; i++) {
                // The target is computed before MoveBy, so the origin is told the adorner's
                // location after this step.
                var newDraggablePos = Points.Add(_draggedAdorners[i].Location, delta);
                _draggedAdorners[i].MoveBy(delta);
                _draggedAdorners[i].Origin.OnDragged(newDraggablePos);
            }
            // - - - step 03 - notify...
            Host.AdornerLayer.Update(Host.AdornerRef);
            Host.Host.InvalidateVisual();
            // Advances by the applied delta, not to the actual pointer position. Any remainder
            // left by grid fitting or snapping carries into the next delta.
            _lastProcessedMousePos = Points.Add(_lastProcessedMousePos, delta);
            return true;
        }
        /// <summary>
        /// Tears down everything InvokeDragStart set up. Edges are invalidated before the adorner
        /// list is set to null because that call still reads the origins.
        /// </summary>
        internal override void InvokeDragEnd(DragEventArgs e) {
            if((_draggedAdorners == null) || (_draggedAdorners.Count == 0)) {
                return;
            }
            for(int i = 0; i < _draggedAdorners.Count; i++) {
                Host.AdornerLayer.Remove(_draggedAdorners[i]);
                DNDmanager.SetIsDragging(_draggedAdorners[i].Origin, false);
            }
            // Moves the adorners back by the group's top-left corner from TopLeftAdornersPt, after
            // they have left the adorner layer.
            TranslateToDraggablesWorld(_draggedAdorners);
            Snapper.TryEndSnapSession(Host.Host);
            Host.Host.InvalidateVisual();
            Host.Host.UpdateLayout();
            // Selections and edges are refreshed after UpdateLayout, so they see the elements at
            // their final positions.
            Prism.Dravovex.Managers.Selection.Selections.TryInvalidate(Host.Host);
            EdgesManager.TryInvalidate(Host.AdornerRef, _draggedAdorners.Select(a => a.Origin));
            _draggedAdorners = null;
            _draggedOrigins = null;
            _data = null;
        }
        /// <summary>
        /// Commits adorner locations to the elements but leaves the adorner list in place. Cleanup
        /// is left to InvokeDragEnd.
        /// </summary>
        internal override void InvokeDrop(DragEventArgs e) {
            if((_draggedAdorners == null) || (_draggedAdorners.Count == 0)) {
                return;
            }
            var isModified = false;
            for(int i = 0; i < _draggedAdorners.Count; i++) {
                // - - - update the dragged origin...
                _draggedAdorners[i].Origin.Location = _draggedAdorners[i].Location;
                // True when any adorner reports a changed location, so a drop back at the start
                // raises no notification.
                isModified |= _draggedAdorners[i].IsLocationChanged;
                DNDmanager.SetIsDragging(_draggedAdorners[i].Origin, false);
            }
            // - - - if dragged?
            if(isModified) {
                // Reports the full origin list, including elements that did not move.
                Host.OnRootDragEnded(_draggedOrigins);
            }
        }

        // - - -

        private static void TranslateToDraggablesWorld(List<DraggedRootAdorner> draggedAdorners) {
            if((draggedAdorners == null) || (draggedAdorners.Count == 0)) {
                return;
            }
            // Reverses the group's top-left point and moves every adorner by it.
            var backPt = Points.Reverse(TopLeftAdornersPt(draggedAdorners));
            for(int i = 0; i < draggedAdorners.Count; i++) {
                draggedAdorners[i].MoveBy(backPt);
            }
        }
        /// <summary>
        /// Moves every adorner by the same offset, keeping their relative positions.
        /// </summary>
        private static void TranslateByCoordinate(List<DraggedRootAdorner> draggedAdorners, Point pt) {
            if((draggedAdorners == null) || (draggedAdorners.Count == 0)) {
                return;
            }
            for(int i = 0; i < draggedAdorners.Count; i++) {
                draggedAdorners[i].MoveBy(pt);
            }
        }
        /// <summary>
        /// Takes X and Y minimums separately, so the point need not belong to any single adorner.
        /// For example, adorners at (30, 5) and (10, 20) give (10, 5). An empty list yields
        /// Points.MinPoint.
        /// </summary>
        private static Point TopLeftAdornersPt(List<DraggedRootAdorner> draggedAdorners) {
            if((draggedAdorners == null) || (draggedAdorners.Count == 0)) {
                return Points.MinPoint;
            }
            var minY = double.MaxValue;
            var minX = double.MaxValue;
            for(int i = 0; i < draggedAdorners.Count; i++) {
                minY = Math.Min(minY, draggedAdorners[i].Location.Y);
                minX = Math.Min(minX, draggedAdorners[i].Location.X);
            }
            return new Point(minX, minY);
        }

        // - - -

        public static bool TryInitiateSelectionDrag(
            Prism.Dravovex.Managers.Selection.Selections selections,
            DNDmanager dndmanager,
            bool showContentWhileDragging
            ) {
            if((selections == null) || (dndmanager == null) || (selections.Count == 0)) {
                return false;
            }
            var lastMouseDPos = (Point) dndmanager.Host.GetValue(DependencyProperties.LastMousePositionProperty);
            var lastMouseDownPos = (Point) dndmanager.Host.GetValue(DependencyProperties.LastMouseDownPositionProperty);
            // A drag starts only once the pointer has moved at least 4 units from the mouse-down
            // point. By Euclidean distance, (0,0) to (3,2) is about 3.6 and is ignored, while
            // (3,3) is about 4.24 and starts the drag.
            if(Points.GetPitagorasDelta(lastMouseDownPos, lastMouseDPos) < MinDeltaToInitiateDrag) {
                return false;
            }
            // Returns true even if InitiateRootsDrag hits one of its own guards and starts
            // nothing.
            InitiateRootsDrag(dndmanager.Host, selections.LMNTS, showContentWhileDragging);
            return true;
        }
        public static bool CanHandle(UIElement host, DragData data) {
            // A roots drag is accepted only by the element it was started from, and only when the
            // payload is a DraggedRootAdorner list.
            return (data != null) && (host != null) && (data.Data is List<DraggedRootAdorner>) && (data.DragSource == host);
        }
        public static void InitiateRootsDrag(UIElement host, Prism.Dravovex.Controls.LMNTS lmnts, bool showContentWhileDragging) {
            // Each guard below returns silently. The host must be an IDragSource, inherit
            // TransformRef and AdornerRef, allow element drag and carry a ContentManager.
            if((host == null) || !(host is IDragSource) || (lmnts == null) || lmnts.IsEmpty) {
                return;
            }
            var transformRef = host.GetValue(DependencyProperties.TransformRefProperty) as UIElement;
            if(transformRef == null) {
                return;
            }
            var adornerUiRef = host.GetValue(DependencyProperties.AdornerRefProperty) as UIElement;
            if(adornerUiRef == null) {
                return;
            }
            if(!DNDmanager.GetAllowElementDrag(host)) {
                return;
            }
            var contentManager = host.GetValue(Prism.Dravovex.Managers.Content.ContentManager.ContentManagerProperty) as Prism.Dravovex.Managers.Content.ContentManager;
            if(contentManager == null) {
                return;
            }
            // The content manager is notified before any adorner exists.
            contentManager.HandleLmntsDragStart();
            var adorners = new List<DraggedRootAdorner>(lmnts.Count);
            for(int i = 0; i < lmnts.Count; i++) {
                // Elements with IsDragAllowed false get no adorner. If none qualify, an empty list
                // is still sent, and InvokeDragStart then rejects it.
                if(lmnts[i].IsDragAllowed) {
                    adorners.Add(new DraggedRootAdorner(adornerUiRef, lmnts[i], showContentWhileDragging));
                }
            }
            var mousePosInTransform = MouseTools.GetPosition(transformRef);
            var topLeftPointAdorners = DH_Roots.TopLeftAdornersPt(adorners);
            // Add(topLeft, Subtract(mouse, topLeft)) works out to the mouse position when the
            // operations are per component. For example, with topLeft (10,10) and mouse (50,40),
            // (10,10) + (40,30) = (50,40). The adorners are therefore shifted by the reversed
            // pointer position, which InvokeDragStart offsets again by the pointer position.
            DH_Roots.TranslateByCoordinate(
                adorners,
                Points.Reverse(Points.Add(topLeftPointAdorners, Points.Subtract(mousePosInTransform, topLeftPointAdorners)))
                );
            // DragDrop.DoDragDrop blocks until the drag finishes, so the Invoke* handlers run
            // while this call is in progress.
            System.Windows.DragDrop.DoDragDrop(
                host as DependencyObject,
                new DragData(host as IDragSource, adorners),
                DragDropEffects.All
                );
        }
    }
}
