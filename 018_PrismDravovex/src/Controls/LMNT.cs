/*
 * Hosts one piece of content as a box positioned on a Canvas, and keeps that box's position and
 * size in step with a vmLmnt model through two-way bindings. While a drag or a scale runs,
 * DNDmanager or Scaler flips an attached flag. OnPropertyChanged picks that up, cuts the model
 * bindings and lets the element move on its local values. When the gesture ends, the final bounds
 * are written back into the model and the bindings are restored. Content and element are also tied
 * together: the element follows the content's size changes and takes its min/max limits, while
 * sized content follows the element's actual size.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Input;
using Prism.Dravovex;
using Prism.Dravovex.ViewModels;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex.Interfaces;
using Prism.Dravovex.Managers.DND;
using Prism.Dravovex.Managers.Scaling;
using Prism.Dravovex.Managers.Selection;
using System.Windows.Markup;
using Prism.Runtime.Base;
using System.Windows.Media.Effects;

namespace Prism.Dravovex.Controls
{
    /// <summary>
    /// Canvas element that can be moved, scaled and selected, and that carries an EID. Its
    /// Canvas.Left/Top and Width/Height are driven by Model outside of gestures and by local values
    /// during them.
    /// </summary>
    public class LMNT : ContentControl, IMovable, ISelectable, IHaveEID, IScalable, IInputElement, IHaveDimensions
    {
        /// <summary>
        /// Width in pixels of the edge band shared by both hit tests. CanInitiateDrag refuses drags
        /// inside this band, and GetCurrentScale reports resize handles within this distance either
        /// side of an edge.
        /// </summary>
        public const int ResizePadding = 4;
        /// <summary>
        /// Tunnelling event that CanInitiateDrag raises on the content, so the content can permit
        /// or veto a drag by handling it.
        /// </summary>
        public static readonly RoutedEvent AllowDragEvent = EventManager.RegisterRoutedEvent(
                                       "AllowDrag", RoutingStrategy.Tunnel, typeof(AllowDragHandler), typeof(FrameworkElement));
        public event AllowDragHandler AllowDrag
        {
            add { AddHandler(AllowDragEvent, value); }
            remove { RemoveHandler(AllowDragEvent, value); }
        }
        #region DND

        #region DND Events

        public event RoutedEventHandler DragStarted
        {
            add { AddHandler(DNDmanager.DragStartedEvent, value); }
            remove { RemoveHandler(DNDmanager.DragStartedEvent, value); }
        }
        public event RoutedEventHandler Dragged
        {
            add { AddHandler(DNDmanager.DraggedEvent, value); }
            remove { RemoveHandler(DNDmanager.DraggedEvent, value); }
        }
        public event RoutedEventHandler DragEnded
        {
            add { AddHandler(DNDmanager.DragEndedEvent, value); }
            remove { RemoveHandler(DNDmanager.DragEndedEvent, value); }
        }

        #endregion

        #region On DND Events
        /// <summary>
        /// Called from OnPropertyChanged whenever DNDmanager's IsDragging attached value changes on
        /// this element. A true value starts the drag sequence and a false value ends it.
        /// </summary>
        protected virtual void OnIsDraggingChanged()
        {
            if (DNDmanager.GetIsDragging(this))
            {
                OnDragStarted();
            }
            else
            {
                OnDragEnded();
            }
        }
        /// <summary>
        /// The order matters here. ClearModelBindings first copies model.Bounds into the local
        /// values, then LoadDataFromModel sets X, Y, Width and Height again. For the rest of the
        /// drag, the element moves without pushing every step into the model.
        /// </summary>
        protected virtual void OnDragStarted()
        {
            ClearModelBindings(Model);
            LoadDataFromModel(Model);
            RaiseEvent(new RoutedEventArgs(DNDmanager.DragStartedEvent, this));
        }
        /// <summary>
        /// Re-measures the parent on each move so a container that sizes itself from its children's
        /// positions can adjust, then raises Dragged.
        /// </summary>
        protected virtual void OnDragged()
        {
            FrameworkElement parent = VisualTreeHelper.GetParent(this) as FrameworkElement;
            if (parent != null)
            {
                parent.InvalidateMeasure();
            }

            RaiseEvent(new RoutedEventArgs(DNDmanager.DraggedEvent, this));
        }
        protected virtual void OnDragEnded()
        {
            // The model must receive the local bounds before the two-way bindings are restored.
            // Setting a binding first copies source to target, so the reverse order would snap the
            // element back to its pre-drag values.
            LoadDataToModel(Model);
            SetModelBindings(Model);

            FrameworkElement parent = VisualTreeHelper.GetParent(this) as FrameworkElement;
            if (parent != null)
            {
                parent.InvalidateMeasure();
            }

            RaiseEvent(new RoutedEventArgs(DNDmanager.DragEndedEvent, this));
        }

        #endregion

        #endregion

        #region Keyboard Nudge

        private bool _isInKeyboardMoveProcess  = false;
        public bool IsInKeyboardMoveProcess { get { return this._isInKeyboardMoveProcess; } }

        #endregion
        #region Drag Helper

        /// <summary>
        /// Determines whether a drag can be initiated at the coordinates provided
        /// 
        /// Test is as follows:
        ///     - This must be a root element
        ///     - If the content handles the AllowDrag event, its AllowDrag answer is used
        ///     - Otherwise the X and Y must be outside the Resize Padding
        /// </summary>
        /// <param name="mousepos"></param>
        /// <returns></returns>
        public virtual bool CanInitiateDrag(MouseEventArgs e, Point mousepos)
        {
            // IsRootLmnt has a protected setter and is false unless a derived class sets it, so
            // only such elements can start a drag.
            if (!IsRootLmnt) return false;

            // The event is raised on the content rather than on this element. The padding test
            // below is used only if no content handler marks it Handled.
            AllowDragArgs dargs = new AllowDragArgs(mousepos, LMNT.AllowDragEvent, this);

            if (this.Content != null && this.Content is FrameworkElement)
            {
                (this.Content as FrameworkElement).RaiseEvent(dargs);
            }

            if (dargs.Handled)
            {
                return dargs.AllowDrag;
            }

            // Example: with ActualWidth 100 and ActualHeight 50, a drag starts only for 4 < X < 96
            // and 4 < Y < 46. The outer band is left for resize handles.
            return mousepos.X > ResizePadding
                && mousepos.Y > ResizePadding
                && mousepos.X < ActualWidth - ResizePadding 
                && mousepos.Y < ActualHeight - ResizePadding;
        }

        /// <summary>
        /// Notifies the object that it has been dragged to a new location
        /// </summary>
        /// <param name="newLocation"></param>
        public void OnDragged(Point newLocation)
        {
            // Delegates to the protected OnDragged, which re-measures the parent and raises
            // Dragged. The position itself arrives through the Canvas.Left/Top values.
            OnDragged();
        }
        #endregion

        #region Scale

        #region IScalable Members

        #region Scale Related Events

        public event RoutedEventHandler ScaleStarted
        {
            add { AddHandler(Scaler.ScaleStartedEvent, value); }
            remove { RemoveHandler(Scaler.ScaleStartedEvent, value); }
        }
        public event RoutedEventHandler Scaled
        {
            add { AddHandler(Scaler.ScaledEvent, value); }
            remove { RemoveHandler(Scaler.ScaledEvent, value); }
        }
        public event RoutedEventHandler ScaleEnded
        {
            add { AddHandler(Scaler.ScaleEndedEvent, value); }
            remove { RemoveHandler(Scaler.ScaleEndedEvent, value); }
        }

        #endregion

        /// <summary>
        /// Called from OnPropertyChanged when Scaler's IsScaling attached value changes. This
        /// mirrors the drag sequence.
        /// </summary>
        protected virtual void OnIsScalingChanged()
        {
            if (Scaler.GetIsScaling(this))
            {
                OnScaleStarted();
            }
            else
            {
                OnScaleEnded();
            }
        }

        /// <summary>
        /// Unlike a drag start, only the bindings are cleared here. The model's bounds are still
        /// copied locally by ClearModelBindings before they detach.
        /// </summary>
        protected virtual void OnScaleStarted()
        {
            ClearModelBindings(Model);
            RaiseEvent(new RoutedEventArgs(Scaler.ScaleStartedEvent, this));
        }

        protected virtual void OnScaled()
        {
            RaiseEvent(new RoutedEventArgs(Scaler.ScaledEvent, this));
        }

        /// <summary>
        /// Same order as at drag end: write the bounds into the model, then rebind, so the
        /// rebinding does not pull stale model values.
        /// </summary>
        protected virtual void OnScaleEnded()
        {
            LoadDataToModel(Model);
            SetModelBindings(Model);
            RaiseEvent(new RoutedEventArgs(Scaler.ScaleEndedEvent, this));
        }

        /// <summary>
        /// Set the width and height of the underlying object
        /// and the location of this object
        /// </summary>
        /// <param name="newBounds"></param>
        public virtual void OnScaled(Rect newBounds)
        {
            // Size goes to the content when it is a FrameworkElement, and otherwise to this
            // element. Resized content reaches the element through HandleContentSizeChange. The
            // comparisons use this element's Width and Height, while position is always set on
            // this element.
            FrameworkElement ele = this;
            if (this.Content is FrameworkElement)
            {
                ele = this.Content as FrameworkElement;
            }
            if (newBounds.Width != Width)
            {
                ele.Width = newBounds.Width;
            }
            if (newBounds.Height != Height)
            {
                ele.Height = newBounds.Height;
            }
            if (newBounds.X != X)
            {
                X = newBounds.X;
            }
            if (newBounds.Y != Y)
            {
                Y = newBounds.Y;
            }
            OnScaled();
        }

        #endregion

        /// <summary>
        /// Determine scalekind currently be hovered over by a mouse
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public virtual ScaleType GetCurrentScale(Point position)
        {
            // The horizontal and vertical tests are independent and OR their flags together, so
            // corners combine. Example with ActualWidth 100 and ActualHeight 50: at (2, 48), X
            // lies in [-4, 4] and Y in (-4, 54), which gives Left; Y lies in [46, 54] and X in
            // (-4, 104), which adds Bottom. The result is Left|Bottom. The else-if makes Left win
            // over Right, and Top over Bottom, when both bands overlap on a box 8 pixels or
            // smaller.
            ScaleType toRet = ScaleType.None;
            if (position.X <= ResizePadding && position.X >= -ResizePadding
                && position.Y > -ResizePadding
                && position.Y < ActualHeight + ResizePadding)
            {
                toRet |= ScaleType.Left;
            }
            else if (position.X >= ActualWidth - ResizePadding && position.X <= ActualWidth + ResizePadding
                && position.Y > -ResizePadding
                && position.Y < ActualHeight + ResizePadding)
            {
                toRet |= ScaleType.Right;
            }

            if (position.Y <= ResizePadding && position.Y >= -ResizePadding
                && position.X > -ResizePadding
                && position.X < ActualWidth + ResizePadding)
            {
                toRet |= ScaleType.Top;
            }
            else if (position.Y >= ActualHeight - ResizePadding && position.Y <= ActualHeight + ResizePadding
                && position.X > -ResizePadding
                && position.X < ActualWidth + ResizePadding)
            {
                toRet |= ScaleType.Bottom;
            }

            return toRet;
        }
        #endregion

        #region Model

        public vmLmnt Model
        {
            get { return (vmLmnt)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        /// <summary>
        /// Replacing Model clears the bindings to the old model and then loads and binds the new
        /// one. A null on either side is skipped by the null checks in the helpers.
        /// </summary>
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model", typeof(vmLmnt), typeof(LMNT), new PropertyMetadata(null, HandleModelChanged));
        private static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            LMNT lmnt = d as LMNT;

            lmnt.DettachModel(e.OldValue as vmLmnt);
            lmnt.AttachModel(e.NewValue as vmLmnt);
        }

        /// <summary>
        /// Values are copied before binding, so the element already shows the model's box when the
        /// two-way bindings take over.
        /// </summary>
        private void AttachModel(vmLmnt model)
        {
            LoadDataFromModel(model);
            SetModelBindings(model);
        }

        private void DettachModel(vmLmnt model)
        {
            ClearModelBindings(model);
        }

        protected virtual void SetModelBindings(vmLmnt model)
        {
            if (model == null) return;

            // Canvas.WidthProperty and Canvas.HeightProperty are the inherited
            // FrameworkElement.WidthProperty and HeightProperty. Together with Canvas.Top and
            // Canvas.Left, the element's whole box is bound two-way to the model.
            SetBinding(Canvas.WidthProperty, new Binding("Width") { Mode = BindingMode.TwoWay, Source = model });
            SetBinding(Canvas.HeightProperty, new Binding("Height") { Mode = BindingMode.TwoWay, Source = model });

            SetBinding(Canvas.TopProperty, new Binding("Top") { Mode = BindingMode.TwoWay, Source = model });
            SetBinding(Canvas.LeftProperty, new Binding("Left") { Mode = BindingMode.TwoWay, Source = model });
        }
        protected virtual void ClearModelBindings(vmLmnt model)
        {
            if (model == null) return;

            BindingOperations.ClearBinding(this, Canvas.WidthProperty);
            BindingOperations.ClearBinding(this, Canvas.HeightProperty);

            BindingOperations.ClearBinding(this, Canvas.TopProperty);
            BindingOperations.ClearBinding(this, Canvas.LeftProperty);

            // Clearing a binding removes the property's local value, so the box would fall back to
            // defaults. Reassigning the model's bounds keeps the element where it was.
            this.Bounds = model.Bounds;
        }

        protected virtual void LoadDataFromModel(vmLmnt model)
        {
            if (model == null) return;
            this.X = model.Left;
            this.Y = model.Top;
            this.Width = model.Width;
            this.Height = model.Height;

        }
        protected virtual void LoadDataToModel(vmLmnt model)
        {
            if (model == null) return;
            // Uses the Bounds getter, which prefers ActualWidth and ActualHeight and falls back to
            // the declared size before layout.
            model.Bounds = Bounds;
        }

        #endregion

        #region Drag On/Off

        public bool IsDragAllowed
        {
            get { return (bool)GetValue(IsDragAllowedProperty); }
            set { SetValue(IsDragAllowedProperty, value); }
        }
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsDragAllowedProperty =
            DependencyProperty.Register("IsDragAllowed", typeof(bool), typeof(LMNT), new PropertyMetadata(true));

        #endregion

        #region Constructor

        /// <summary>
        /// Without an explicit id, a new GUID string becomes the EID.
        /// </summary>
        public LMNT() : this(Guid.NewGuid().ToString())
        {
        }
        public LMNT(string eid)
        {
            // The id is checked by VerifyNotNullOrEmpty before being stored. EID cannot be changed
            // afterwards because its setter is private.
            PrismNullArgumentException.VerifyNotNullOrEmpty(eid, "eid");
            EID = eid;
        }


        #region ILocatable Members
        /// <summary>
        /// Raised from OnPropertyChanged for every change to Canvas.Left or Canvas.Top. Setting
        /// Location from (0,0) to (10,20) therefore raises it twice: first with (10,0), then with
        /// (10,20).
        /// </summary>
        public static RoutedEvent LocationChangedEvent = EventManager.RegisterRoutedEvent("LocationChanged", RoutingStrategy.Bubble, typeof(RoutedGenericHandler<Point>), typeof(LMNT));
        public event RoutedGenericHandler<Point> LocationChanged
        {
            add { this.AddHandler(LMNT.LocationChangedEvent, value); }
            remove { this.RemoveHandler(LMNT.LocationChangedEvent, value); }
        }
        protected virtual void OnLocationChanged()
        {
            this.RaiseEvent(new RoutedGenericArgs<Point>(this.Location, LMNT.LocationChangedEvent, this));
        }
        #endregion

        #endregion

        #region Properties

        #region IDravovexObject
        public string EID { get; private set; }
        #endregion

        #region Selection
        public bool Selected
        {
            get { return (bool)GetValue(Selections.IsSelectedProperty); }
            set { SetValue(Selections.IsSelectedProperty, value); }
        }
        #endregion

        #region ILocatable and IDimension Members

        public Rect LocalRect { get { return new Rect(Points.Empty, this.Size); } }

        /// <summary>
        /// Gates CanInitiateDrag.
        /// </summary>
        public bool IsRootLmnt { get; protected set; }

        /// <summary>
        /// Gets/Sets the element's Size 
        /// </summary>
        public virtual Size Size
        {
            get
            {
                // Built from the declared Width and Height, which are NaN when unset, not from the
                // laid-out size.
                return new Size(this.Width, this.Height);
            }
            set
            {
                this.Width = value.Width;
                this.Height = value.Height;
            }
        }



        #region base implementation
        /// <summary>
        /// Location should only be used to access and change the actual Location of this object within its parent.
        /// 
        /// Any changes to Location will result in a LocationChanged Event. 
        /// </summary>
        public virtual Point Location
        {
            get
            {
                return new Point(this.X,this.Y);
            }
            set
            {
                this.X = value.X;
                this.Y = value.Y;
            }
        }
        /// <summary>
        /// X should only be used to access and change the actual Left position within its parent.
        /// 
        /// Any changes to X will result in a LocationChanged Event. 
        /// </summary>
        public virtual double X
        {
            // Reads the Canvas.Left attached value directly, which is NaN until something sets it.
            get { return (double)this.GetValue(Canvas.LeftProperty); }
            set{ Canvas.SetLeft(this, value); }
        }
        /// <summary>
        /// Y should only be used to access and change the actual Top within its parent.
        /// 
        /// Any changes to Y will result in a LocationChanged Event. 
        /// </summary>
        public virtual double Y
        {
            get { return (double)this.GetValue(Canvas.TopProperty); }
            set{ Canvas.SetTop(this, value); }
        }
        /// <summary>
        /// Gets a Rect representing the box this object fills with respect to its parent coordinate system
        /// and current Location
        /// </summary>
        public virtual Rect Bounds
        {
            get 
            {
                // Before the first layout ActualWidth is 0, so the declared Width is used.
                // Example: ActualWidth 0 and Width 120 give w = 120. With Width NaN, w stays 0.
                // The height follows the same rule.
                double w = this.ActualWidth;
                if (w == 0 && !double.IsNaN(this.Width))
                {
                    w = this.Width;
                }
                double h = this.ActualHeight;
                if (h == 0 && !double.IsNaN(Height))
                {
                    h = this.Height;
                }
                return new Rect(this.X, this.Y, w, h);
            }
            set 
            {
                // Writes the declared Width and Height, so Bounds may read back differently once
                // layout clamps the size to MinWidth or MaxWidth.
                X = value.X;
                Y = value.Y;
                this.Width = value.Width;
                this.Height = value.Height;
            }
        }
        #endregion

        public double Bottom
        {
            // Uses ActualHeight with no fallback, unlike Bounds, so it equals Y before the first
            // layout. Right behaves the same way with ActualWidth.
            get { return Y + ActualHeight; }
        }
        public double Right
        {
            get { return X + ActualWidth; }
        }

        #endregion

        #endregion


        #region Mouse

        /// <summary>
        /// Gets the coordinates of the mouse cursor relative to this object.
        /// </summary>
        public Point MouseOverCoordinate
        {
            get
            {
                return MouseTools.GetPosition(this);
            }
        }

        /// <summary>
        /// Determines if this element should be subject to proessing currently from a mouse event.
        /// </summary>
        public bool ProcessMouseEvent
        {
            get
            {
                // True when this element is unselected and the modifier state is anything other
                // than exactly Control, or when it is the only selected element. Example: an
                // element selected together with two others returns false.
                Selections currSelections = Selections.GetAttachedSelections(this);
                bool currEleIsSelected = (currSelections != null && currSelections.Contains(this)) ? true : false;

                return ((!currEleIsSelected && Keyboard.Modifiers != ModifierKeys.Control) ||
                        (currEleIsSelected && currSelections.Count == 1)
                    );
            }
        }

        #endregion

        #region Content Related
        /// <summary>
        /// Virtual hook for the element that a drag should move. The base class returns this
        /// element itself.
        /// </summary>
        public virtual FrameworkElement GetDraggableContent()
        {
            return this;
        }

        /// <summary>
        /// Detaches bindings and events between the lmnt canvas and the Content.
        /// 
        /// Unsubscribes from "SizeChanged" on the content
        /// </summary>
        /// <param name="content"></param>
        protected void DettachContent(FrameworkElement content)
        {
            if (content == null) return;

            // These calls undo exactly what AttachContent set up and must stay in step with it.
            BindingOperations.ClearBinding(this, FrameworkElement.MinWidthProperty);
            BindingOperations.ClearBinding(this, FrameworkElement.MinHeightProperty);
            BindingOperations.ClearBinding(this, FrameworkElement.MaxWidthProperty);
            BindingOperations.ClearBinding(this, FrameworkElement.MaxHeightProperty);

            // The handler is removed even though a new delegate is created, because delegate
            // equality compares the target and the method.
            content.SizeChanged -= new SizeChangedEventHandler(HandleContentSizeChange);

            BindingOperations.ClearBinding(content, FrameworkElement.WidthProperty);
            BindingOperations.ClearBinding(content, FrameworkElement.HeightProperty);
        }

        /// <summary>
        /// Attaches bindings and events between the Canvas and the Content.
        /// 
        /// Subscribes to "SizeChanged" on the content
        /// </summary>
        /// <param name="content"></param>
        protected void AttachContent(FrameworkElement content)
        {
            if (content == null) return;

            content.SizeChanged += new SizeChangedEventHandler(HandleContentSizeChange);

            // Without a model, the element takes on the content's explicit size. If only one
            // dimension is set, the other is copied as NaN. With a model, the model's size stands.
            if (this.Model == null)
            {
                if (!double.IsNaN(content.Width) || !double.IsNaN(content.Height))
                {
                    this.Width = content.Width;
                    this.Height = content.Height;
                }
            }

            // Content with an explicit size is bound one-way to this element's actual size, so it
            // then follows the element. Content with no explicit size is left to size itself.
            if (!double.IsNaN(content.Width) || !double.IsNaN(content.Height))
            {
                content.SetBinding(FrameworkElement.WidthProperty, new Binding("ActualWidth") { Source = this, Mode = BindingMode.OneWay });
                content.SetBinding(FrameworkElement.HeightProperty, new Binding("ActualHeight") { Source = this, Mode = BindingMode.OneWay });
            }

            // The content's min/max limits flow one way onto this element, so layout clamps the
            // element by them.
            this.SetBinding(FrameworkElement.MinWidthProperty, new Binding("MinWidth") { Source = content, Mode = BindingMode.OneWay });
            this.SetBinding(FrameworkElement.MinHeightProperty, new Binding("MinHeight") { Source = content, Mode = BindingMode.OneWay });
            this.SetBinding(FrameworkElement.MaxWidthProperty, new Binding("MaxWidth") { Source = content, Mode = BindingMode.OneWay });
            this.SetBinding(FrameworkElement.MaxHeightProperty, new Binding("MaxHeight") { Source = content, Mode = BindingMode.OneWay });
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            // The old content is detached first so its SizeChanged no longer resizes this element
            // once new content is attached.
            DettachContent(oldContent as FrameworkElement);
            AttachContent(newContent as FrameworkElement);
            base.OnContentChanged(oldContent, newContent);
        }


        #endregion

        #region Property Changed
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Calls the base class first, then dispatches the attached properties this element
            // reacts to. Only one branch runs per change.
            base.OnPropertyChanged(e);

            if (e.Property == Scaler.IsScalingProperty)
            {
                OnIsScalingChanged();
            }
            else if (e.Property == DNDmanager.IsDraggingProperty)
            {
                OnIsDraggingChanged();
            }
            else if (e.Property == Canvas.TopProperty || e.Property == Canvas.LeftProperty)
            {
                OnLocationChanged();
            }
            else if (e.Property == Selections.IsSelectedProperty)
            {
                // Forwards the selection change to the content as IsSelectedChangedEvent, carrying
                // the new value with this element as source.
                if(this.Content is FrameworkElement)
                {
                    (this.Content as FrameworkElement).RaiseEvent(new RoutedGenericArgs<bool>((bool)e.NewValue, Selections.IsSelectedChangedEvent, this));
                }
            }
        }

        private void HandleContentSizeChange(object sender, SizeChangedEventArgs e)
        {
            // The element adopts the content's new size whenever it differs from the element's
            // actual size. This is how OnScaled reaches this element when it resizes the content.
            if (ActualWidth != e.NewSize.Width) Width = e.NewSize.Width;
            if (ActualHeight != e.NewSize.Height) Height = e.NewSize.Height;
        }
        #endregion


    }
}
