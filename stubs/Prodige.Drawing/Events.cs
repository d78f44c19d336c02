// Stand-in for Prodige.Drawing: input events that a Canvas raises on the elements of its picture.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Prodige.Drawing
{
    public delegate void InputEventHandler(object sender, InputEventArgs e);

    public delegate void ElementMouseEventHandler(object sender, ElementMouseEventArgs e);

    /// <summary>The graphics an element is about to be drawn on.</summary>
    public class DrawEventArgs : EventArgs
    {
        public DrawEventArgs(Graphics graphics) { Graphics = graphics; }

        public Graphics Graphics { get; private set; }
    }

    /// <summary>An input event on an element; X/Y are the pointer in device (canvas) pixels.</summary>
    public class InputEventArgs : EventArgs
    {
        public InputEventArgs() { }

        public InputEventArgs(int x, int y, MouseButtons button)
        {
            X = x;
            Y = y;
            Button = button;
        }

        public int X { get; set; }
        public int Y { get; set; }
        public MouseButtons Button { get; set; }
        public int Clicks { get; set; }
    }

    /// <summary>A mouse event on an element, with the point in page and element coordinates.</summary>
    public class ElementMouseEventArgs : InputEventArgs
    {
        public ElementMouseEventArgs(MouseEventArgs e, PointF pagePoint, PointF elementPoint)
            : base(e.X, e.Y, e.Button)
        {
            Clicks = e.Clicks;
            PagePoint = pagePoint;
            ElementPoint = elementPoint;
        }

        /// <summary>The pointer in picture (page) coordinates.</summary>
        public PointF PagePoint { get; private set; }
        /// <summary>The pointer in the element's own coordinates.</summary>
        public PointF ElementPoint { get; private set; }
    }
}
