/*
 * Breaks a rich-text or plain string into runs of characters that share font, colour and
 * alignment, using a hidden RichTextBox to read each character's formatting. Generate builds the
 * runs one character at a time, extending the last run or starting a new one. AddElement keeps
 * summary flags that say whether all runs agree on bold, italic, underline, size, font name, whole
 * font and alignment. GetElements then returns the pieces of those runs that fall in a character
 * range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements.RichEdit
{
    public class RTData
    {
        #region Data members

        private List<RTElement> _elements;
        /// <summary>
        /// All summary flags start true and AddElement only ever clears them, so an empty RTData
        /// reports every "all" property as true.
        /// </summary>
        private bool _isAllBold = true;
        private bool _isAllItalic = true;
        private bool _isAllUnderline = true;
        private bool _isAllSameSize = true;
        private bool _isAllSameFontName = true;
        private bool _isAllSameFont = true;
        private bool _isAllSameHAlign = true;

        #endregion Data members


        #region Constructor

        public RTData()
        {
            _elements = new List<RTElement>();
        }

        #endregion Constructor


        #region Properties

        public string Text { get; private set; }
        /// <summary>
        /// Null when the runs use different font names or there are no runs; otherwise the first
        /// run's name.
        /// </summary>
        public string FontName { get { return _isAllSameFontName ? IsEmpty ? null : _elements[0].Font.Name : null; } }
        /// <summary>
        /// The size is that of the first run even when IsAllSameSize is false, and it falls back to
        /// 8 points when there are no runs.
        /// </summary>
        public float FontSize { get { return IsEmpty ? 8.0F : _elements[0].Font.Size; } }
        public bool IsAllBold { get { return _isAllBold; } }
        public bool IsAllItalic { get { return _isAllItalic; } }
        public bool IsAllUnderline { get { return _isAllUnderline; } }
        public bool IsAllSameSize { get { return _isAllSameSize; } }
        public bool IsAllSameFontName { get { return _isAllSameFontName; } }
        public bool IsAllSameFont { get { return _isAllSameFont; } }
        public bool IsAllSameHAlign { get { return _isAllSameHAlign; } }
        public int ElementCount { get { return _elements.Count; } }
        public bool IsEmpty { get { return _elements.Count == 0; } }
        public bool IsSingleElement { get { return _elements.Count == 1; } }
        public RTElement this[int index]
        {
            get
            {
                if (index < 0 || index >= _elements.Count)
                    Prism.Runtime.Base.Exceptions.Exceptions.IndexOutOfRange("index", index, _elements.Count);

                return _elements[index];
            }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Runs are visited in order and clipped to [start, start+length). curChrInd counts clipped
        /// characters for overlapping runs and whole lengths for the others, and the loop ends once
        /// it reaches start+length or the runs run out. For example, with runs (0,5) and (5,5),
        /// GetElements(3,4) yields (3,2) and (5,2). Because touching ranges count as intersecting,
        /// a run that only borders the range is returned as a zero-length piece.
        /// </summary>
        public List<RTElement> GetElements(int start, int length)
        {
            List<RTElement> ret = new List<RTElement>();

            RTElement re;
            int i = 0, curChrInd = 0, endPoint = start + length;

            while (curChrInd < endPoint)
            {
                if (i >= ElementCount)
                    break;

                re = this[i].Intersect(start, length);
                if (re != null)
                {
                    ret.Add(re);
                    curChrInd += re.Length;
                }
                else
                    curChrInd += this[i].Length;
                i++;
            }

            return ret;
        }


        #endregion Methods

        #region Private Helpers

        /// <summary>
        /// The first element sets the reference for the size, name, font and alignment comparisons;
        /// later elements are compared only against it. Bold, italic and underline are ANDed for
        /// every element, including the first.
        /// </summary>
        public void AddElement(RTElement element)
        {
            PrismNullArgumentException.VerifyNotNull(element, "element");

            if (_isAllBold)
                _isAllBold &= element.Font.Bold;

            if (_isAllItalic)
                _isAllItalic &= element.Font.Italic;

            if (_isAllUnderline)
                _isAllUnderline &= element.Font.Underline;

            if (_isAllSameSize && !IsEmpty)
                _isAllSameSize = _elements[0].Font.Size == element.Font.Size;

            if (_isAllSameFontName && !IsEmpty)
                _isAllSameFontName = _elements[0].Font.Name == element.Font.Name;

            if (_isAllSameFont && !IsEmpty)
                _isAllSameFont = _elements[0].Font.Equals(element.Font);

            if (_isAllSameHAlign && !IsEmpty)
                _isAllSameHAlign = _elements[0].HAlign == element.HAlign;

            _elements.Add(element);
        }

        #endregion Private Helpers

        #region Static Functions

        /// <summary>
        /// A null input gives an empty RTData whose Text is null. Input beginning with "{\" is
        /// loaded as RTF; anything else is loaded as plain text. The first character always starts
        /// a run of length 1, even when the text is empty.
        /// </summary>
        public static RTData Generate(string rtf)
        {
            RTData ret = new RTData();

            if (rtf == null)
                return ret;

            using (System.Windows.Forms.RichTextBox rtb = new System.Windows.Forms.RichTextBox())
            {
                if (rtf.StartsWith(@"{\"))
                    rtb.Rtf = rtf;
                else
                    rtb.Text = rtf;

                ret.Text = rtb.Text;

                rtb.Select(0, 1);
                Font f = rtb.SelectionFont;
                if (f == null)
                    f = DrawingConstants.DefaultFont;

                // SelectionFont can be null when the selection mixes fonts, so the default font
                // stands in.
                RTElement e = new RTElement(0, 1, f, rtb.SelectionColor, rtb.SelectionAlignment);
                ret.AddElement(e);

                for (int i = 1; i < rtb.Text.Length; i++)
                {
                    rtb.Select(i, 1);
                    f = rtb.SelectionFont;
                    if (f == null)
                        f = DrawingConstants.DefaultFont;

                    // e is always the last run added, so IncreaseLength grows the run being
                    // compared against. For example, "ab" in bold followed by "c" in regular gives
                    // runs (0,2) bold and (2,1) regular, which clears IsAllBold.
                    if (rtb.SelectionAlignment == ret[ret.ElementCount - 1].HAlign &&
                        CColors.Equals(rtb.SelectionColor, ret[ret.ElementCount - 1].ForeColor) &&
                        f.Name == ret[ret.ElementCount - 1].Font.Name &&
                        f.Size == ret[ret.ElementCount - 1].Font.Size &&
                        f.Style == ret[ret.ElementCount - 1].Font.Style)
                        e.IncreaseLength();
                    else
                    {
                        e = new RTElement(i, 1, f, rtb.SelectionColor, rtb.SelectionAlignment);
                        ret.AddElement(e);
                    }
                }
            }

            return ret;
        }

        #endregion Static Functions
    }
}
