using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;
using System.Resources;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.CustomControls;

namespace LanveRel.Visualization.Canvas.GraphicElements.RichEdit
{
    /// <summary>
    /// <see cref="RichEditTools"/> is a set of functions that allow you to manipulate instances of 
    /// <see cref="RichEditElement"/>. 
    /// 
    /// <para>
    /// Using the <see cref="MeasureRTFHeight"/> method can reliably calculate the height of the RichEditElement
    /// after scaling, without having to worry about the bugs inherent in the MeasureString method. 
    /// </para>
    /// 
    /// <para>
    /// Use <see cref="PixelsToVerticalTwips"/> and <see cref="PixelsToHorizontalTwips"/> to convert pixels to 
    /// twips in your classes which derive from <see cref="RichEditElement"/>.
    /// </para>
    /// </summary>
    public class RichEditTools : IDisposable
    {
        /// <summary>
        /// _renderer measures and renders, _rtUpdater takes user input, and _rtdataExtractor only
        /// scans formatting. Each is cleared after use so no content carries over between calls.
        /// </summary>
        private Canvas _canvas;
        private TransparentRichTextBox _renderer;
        private RichTextBox _rtdataExtractor;

        /// <summary>
        /// A <see cref="TransparentRichTextBox"/> directed primarily at allowing user input.
        /// </summary>
        internal TransparentRichTextBox RTUpdater
        {
            get { return _rtUpdater; }
        }
        private TransparentRichTextBox _rtUpdater;

        /// <summary>
        /// Standard constructor for a <see cref="RichEditTools"/> object.
        /// </summary>
        /// <param name="canvas"></param>
        internal RichEditTools(Canvas canvas)
        {
            this._canvas = canvas;
            this._renderer = new TransparentRichTextBox();
            this._rtUpdater = new TransparentRichTextBox();
            this._rtdataExtractor = new RichTextBox();
        }

        /// <summary>
        /// Returns a <see cref="RTData"/> object describing an RTF string.
        /// </summary>
        /// <param name="rtf">The <see cref="RichEditElement.RTF"/> to be extracted.</param>
        /// <param name="text">The <see cref="RichEditElement.Text"/> to be extracted (very important to 
        /// be the text described by the rtf).</param>
        /// <returns></returns>
        public RTData GetRTData(string rtf, string text)
        {
            RTData data = new RTData();
            // A null RTF, a null text or an empty text gives an empty RTData with no elements.
            if ((rtf == null) || (text == null) || (text.Length == 0))
                return data;

            LoadText(_rtdataExtractor, rtf, text);

            //create our first element
            _rtdataExtractor.Select(0, 1);
            Font font = _rtdataExtractor.SelectionFont;
            if (font == null)
                font = DrawingConstants.DefaultFont;
            RTElement element = new RTElement(0, 1, font, 
                _rtdataExtractor.SelectionColor, _rtdataExtractor.SelectionAlignment);
            data.AddElement(element);

            //build up our RTData object from the RTF string, character by character
            for (int index = 1; index < text.Length; index++)
            {
                _rtdataExtractor.Select(index, 1);
                font = _rtdataExtractor.SelectionFont;
                if (font == null)
                    font = DrawingConstants.DefaultFont;

                // A new run starts when the alignment, font name, size or style changes. A change
                // in colour alone extends the current run, and that run keeps the colour of its
                // first character.
                if ((_rtdataExtractor.SelectionAlignment == data[data.ElementCount - 1].HAlign) &&
                    (font.Name == data[data.ElementCount - 1].Font.Name) &&
                    (font.Size == data[data.ElementCount - 1].Font.Size) &&
                    (font.Style == data[data.ElementCount - 1].Font.Style))
                {
                    // element always refers to the last added run, so extending it grows data's
                    // final element.
                    element.IncreaseLength();
                }
                else
                {
                    element = new RTElement(index, 1, font, _rtdataExtractor.SelectionColor,
                        _rtdataExtractor.SelectionAlignment);
                    data.AddElement(element);
                }
            }

            _rtdataExtractor.Clear();
            return data;
        }

