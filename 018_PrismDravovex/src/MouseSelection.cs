/*
 * Attached mouse behavior for drag-to-select over a canvas. A preview mouse-down starts a
 * selection only if it passes the initiation check, is not claimed by a sibling KineticScroll, and
 * hits only pages or canvases and no Root control; it then focuses and captures the element and
 * records the start point. Preview moves update the current corner and redraw a
 * MouseSelectionAdorner, which reads Bounds. Preview mouse-up asks the element's ContentManager
 * for elements inside Bounds and adds them with Ctrl or replaces the selection otherwise.
 * EndSelection releases capture, removes the adorner and resets both points to NaN.
 */
#region using

using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex.Managers.Content;
using Prism.Dravovex.Managers.Selection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

#endregion

namespace Prism.Dravovex
{
    public class MouseSelection : AttachedMouseBehavior<FrameworkElement>
    {
        /// <summary>
        /// Minimum extent per axis, in TransformRef coordinates; a drag shorter than 2 along either
        /// axis counts as empty and selects nothing.
        /// </summary>
        private const int SelectionMinSize = 2;

        private bool _isActive;
        private AdornerLayer _adornerLayer;
        private MouseSelectionAdorner _adorner;
        /// <summary>
        /// NaN while no drag is in progress. Every comparison with NaN is false, so IsEmpty is
        /// false and Bounds has NaN components; both are meaningful only while _isActive is set.
        /// </summary>
        private Point _downPoint = Points.NanPoint;
        private Point _currPoint = Points.NanPoint;

        public MouseSelection()
        {
            // Only preview events are tracked. They tunnel from the root down, so this behavior
            // sees a press before child elements can handle it.
            IsTrackingMouseEvents = false;
            IsTrackingMousePreviewEvents = true;
        }

        /// <summary>
        /// The element the adorner is placed over: the attached AdornerRef value if it is a
        /// UIElement, otherwise the element itself. It is null before the behavior is loaded.
        /// </summary>
        public UIElement AdornerRef
        {
            get
            {
                if (!IsLoaded)
                {
                    return null;
                }

                UIElement re = AffectedElement.GetValue(DependencyProperties.AdornerRefProperty) as UIElement ?? AffectedElement;
                return re;
            }
        }

        /// <summary>
        /// Coordinate space for every selection point, chosen by the same fallback as AdornerRef.
        /// Bounds, and therefore the ContentManager query, are expressed in this element's
        /// coordinates.
        /// </summary>
        public UIElement TransformRef
        {
            get
            {
                if (!IsLoaded)
                {
                    return null;
                }

                UIElement tr = AffectedElement.GetValue(DependencyProperties.TransformRefProperty) as UIElement ?? AffectedElement;
                return tr;
            }
        }

        public bool IsEmpty
        {
            get { return (Math.Abs(_currPoint.X - _downPoint.X) < SelectionMinSize || Math.Abs(_currPoint.Y - _downPoint.Y) < SelectionMinSize); }
        }

        public bool IsSelectionActive { get { return _isActive; } }

        /// <summary>
        /// Normalizes the corners whatever the drag direction. For example, a down point of (50,40)
        /// and a current point of (10,70) give Rect(10,40,40,30).
        /// </summary>
        public Rect Bounds
        {
            get
            {
                double x = Math.Min(_currPoint.X, _downPoint.X);
                double y = Math.Min(_currPoint.Y, _downPoint.Y);
                double w = Math.Abs(_currPoint.X - _downPoint.X);
                double h = Math.Abs(_currPoint.Y - _downPoint.Y);

                return new Rect(x, y, w, h);
            }
        }

        /// <summary>
        /// Looked up once and cached; DettachCore clears the cache so a later attach finds the new
        /// element's layer.
        /// </summary>
        public AdornerLayer AdornerLayer
        {
            get
            {
                if (!IsLoaded)
                {
                    return null;
                }

                if (_adornerLayer == null)
                {
                    _adornerLayer = Adorners.GetAdornerLayer(AffectedElement);
                }

                return _adornerLayer;
            }
        }

        /// <summary>
        /// Both corners are set to the same rounded point, so a new selection starts empty and the
        /// adorner draws nothing until the pointer moves at least 2 units on both axes.
        /// </summary>
        public void StartSelection(Point p)
        {
            if (!IsLoaded)
            {
                return;
            }

            p = Points.Round(p);

            _isActive = true;

            _adorner = new MouseSelectionAdorner(AdornerRef, this);
            AdornerLayer.Add(_adorner);

            _currPoint.X = _downPoint.X = p.X;
            _currPoint.Y = _downPoint.Y = p.Y;
        }

        /// <summary>
        /// Redraws _adorner, so it relies on StartSelection having run; HandlePreviewMouseMove
        /// calls it only while _isActive is set.
        /// </summary>
        internal void UpdateSelection(Point p)
        {
            if (!IsLoaded)
            {
                return;
            }

            p = Points.Round(p);

            _currPoint = p;
            _adorner.InvalidateVisual();
        }

