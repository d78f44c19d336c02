/*
 * Sizes the resize overlay to a given content size: the outline takes the size exactly, _brdrWidth
 * sits near the bottom edge and _brdrHeight near the right edge. Each border sits 6 units in from
 * its corner unless that side is under 52 units, when the offset becomes (side - 40) / 2 - 6. For
 * a 200 by 100 size, _brdrWidth goes to left 6, top 93, _brdrHeight to top 6, left 193, and the
 * control becomes 207 by 107.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Dravovex.Managers.Scaling
{
    /// <summary>
    /// Interaction logic for ScaleAdornerContent.xaml
    /// </summary>
    public partial class ScaleAdornerContent
    {
        public ScaleAdornerContent()
        {
            InitializeComponent();
        }

        public void FitTo(Size size, Point delta)
        {
            const Int32 buffer = 40;
            const Int32 gap = 7;
            const Int32 wheight = 6;
            const Int32 wgap = wheight * 2;

            // Current positions are read first so that each Canvas property below is written only
            // when its new value differs.
            double wtop = (double)_brdrWidth.GetValue(Canvas.TopProperty);
            double wleft = (double)_brdrWidth.GetValue(Canvas.LeftProperty);

            double hheight = size.Height - gap;
            double hleft = wheight;
            if ((wgap + buffer) > size.Width)
            {
                hleft = ((size.Width - buffer) / 2) - wheight;
            }

            double htop = (double)_brdrHeight.GetValue(Canvas.TopProperty);
            double hleft0 = (double)_brdrHeight.GetValue(Canvas.LeftProperty);

            double wtop0 = wheight;
            double wleft0 = size.Width - gap;
            if ((wgap + buffer) > size.Height)
            {
                wtop0 = ((size.Height - buffer) / 2) - wheight;
            }

            double height = size.Height + gap;
            
            if (this.Width != size.Width)
            {
                this.Width = size.Width + 7;
            }
            if (this.Height != height)
            {
                this.Height = height;
            }

            _bounds.Width = size.Width;
            _bounds.Height = size.Height;

            if (hleft != wleft)
            {
                _brdrWidth.SetValue(Canvas.LeftProperty, hleft);
            }

            if (hheight != wtop)
            {
                _brdrWidth.SetValue(Canvas.TopProperty, hheight);
            }

            if (htop != wtop0)
            {
                _brdrHeight.SetValue(Canvas.TopProperty, wtop0);
            }

            if (hleft0 != wleft0)
            {
                _brdrHeight.SetValue(Canvas.LeftProperty, wleft0);
            }
        }
    }
}