        /// <summary>
        /// Returns the height of the <see cref="RichEditElement"/>
        /// after scaling.
        /// </summary>
        /// <param name="canvas">The <see cref="Canvas"/> on which the element resides.</param>
        /// <param name="ree">The target <see cref="RichEditElement"/></param>
        /// <returns></returns>
        public int MeasureRTFHeight(Canvas canvas, RichEditElement ree)
        {
            // canvas is only checked for null here; the measurement does not use it.
            PrismNullArgumentException.VerifyNotNull(canvas, "canvas");
            PrismNullArgumentException.VerifyNotNull(ree, "ree");

            // AutoFitHeight lets the box grow to fit its content, so the height read after loading
            // is the content height at the element's width minus 2.
            _renderer.AutoFitHeight = true;
            _renderer.Size = GetSize(ree.Size);

            LoadText(_renderer, ree.RTF, ree.Text);

            int height = _renderer.Height;

            _renderer.AutoFitHeight = false;
            _renderer.Clear();

            // The 2 pixels taken off by GetSize are added back, so the result is in element size.
            // For example, a fitted box 48 pixels high gives 50.
            return height + 2;
        }

        /// <summary>
        /// Use this method to find the appropriate value when measuring the render result
        /// of a RichEditBox with a Metafile.
        /// </summary>
        /// <param name="pixels"></param>
        /// <returns></returns>
        public int PixelsToVerticalTwips(float pixels)
        {
            return _renderer.ToVTwips(pixels);
        }

        /// <summary>
        /// Use this method to find the appropriate value when measuring the render result
        /// of a RichEditBox with a Metafile.
        /// </summary>
        /// <param name="pixels"></param>
        /// <returns></returns>
        public int PixelsToHorizontalTwips(float pixels)
        {
            return _renderer.ToHTwips(pixels);
        }

        /// <summary>
        /// Captures a Metafile of the appearance of RTF content on a background image.
        /// </summary>
        /// <param name="richEdit">A <see cref="RichEditElement"/> with desired RTF content.</param>
        /// <param name="backgroundImage">The background image, possibly scaled.</param>
        /// <param name="backgroundImageScale">A value to scale the background image by. --
        /// Use the zoomFactor of the <see cref="CanvasRenderer"/>.</param>
        /// <returns>A metafile image.</returns>
        public Image Capture(RichEditElement richEdit, Image backgroundImage, float backgroundImageScale)
        {
            if (!this.InitForRender(richEdit))
                return null;
            // Rendering uses the fixed size from InitForRender rather than fitting to the content.
            this._renderer.AutoFitHeight = false;

            Image capture = this._renderer.RenderToMetafile(backgroundImage, backgroundImageScale);
            this._renderer.Clear();

            return capture;
        }

        /// <summary>
        /// Captures a bitmap of the appearance of RTF content on a background image.
        /// </summary>
        /// <param name="richEdit">A <see cref="RichEditElement"/> with desired RTF content.</param>
        /// <param name="backgroundImage">The background image, possibly scaled.</param>
        /// <param name="dpix">The horizontal resolution of the bitmap.</param>
        /// <param name="dpiy">The vertical resolution of the bitmap.</param>
        /// <returns>A bitmap image.</returns>
        public Image CaptureToBitmap(RichEditElement richEdit, Image backgroundImage,
             float dpix, float dpiy)
        {
            if (!this.InitForRender(richEdit))
                return null;
            this._renderer.AutoFitHeight = false;

            Image capture = this._renderer.RenderToBitmap(backgroundImage, dpix, dpiy);
            this._renderer.Clear();

            return capture;
        }