        /// <summary>
        /// Releases the capture taken in HandlePreviewMouseDown. RemoveAdorner returns early when
        /// no adorner exists, so a repeated call only resets the points and flag again.
        /// </summary>
        public void EndSelection()
        {
            if (!IsLoaded)
            {
                return;
            }

            if (AffectedElement.IsMouseCaptured)
            {
                AffectedElement.ReleaseMouseCapture();
            }

            RemoveAdorner();
            ResetPoints();
            _isActive = false;
        }

        private void ResetPoints()
        {
            _downPoint = Points.NanPoint;
            _currPoint = Points.NanPoint;
        }

        private void RemoveAdorner()
        {
            if (_adorner == null)
            {
                return;
            }

            if (AdornerLayer != null)
            {
                AdornerLayer.Remove(_adorner);
            }

            _adorner = null;
        }

        // Handlers

        protected override void AttachCore(FrameworkElement lmnt)
        {
            base.AttachCore(lmnt);
        }

        /// <summary>
        /// Removes the adorner before the base detach runs; the reset of points, flag and cached
        /// layer is skipped when lmnt is null.
        /// </summary>
        protected override void DettachCore(FrameworkElement lmnt)
        {
            RemoveAdorner();

            base.DettachCore(lmnt);

            if (lmnt == null)
            {
                return;
            }

            ResetPoints();
            _isActive = false;
            _adornerLayer = null;
        }

        protected override void HandleMouseLeave(object sender, MouseEventArgs e)
        {
            base.HandleMouseLeave(sender, e);

            if (!_isActive)
            {
                return;
            }

            EndSelection();
        }

        protected override void HandlePreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            base.HandlePreviewMouseUp(sender, e);

            if (!IsLoaded || !IsSelectionActive)
            {
                return;
            }

            // An empty drag selects nothing but still ends the session and marks the event
            // handled, so a plain click on the canvas is consumed.
            if (!IsEmpty)
            {
                Selections selections = Selections.GetAttachedSelections(AffectedElement);
                ContentManager cm = AffectedElement.GetValue(ContentManager.ContentManagerProperty) as ContentManager;
                if (cm != null && selections != null)
                {
                    List<ISelectable> selectables = cm.LmntsContainedInLocalRectangle(Bounds).ToSelectables();

                    // The modifiers must equal Control exactly, so Ctrl+Shift, for example, falls
                    // through to Restart and replaces the selection.
                    if (Keyboard.Modifiers == ModifierKeys.Control)
                    {
                        selections.Add(selectables);
                    }
                    else
                    {
                        selections.Restart(selectables);
                    }
                }
            }

            EndSelection();
            e.Handled = true;
        }

        protected override void HandlePreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            base.HandlePreviewMouseDown(sender, e);

            if (e.Handled)
            {
                return;
            }

            if (!IsInitiating(Keyboard.Modifiers, e.ChangedButton))
            {
                return;
            }

            // A sibling KineticScroll that would also start on this button and these modifiers
            // takes precedence, and no selection starts.
            KineticScroll kineticScroll = SiblingBehaviors.OfType<KineticScroll>().FirstOrDefault();
            if (kineticScroll != null && kineticScroll.IsInitiating(Keyboard.Modifiers, e.ChangedButton))
            {
                return;
            }

            // Hit-tests at the press point. A Root control anywhere on the path vetoes the
            // selection, a Grid is skipped as a hit but its children are still tested, and every
            // reported hit must be a Page or WpfCanvas. If nothing is hit at all, the flag stays
            // true.
            bool canStartSelection = true;
            VisualTreeHelper.HitTest(AffectedElement, delegate(DependencyObject target)
            {
                if (target is Controls.Root)
                {
                    canStartSelection = false;
                    return HitTestFilterBehavior.Stop;
                }
                if (target is Grid)
                {
                    return HitTestFilterBehavior.ContinueSkipSelf;
                }
                return HitTestFilterBehavior.Continue;
            }, delegate(HitTestResult htresult)
            {
                canStartSelection &= (htresult != null && ((htresult.VisualHit is WpfCanvas.Page) || (htresult.VisualHit is WpfCanvas.WpfCanvas)));
                return HitTestResultBehavior.Continue;
            }, new PointHitTestParameters(e.GetPosition(AffectedElement)));

            if (!canStartSelection)
            {
                return;
            }

            // Focus and mouse capture come before StartSelection, so later moves and the release
            // still reach this element when the pointer leaves it.
            AffectedElement.Focus();
            AffectedElement.CaptureMouse();
            StartSelection(e.GetPosition(TransformRef));

            e.Handled = true;
        }

        protected override void HandlePreviewMouseMove(object sender, MouseEventArgs e)
        {
            base.HandlePreviewMouseMove(sender, e);

            if (e.Handled)
            {
                return;
            }

            if (!IsLoaded || !_isActive)
            {
                return;
            }

            // Measured against TransformRef, the same space as the start point, so Bounds compares
            // like with like.
            UpdateSelection(e.GetPosition(TransformRef));

            e.Handled = true;
        }
    }
}
