/*
 * Adorner that stands in for an LMNT while it is dragged. It is semi-transparent and ignores hit
 * testing and focus. It paints a brush of the element's draggable content, or a gray box when no
 * brush is made. The constructor fixes its size and starting location. MoveBy and the Location
 * setter then shift _location, and GetDesiredTransform turns _location into a translation, which
 * moves the adorner without re-layout. IsLocationChanged tells whether it ends up anywhere other
 * than where it started.
 */
using System;
using System.Windows;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using Prism.Dravovex.Controls;

namespace Prism.Dravovex.Managers.DND
{
    public class DraggedRootAdorner : Adorner
    {
        LMNT _origin;
        FrameworkElement _draggablecontent;
        Point _location;

        VisualBrush _content;
        /// <summary>
        /// Starting location, compared against _location by IsLocationChanged.
        /// </summary>
        Point _locationBackup;

        internal DraggedRootAdorner(UIElement AdornerRef,LMNT origin, bool showContentWhileDragging) : base(AdornerRef)
        {
            this._origin = origin;

            this._draggablecontent = origin.GetDraggableContent();

            this.MinHeight = 0;
            this.MinWidth = 0;
            this.MaxWidth = Double.MaxValue;
            this.MaxHeight = Double.MaxValue;

            this.Focusable = false;
            this.AllowDrop = false;            
            this.IsHitTestVisible = false;
            this.ClipToBounds = false;
            this.Opacity = 0.7;
            // if the content overrides it's visualoffset. take that into account. 
            // Watch out for rotation. That will screw everything up.
            Vector visualOffset = new Vector(0, 0);
            // VisualOffset is looked up by reflection as a non-public instance property. If it is
            // not found, the offset stays zero.
            PropertyInfo property = _draggablecontent.GetType().GetProperty("VisualOffset",
                BindingFlags.NonPublic | BindingFlags.Instance);

            if (property != null)
            {
                visualOffset = (Vector)property.GetValue(_draggablecontent, null);
            }
            _locationBackup = this.Location =  Point.Add(origin.Location, visualOffset);
            // The size grows by twice the offset on each axis. For example, a 100x50 origin with
            // offset (5,-3) gives 110x56.
            this.Width = origin.Width + Math.Abs(visualOffset.X*2);
            this.Height = origin.Height + Math.Abs(visualOffset.Y * 2);
            Size MaxSize = new Size(4000, 4000);

            if (showContentWhileDragging)
            {
                Size sz = _draggablecontent.RenderSize;

                // The brush is only built when both rendered dimensions are under 4000. Larger
                // content leaves _content null, so OnRender draws the plain gray box.
                if(sz.Width < MaxSize.Width)                
                    if (_draggablecontent.RenderSize.Height < MaxSize.Height)
                    {
                        this._content = BrushService.CreateVisualBrush(_draggablecontent);
                        // The viewbox starts at the visual offset and spans the widened size, so
                        // the brush lines up with the shifted location.
                        _content.Viewbox = new Rect(visualOffset.X, visualOffset.Y, this.Width, this.Height);                        
                    }
            }
        }

        public bool IsLocationChanged
        {
            get
            {
                return !_locationBackup.Equals(_location);
            }
        }

        public LMNT Origin
        {
            get
            {
                return this._origin;
            }
        }

        public Point Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public Rect Bounds
        {
            get
            {
                return new Rect(_location.X, _location.Y, this.Width, this.Height);
            }
        }

        public void MoveBy(Point delta)
        {
            _location.X += delta.X;
            _location.Y += delta.Y;
        }

        #region Overrides

        protected override Size MeasureOverride(Size constraint)
        {
            return this._draggablecontent.DesiredSize;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Rect rect = new Rect(0, 0, this.ActualWidth, this.ActualHeight);
            if (this._content != null)
            {
                drawingContext.DrawRectangle(_content, null, rect);
            }
            else
            {
                drawingContext.DrawRectangle(Brushes.LightSlateGray, null, rect);
            }
        }

        /// <summary>
        /// The translation is added to the group before the base transform, so _location is applied
        /// first and the adorner layer's own transform after it.
        /// </summary>
        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            GeneralTransformGroup gtg = new GeneralTransformGroup();

            gtg.Children.Add(new TranslateTransform(_location.X, _location.Y));
            gtg.Children.Add(base.GetDesiredTransform(transform));
            return gtg;
        }

        #endregion
    }
}
