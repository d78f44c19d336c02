/*
 * Lets any FrameworkElement act as a drag-and-drop host through attached properties. Setting
 * IsDragDropHost creates a DNDmanager for the element, stores it in a read-only attached property
 * and hooks it to the element's preview mouse and drag events. Mouse press and move over the
 * top-level movable start an element drag of the current selection. On the drop side, DragEnter
 * picks a handler from the dragged data: DH_Roots for DragData, DH_Files for file drops. DragOver,
 * DragLeave and Drop then go through that handler, with _isDragActive, _isDropAllowed and _handler
 * holding the session state, and the handlers report back through the internal On* methods that
 * raise this class's events.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls;
using Prism.Dravovex.Controls;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common;
using Prism.Dravovex.Managers.Content;
using Prism.Dravovex.Managers.Selection;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using System.Runtime.CompilerServices;

namespace Prism.Dravovex.Managers.DND
{
    /// <summary>
    /// One instance exists per host, created only by IsDragDropHostChanged through the protected
    /// constructor.
    /// </summary>
    public class DNDmanager : DependencyObject
    {
        /// <summary>
        /// True from a successful DragEnter until EndDragSession. While it is set, repeated
        /// DragEnter events are ignored and DragLeave is processed.
        /// </summary>
        bool _isDragActive;

        // we have to remember if the drop is allowed, since the DropHandlers are evil. 
        // they have thier own logic for hosting, all drag state properties are set 
        // in the drophandler UpdateDropEffects and BeginDropping. Which are executed after 
        // the DragEnter event has been fired twice during drag operation. This means they simply 
        // overwrite the current drag drop state. Very evil code. 
        bool _isDropAllowed;

        // ElementDrag Related
        bool _isMouseDownForElementDrag;
        /// <summary>
        /// Set while a press or hover can start an element drag. HandleQueryCursor reads it to show
        /// the move cursor, and each mouse move clears it first.
        /// </summary>
        bool _isMouseOverValidElementDragPosition;


        /// <summary>
        /// Drop-target handler for the current drag. CreateHandler assigns it on DragEnter and
        /// EndDragSession clears it.
        /// </summary>
        DH_Base _handler;
        FrameworkElement _host;

        /// <summary>
        /// Cached by the AdornerLayer property on first non-null lookup.
        /// </summary>
        AdornerLayer _adornerLayer;
        IDataObject _dataObj;

        /// <summary>
        /// Holds the manager for a host. Only IsDragDropHostChanged writes it, through the key, so
        /// outside code can read it but not replace it.
        /// </summary>
        public static readonly DependencyPropertyKey AttachedDragDropManagerPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("AttachedDragDropManager", typeof(DNDmanager), typeof(DNDmanager),new PropertyMetadata(null));
        
        public static readonly DependencyProperty AttachedDragDropManagerProperty = AttachedDragDropManagerPropertyKey.DependencyProperty;
        public static DNDmanager GetAttachedDragDropManager(DependencyObject d)
        {
            if (d == null) { return null; }
            return d.GetValue(AttachedDragDropManagerProperty) as DNDmanager;
        }

        /// <summary>
        /// The key is public and SetIsDragging writes through it, so other code can set this
        /// read-only flag while ordinary SetValue calls cannot.
        /// </summary>
        public static readonly DependencyPropertyKey IsDraggingPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("IsDragging", typeof(bool), typeof(DNDmanager),new PropertyMetadata(false));
        
        public static readonly DependencyProperty IsDraggingProperty = IsDraggingPropertyKey.DependencyProperty;
        public static bool GetIsDragging(DependencyObject d)
        {
            if (d == null) { return false; }
            return (bool)d.GetValue(IsDraggingProperty);
        }
        public static void SetIsDragging(DependencyObject d, bool value)
        {
            if (d == null) { return; }
            d.SetValue(IsDraggingPropertyKey, value);
        }

 

        /// <summary>
        /// Switching this attached flag creates or discards the host's manager and its event
        /// wiring; see IsDragDropHostChanged.
        /// </summary>
        public static DependencyProperty IsDragDropHostProperty =DependencyProperty.RegisterAttached("IsDragDropHost", typeof(bool), typeof(DNDmanager),
            new FrameworkPropertyMetadata(false, new PropertyChangedCallback(IsDragDropHostChanged)));
        public static bool GetIsDragDropHost(DependencyObject d)
        {
            if (d == null) { return false; }
            return (bool)d.GetValue(IsDragDropHostProperty);
        }
        public static void SetIsDragDropHost(DependencyObject d, bool value)
        {
            if (d == null) { return; }
            d.SetValue(IsDragDropHostProperty, value);
        }

        /// <summary>
        /// Unhooks any existing manager before anything else, so toggling the flag never leaves two
        /// managers listening on the same element. The new delegates passed to RemoveHandler match
        /// the originals because delegate equality compares target and method. When the new value
        /// is false, manager is null at the end and the attached property is cleared.
        /// </summary>
        private static void IsDragDropHostChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DNDmanager manager = null;
            FrameworkElement el = d as FrameworkElement;

            manager = GetAttachedDragDropManager(el);
            if (manager != null)
            {
                el.RemoveHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(manager.PreviewMouseMove));
                el.RemoveHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(manager.PreviewMouseUp));
                el.RemoveHandler(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(manager.PreviewMouseDown));

                el.RemoveHandler(UIElement.PreviewDragEnterEvent, new DragEventHandler(manager.PreviewDragEnter));
                el.RemoveHandler(UIElement.PreviewDragLeaveEvent, new DragEventHandler(manager.PreviewDragLeave));
                el.RemoveHandler(UIElement.PreviewDragOverEvent, new DragEventHandler(manager.PreviewDragOver));
                el.RemoveHandler(UIElement.PreviewDropEvent, new DragEventHandler(manager.PreviewDrop));
                el.RemoveHandler(UIElement.QueryCursorEvent, new QueryCursorEventHandler(manager.HandleQueryCursor));

                DragDrop.RemovePreviewGiveFeedbackHandler(el,new GiveFeedbackEventHandler(manager.HandlePreviewGiveFeedback));
                DragDrop.RemovePreviewQueryContinueDragHandler(el, new QueryContinueDragEventHandler(manager.HandleQueryContinueDragEventHandler));

                manager = null;
            }

            bool DragDropEnabled = (bool)e.NewValue;
            if (DragDropEnabled)
            {
                manager = new DNDmanager(el);

                el.AddHandler(UIElement.PreviewMouseMoveEvent, new MouseEventHandler(manager.PreviewMouseMove), false);
                // handledEventsToo is true here only, so the mouse-down flag is still cleared when
                // another handler has already handled the release.
                el.AddHandler(UIElement.PreviewMouseUpEvent, new MouseButtonEventHandler(manager.PreviewMouseUp), true);
                el.AddHandler(UIElement.PreviewMouseDownEvent, new MouseButtonEventHandler(manager.PreviewMouseDown), false);

                el.AddHandler(UIElement.PreviewDragEnterEvent, new DragEventHandler(manager.PreviewDragEnter));
                el.AddHandler(UIElement.PreviewDragLeaveEvent, new DragEventHandler(manager.PreviewDragLeave));             
                el.AddHandler(UIElement.PreviewDragOverEvent, new DragEventHandler(manager.PreviewDragOver));                
                el.AddHandler(UIElement.PreviewDropEvent, new DragEventHandler(manager.PreviewDrop));
                el.AddHandler(UIElement.QueryCursorEvent, new QueryCursorEventHandler(manager.HandleQueryCursor), false);

                DragDrop.AddPreviewGiveFeedbackHandler(el, new GiveFeedbackEventHandler(manager.HandlePreviewGiveFeedback));
                DragDrop.AddPreviewQueryContinueDragHandler(el, new QueryContinueDragEventHandler(manager.HandleQueryContinueDragEventHandler));
            }

            // Stores the new manager, or null when drag and drop was turned off.
            el.SetValue(AttachedDragDropManagerPropertyKey,manager);
        }


        /// <summary>
        /// Defaults to true. PreviewMouseMove passes it to DH_Roots.TryInitiateSelectionDrag when
        /// an element drag starts.
        /// </summary>
        public static readonly DependencyProperty ShowDraggedContentProperty =DependencyProperty.RegisterAttached("ShowDraggedContent", typeof(bool), typeof(DNDmanager), new PropertyMetadata(true));
        
        public static bool GetShowDraggedContent(DependencyObject d)
        {
            if (d == null) { return false; }
            return (bool)d.GetValue(ShowDraggedContentProperty);
        }

        public static void SetShowDraggedContent(DependencyObject d, bool value)
        {
            if (d == null) { return; }
            d.SetValue(ShowDraggedContentProperty, value);
        }
      
        #region AllowElementDrag

        /// <summary>
        /// Defaults to true. When false, CanInitiateElementDrag refuses every element drag on the
        /// host.
        /// </summary>
        public static readonly DependencyProperty AllowElementDragProperty =
            DependencyProperty.RegisterAttached(
                "AllowElementDrag",
                typeof(bool),
                typeof(DNDmanager),
                new FrameworkPropertyMetadata(true));

        public static bool GetAllowElementDrag(DependencyObject d)
        {
            if (d == null) { return false; }
            return (bool)d.GetValue(AllowElementDragProperty);
        }

        public static void SetAllowElementDrag(DependencyObject d, bool value)
        {
            if (d == null) { return; }
            d.SetValue(AllowElementDragProperty, value);
        }

        #endregion

        public static readonly RoutedEvent DragStartedEvent =EventManager.RegisterRoutedEvent("DragStarted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DNDmanager));
        public static readonly RoutedEvent DraggedEvent =EventManager.RegisterRoutedEvent("Dragged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DNDmanager));
        public static readonly RoutedEvent DragEndedEvent =EventManager.RegisterRoutedEvent("DragEnded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DNDmanager));

        protected DNDmanager(FrameworkElement host)
        {
            _host = host;
        }

        #region Events related to Drag and Drop

        #region LmntsDragEnd

        public event LmntsHandler LmntsDragEnd;

        /// <summary>
        /// Selection points are recalculated and the host is redrawn before subscribers run, so
        /// LmntsDragEnd handlers see the updated selection.
        /// </summary>
        internal void OnRootDragEnded(LMNTS lmnts)
        {
            Selections selections = Selections.GetAttachedSelections(this._host);
            if (selections != null)            
                selections.ReCalculatePoints();

            _host.InvalidateVisual();
            if (LmntsDragEnd != null)
                LmntsDragEnd(this, lmnts);
        }

        #endregion

        #region FilesDropped
        public event StringArrayEventHandler FilesDropped;

        internal void OnFilesDragDropped(StringArrayEventArgs e)
        {
            if (FilesDropped != null)
                FilesDropped(this, e);
        }

        #endregion      

        #region WidgetTemplateDrop
        
        public event WidgetTemplateDropHandler WidgetTemplateDrop;

        internal void OnWidgetTemplateDrop(WidgetTemplatetArgs e)
        {
            if (WidgetTemplateDrop != null)
                WidgetTemplateDrop(this, e);
        }

        
        #endregion

        #region FilesDragEnter

        // Cancelable event
        public event CancelableStringArrayEventHandler FilesDragEnter;

        internal void OnFilesDragEnter(CancelableStringArrayEventArgs e)
        {
            if (FilesDragEnter != null)
                FilesDragEnter(this, e);
        }

        #endregion

        #endregion

        #region Props

        // Helper properties for Handlting the dragdrop events
        public bool IsCopying
        {
            // Modifiers must equal Control exactly. Ctrl+Shift, for example, gives false, so the
            // drag is reported as a move.
            get
            {
                return (_isDragActive &&
                    _isDropAllowed &&
                    _handler != null &&
                    Keyboard.Modifiers == ModifierKeys.Control &&
                    _handler.SupportCopy);
            }
        }

        public bool AllowDrop
        {
            // False both when no drag is active and when the handler's last InvokeDragging answer
            // refused the drop.
            get
            {
                return (_isDragActive &&
                        _isDropAllowed &&
                        _handler != null);
            }
        }

        public UIElement Host
        {
            get { return _host; }
        }

        public AdornerLayer AdornerLayer
        {
            // A null lookup result is not cached, so the lookup is repeated on the next access.
            get
            {
                if (_adornerLayer == null)
                {
                    _adornerLayer = Adorners.GetAdornerLayer(_host);
                }
                return _adornerLayer;
            }
        }

        /// <summary>
        /// If no AdornerRef is set use the Host
        /// </summary>
        public UIElement AdornerRef
        {
            get
            {
                // An AdornerRef value that is not a UIElement fails the cast and also falls back
                // to the host.
                UIElement AdRef = _host.GetValue(DependencyProperties.AdornerRefProperty) as UIElement;
                if (AdRef == null)
                {
                    AdRef = this.Host;
                }
                return AdRef;
            }
        }

        public UIElement TransformRef
        {
            get
            {
                // Same fallback as AdornerRef: a missing or non-UIElement TransformRef value
                // yields the host.
                UIElement TfRef = _host.GetValue(DependencyProperties.TransformRefProperty) as UIElement;
                if (TfRef == null)
                {
                    TfRef = this.Host;
                }
                return TfRef;
            }
        }
        #endregion

        #region Util Functions
        /// <summary>
        /// The handler is told the drag ended before the state is reset, so it can still reach this
        /// manager's session state. Calling this with no handler just clears the flags.
        /// </summary>
        void EndDragSession(DragEventArgs e)
        {
            if (_handler != null)
            {
                _handler.InvokeDragEnd(e);
            }
            _isDragActive = false;
            _isDropAllowed = false;
            _handler = null;
        }

        /// <summary>
        /// Maps the session state to the effect shown to the drag source: Copy with Ctrl alone and
        /// a copy-capable handler, Move for any other allowed drop, and None when the drop is not
        /// allowed.
        /// </summary>
        void UpdateMouseCursor(DragEventArgs e)
        {
            if (this.AllowDrop)
            {               
                    if (this.IsCopying)
                    {
                        e.Effects = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effects = DragDropEffects.Move;
                    }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            
        }

        /// <summary>
        /// DragData takes precedence over file lists. If DH_Roots.CanHandle rejects the DragData,
        /// no file check is made and null is returned. Any other data also yields null, which
        /// leaves the drag ignored.
        /// </summary>
        DH_Base CreateHandler(DragEventArgs e)
        {
            DH_Base handler = null;
            if (e.Data.GetDataPresent(typeof(DragData)))
            {
                DragData dragData = e.Data.GetData(typeof(DragData)) as DragData;

                if (DH_Roots.CanHandle(_host, dragData))
                {
                    handler = new DH_Roots(this, dragData);
                } 
            }
            else if (e.Data.GetData(DataFormats.FileDrop) != null)
            {
                handler = new DH_Files(this);
            }
            return handler;
        }

        /// <summary>
        /// Rejects the drag when there is no movable, when AllowElementDrag is off, when the
        /// pointer is over a focused text control, or when the host has no selections.
        /// </summary>
        bool CanInitiateElementDrag(MouseEventArgs e, IMovable currMovable)
        {
            if (currMovable == null) { return false; }
            if (!DNDmanager.GetAllowElementDrag(_host)) { return false; }
            if (MouseTools.IsOverFocusedTextControl(e)) { return false; }

            Selections selections = Selections.GetAttachedSelections(_host);
            if (selections == null) { return false; }

            // With a multi-item selection that contains the movable, canDragElement is false and
            // the result is true without asking the movable. For example, three items including it
            // returns true. With one item, or a movable outside the selection, the movable's own
            // CanInitiateDrag at the pointer position decides.
            bool canDragElement = selections.Count <= 1 || !selections.Contains(currMovable);
            return !canDragElement || currMovable.CanInitiateDrag(e, e.GetPosition((IInputElement)currMovable));
        }

        #endregion

        #region EventHandlers        

        /// <summary>
        /// Effects of None pass through untouched. Any other effect is marked handled, which ends
        /// routing of the feedback event here.
        /// </summary>
        private void HandlePreviewGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (e.Effects == DragDropEffects.None) { return; }
            e.Handled = true;
        }

        #region DragDrop

        /// <summary>
        /// Marked handled only while the left button alone is held and Escape is not pressed.
        /// Escape, a release or extra keys or buttons leave the event unhandled for the default
        /// handling.
        /// </summary>
        private void HandleQueryContinueDragEventHandler(object sender, QueryContinueDragEventArgs e)
        {
            if (e.EscapePressed) { return; }
            if (e.KeyStates != DragDropKeyStates.LeftMouseButton) { return; }
            e.Handled = true;
        }

        private void HandleQueryCursor(object sender, QueryCursorEventArgs e)
        {
            if (!_isMouseOverValidElementDragPosition) { return; }

            e.Cursor = Cursors.SizeAll;
            e.Handled = true;
        }

        #endregion
        #region ElementDrag

        private void PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!_isMouseDownForElementDrag) { return; }
            _isMouseDownForElementDrag = false;
        }

        /// <summary>
        /// Accepts only an unhandled single left click. The event is marked handled so elements
        /// further down the tunnel route do not process the press that may start an element drag.
        /// </summary>
        void PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.Handled) { return; }                
            if (!MouseTools.IsLeft(e) || e.ClickCount != 1) { return; }

            IMovable currMovable = ContentManager.TryGetTopLevel(_host);

            //only allow elementdrag with framework elements. Lines cannot !
            if (currMovable == null || !(currMovable is FrameworkElement)) { return; }
            if (!this.CanInitiateElementDrag(e, currMovable)) { return; }

            _isMouseOverValidElementDragPosition = true;
            _isMouseDownForElementDrag = true;
            e.Handled = true;
        }

        private void PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Reset on every move so the move cursor only shows while the checks below succeed
            // again.
            _isMouseOverValidElementDragPosition = false;
            if (e.Handled) { return; }
            
            if (_isMouseDownForElementDrag)
            {
                _isMouseOverValidElementDragPosition = true;
                e.Handled = true;
                // Keeps trying on each move while the button is held. The flag is cleared only
                // once a selection drag has actually been started.
                if (DH_Roots.TryInitiateSelectionDrag(Selections.GetAttachedSelections(_host),this,GetShowDraggedContent(_host)))
                {
                    _isMouseDownForElementDrag = false;
                }   
            }

            IMovable currMovable = ContentManager.TryGetTopLevel(_host);

            //only allow elementdrag with framework elements. Lines cannot !
            if (currMovable == null || !(currMovable is FrameworkElement)) { return; }
            // This hover check runs even after the branch above marked the event handled. With all
            // buttons up it lights the move cursor; a failed check cancels a pending element drag.
            if (CanInitiateElementDrag(e, currMovable))
            {
                if (MouseTools.AllButtonsUp(e))
                {
                    _isMouseOverValidElementDragPosition = true;
                    e.Handled = true;
                }
            }
            else _isMouseDownForElementDrag = false;
        }

        #endregion

        #region Dragging

        /// <summary>
        /// The handler performs the drop first, then EndDragSession sends it the drag-end notice
        /// and resets the session.
        /// </summary>
        void PreviewDrop(object sender, DragEventArgs e)
        {
            if (_handler == null) { return; }
            _handler.InvokeDrop(e);
            EndDragSession(e);
            e.Handled = true;
        }

        /// <summary>
        /// With no handler the drop is refused. Otherwise the handler's answer is kept in
        /// _isDropAllowed, which AllowDrop and IsCopying read when the cursor effect is chosen.
        /// </summary>
        void PreviewDragOver(object sender, DragEventArgs e)
        {
            if (_handler == null)
            {
                e.Effects = DragDropEffects.None;
                return;
            }
            _isDropAllowed = _handler.InvokeDragging(e);
            UpdateMouseCursor(e);
            e.Handled = true;
        }

        void PreviewDragLeave(object sender, DragEventArgs e)
        {
            // Leaves outside an active session are ignored. The handler's AllowLeave decides
            // whether leaving ends the session; if it does not, the session continues and the
            // cursor effect is only refreshed.
            if (!_isDragActive) { return; }
            if (_handler == null) { return; }

            if (_handler.AllowLeave(e))
            {
                e.Handled = true;
                EndDragSession(e);
                return;
            }
            UpdateMouseCursor(e);
        }

        void PreviewDragEnter(object sender, DragEventArgs e)
        {
            // The enter event is always marked handled. Once a session is active, later enters,
            // such as crossing into child elements, are skipped.
            e.Handled = true;
            if (_isDragActive) { return; }
            e.Effects = DragDropEffects.None;

            try
            {
                _handler = this.CreateHandler(e);
                if (_handler == null) { return; }

                // A refused start wipes the handler's data and type but leaves _handler assigned
                // while _isDragActive stays false, so AllowDrop is false and later cursor updates
                // report None.
                if (!_handler.InvokeDragStart(e))
                {
                    _handler.Data = null;
                    _handler.DragType = DragTypes.UnknownData;
                    return;
                }

                // Runs DragOver at once so _isDropAllowed is set on entry. The effect it computes
                // is then replaced by All.
                PreviewDragOver(Host, e);
                e.Effects = DragDropEffects.All;

                _dataObj = e.Data;
                _isDragActive = true;
            }
            catch (Exception ex)
            {
                // Exceptions are reported and not rethrown, so any state set before the failure,
                // such as _handler, stays as it was.
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.DragEnter"));
            }
        }

        #endregion

        #endregion

    }
}