        /// <summary>
        /// Renders a <see cref="RichEditElement"/> to a graphics context.
        /// </summary>
        /// <param name="richEdit">The <see cref="RichEditElement"/> to be rendered</param>
        /// <param name="g">The device context that will be receiving the rendering.</param>
        /// <param name="backgroundImage">The backgroundImage, possibly scaled.</param>
        /// <param name="backgroundImageScale">A value to scale the background image by. --
        /// Use the zoomFactor of the <see cref="CanvasRenderer"/>.</param>
        public void RenderTo(RichEditElement richEdit, Graphics g, Image backgroundImage, float backgroundImageScale)
        {
            if (!this.InitForRender(richEdit))
                return;

            this._renderer.RenderTo(g, backgroundImage, backgroundImageScale);
            this._renderer.Clear();
            // ResetText is called after Clear only in this path; the capture methods call Clear
            // alone.
            this._renderer.ResetText();
        }

        private bool InitForRender(RichEditElement richEdit)
        {
            if (richEdit == null)
                return false;

            // 4 pixels of height are added before the 2-pixel shrink in GetSize. For example, an
            // element of 100x50 renders at 98x52.
            this._renderer.Size = GetSize(richEdit.Size + new Size(0, 4));

            LoadText(_renderer, richEdit.RTF, richEdit.Text);
            return true;
        }
        
        /// <summary>
        /// Loads the rtf or text string into the rich text box.
        /// </summary>
        /// <param name="rtb">The <see cref="RichTextBox"/> in which the text will be loaded.</param>
        /// <param name="rtf">An RTF or text string.</param>
        /// <param name="text">The accompanying text string.</param>
        internal void LoadText(RichTextBox rtb, string rtf, string text)
        {
            // text is set first so that a null rtf still leaves the plain text loaded. A string
            // starting with "{\" is treated as RTF, and any other rtf string replaces the text as
            // plain text.
            rtb.Text = text;
            if (rtf != null)
            {
                if (rtf.StartsWith("{\\"))
                    rtb.Rtf = rtf;
                else
                    rtb.Text = rtf;
            }
        }

        /// <summary>
        /// Gets the size of the element when zoomed and scaled.
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static Size GetZoomedSize(Canvas canvas, Size size)
        {
            return canvas.ConvertCanvasToAbsolute(RichEditTools.GetSize(size));
        }
        /// <summary>
        /// Gets a transformed appropriate size for rendering.
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        public static Size GetSize(Size size)
        {
            // This takes 1 pixel off each side. For example, 100x50 becomes 98x48, and a size
            // below 2 in either dimension gives a negative result.
            return size - new Size(2, 2);
        }

        #region IDisposable Members

        public void Dispose()
        {
            // Only _renderer is disposed, and a second call returns early because the field is set
            // to null.
            if (this._renderer == null)
                return;

            this._renderer.Dispose();
            this._renderer = null;
        }

        #endregion
    }

    /// <summary>
    /// Represents properties of a rich text copy/paste buffer.
    /// </summary>
    public struct RtfData
    {
        private string oRtf;
        private string oText;

        /// <summary>
        /// Standard constructor for an <see cref="RtfData"/> object.
        /// </summary>
        /// <param name="rtf"></param>
        /// <param name="text"></param>
        public RtfData(string rtf, string text)
        {
            this.oRtf = rtf;
            this.oText = text;
        }

        /// <summary>
        /// Gets an empty <see cref="RtfData"/> object.
        /// </summary>
        public RtfData Empty
        {
            // The default struct has both strings null. This is an instance property, so a value
            // is needed to read it.
            get { return new RtfData(); }
        }
        /// <summary>
        /// Gets or sets the text describing the <see cref="Rtf"/> property.
        /// </summary>
        public string Text
        {
            get { return this.oText; }
            set { this.oText = value; }
        }
        /// <summary>
        /// Gets or sets the Rtf string.
        /// </summary>
        public string Rtf
        {
            get { return this.oRtf; }
            set { this.oRtf = value; }
        }
    }
}
