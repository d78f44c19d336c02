/*
 * Draws a dashed black one-unit rectangle around the selection bounds in the adorner layer of its
 * element. Selections sets Rect, which collapses the adorner for Rect.Empty and otherwise resizes
 * and redraws it. OnRender draws only when the attached Selections holds more than one item.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using Prism.Runtime.Base;

namespace Prism.Dravovex.Managers.Selection
{
    public class SelectionsAdorner : Adorner
    {
        /// <summary>
        /// One frozen pen is shared by every instance; the dash array means two units drawn, then
        /// two left blank.
        /// </summary>
        static SelectionsAdorner()
        {
            _pen = new Pen(Brushes.Black, 1);
            _pen.DashStyle = new DashStyle(new double[] { 2, 2 }, 0);
            _pen.StartLineCap = PenLineCap.Round;
            _pen.EndLineCap = PenLineCap.Round;
            _pen.Freeze();
        }

        /// <summary>
        /// Takes no focus or hit tests, so mouse input reaches the adorned content and the host's
        /// selection handler.
        /// </summary>
        internal SelectionsAdorner(UIElement host) : base(host)
        {
            _host = host;
            Focusable = false;
            IsHitTestVisible = false;
        }

        #region props

        private static Pen _pen;
        private Rect _rect;
        private UIElement _host;

        /// <summary>
        /// Rect.IsEmpty is true only for Rect.Empty, so a zero-size rectangle still leaves the
        /// adorner visible.
        /// </summary>
        public Rect Rect
        {
            get
            {
                return _rect;
            }
            set
            {
                _rect = value;
                if (_rect.IsEmpty)
                {
                    Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    Visibility = System.Windows.Visibility.Visible;
                    RenderSize = _rect.Size;
                    InvalidateMeasure();
                    InvalidateVisual();
                }
            }
        }
        #endregion

        #region override
        /// <summary>
        /// Skips drawing for an empty rectangle or a NaN location, throws when the element is not a
        /// selections host, and draws nothing for a single item.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            Selections selections = null;
            var isEmpty = Rect.IsEmpty;
            var shouldHide = isEmpty || Points.IsNan(Rect.Location);
            if (shouldHide)
            {
                return;
            }
            selections = Selections.GetAttachedSelections(_host);
            if (selections == null)
            {
                throw new InvalidOperationException("Cannot Render Selections when Selections isn't attached to hosting UIElement");
            }
            if (selections.Count > 1)
            {
                drawingContext.DrawRectangle(null, _pen, _rect);
            }
        }

        
        #endregion
    }
}
