/*
 * Keeps the set of selected items for a host element and draws their shared bounds through
 * adorners. Setting the attached IsSelectionsHost flag creates a Selections instance, stores it in
 * the inherited read-only AttachedSelections property and hooks the host's preview mouse-down and
 * scroll events, so clicks add, toggle, focus or replace selected items. Items live in an ordered
 * list, whose last entry is the focused one, and in a map keyed by EID that blocks duplicates.
 * Each change grows or rebuilds the corner points, and UpdateBounds pushes the resulting rectangle
 * to the adorners, which exist only while the host is loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Prism.Runtime.Base;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Managers.Content;

namespace Prism.Dravovex.Managers.Selection
{
	public class Selections : FrameworkElement, INotifyPropertyChanged, IEnumerable<ISelectable>
    {
        #region dp

        /// <summary>
        /// Read-only attached key, so only this class can set the value, which it does in
        /// IsSelectionsHostChanged. Because the metadata inherits, descendants of a host resolve
        /// the same Selections instance through GetAttachedSelections.
        /// </summary>
        public static readonly DependencyPropertyKey AttachedSelectionsPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly("AttachedSelections",
            typeof(Selections), typeof(Selections),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits)
            );

        public static readonly DependencyProperty AttachedSelectionsProperty = AttachedSelectionsPropertyKey.DependencyProperty;

        /// <summary>
        /// Returns null for a null object, or when neither d nor any ancestor it inherits from
        /// carries a Selections.
        /// </summary>
        public static Selections GetAttachedSelections(DependencyObject d)
        {
            if (d == null)
            {
                return null;
            }
            return d.GetValue(AttachedSelectionsProperty) as Selections;
        }

        #endregion

        #region dp 1

        /// <summary>
        /// Attached flag that turns an element into a selections host; switching it on builds a
        /// fresh Selections instance instead of reusing an earlier one.
        /// </summary>
        public static DependencyProperty IsSelectionsHostProperty =
            DependencyProperty.RegisterAttached("IsSelectionsHost", typeof(bool), typeof(Selections),
            new FrameworkPropertyMetadata(false,
                new PropertyChangedCallback(IsSelectionsHostChanged)));

        /// <summary>
        /// Detaches the mouse and scroll handlers of any Selections already on the host before
        /// looking at the new value. With false, the host ends up with a null AttachedSelections.
        /// With true, the handlers are added with handledEventsToo set, so mouse-downs and scroll
        /// changes still reach this instance after a child has marked them handled.
        /// </summary>
        private static void IsSelectionsHostChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Selections selections = null;
            var host = d as FrameworkElement;
            selections = GetAttachedSelections(host);
            if (selections != null)
            {
                // RemoveHandler matches delegates by method and target, so a newly built delegate
                // for the same instance method removes the one added earlier.
                host.RemoveHandler(PreviewMouseDownEvent, new MouseButtonEventHandler(selections.Host_PreviewMouseDown));
                host.RemoveHandler(ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(selections.Host_ScrollChanged));
                selections = null;
            }
            if ((bool)e.NewValue)
            {
                selections = new Selections(host);
                host.AddHandler(PreviewMouseDownEvent, new MouseButtonEventHandler(selections.Host_PreviewMouseDown), true);
                host.AddHandler(ScrollViewer.ScrollChangedEvent, new RoutedEventHandler(selections.Host_ScrollChanged), true);
            }
            // Written in both cases, storing null when the flag was turned off.
            host.SetValue(AttachedSelectionsPropertyKey, selections);
        }

        public static bool GetIsSelectionsHost(DependencyObject d)
        {
            if (d == null)
            {
                return false;
            }
            return (bool)d.GetValue(IsSelectionsHostProperty);
        }

        public static void SetIsSelectionsHost(DependencyObject d, bool value)
        {
            if (d == null)
            {
                return;
            }
            d.SetValue(IsSelectionsHostProperty, value);
        }

        #endregion

        #region dp 2

        /// <summary>
        /// Per-item flag that AddSelection_Internal sets and RemoveSelection_Internal clears;
        /// AffectsRender makes the item re-render when it flips.
        /// </summary>
        public static DependencyProperty IsSelectedProperty =
            DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(Selections),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender)
            );

        public static bool GetIsSelected(DependencyObject d)
        {
            if (d == null)
            {
                return false;
            }
            return (bool)d.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(DependencyObject d, bool value)
        {
            if (d == null)
            {
                return;
            }
            d.SetValue(IsSelectedProperty, value);
        }

        #endregion

        #region dp 3


        /// <summary>
        /// Optional Tooltul that follows the selection's top-left corner. While no selection
        /// adorner shows it, it is kept as a logical child of the Selections instance.
        /// </summary>
        public static DependencyProperty SelectionsTooltulProperty =
            DependencyProperty.RegisterAttached("SelectionsTooltul", typeof(Tooltul), typeof(Selections),
            new FrameworkPropertyMetadata(null,
                new PropertyChangedCallback(SelectionsTooltulChanged)));

        /// <summary>
        /// Looks up the Selections attached to d, so the host flag has to be set before this
        /// property. Moves the logical child and the CustomParentBounds subscription from the old
        /// Tooltul to the new one.
        /// </summary>
        private static void SelectionsTooltulChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Selections selections = GetAttachedSelections(d);
            if (e.OldValue != null)
            {
                selections.RemoveLogicalChild(e.OldValue);
                ((Tooltul)e.OldValue).CustomParentBounds -= new RoutedRectHandler(selections.TooltulAdorner_DetermineCustomParentBounds);
            }
            if (e.NewValue != null)
            {
                selections.AddLogicalChild(e.NewValue);
                ((Tooltul)e.NewValue).CustomParentBounds += new RoutedRectHandler(selections.TooltulAdorner_DetermineCustomParentBounds);
            }
        }

        /// <summary>
        /// Answers every CustomParentBounds request with a zero-size rectangle at the origin and
        /// marks the event handled so no later handler answers it.
        /// </summary>
        void TooltulAdorner_DetermineCustomParentBounds(object sender, RoutedRectEventArgs args)
        {
            args.Rectangle = new Rect(0, 0, 0, 0);
            args.Handled = true;
        }

        public static Tooltul GetSelectionsTooltul(DependencyObject d)
        {
            if (d == null)
            {
                return null;
            }
            return d.GetValue(SelectionsTooltulProperty) as Tooltul;
        }

        public static void SetSelectionTooltul(DependencyObject d, Tooltul value)
        {
            if (d == null)
            {
                return;
            }
            d.SetValue(SelectionsTooltulProperty, value);
        }

        #endregion

        #region re

        public static readonly RoutedEvent IsSelectedChangedEvent =
            EventManager.RegisterRoutedEvent("IsSelectedChanged",
            RoutingStrategy.Bubble, typeof(RoutedGenericHandler<bool>), typeof(Selections));

        /// <summary>
        /// Raised with the current list as payload after adds and removals, and with an empty list
        /// after Clear.
        /// </summary>
        public static RoutedEvent SelectionChangedEvent =
            EventManager.RegisterRoutedEvent("SelectionChanged",
            RoutingStrategy.Bubble, typeof(SelectionHandler),
            typeof(Selections));

        /// <summary>
        /// Raised whenever the last list entry may have changed; the payload is FocusedSelection,
        /// which is null for an empty selection.
        /// </summary>
        public static RoutedEvent FocusedSelectionChangedEvent =
            EventManager.RegisterRoutedEvent("FocusedSelectionChanged",
            RoutingStrategy.Bubble, typeof(SelectionHandler),
            typeof(Selections));

        #endregion

        #region pc

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Static and shared by all instances, since the property names never change.
        /// </summary>
        private static PropertyChangedEventArgs _isEmptyArgs = new PropertyChangedEventArgs("IsEmpty");
        private static PropertyChangedEventArgs _focusedSelectionArgs = new PropertyChangedEventArgs("FocusedSelection");

        private void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Notifies bindings first, then raises the routed FocusedSelectionChangedEvent from this
        /// element.
        /// </summary>
        private void OnFocusedSelectionChanged(SelectionArgs e)
        {
            OnPropertyChanged(_focusedSelectionArgs);
            RaiseEvent(e);
        }
        private void OnSelectionChanged(SelectionArgs e)
        {
            RaiseEvent(e);
        }

        #endregion

        #region re handlers

        public event SelectionHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

        public event SelectionHandler FocusedSelectionChanged
        {
            add { AddHandler(FocusedSelectionChangedEvent, value); }
            remove { RemoveHandler(FocusedSelectionChangedEvent, value); }
        }

        #endregion

        #region fields

        /// <summary>
        /// Element the flag was set on; it supplies Loaded and Unloaded, the visible rectangle, the
        /// Tooltul and the adorner and transform references.
        /// </summary>
        private FrameworkElement _host;
        /// <summary>
        /// Filled lazily by the AdornerLayer property and then kept.
        /// </summary>
        private AdornerLayer _adornerLayer;
        /// <summary>
        /// Both adorners are created by AddAdorners only while the host is loaded, and dropped by
        /// RemoveAdorners or when the last item leaves.
        /// </summary>
        private SelectionsAdorner _adorner;
        private ContentAdorner<Tooltul> _tooltulAdorner;

        #endregion

        #region ctors

        /// <summary>
        /// Protected, so instances come from IsSelectionsHostChanged. The Loaded and Unloaded
        /// subscriptions recreate or drop the adorners as the host enters and leaves the tree,
        /// while the selection itself is kept.
        /// </summary>
        protected Selections(FrameworkElement host)
        {
            _host = host;
            _list = new List<ISelectable>();
            _map = new Dictionary<string, ISelectable>();

            _host.Loaded += HandleLoaded;
            _host.Unloaded += HandleUnloaded;
        }

        #endregion

        #region props

        public ISelectable this[int index]
        {
            get
            {
                return _list[index];
            }
        }

        public bool IsEmpty
        {
            get
            {
                return _list.Count == 0;
            }
        }

        /// <summary>
        /// Builds a new LMNTS on every call holding only the LMNT items, in selection order, with
        /// capacity for the whole list.
        /// </summary>
        public LMNTS LMNTS
        {
            get
            {
                LMNTS lmnts = new LMNTS(_list.Count);
                for (int i = 0; i < _list.Count; i++)
                {
                    if (_list[i] is LMNT)
                    {
                        lmnts.Add(_list[i] as LMNT);
                    }
                }
                return lmnts;
            }
        }

        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Element the adorners are built on: the host's AdornerRef value when set, otherwise the
        /// host itself.
        /// </summary>
        public UIElement AdornerRef
        {
            get
            {
                var adornerRef = _host.GetValue(DependencyProperties.AdornerRefProperty) as UIElement;
                if (adornerRef == null)
                {
                    adornerRef = _host;
                }
                return adornerRef;
            }
        }

        /// <summary>
        /// Element whose adorner layer is used: the host's TransformRef value when set, otherwise
        /// the host.
        /// </summary>
        public UIElement TransformRef
        {
            get
            {
                var transformRef = _host.GetValue(DependencyProperties.TransformRefProperty) as UIElement;
                if (transformRef == null)
                {
                    transformRef = _host;
                }
                return transformRef;
            }
        }

        /// <summary>
        /// Normalizes the two corners into a rectangle, so corners (50,40) and (10,20) give
        /// Rect(10,20,40,20). While the corners are still NaN the rectangle's values are NaN, which
        /// SelectionsExists and SelectionsAdorner.OnRender test for.
        /// </summary>
        public Rect Bounds
        {
            get
            {
                double left = Math.Min(_bottomRight.X, _topleft.X);
                double top = Math.Min(_bottomRight.Y, _topleft.Y);
                double width = Math.Abs(_bottomRight.X - _topleft.X);
                double height = Math.Abs(_bottomRight.Y - _topleft.Y);
                return new Rect(left, top, width, height);
            }
        }

        /// <summary>
        /// The list order makes the most recently added or refocused item the focused one.
        /// </summary>
        public ISelectable FocusedSelection
        {
            get
            {
                if (IsEmpty)
                {
                    return null;
                }
                return _list[_list.Count - 1];
            }
        }

        /// <summary>
        /// Resolved once from TransformRef and kept for the rest of this instance's life.
        /// </summary>
        public AdornerLayer AdornerLayer
        {
            get
            {
                if (_adornerLayer == null)
                {
                    _adornerLayer = Adorners.GetAdornerLayer(TransformRef);
                }
                return _adornerLayer;
            }
        }

        #endregion

        #region methods

        public IEnumerable<T> OfType<T>()
        {
            return _list.OfType<T>();
        }

        /// <summary>
        /// True once at least one item with non-zero width and height has been folded into the
        /// corners.
        /// </summary>
        public bool SelectionsExists()
        {
            return !Points.IsNan(_topleft) && !Points.IsNan(_bottomRight);
        }
        
        /// <summary>
        /// Goes by EID, so another object with the same EID counts as contained.
        /// </summary>
        public bool Contains(ISelectable element)
        {
            return _map.ContainsKey(element.EID);
        }

        /// <summary>
        /// False for a single selected item even when it is that item; otherwise a plain list
        /// lookup.
        /// </summary>
        public bool IsExistsInMultiSelection(ISelectable element)
        {
            if (_list.Count < 2)
            {
                return false;
            }
            return _list.Contains(element);
        }

        /// <summary>
        /// Counts items by runtime type, so two of type A and one of type B give {A: 2, B: 1}.
        /// </summary>
        public Dictionary<Type, int> CountByType()
        {
            int value;
            Dictionary<Type, int> map = new Dictionary<Type, int>();
            foreach (var selectedElem in _list)
            {
                if (!map.TryGetValue(selectedElem.GetType(), out value))
                {
                    value = 0;
                }
                map[selectedElem.GetType()] = value + 1;
            }
            return map;
        }

        #endregion

        #region IEnumerable

        public IEnumerator<ISelectable> GetEnumerator()
        {
            return ((IEnumerable<ISelectable>)_list).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((System.Collections.IEnumerable)_list).GetEnumerator();
        }

        #endregion

        #region insertion / deleteion

        /// <summary>
        /// Null and already focused items are ignored, and an unselected item is added, which
        /// focuses it because Add appends. A selected item only changes place in the list, so the
        /// corners stay as they are and just the adorner layer is refreshed.
        /// </summary>
        public void GiveFocusTo(ISelectable element)
        {
            if (element == null)
            {
                return;
            }
            if (element == FocusedSelection)
            {
                return;
            }
            if (!_map.ContainsKey(element.EID))
            {
                Add(element);
                return;
            }
            _list.Remove(element);
            // Inserting at Count appends, making the item the last entry and therefore
            // FocusedSelection.
            _list.Insert(_list.Count, element);
            if (_host.IsLoaded)
            {
                AdornerLayer.Update(AdornerRef);
            }
            OnFocusedSelectionChanged(new SelectionArgs(element,
                FocusedSelectionChangedEvent, this));
        }

        /// <summary>
        /// Returns true when the item was selected and is now removed, false when it was added or
        /// was null.
        /// </summary>
        public bool Toggle(ISelectable element)
        {
            if (element == null)
            {
                return false;
            }
            var toggle = Contains(element);
            if (toggle)
            {
                Remove(element);
            }
            else
            {
                Add(element);
            }
            return toggle;
        }

        /// <summary>
        /// Skips items whose EID is already mapped, including repeats inside elements itself.
        /// Events and adorner creation run once after the loop and only if something was added; the
        /// IsEmpty notice is raised only when the selection started empty.
        /// </summary>
        public void Add(IEnumerable<ISelectable> elements)
        {
            if (elements == null)
            {
                return;
            }
            var changed = false;
            var empty = IsEmpty;
            foreach (var element in elements)
            {
                if (_map.ContainsKey(element.EID))
                {
                    continue;
                }
                changed = true;
                AddSelection_Internal(element);
                // False defers the adorner update; AddAdorners pushes the final bounds once after
                // the loop.
                ReCalculateOnAddition(element, false);
            }
            if (changed)
            {
                OnSelectionChanged(new SelectionArgs(_list,
                    SelectionChangedEvent, this));
                if (empty)
                {
                    OnPropertyChanged(_isEmptyArgs);
                }
                OnFocusedSelectionChanged(new SelectionArgs(FocusedSelection,
                    FocusedSelectionChangedEvent, this));
                AddAdorners();
            }
        }

        /// <summary>
        /// A null item clears the selection instead of starting a new one.
        /// </summary>
        public void Restart(ISelectable element)
        {
            if (element == null)
            {
                Clear(); return;
            }
            Restart(Prism.Runtime.Base.Tools.Collections.CreateList<ISelectable>(element));
        }

        /// <summary>
        /// Drops the old items without raising events, then lets Add report the new set, so
        /// listeners get a single SelectionChanged for the new items. FocusedSelectionChanged is
        /// raised at the end in every case.
        /// </summary>
        public void Restart(IEnumerable<ISelectable> elements)
        {
            if (elements == null)
            {
                Clear(); return;
            }
            var isEmpty = IsEmpty;
            // True removes every item through RemoveSelection_Internal, which also drops the
            // adorners when the list becomes empty.
            ResetPoints(true, false);
            Add(elements);
            if (isEmpty && !IsEmpty)
            {
                OnPropertyChanged(_isEmptyArgs);
            }
            OnFocusedSelectionChanged(new SelectionArgs(FocusedSelection,
                FocusedSelectionChangedEvent, this));
        }

        public void Add(ISelectable element)
        {
            if (element == null)
            {
                return;
            }
            Add(Prism.Runtime.Base.Tools.Collections.CreateList<ISelectable>(element));
        }

        /// <summary>
        /// Events fire only if something was selected, with an empty list as the SelectionChanged
        /// payload and a null focused selection.
        /// </summary>
        public void Clear()
        {
            var empty = IsEmpty;
            ResetPoints(true, false);
            RemoveAdorners();
            if (!empty)
            {
                OnSelectionChanged(new SelectionArgs(new List<ISelectable>(0),
                    SelectionChangedEvent, this));
                OnPropertyChanged(_isEmptyArgs);
                OnFocusedSelectionChanged(new SelectionArgs(FocusedSelection,
                    FocusedSelectionChangedEvent, this));
            }
        }

        public void Remove(ISelectable element)
        {
            if (element == null)
            {
                return;
            }
            Remove(Prism.Runtime.Base.Tools.Collections.CreateList<ISelectable>(element));
        }

        /// <summary>
        /// RemoveSelection_Internal ignores items that are not selected, yet the change events are
        /// raised after the loop whatever happened. The corners are rebuilt from the remaining
        /// items, because a shrinking set cannot be derived from the old corners.
        /// </summary>
        public void Remove(IEnumerable<ISelectable> elements)
        {
            if (elements == null)
            {
                return;
            }
            var empty = IsEmpty;
            foreach (var element in elements)
            {
                RemoveSelection_Internal(element);
            }
            ReCalculatePoints();
            OnSelectionChanged(new SelectionArgs(_list,
                SelectionChangedEvent, this));
            if (!empty && IsEmpty)
            {
                OnPropertyChanged(_isEmptyArgs);
            }
            OnFocusedSelectionChanged(new SelectionArgs(FocusedSelection,
                FocusedSelectionChangedEvent, this));
        }

        /// <summary>
        /// Resets the corners to NaN without touching the list, folds every remaining item back in,
        /// then updates the adorners once. Runs when an item moves or resizes, after removals and
        /// through TryInvalidate.
        /// </summary>
        internal void ReCalculatePoints()
        {
            ResetPoints(false, false);
            for (var i = 0; i < _list.Count; i++)
            {
                ReCalculateOnAddition(_list[i], false);
            }
            UpdateBounds(Bounds);
        }

        /// <summary>
        /// Entry point for code that holds only the host or a descendant; does nothing when no
        /// Selections is attached.
        /// </summary>
        public static void TryInvalidate(UIElement host)
        {
            var selections = GetAttachedSelections(host);
            if (selections == null)
            {
                return;
            }
            selections.ReCalculatePoints();
        }

        public static bool IsHosting(UIElement host)
        {
            return GetAttachedSelections(host) != null;
        }

        /// <summary>
        /// The list keeps the order whose last entry is focused, and the map gives lookup by EID;
        /// AddSelection_Internal and RemoveSelection_Internal change both together.
        /// </summary>
        private List<ISelectable> _list;
        private Dictionary<String, ISelectable> _map;

        /// <summary>
        /// NaN corners stand for no item with an area folded in yet.
        /// </summary>
        private Point _topleft = Points.NanPoint;
        private Point _bottomRight = Points.NanPoint;

        /// <summary>
        /// Always takes index 0 because each removal shifts the list; going through
        /// RemoveSelection_Internal also unhooks handlers and clears IsSelected. updateAdorners
        /// pushes a zero-size rectangle at the origin.
        /// </summary>
        private void ResetPoints(bool clearSelection, bool updateAdorners)
        {
            if (clearSelection)
            {
                while (_list.Count > 0)
                {
                    RemoveSelection_Internal(_list[0]);
                }
            }
            _topleft = Points.NanPoint;
            _bottomRight = Points.NanPoint;
            if (updateAdorners)
            {
                UpdateBounds(new Rect(0, 0, 0, 0));
            }
        }

        /// <summary>
        /// Grows the corners to cover the item's bounds, and a NaN coordinate takes the item's
        /// value directly. Items with zero width or height are skipped. Example: corners
        /// (10,20)-(50,40) and an item at (5,30) sized 20x20 give corners (5,20)-(50,50).
        /// </summary>
        private void ReCalculateOnAddition(ISelectable element, bool updateUI)
        {
            var bounds = element.Bounds;
            if (bounds.Width == 0 || bounds.Height == 0)
            {
                return;
            }
            if (Double.IsNaN(_topleft.X) || bounds.X < _topleft.X)
            {
                _topleft.X = bounds.X;
            }
            if (Double.IsNaN(_topleft.Y) || bounds.Y < _topleft.Y)
            {
                _topleft.Y = bounds.Y;
            }
            if (Double.IsNaN(_bottomRight.X) || bounds.Right > _bottomRight.X)
            {
                _bottomRight.X = bounds.Right;
            }
            if (Double.IsNaN(_bottomRight.Y) || bounds.Bottom > _bottomRight.Y)
            {
                _bottomRight.Y = bounds.Bottom;
            }
            if (updateUI)
            {
                UpdateBounds(Bounds);
            }
        }

        /// <summary>
        /// Sizes the selection adorner to the bounds and moves the Tooltul adorner to their
        /// top-left corner; an adorner that does not exist is skipped.
        /// </summary>
        private void UpdateBounds(Rect bounds)
        {
            if (_adorner != null)
            {
                _adorner.Rect = bounds;
            }
            if (_tooltulAdorner != null)
            {
                _tooltulAdorner.Offset = bounds.Location;
            }
        }

        /// <summary>
        /// Does nothing while the host is unloaded; HandleLoaded calls it again later. The Tooltul
        /// is closed and removed from this element's logical children before it is wrapped, because
        /// an element can have only one logical parent, and it reopens once loaded inside the
        /// adorner.
        /// </summary>
        private void AddAdorners()
        {
            if (!_host.IsLoaded)
            {
                return;
            }
            if (_adorner == null)
            {
                _adorner = new SelectionsAdorner(AdornerRef);
                AdornerLayer.Add(_adorner);
            }

            Tooltul tooltul = null;
            if (_tooltulAdorner == null)
            {
                tooltul = GetSelectionsTooltul(_host);
                if (tooltul != null)
                {
                    if (tooltul.IsOpen)
                    {
                        tooltul.IsOpen = false;
                    }
                    RemoveLogicalChild(tooltul);
                    _tooltulAdorner = new ContentAdorner<Tooltul>(AdornerRef, tooltul);
                    tooltul.Loaded += HandleTooltulLoaded;
                    AdornerLayer.Add(_tooltulAdorner);
                }
            }
            UpdateBounds(Bounds);
        }

        /// <summary>
        /// Unsubscribes before opening, so this runs once for each time the Tooltul is wrapped.
        /// </summary>
        private void HandleTooltulLoaded(object sender, RoutedEventArgs e)
        {
            _tooltulAdorner.Child.Loaded -= HandleTooltulLoaded;
            _tooltulAdorner.Child.IsOpen = true;
        }

        /// <summary>
        /// Undoes AddAdorners: the Tooltul is taken out of its ContentAdorner and made a logical
        /// child of this element again, so the next AddAdorners can wrap it.
        /// </summary>
        private void RemoveAdorners()
        {
            if (_adorner != null)
            {
                AdornerLayer.Remove(_adorner);
                _adorner = null;
            }
            if (_tooltulAdorner != null)
            {
                _tooltulAdorner.Child = null;
                AdornerLayer.Remove(_tooltulAdorner);
                _tooltulAdorner = null;
                AddLogicalChild(GetSelectionsTooltul(_host));
            }
        }

        /// <summary>
        /// Hooks the item's size and location changes so the corners follow it. Dictionary.Add
        /// throws on a duplicate EID, which is why callers check the map first.
        /// </summary>
        private void AddSelection_Internal(ISelectable element)
        {
            element.AddHandler(SizeChangedEvent, new RoutedEventHandler(HandleElementSizeChanged));
            element.AddHandler(LMNT.LocationChangedEvent, new RoutedGenericHandler<Point>(HandleElementLocationChanged));
            SetIsSelected(element as DependencyObject, true);
            _list.Add(element);
            _map.Add(element.EID, element);
        }

        /// <summary>
        /// Null and unselected items are ignored. When the last item leaves, the adorners are
        /// removed at once.
        /// </summary>
        private void RemoveSelection_Internal(ISelectable element)
        {
            if (element == null || !_map.ContainsKey(element.EID))
            {
                return;
            }
            SetIsSelected(element as DependencyObject, false);
            element.RemoveHandler(SizeChangedEvent, new RoutedEventHandler(HandleElementSizeChanged));
            element.RemoveHandler(LMNT.LocationChangedEvent, new RoutedGenericHandler<Point>(HandleElementLocationChanged));
            _list.Remove(element);
            _map.Remove(element.EID);
            if (_list.Count == 0)
            {
                RemoveAdorners();
            }
        }

        /// <summary>
        /// Rebuilds the corners from all items and asks the host to measure again.
        /// </summary>
        private void HandleElementSizeChanged(object sender, RoutedEventArgs e)
        {
            ReCalculatePoints();
            _host.InvalidateMeasure();
        }

        private void HandleElementLocationChanged(object sender, RoutedGenericArgs<Point> e)
        {
            ReCalculatePoints();
            _host.InvalidateMeasure();
        }

        #endregion

        #region event handlers

        /// <summary>
        /// Redraws the selection rectangle after scrolling; nothing happens for an empty selection
        /// or an unloaded host.
        /// </summary>
        private void Host_ScrollChanged(object sender, RoutedEventArgs e)
        {
            if (IsEmpty)
            {
                return;
            }
            if (!_host.IsLoaded)
            {
                return;
            }
            _adorner.InvalidateVisual();
        }

        /// <summary>
        /// Throws when the host has no ContentManager. Ignores clicks outside VisibleRect, clicks
        /// starting a KineticScroll gesture with modifiers held, and clicks on the Tooltul.
        /// Otherwise, empty space clears the selection unless Control is held, Control toggles the
        /// item under the cursor, a selected item gets focus, and any other item replaces the
        /// selection.
        /// </summary>
        private void Host_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var manager = ContentManager.TryExtractFrom(_host);
            if (manager == null)
            {
                throw new InvalidOperationException("Cannot Preview Mouse Down for Selection when ContentManager isn't attached to hosting UIElement");
            }
            // Edges of the visible rectangle count as inside.
            var visiblerect = (Rect)_host.GetValue(DependencyProperties.VisibleRectProperty);
            var position = MouseTools.GetPosition(_host);
            if (position.X < visiblerect.X || position.Y < visiblerect.Y ||
                position.Y > visiblerect.Bottom || position.X > visiblerect.Right)
            {
                /// @ mouse is not in visible area of content manager
                return;
            }
            var kineticScroll = _host.GetBehavior<KineticScroll>();
            if (Keyboard.Modifiers != ModifierKeys.None && kineticScroll != null && kineticScroll.IsInitiating(Keyboard.Modifiers, e.ChangedButton))
            {
                return;
            }
            if (_tooltulAdorner != null && _tooltulAdorner.IsMouseOver)
            {
                return;
            }
            var selectable = manager.TopLevelUnderCursor;
            // Exact match, so Control combined with another modifier does not count.
            var isControlKeyHeld = Keyboard.Modifiers == ModifierKeys.Control;
            if (selectable == null && isControlKeyHeld)
            {
                return;
            }
            if (selectable == null)
            {
                Clear();
                return;
            }
            if (isControlKeyHeld)
            {
                Toggle(selectable);
                return;
            }
            if (Contains(selectable))
            {
                GiveFocusTo(selectable);
                return;
            }
            Restart(selectable);
        }

        /// <summary>
        /// Only the adorners go away; the selected items stay for the next load.
        /// </summary>
        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            if (IsEmpty)
            {
                return;
            }
            RemoveAdorners();
        }

        /// <summary>
        /// Restores the adorners for a selection kept across an unload.
        /// </summary>
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            if (IsEmpty)
            {
                return;
            }
            AddAdorners();
        }

        #endregion
    }
}
