/*
 * Manages the edges drawn between elements inside a host, including the pointer drag that creates
 * a new edge. Setting IsEdgesHost on an element creates a manager, and its descendants find that
 * manager through the inherited EdgesManager property. An IsEdgeSource element gets a drag-out
 * indicator on hover, and AddDraggedEdge starts a drag whose free end is a DragEndPoint. During a
 * drag the manager captures the mouse, caches validator results for the sinks it finds and tracks
 * the sink under the pointer. On release it asks BeforeEdgeAttached handlers before attaching the
 * edge. Each registered edge is drawn by an adorner kept in _edgeAdorners beside _edges, and edges
 * re-check their layout after the host's layout updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;

using Prism.Runtime.Base;
using Prism.Dravovex.Controls;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Managers.Edges
{
    /// <summary>
    /// Derives from FrameworkElement so its routed events can be raised and handled through the
    /// manager itself. The constructor is protected, and the shown code creates instances in
    /// IsEdgesHostChanged.
    /// </summary>
    public class EdgesManager : FrameworkElement
    {
        /// <summary>
        /// Style given to the drag-out indicator's child when DragOutIndicatorChanged attaches it.
        /// It is read from the source element and ignored when null.
        /// </summary>
        public static DependencyProperty DragOutStyleProperty =
            DependencyProperty.RegisterAttached(
                "DragOutStyle",
                typeof(Style),
                typeof(EdgesManager),
                new PropertyMetadata(null));
        public static Style GetDragOutStyle(DependencyObject d)
        {
            return (d == null) ? null : d.GetValue(DragOutStyleProperty) as Style;
        }
        public static void SetDragOutStyle(DependencyObject d, Style value)
        {
            if (d == null) return;
            d.SetValue(DragOutStyleProperty, value);
        }
        /// <summary>
        /// Style for the drag-in indicator a sink shows during a drag, applied in
        /// DragInIndicatorChanged.
        /// </summary>
        public static DependencyProperty DragInStyleProperty =
            DependencyProperty.RegisterAttached(
                "DragInStyle",
                typeof(Style),
                typeof(EdgesManager),
                new PropertyMetadata(null));
        public static Style GetDragInStyle(DependencyObject d)
        {
            return (d == null) ? null : d.GetValue(DragInStyleProperty) as Style;
        }
        public static void SetDragInStyle(DependencyObject d, Style value)
        {
            if (d == null) return;
            d.SetValue(DragInStyleProperty, value);
        }
        /// <summary>
        /// Per-sink validator that CollectValidationResults calls once per drag for each sink. A
        /// sink without one counts as valid.
        /// </summary>
        public static DependencyProperty EdgeDropValidatorProperty =
            DependencyProperty.RegisterAttached(
                "EdgeDropValidator",
                typeof(IEdgeDropValidator),
                typeof(EdgesManager),
                new PropertyMetadata(null));
        public static IEdgeDropValidator GetEdgeDropValidator(DependencyObject d)
        {
            return (d == null) ? null : d.GetValue(EdgeDropValidatorProperty) as IEdgeDropValidator;

        }
        public static void SetEdgeDropValidator(DependencyObject d, IEdgeDropValidator value)
        {
            if (d == null) return;
            d.SetValue(EdgeDropValidatorProperty, value);
        }
        /// <summary>
        /// Holds the hover adorner of an edge source. Assigning a value adds the adorner to a layer
        /// and assigning null removes the previous one, so its lifetime is driven only through
        /// SetValue.
        /// </summary>
        public static DependencyProperty DragOutIndicatorProperty =
            DependencyProperty.RegisterAttached(
                "DragOutIndicator",
                typeof(ContentAdorner<DragOutIndicator>),
                typeof(EdgesManager),
                new PropertyMetadata(null, DragOutIndicatorChanged));
        private static void DragOutIndicatorChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var host = d as FrameworkElement;

            var oldIndicator = e.OldValue as ContentAdorner<DragOutIndicator>;
            // The old adorner may already be detached, in which case it has no parent layer to be
            // removed from.
            if (oldIndicator != null && oldIndicator.ParentAdornerLayer != null)
            {
                oldIndicator.ParentAdornerLayer.Remove(oldIndicator);
            }

            var newIndicator = e.NewValue as ContentAdorner<DragOutIndicator>;

            if (newIndicator != null)
            {
                Binding binding = null;

                // Binding to the host's actual size keeps the indicator covering the host as it
                // resizes.
                binding = new Binding("ActualWidth") {Source = host};
                newIndicator.SetBinding(ContentAdorner<DragOutIndicator>.WidthProperty, binding);

                binding = new Binding("ActualHeight") {Source = host};
                newIndicator.SetBinding(ContentAdorner<DragOutIndicator>.HeightProperty, binding);

                var style = GetDragOutStyle(host);
                if (style != null)
                {
                    newIndicator.Child.Style = style;
                }

                // GetIndicatorAdornerLayer falls back to the manager's cues layer when the host
                // has no adorner layer of its own.
                newIndicator.Child.Manager.GetIndicatorAdornerLayer(host).Add(newIndicator);

            }
        }
        public static DependencyProperty DragInIndicatorProperty =
            DependencyProperty.RegisterAttached(
                "DragInIndicator",
                typeof(ContentAdorner<DragInIndicator>),
                typeof(EdgesManager),
                new PropertyMetadata(null, DragInIndicatorChanged));
        /// <summary>
        /// Same lifecycle as DragOutIndicatorChanged, for the indicator each offered sink shows
        /// while an edge is dragged. ReleaseSinks sets this property to null to remove it.
        /// </summary>
        private static void DragInIndicatorChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var host = d as FrameworkElement;

            var oldIndicator = e.OldValue as ContentAdorner<DragInIndicator>;
            if (oldIndicator != null)
            {
                oldIndicator.ParentAdornerLayer.Remove(oldIndicator);
            }

            var newIndicator = e.NewValue as ContentAdorner<DragInIndicator>;

            if (newIndicator != null)
            {
                Binding binding = null;

                binding = new Binding("ActualWidth") {Source = host};
                newIndicator.SetBinding(ContentAdorner<DragInIndicator>.WidthProperty, binding);

                binding = new Binding("ActualHeight") {Source = host};
                newIndicator.SetBinding(ContentAdorner<DragInIndicator>.HeightProperty, binding);

                var style = GetDragInStyle(host);
                if (style != null)
                {
                    newIndicator.Child.Style = style;
                }

                newIndicator.Child.Manager.GetIndicatorAdornerLayer(host).Add(newIndicator);

            }
        }
        /// <summary>
        /// Non-null only between RegisterDraggedEdge and UnregisterDraggedEdge. The mouse handlers
        /// use it to tell whether a drag is running.
        /// </summary>
        private Edge _draggedEdge = null;
        public bool IsDraggingEdge
        {
            get { return _draggedEdge != null; }
        }
        /// <summary>
        /// Offered sink currently under the pointer, or null. DraggedEdge_MouseMove updates it and
        /// DraggedEdge_MouseUp reads it.
        /// </summary>
        private FrameworkElement _lastDraggedOverLmnt = null;
        /// <summary>
        /// Validator results for the current drag, keyed by sink, with entries only for sinks that
        /// have a validator. It is null outside a drag, so GetDragInIndicator must only run while
        /// it is set.
        /// </summary>
        private Dictionary<FrameworkElement, EdgeDropValidationResult> _validationResults = null;
        /// <summary>
        /// Sinks offered for the current drag, in the order the search returned them.
        /// </summary>
        private List<FrameworkElement> _suggestedSinks = null;
        /// <summary>
        /// Raised on the source host rather than on the manager, so it bubbles up from the element
        /// where the drag started.
        /// </summary>
        public static readonly RoutedEvent EdgeDragStartedEvent =
            EventManager.RegisterRoutedEvent(
                "EdgeDragStarted",
                RoutingStrategy.Bubble,
                typeof(EdgeEventHandler),
                typeof(EdgesManager));
        public event EdgeEventHandler EdgeDragStarted
        {
            add { AddHandler(EdgeDragStartedEvent, value); }
            remove { RemoveHandler(EdgeDragStartedEvent, value); }
        }
        public static readonly RoutedEvent EdgeDragEndedEvent =
            EventManager.RegisterRoutedEvent(
                "EdgeDragEnded",
                RoutingStrategy.Bubble,
                typeof(EdgeEventHandler),
                typeof(EdgesManager));
        public event EdgeEventHandler EdgeDragEnded
        {
            add { AddHandler(EdgeDragEndedEvent, value); }
            remove { RemoveHandler(EdgeDragEndedEvent, value); }
        }
        /// <summary>
        /// Cancelable: a handler that sets Cancel makes the drop fail, and the dragged edge is
        /// removed.
        /// </summary>
        public static readonly RoutedEvent BeforeEdgeAttachedEvent =
            EventManager.RegisterRoutedEvent(
                "BeforeEdgeAttached",
                RoutingStrategy.Bubble,
                typeof(RoutedCancelableHandler<SourceSinkEventArgs>),
                typeof(EdgesManager));
        public event RoutedCancelableHandler<SourceSinkEventArgs> BeforeEdgeAttached
        {
            add { AddHandler(BeforeEdgeAttachedEvent, value); }
            remove { RemoveHandler(BeforeEdgeAttachedEvent, value); }
        }
        private void OnEdgeDragStarted(Edge edge)
        {
            edge.Source.Host.RaiseEvent(new EdgeEventArgs(edge, EdgeDragStartedEvent, this));
        }
        private void OnEdgeDragEnded(Edge edge)
        {
            edge.Source.Host.RaiseEvent(new EdgeEventArgs(edge, EdgeDragEndedEvent, this));
        }
        /// <summary>
        /// Builds the source and sink the edge would end up with. Whichever end is still the
        /// DragEndPoint is replaced by an end point for the hovered sink, and the other end is
        /// kept. The caller passes _draggedEdge, which the body reads directly. Returns false when
        /// a handler cancelled.
        /// </summary>
        private bool OnBeforeEdgeAttached(Edge edge)
        {
            EndPoint source = null;
            EndPoint sink = null;
            if (_draggedEdge.Source is DragEndPoint)
            {
                source = CreateEndPoint(_lastDraggedOverLmnt);
                sink = _draggedEdge.Sink;
            }
            else
            {
                source = _draggedEdge.Source;
                sink = CreateEndPoint(_lastDraggedOverLmnt);
            }
            var args =
                new RoutedCancelableArgs<SourceSinkEventArgs>(
                    new SourceSinkEventArgs(source, sink),
                    false,
                    BeforeEdgeAttachedEvent,
                    this);
            // Locations are copied from the edge as currently drawn, before its dragged end is
            // replaced.
            args.Args.SourceLocation = edge.Source.Location;
            args.Args.SinkLocation = edge.Sink.Location;

            // Raised on the manager itself, not on the source host as the drag events are.
            this.RaiseEvent(args);
            return !args.Cancel;
        }
        /// <summary>
        /// Starts dragging a new edge out of source. The sink is a DragEndPoint owned by this
        /// manager until a drop attaches a real one. Throws when source is null.
        /// </summary>
        public void AddDraggedEdge(EndPoint source)
        {
            PrismNullArgumentException.VerifyNotNull(source, "source");

            RegisterDraggedEdge(new Edge(source, new DragEndPoint(this)), source.Host);
        }
        /// <summary>
        /// Returns the drag-in indicator for a sink, creating and attaching it on first use. A sink
        /// without a cached validation result is treated as valid.
        /// </summary>
        private DragInIndicator GetDragInIndicator(FrameworkElement lmnt)
        {
            var indicator = lmnt.GetValue(DragInIndicatorProperty) as ContentAdorner<DragInIndicator>;
            if (indicator == null)
            {
                EdgeDropValidationResult validationResult = null;
                var inner = new DragInIndicator(lmnt, this);
                // Only sinks with a validator have an entry. A sink whose validator returned null
                // was never offered, so the mouse handlers do not bring it here.
                if (_validationResults.TryGetValue(lmnt, out validationResult))
                {
                    inner.IsValidSink = validationResult.IsValid;
                    inner.DragOverNotificationMessage = validationResult.Message;
                }
                else
                {
                    inner.IsValidSink = true;
                }
                indicator = new ContentAdorner<DragInIndicator>(lmnt, inner);
                // Stored on the sink so a later call reuses it. Setting it runs
                // DragInIndicatorChanged, which places the adorner in a layer.
                lmnt.SetValue(DragInIndicatorProperty, indicator);

            }
            return indicator.Child;
        }
        /// <summary>
        /// Returns null only for a null element. Otherwise it returns the element's own layer or,
        /// if it has none, CuesAdornerLayer.
        /// </summary>
        private AdornerLayer GetIndicatorAdornerLayer(FrameworkElement lmnt)
        {
            if (lmnt == null) return null;
            var layer = AdornerLayer.GetAdornerLayer(lmnt);
            if (layer == null)
            {
                layer = this.CuesAdornerLayer;
            }
            return layer;
        }
        /// <summary>
        /// Removes a source's drag-out indicator only when the pointer is over neither the
        /// indicator nor its host, so moving from the host onto the indicator keeps it shown.
        /// Clearing the property detaches the adorner in DragOutIndicatorChanged.
        /// </summary>
        internal static void CheckForMouseLeaveDragOutHost(DragOutIndicator indicator)
        {
            if (indicator.IsMouseOver)
            {
                return;
            }
            if (indicator.Host.IsMouseOver)
            {
                return;
            }
            indicator.Host.SetValue(DragOutIndicatorProperty, null);
        }
        /// <summary>
        /// Order matters. _draggedEdge is set first so IsDraggingEdge is true for EdgeDragStarted
        /// handlers. Capturing the mouse on the host keeps moves and the release coming to these
        /// preview handlers. Sinks are gathered before AddEdge registers the edge and raises
        /// EdgesAdded.
        /// </summary>
        private void RegisterDraggedEdge(Edge edge, FrameworkElement source)
        {
            _draggedEdge = edge;
            OnEdgeDragStarted(edge);
            _host.CaptureMouse();
            Mouse.AddPreviewMouseMoveHandler(_host, DraggedEdge_MouseMove);
            Mouse.AddPreviewMouseUpHandler(_host, DraggedEdge_MouseUp);
            Mouse.AddMouseLeaveHandler(_host, DraggedEdge_MouseLeave);
            GatherSinks(source);
            AddEdge(_draggedEdge);
        }
        /// <summary>
        /// A second call does nothing because it returns when no drag is running. _draggedEdge is
        /// cleared last so EdgeDragEnded handlers still receive the edge. Called after a successful
        /// drop and from RemoveEdgeBody when the dragged edge is removed.
        /// </summary>
        private void UnregisterDraggedEdge()
        {
            if (!this.IsDraggingEdge)
            {
                return;
            }
            Mouse.RemovePreviewMouseMoveHandler(_host, DraggedEdge_MouseMove);
            Mouse.RemovePreviewMouseUpHandler(_host, DraggedEdge_MouseUp);
            Mouse.RemoveMouseLeaveHandler(_host, DraggedEdge_MouseLeave);
            ReleaseSinks();
            _host.ReleaseMouseCapture();
            OnEdgeDragEnded(_draggedEdge);
            _draggedEdge = null;
        }
        /// <summary>
        /// Predicate for the sink search. Non-sinks are skipped, and sinks without a validator are
        /// offered with no cache entry. Sinks with a validator are offered unless the result is
        /// null or Invalid_Hide. Invalid_Hint, and its alias Forbidden, keep the sink offered with
        /// IsValidSink false, so it shows its hint but rejects the drop.
        /// </summary>
        private bool CollectValidationResults(
            FrameworkElement source,
            FrameworkElement lmnt,
            Dictionary<FrameworkElement, EdgeDropValidationResult> validationResultCache)
        {
            if (!GetIsEdgeSink(lmnt)) return false;

            var validator = GetEdgeDropValidator(lmnt);
            if (validator != null)
            {
                EdgeDropValidationResult result =
                    validator.Validate(
                        new EdgeDropValidationArgs(this, source, lmnt));
                // The result is cached even when the sink is hidden; GetDragInIndicator reads
                // IsValid and Message from this cache.
                validationResultCache[lmnt] = result;
                return result != null &&
                    result.Result != EdgeDropValidationResult.ResultType.Invalid_Hide;
            }
            return true;
        }
        /// <summary>
        /// Rebuilds the cache and the list of offered sinks for each drag, searching from the host
        /// element and passing source to every validator.
        /// </summary>
        private void GatherSinks(FrameworkElement source)
        {
            _validationResults = new Dictionary<FrameworkElement, EdgeDropValidationResult>();

            _suggestedSinks =
                DependencyTools.Seek<FrameworkElement>(_host,
                    lmnt => CollectValidationResults(source, lmnt, _validationResults));
        }
        /// <summary>
        /// Clears the hover flag before _validationResults is set to null, because
        /// GetDragInIndicator reads that dictionary. Setting each sink's DragInIndicator to null
        /// removes its adorner.
        /// </summary>
        private void ReleaseSinks()
        {
            if (_lastDraggedOverLmnt != null)
            {
                this.GetDragInIndicator(_lastDraggedOverLmnt).IsDragEdgeOver = false;
                _lastDraggedOverLmnt = null;
            }
            if (_suggestedSinks != null)
            {
                for (int i = 0; i < _suggestedSinks.Count; i++)
                {
                    _suggestedSinks[i].SetValue(DragInIndicatorProperty, null);
                }
            }
            _suggestedSinks = null;
            _validationResults = null;
        }
        /// <summary>
        /// Replaces whichever end is still the DragEndPoint with an end point built for lmnt,
        /// turning the dragged edge into a normal one.
        /// </summary>
        private void AttachDraggedEdge(FrameworkElement lmnt)
        {
            var point = CreateEndPoint(lmnt);
            if (_draggedEdge.Source is DragEndPoint)
            {
                _draggedEdge.Source = point;
            }
            else
            {
                _draggedEdge.Sink = point;
            }
        }
        /// <summary>
        /// On each move it drops the hovered sink if the pointer left it, looks for a new sink only
        /// when none is hovered, then updates both indicators. Example: moving straight from sink A
        /// onto sink B in one event sets restoreLmnt to A and finds B, so A is hidden and B shown
        /// in the same call.
        /// </summary>
        private void DraggedEdge_MouseMove(object sender, MouseEventArgs e)
        {
            // A move that arrives after the drag ended removes the handlers from here as well.
            if (_draggedEdge == null)
            {
                Mouse.RemovePreviewMouseMoveHandler(_host, DraggedEdge_MouseMove);
                Mouse.RemovePreviewMouseUpHandler(_host, DraggedEdge_MouseUp);
                Mouse.RemoveMouseLeaveHandler(_host, DraggedEdge_MouseLeave);
                return;
            }
            FrameworkElement newValidLmnt = null;
            FrameworkElement restoreLmnt = null;
            if (_lastDraggedOverLmnt != null && !MouseTools.IsOver(_lastDraggedOverLmnt, e))
            {
                restoreLmnt = _lastDraggedOverLmnt;
                _lastDraggedOverLmnt = null;
            }

            if (_lastDraggedOverLmnt == null && _suggestedSinks != null)
            {
                // When sinks overlap, the first match in _suggestedSinks order wins.
                for (int i = 0; i < _suggestedSinks.Count; i++)
                {
                    if (MouseTools.IsOver(_suggestedSinks[i], e))
                    {
                        newValidLmnt = _lastDraggedOverLmnt = _suggestedSinks[i];
                        break;
                    }
                }
            }
            // Restoring runs before the new sink is set up because both write
            // CurrAttachedEndPoint. In the other order, the end point just attached to the new
            // sink would be cleared.
            if (restoreLmnt != null)
            {
                var indicator = this.GetDragInIndicator(restoreLmnt);
                if (indicator != null)
                {
                    indicator.Visibility = Visibility.Collapsed;
                    indicator.IsDragEdgeOver = false;
                    _draggedEdge.DraggedEndPoint.CurrAttachedEndPoint.Edge = null;
                    _draggedEdge.DraggedEndPoint.CurrAttachedEndPoint = null;
                }
            }
            if (newValidLmnt != null)
            {
                var indicator = this.GetDragInIndicator(newValidLmnt);
                if (indicator != null)
                {
                    indicator.IsDragEdgeOver = true;
                    // A temporary end point for the hovered sink, linked to the dragged edge, lets
                    // the edge draw toward the sink before the drop.
                    _draggedEdge.DraggedEndPoint.CurrAttachedEndPoint = CreateEndPoint(newValidLmnt);
                    _draggedEdge.DraggedEndPoint.CurrAttachedEndPoint.Edge = _draggedEdge;
                    indicator.Visibility = Visibility.Visible;
                }
            }

            _draggedEdge.InvalidateVisual();
            // Marking the preview event handled stops MouseMove from reaching other elements
            // during the drag.
            e.Handled = true;
        }
        /// <summary>
        /// On release the edge is attached only if a sink is hovered, its indicator says valid and
        /// no BeforeEdgeAttached handler cancelled. Every other path removes the edge, and
        /// RemoveEdgeBody then ends the drag.
        /// </summary>
        private void DraggedEdge_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_draggedEdge == null)
            {
                return;
            }
            if (_lastDraggedOverLmnt != null && this.GetDragInIndicator(_lastDraggedOverLmnt).IsValidSink)
            {
                if (OnBeforeEdgeAttached(_draggedEdge))
                {
                    AttachDraggedEdge(_lastDraggedOverLmnt);
                    // The edge stays registered; only the drag state and the sink indicators are
                    // torn down.
                    UnregisterDraggedEdge();
                }
                else
                {
                    _host.InvalidateVisual();
                    RemoveEdge(_draggedEdge);
                }
            }
            else
            {
                RemoveEdge(_draggedEdge);
            }
        }
        /// <summary>
        /// Leaving the host while dragging removes the edge, which also ends the drag through
        /// RemoveEdgeBody.
        /// </summary>
        private void DraggedEdge_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_draggedEdge == null)
            {
                return;
            }
            RemoveEdge(_draggedEdge);
        }
        private static void SourceHost_MouseLeave(
            object sender,
            MouseEventArgs e)
        {
            var source = sender as FrameworkElement;
            var indicatorAdorner =
                source.GetValue(DragOutIndicatorProperty) as ContentAdorner<DragOutIndicator>;
            if (indicatorAdorner == null)
            {
                return;
            }
            CheckForMouseLeaveDragOutHost(indicatorAdorner.Child);

        }
        /// <summary>
        /// Creates the drag-out indicator on hover only when none exists yet and the element lies
        /// under an edges host, found through the inherited EdgesManager property.
        /// </summary>
        private static void SourceHost_MouseEnter(
            object sender,
            MouseEventArgs e)
        {
            var source = sender as FrameworkElement;
            var indicator = source.GetValue(DragOutIndicatorProperty);
            if (indicator != null)
            {
                return;
            }
            var manager = source.GetValue(EdgesManagerProperty) as EdgesManager;
            if (manager == null)
            {
                return;
            }
            source.SetValue(
                DragOutIndicatorProperty,
                new ContentAdorner<DragOutIndicator>(
                    source,
                    new DragOutIndicator(source, manager)));

        }
        /// <summary>
        /// Read-only and inherited, so every descendant of a host resolves the same manager through
        /// GetEdgesManager. IsEdgesHostChanged writes it through this key.
        /// </summary>
        public static readonly DependencyPropertyKey EdgesManagerPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "EdgesManager",
                typeof(EdgesManager),
                typeof(DependencyObject),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));
        public static readonly DependencyProperty EdgesManagerProperty = EdgesManagerPropertyKey.DependencyProperty;
        public static EdgesManager GetEdgesManager(DependencyObject d)
        {
            return (d == null) ? null : d.GetValue(EdgesManagerProperty) as EdgesManager;
        }
        public static DependencyProperty IsEdgeSourceProperty =
            DependencyProperty.RegisterAttached(
                "IsEdgeSource",
                typeof(bool),
                typeof(EdgesManager),
                new PropertyMetadata(
                    false,
                    IsEdgeSourceChanged));
        /// <summary>
        /// True subscribes the hover handlers; false unsubscribes them and removes any drag-out
        /// indicator still shown.
        /// </summary>
        private static void IsEdgeSourceChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var lmnt = d as FrameworkElement;
            if ((bool)e.NewValue)
            {
                LoadEdgeSource(lmnt);
            }
            else
            {
                UnloadEdgeSource(lmnt);
            }
        }
        private static void LoadEdgeSource(FrameworkElement lmnt)
        {
            lmnt.MouseEnter += SourceHost_MouseEnter;
            lmnt.MouseLeave += SourceHost_MouseLeave;
        }
        private static void UnloadEdgeSource(FrameworkElement lmnt)
        {
            lmnt.MouseEnter -= SourceHost_MouseEnter;
            lmnt.MouseLeave -= SourceHost_MouseLeave;
            if (lmnt.GetValue(DragOutIndicatorProperty) != null)
            {
                lmnt.SetValue(DragOutIndicatorProperty, null);
            }
        }
        public static bool GetIsEdgeSource(DependencyObject d)
        {
            return (d == null) ? false : (bool)d.GetValue(IsEdgeSourceProperty);
        }
        public static void SetIsEdgeSource(DependencyObject d, bool value)
        {
            if (d == null) return;
            d.SetValue(IsEdgeSourceProperty, value);
        }
        /// <summary>
        /// Marks an element that may end a dragged edge. It is read when sinks are gathered and in
        /// CreateEdge.
        /// </summary>
        public static DependencyProperty IsEdgeSinkProperty =
            DependencyProperty.RegisterAttached(
                "IsEdgeSink",
                typeof(bool),
                typeof(EdgesManager),
                new PropertyMetadata(
                    false,
                    IsEdgeSinkChanged));
        private static void IsEdgeSinkChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Nothing to do on changed
        }
        public static bool GetIsEdgeSink(DependencyObject d)
        {
            return (d == null) ? false : (bool)d.GetValue(IsEdgeSinkProperty);
        }
        public static void SetIsEdgeSink(DependencyObject d, bool value)
        {
            if (d == null) return;
            d.SetValue(IsEdgeSinkProperty, value);
        }
        public static DependencyProperty IsEdgesHostProperty =
            DependencyProperty.RegisterAttached(
                "IsEdgesHost",
                typeof(bool),
                typeof(EdgesManager),
                new PropertyMetadata(
                    false,
                    IsEdgesHostChanged));
        /// <summary>
        /// True gives the element a new manager. False stores null, so descendants no longer find a
        /// manager through it.
        /// </summary>
        private static void IsEdgesHostChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            EdgesManager manager = null;
            var lmnt = d as FrameworkElement;
            if ((bool)e.NewValue)
            {
                manager = new EdgesManager(lmnt);
            }
            lmnt.SetValue(EdgesManagerPropertyKey, manager);
        }
        public static bool GetIsEdgesHost(DependencyObject d)
        {
            return (d == null) ? false : (bool)d.GetValue(IsEdgesHostProperty);
        }
        public static void SetIsEdgesHost(DependencyObject d, bool value)
        {
            if (d == null) return;
            d.SetValue(IsEdgesHostProperty, value);
        }
        public static DependencyProperty EndPointStrategyProperty =
            DependencyProperty.RegisterAttached(
                "EndPointStrategy",
                typeof(IEndPointLocatorStrategy),
                typeof(EdgesManager),
                new PropertyMetadata(null));
        public static IEndPointLocatorStrategy GetEndPointStrategy(DependencyObject d)
        {
            return (d == null) ? null : d.GetValue(EndPointStrategyProperty) as IEndPointLocatorStrategy;
        }
        public static void SetEndPointStrategy(DependencyObject d, IEndPointLocatorStrategy value)
        {
            if (d == null) return;
            d.SetValue(EndPointStrategyProperty, value);
        }

        /// <summary>
        /// Type of end point CreateEndPoint builds for this element. It must derive from EndPoint
        /// and have a constructor that takes the host element.
        /// </summary>
        public static DependencyProperty EndPointTypeProperty =
            DependencyProperty.RegisterAttached(
                "EndPointType",
                typeof(Type),
                typeof(EdgesManager),
                new PropertyMetadata(null));
        public static Type GetEndPointType(DependencyObject d)
        {
            return (d == null) ? null : d.GetValue(EndPointTypeProperty) as Type;
        }
        public static void SetEndPointType(DependencyObject d, Type value)
        {
            if (d == null) return;
            // Null is accepted and makes CreateEndPoint fall back to a plain EndPoint.
            if (value != null && !typeof(EndPoint).IsAssignableFrom(value))
            {
                throw TypeErrorException.Generate(value, typeof(EndPoint));
            }
            d.SetValue(EndPointTypeProperty, value);
        }
        /// <summary>
        /// CreateEdge reads it from the manager's Host, not from the elements being connected.
        /// </summary>
        public static DependencyProperty EdgeFactoryProperty =
            DependencyProperty.RegisterAttached(
                "EdgeFactory",
                typeof(IEdgeFactory),
                typeof(EdgesManager),
                new PropertyMetadata(null));
        public static IEdgeFactory GetEdgeFactory(DependencyObject d)
        {
            return (d == null) ? null : d.GetValue(EdgeFactoryProperty) as IEdgeFactory;
        }
        public static void SetEdgeFactory(DependencyObject d, IEdgeFactory value)
        {
            if (d == null) return;
            d.SetValue(EdgeFactoryProperty, value);
        }
        /// <summary>
        /// Loaded and Unloaded toggle the LayoutUpdated subscription, so edges are re-checked only
        /// while the host is loaded.
        /// </summary>
        protected EdgesManager(FrameworkElement host)
        {
            this._host = host;

            this._edges = new List<Edge>();
            this._edgeAdorners = new Dictionary<Edge, Adorner>();

            host.Unloaded += HandleUnloaded;
            host.Loaded += HandleLoaded;
        }
        public List<Edge> Edges
        {
            get { return _edges; }
        }

        private FrameworkElement _host = null;
        public FrameworkElement Host
        {
            get { return _host; }
        }

        private AdornerLayer _edgesAdornerLayer = null;
        private UIElement _edgesAdornedElement = null;
        /// <summary>
        /// Defaults lazily to the host and its layer. Both fields are filled together so the edge
        /// adorners and the layer they are added to stay paired.
        /// </summary>
        private UIElement EdgesAdornedElement
        {
            get
            {
                if (_edgesAdornedElement == null)
                {
                    _edgesAdornerLayer = Adorners.GetAdornerLayer(_host);
                    _edgesAdornedElement = _host;
                }
                return _edgesAdornedElement;
            }
        }
        public AdornerLayer EdgesAdornerLayer
        {
            get
            {
                if (_edgesAdornerLayer == null)
                {
                    _edgesAdornerLayer = Adorners.GetAdornerLayer(_host);
                    _edgesAdornedElement = _host;
                }
                return _edgesAdornerLayer;
            }
        }

        private AdornerLayer _cuesAdornerLayer = null;
        /// <summary>
        /// Layer for indicators on elements that have no layer of their own; used by
        /// GetIndicatorAdornerLayer.
        /// </summary>
        public AdornerLayer CuesAdornerLayer
        {
            get
            {
                if (_cuesAdornerLayer == null)
                {
                    _cuesAdornerLayer = Adorners.GetAdornerLayer(_host);
                }
                return _cuesAdornerLayer;
            }
        }
        /// <summary>
        /// First registered edge connecting both elements, or null.
        /// </summary>
        public Edge this[FrameworkElement a, FrameworkElement b]
        {
            get
            {
                if (a == null || b == null) return null;
                return _edges.FirstOrDefault(edge => edge.IsConnecting(a, b));
            }
        }
        /// <summary>
        /// Lazy query over _edges: it reflects edges added later and must not be enumerated while
        /// edges are being added or removed. A null input yields null, not an empty sequence.
        /// </summary>
        public IEnumerable<Edge> this[FrameworkElement lmnt]
        {
            get
            {
                if (lmnt == null) return null;
                return _edges.Where(e => e.IsConnecting(lmnt));
            }
        }
        public Edge this[object dataContext]
        {
            get
            {
                if (dataContext == null) return null;
                return _edges.FirstOrDefault(e => e.DataContext == dataContext);
            }
        }
        /// <summary>
        /// Finds every host or sink under ancestor and returns the edges with either end attached
        /// to one of them. A null ancestor gives an empty list. The result is lazy over _edges.
        /// </summary>
        public IEnumerable<Edge> GetEdgesByAncestor(FrameworkElement ancestor)
        {
            if (ancestor == null) return new List<Edge>(0);

            // A dictionary gives constant-time lookups for each end of each edge.
            var connectables =
                DependencyTools.Seek<FrameworkElement>(ancestor,
                    lmnt => GetIsEdgesHost(lmnt) || GetIsEdgeSink(lmnt)
                ).ToDictionary(e => e, e => true);

            return
                _edges.Where(e =>
                    (e.Sink != null && connectables.ContainsKey(e.Sink.Host)) ||
                    (e.Source != null && connectables.ContainsKey(e.Source.Host)));
        }
        /// <summary>
        /// Checks the roles and builds the edge, using the host's EdgeFactory when one is set. It
        /// does not register the edge; pass the result to AddEdge to show it. Throws when either
        /// element is null or lacks its role.
        /// </summary>
        public Edge CreateEdge(FrameworkElement a, FrameworkElement b)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            PrismNullArgumentException.VerifyNotNull(b, "b");

            if (!GetIsEdgeSource(a))
            {
                throw new System.InvalidOperationException(a.ToString() + " must be an edge source");
            }
            if (!GetIsEdgeSink(b))
            {
                throw new System.InvalidOperationException(b.ToString() + " must be an edge sink");
            }

            var endPointSource = CreateEndPoint(a);
            var endPointSink = CreateEndPoint(b);

            var factory = GetEdgeFactory(this.Host);
            if (factory != null)
            {
                return factory.CreateEdge(this, endPointSource, endPointSink);
            }
            return new Edge(endPointSource, endPointSink);
        }
        /// <summary>
        /// Passing null for either argument resets both, and the next access falls back to the
        /// host's layer. RemoveEdgeBody removes adorners from the current layer, so change it only
        /// while no edges are registered.
        /// </summary>
        public void SetEdgesAdornerLayer(AdornerLayer adornerLayer, UIElement adornedElement)
        {
            if (adornerLayer == null || adornedElement == null)
            {
                adornerLayer = null;
                adornedElement = null;
            }
            _edgesAdornerLayer = adornerLayer;
            _edgesAdornedElement = adornedElement;
        }
        public void InvalidateEdges(IEnumerable<Edge> edges)
        {
            if (edges == null) return;
            foreach (var e in edges)
            {
                e.CheckForLayoutChanges();
            }
        }
        public void InvalidateEdges(FrameworkElement ancestor)
        {
            InvalidateEdges(GetEdgesByAncestor(ancestor));
        }
        public void InvalidateEdges(IEnumerable<FrameworkElement> ancestors)
        {
            if (ancestors == null) return;
            // An edge found under two of the ancestors is checked once per ancestor.
            InvalidateEdges(ancestors.SelectMany(a => GetEdgesByAncestor(a)).Select(e => e));
        }
        /// <summary>
        /// Edges already registered are skipped, including a repeat within the same call, since
        /// AddEdgeBody registers each edge at once. EdgesAdded is raised once with only the new
        /// edges, even when that list is empty.
        /// </summary>
        public void AddEdges(IEnumerable<Edge> edges)
        {
            if (edges == null) return;
            var list = new List<Edge>();
            foreach (var e in edges)
            {
                if (!_edgeAdorners.ContainsKey(e))
                {
                    AddEdgeBody(e);
                    list.Add(e);
                }
            }
            OnEdgesAdded(list);
        }
        public void AddEdge(Edge edge)
        {
            if (edge == null) return;
            AddEdges(Prism.Runtime.Base.Tools.Collections.CreateList(edge));
        }
        public void RemoveEdge(FrameworkElement a, FrameworkElement b)
        {
            if (a == null || b == null) return;
            RemoveEdge(this[a, b]);
        }
        public void RemoveEdge(object dataContext)
        {
            if (dataContext == null) return;
            RemoveEdge(this[dataContext]);
        }
        public void RemoveEdge(Edge edge)
        {
            if (edge == null) return;
            RemoveEdges(Prism.Runtime.Base.Tools.Collections.CreateList(edge));
        }
        /// <summary>
        /// Unknown edges are skipped, and EdgesRemoved lists only the removed ones. The input is
        /// enumerated while _edges shrinks, so a lazy query over _edges must be materialised first,
        /// as RemoveAllNestedEdges does with ToArray.
        /// </summary>
        public void RemoveEdges(IEnumerable<Edge> edges)
        {
            if (edges == null) return;
            var list = new List<Edge>();
            foreach (var e in edges)
            {
                if (_edgeAdorners.ContainsKey(e))
                {
                    list.Add(e);
                    RemoveEdgeBody(e);
                }
            }
            OnEdgesRemoved(list);
        }
        public void RemoveAllNestedEdges(FrameworkElement ancestor)
        {
            RemoveEdges(GetEdgesByAncestor(ancestor).ToArray());
        }
        /// <summary>
        /// Ends the drag first when this is the dragged edge, so the handlers and sink indicators
        /// go away before the edge is disposed. The adorner is looked up before its map entry is
        /// removed.
        /// </summary>
        private void RemoveEdgeBody(Edge edge)
        {
            if (edge == _draggedEdge)
            {
                this.UnregisterDraggedEdge();
            }
            this.EdgesAdornerLayer.Remove(_edgeAdorners[edge]);
            this._edgeAdorners.Remove(edge);
            this._edges.Remove(edge);
            edge.Host = null;
            edge.Dispose();
        }
        private void AddEdgeBody(Edge edge)
        {
            edge.Host = this;
            var adorner = new ContentAdorner<Edge>(this.EdgesAdornedElement, edge);
            // Clipping is off so the edge can draw outside the bounds of the adorned element.
            adorner.ClipToBounds = false;
            adorner.IsClipEnabled = false;
            this.EdgesAdornerLayer.Add(adorner);
            this._edgeAdorners.Add(edge, adorner);
            this._edges.Add(edge);
        }
        public static readonly RoutedEvent EdgesRemovedEvent =
            EventManager.RegisterRoutedEvent(
                "EdgesRemoved",
                RoutingStrategy.Bubble,
                typeof(EdgesEventHandler),
                typeof(EdgesManager));
        public event EdgesEventHandler EdgesRemoved
        {
            add { AddHandler(EdgesRemovedEvent, value); }
            remove { RemoveHandler(EdgesRemovedEvent, value); }
        }
        public static readonly RoutedEvent EdgesAddedEvent =
            EventManager.RegisterRoutedEvent(
                "EdgesAdded",
                RoutingStrategy.Bubble,
                typeof(EdgesEventHandler),
                typeof(EdgesManager));
        public event EdgesEventHandler EdgeAdded
        {
            add { AddHandler(EdgesAddedEvent, value); }
            remove { RemoveHandler(EdgesAddedEvent, value); }
        }
        private void OnEdgesRemoved(IEnumerable<Edge> edges)
        {
            this.RaiseEvent(new EdgesEventArgs(edges, EdgesRemovedEvent, this));
        }
        private void OnEdgesAdded(IEnumerable<Edge> edges)
        {
            this.RaiseEvent(new EdgesEventArgs(edges, EdgesAddedEvent, this));
        }
        /// <summary>
        /// Guards against subscribing CheckForLayoutUpdates twice when Loaded fires more than once.
        /// </summary>
        private bool _isLoaded = false;
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            if (_isLoaded) return;
            this.Host.LayoutUpdated += CheckForLayoutUpdates;
            _isLoaded = true;
        }
        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            if (!_isLoaded) return;
            this.Host.LayoutUpdated -= CheckForLayoutUpdates;
            _isLoaded = false;
        }
        /// <summary>
        /// Hands the re-check of every edge to TimerService with a 10 ms interval, under a key
        /// built from this manager's hash code. The host state is checked again inside the
        /// callback, since the host may be unloaded or hidden by the time it runs.
        /// </summary>
        private void CheckForLayoutUpdates(object sender, EventArgs e)
        {
            if (!this.Host.IsLoaded || !this.Host.IsVisible) return;

            TimerService.Run(
                TimeSpan.FromMilliseconds(10),
                o =>
                {
                    if (!this.Host.IsLoaded || !this.Host.IsVisible) return false;
                    for (int i = 0; i < _edges.Count; i++)
                    {
                        _edges[i].CheckForLayoutChanges();
                    }
                    return false;
                },
                this.GetHashCode() + ".EdgesManager.CheckForLayoutUpdates");
        }
        private Dictionary<Edge, Adorner> _edgeAdorners = null;
        /// <summary>
        /// Does nothing when host has no inherited manager, so callers need not check IsHosting
        /// first.
        /// </summary>
        public static void TryInvalidate(UIElement host, IEnumerable<FrameworkElement> ancestors)
        {
            var m = GetEdgesManager(host);
            if (m == null) return;
            m.InvalidateEdges(ancestors);
        }
        public static void TryInvalidate(FrameworkElement host)
        {
            var m = GetEdgesManager(host);
            if (m == null) return;
            m.InvalidateEdges(host);
        }
        public static bool IsHosting(FrameworkElement host)
        {
            return GetEdgesManager(host) != null;
        }
        /// <summary>
        /// With EndPointType set to a type derived from EndPoint, Activator calls that type's
        /// constructor with host as its only argument; without it, a plain EndPoint is made. A null
        /// host returns null.
        /// </summary>
        public static EndPoint CreateEndPoint(FrameworkElement host)
        {
            if (host == null) return null;
            var type = GetEndPointType(host);
            if (type != null)
            {
                return (EndPoint)Activator.CreateInstance(type, new object[] { host });
            }
            return new EndPoint(host);
        }

        /// <summary>
        /// AddEdgeBody and RemoveEdgeBody keep this list in step with the keys of _edgeAdorners.
        /// </summary>
        private List<Edge> _edges = null;
    }
}
