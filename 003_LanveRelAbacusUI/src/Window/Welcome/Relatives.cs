/*
 * Holds the four neighbours and the margins that CanvasRelativeContent keeps from them. A slot
 * holding a Canvas stands for that canvas edge, a slot holding another element stands for that
 * element, and a null slot means no neighbour.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanveRel.Abacus.UI.Window.Welcome
{
    public class Relatives
    {
        public Relatives()
        {

        }

        /// <summary>
        /// The parameters run clockwise, top, right, bottom, left, matching Thickness, not the
        /// order of the fields.
        /// </summary>
        public Relatives(FrameworkElement top, FrameworkElement right, FrameworkElement bottom, FrameworkElement left, Thickness margins)
            : this()
        {
            Set(top, right, bottom, left, margins);
        }

        private FrameworkElement _top;
        private FrameworkElement _right;
        private FrameworkElement _bottom;
        private FrameworkElement _left;
        private Thickness _margins;

        public Thickness Margins
        {
            get { return _margins; }
            set { _margins = value; }
        }

        public FrameworkElement Top
        {
            get { return _top; }
            set { _top = value; }
        }

        public FrameworkElement Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        public FrameworkElement Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public FrameworkElement Right
        {
            get { return _right; }
            set { _right = value; }
        }

        /// <summary>
        /// Clears every neighbour and sets all margins to zero, leaving the element unconstrained.
        /// </summary>
        public void Reset()
        {
            Top = null;
            Bottom = null;
            Left = null;
            Right = null;
            Margins = new Thickness();
        }

        public void Set(FrameworkElement top, FrameworkElement right, FrameworkElement bottom, FrameworkElement left, Thickness margins)
        {
            Top = top;
            Bottom = bottom;
            Left = left;
            Right = right;
            Margins = margins;
        }
    }
}
