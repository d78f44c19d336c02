/*
 * One run of formatted text: a character range starting at Start and spanning Length, with its
 * font, colour and horizontal alignment. Apart from IncreaseLength, which RTData.Generate uses to
 * grow the run one character at a time, it is only read. It can report whether it overlaps a
 * character range and produce its part inside that range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.Canvas.GraphicElements.RichEdit
{
    public class RTElement
    {
        #region Data members

        private HorizontalAlignment _halign;
        private int _start;
        private int _length;
        private Font _font;
        private Color _foreColor;

        #endregion Data members


        #region Constructor

        public RTElement(int start, int length, Font font, Color foreColor, HorizontalAlignment halign)
        {
            PrismNullArgumentException.VerifyNotNull(font, "font");

            _start = start;
            _length = length;
            _font = font;
            _halign = halign;

            _foreColor = foreColor;
        }

        #endregion Constructor


        #region Properties

        public int Start { get { return _start; } }
        public int Length { get { return _length; } }
        public Font Font { get { return _font; } }
        public HorizontalAlignment HAlign { get { return _halign; } }
        public Color ForeColor { get { return _foreColor; } }

        #endregion Properties


        #region Methods

        public void IncreaseLength()
        {
            _length++;
        }
        /// <summary>
        /// Both ends are treated as inclusive, so ranges that only touch count as intersecting. An
        /// element (5,5) against the query (10,3) returns true because 10 is not greater than 10.
        /// </summary>
        public bool IsIntersecting(int start, int length)
        {
            if (start > _start + _length)
                return false;

            if (length + start < _start)
                return false;

            return true;
        }
        /// <summary>
        /// When the range covers the whole element, the same instance is returned rather than a
        /// copy. Otherwise a new element is made with the clipped range and the same Font object.
        /// For example, element (5,5) with query (3,4) gives end 7 and returns (5,2).
        /// </summary>
        public RTElement Intersect(int start, int length)
        {
            if (!IsIntersecting(start, length))
                return null;

            int end = start + length;
            int elemEnd = _start + _length;

            if (start <= _start && end >= elemEnd)
                return this;

            start = System.Math.Max(start, _start);
            end = System.Math.Min(end, elemEnd);

            return new RTElement(start, end - start, _font, _foreColor, _halign);
        }

        #endregion Methods
    }
}
