/*
 * Draws a canvas hint strip that lays out, left to right from a fixed margin, an elapsed-time
 * timer, a progress bar, a status text and an optional right-aligned "Cancel" link. Callers drive
 * it through UpdateTextAndProgress, which moves onto the canvas thread, clamps progress, measures
 * the text to recompute the width, and invalidates the canvas so DrawObjectBody repaints. The
 * layout properties derive each position from the timer and progress flags, so drawing and the
 * width measurement depend on the same flags. Mouse moves switch to a hand cursor over the link,
 * and a click there disables cancelation before invoking the callback.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanveRel.Visualization.VGPictures;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common;

namespace LanveRel.Visualization.Canvas.Hints
{
    /// <summary>
    /// Hint that is shown while operations are taking its time, with or without progress.
    /// </summary>
    public class ProgressHint : EnvHint
    {
        /// <summary>
        /// Horizontal gap in pixels, used at the left edge, between elements and before the
        /// right-aligned Cancel link.
        /// </summary>
        private const int _HMargin = 4;
        /// <summary>
        /// Only the starting size; UpdateTextAndProgress replaces the width on every call.
        /// </summary>
        private static readonly Size _Size = new Size(320, 28);

        public const string _CancelString = "Cancel";
        public static readonly Font _CancelEnabledFont = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Underline);

        public static readonly Font _ProgFont = new Font("Ariel", 7.50f, FontStyle.Regular, GraphicsUnit.Point);

        protected string _displayText;

        /// <summary>
        /// Width of the <see cref="_CancelString"/> string.
        /// </summary>
        protected int _cancelWidth;

        /// <summary>
        /// When null, the Cancel link is neither drawn nor hit-tested.
        /// </summary>
        protected EventHandler _cancelCallback;
        protected VGProgressBar _progressbar;
        protected VGTimer _timer;
        protected bool _showTimer = true;
        protected bool _allowCancel = true;
        protected bool _showProgress = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProgressHint"/> class.
        /// </summary>
        public ProgressHint() : base()
        {
            _timer = new VGTimer();
            _progressbar = new VGProgressBar();
            // The bar keeps this fixed width, and every layout offset after it adds its ceiling.
            _progressbar.Width = 80;

            Size = _Size;
        }

        /// <summary>
        /// Gets or sets the text being displayed in the prompt.
        /// </summary>
        public string Text
        {
            get
            {
                return _displayText;
            }
            set
            {
                // Null becomes empty so measuring never sees null; this setter neither resizes nor
                // invalidates, unlike UpdateTextAndProgress.
                if (value == null)
                {
                    value = string.Empty;
                }
                _displayText = value;
            }
        }

        /// <summary>
        /// Gets or sets the current progress, in percents.
        /// </summary>
        public int Progress
        {
            get
            {
                return _progressbar.Value;
            }
            set
            {
                // No clamping or repaint here; UpdateTextAndProgress clamps to 0–100 and
                // invalidates.
                _progressbar.Value = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance shows the timer.
        /// </summary>
        public bool ShowTimer
        {
            get
            {
                return _showTimer;
            }
            set
            {
                _showTimer = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance shows the progress.
        /// </summary>
        /// <value>
        /// <c>true</c> if [show progress]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowProgress
        {
            get
            {
                return _showProgress;
            }
            set
            {
                _showProgress = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether cancellation is allowed.
        /// </summary>
        public bool AllowCancelation
        {
            get
            {
                return _allowCancel;
            }
            set
            {
                // Only on a true-to-false change, the waiting cursor is forced back on, undoing
                // the hand cursor TriggerMouseMove may have set over the link.
                if (_allowCancel && !value)
                {
                    if (ParentContainer != null)
                    {
                        ParentContainer.Env.WaitingStateMessageFilter.ForceCursor = true;
                    }
                }

                _allowCancel = value;
            }
        }

        /// <summary>
        /// Gets or sets cancelation event handler.
        /// </summary>
        /// <value>Cancelation callback.</value>
        public EventHandler CancelCallBack
        {
            get
            {
                return _cancelCallback;
            }
            set
            {
                _cancelCallback = value;
            }
        }

        #region Calculated properties

        /// <summary>
        /// Gets the progress bar location.
        /// </summary>
        /// <value>The progress bar location.</value>
        protected Point ProgressBarLocation
        {
            get
            {
                int curpos = _HMargin;

                if (_showTimer)
                {
                    // For a timer 16.3 wide: 4 + 17 + 2 = 23, so the bar starts at x = 23.
                    curpos += (int)Math.Ceiling(_timer.Width) + 2;
                }

                // Centers vertically; with height 28 and a bar 12 high, y = (28 − 12) / 2 = 8.
                return new Point(curpos, (int)Math.Round((Height - _progressbar.Height) / 2f));
            }
        }

        protected Point TextLocation
        {
            get
            { 	
                int curpos = _HMargin;

                if (_showTimer)
                {
                    // With the same timer: 4 + 17 + 4 = 25, then +2 and +80 for the bar gives 107.
                    curpos += (int)Math.Ceiling(_timer.Width) + _HMargin;
                }

                if (_showProgress)
                {
                    if (_showTimer)
                    {
                        curpos += 2;
                    }
                    curpos += (int)Math.Ceiling(_progressbar.Width);
                }

                // A trailing gap is added only when something precedes the text, so continuing the
                // example the text starts at 111; with neither shown it starts at 4.
                if ((_showProgress) || (_showTimer))
                {
                    curpos += _HMargin;
                }

                return new Point(curpos, (int)Math.Round((Height - DrawingConstants.DefaultFont.Height) / 2f));
            }
        }

        /// <summary>
        /// Gets the timer location.
        /// </summary>
        /// <value>The timer location.</value>
        protected Point TimerLocation
        {
            get
            { 
                return new Point(_HMargin, (int)Math.Round((Height - _timer.Height) / 2f));
            }
        }

        /// <summary>
        /// Gets the box top-right corner coordinates.
        /// </summary>
        /// <value>The box top-right corner coordinates.</value>
        protected Point CancelTopRightCoord
        {
            get
            {
                int x, y;

                // This is the right edge of the link; drawing uses a right-to-left format so
                // "Cancel" ends here.
                x = Width - _HMargin;
                y = (int)Math.Round((Height - DrawingConstants.DefaultFont.Height) / 2f);

                return new Point(x, y);
            }
        }

        /// <summary>
        /// Gets the cancel box rectangle.
        /// </summary>
        /// <value>The cancel box rectangle.</value>
        protected Rectangle CancelRectangle
        {
            get
            {
                int x, y;

                // Mirrors the right-aligned drawn string for hit-testing; until the first paint
                // measures _cancelWidth it is 0, giving a zero-width rectangle that contains no
                // point.
                x = Width - _cancelWidth - _HMargin;
                y = (int)Math.Round((Height - DrawingConstants.DefaultFont.Height) / 2f);

                return new Rectangle(x, y, _cancelWidth, DrawingConstants.DefaultFont.Height + 2);
            }
        }

        /// <summary>
        /// Determines if the control can be cancelled
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <returns>A value indicating whether the control is allowed to be cancelled in the current instant.</returns>
        protected virtual bool CanCancel(int x, int y)
        {
            // Both a callback and permission are required; otherwise any point misses.
            if ((_cancelCallback != null) && (_allowCancel))
            {
                return CancelRectangle.Contains(x, y);
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Updates the text and progress, and resizes the hint to fit the text.
        /// </summary>
        /// <param name="text">New text.</param>
        /// <param name="progress">New progress, in percents.</param>
        public void UpdateTextAndProgress(string text, int progress)
        {
            // Re-runs this method on the canvas thread with the same arguments and returns, so all
            // state changes below happen on that thread.
            if ((Canvas != null) && (Canvas.InvokeRequired))
            {
                Canvas.Invoke(new StringIntHandler(this.UpdateTextAndProgress), new object[] { text, progress });
                return;
            }

            if (text == null)
            {
                text = string.Empty;
            }

            // Clamps to 0–100, e.g. 130 becomes 100 and −5 becomes 0.
            if (progress < 0)
            {
                progress = 0;
            }
            else if (progress > 100)
            {
                progress = 100;
            }

            _displayText = text;
            _progressbar.Value = progress;

            Bitmap measurer;
            // The bitmap only supplies a Graphics for measuring; nothing is drawn on it.
            using (measurer = new Bitmap(1024, 30))
            {
                using (Graphics gm = Graphics.FromImage(measurer))
                {
                    int newWidth;
                    SizeF size = SizeF.Empty;

                    // Fixed 16 pixels of base width for the margins.
                    newWidth = 4 * 4;

                    if (_showTimer)
                    {
                        newWidth += (int)Math.Ceiling(_timer.Width) + _HMargin;
                    }

                    if (_showProgress)
                    {
                        newWidth += (int)Math.Ceiling(_progressbar.Width) + _HMargin;
                    }

                    using (StringFormat sf = new StringFormat(DrawingConstants.DefaultStringFormat))
                    {
                        // Trailing spaces count toward the width, so text ending in spaces is not
                        // under-measured.
                        sf.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

                        size = gm.MeasureString(Text, DrawingConstants.DefaultFont, PointF.Empty, sf);
                    }

                    // Example: timer 17, bar 80 and text 150.2 wide give 16 + 21 + 84 + 151 = 272.
                    newWidth += (int)Math.Ceiling(size.Width);
                    // FitToHost discards the measured width and spans the canvas client width
                    // minus the hint's left offset on both sides.
                    if (FitToHost && (Canvas != null))
                    {
                        newWidth = Canvas.CustomClientSize.Width - (2 * LanveRel.Visualization.Canvas.Canvas._EnvHintLocation.X);
                    }

                    Width = newWidth;
                }
            }

            if (Canvas != null)
            {
                Canvas.Invalidate();
            }
        }
        
        protected internal override void HandleHidden()
        {
            // Clearing the callback hides the Cancel link until a caller assigns a new one for the
            // next operation.
            _allowCancel = true;
            _cancelCallback = null;
        }

        protected internal override void HandleShown()
        {
            // Restarting here makes the timer count from each time the hint is shown.
            _timer.StartTimer();
            _timer.UpdateTimer();
            _allowCancel = true;
        }

        protected override void DrawObjectBody(LanveRel.Visualization.Canvas.Common.ExtendedGraphics eg)
        {
            if (_displayText != null)
            {
                // The clip is saved before narrowing and restored below, so the later images and
                // Cancel link are not clipped by it.
                Region oldRegion = eg.Graphics.Clip.Clone();
                Rectangle LocalRect = LocalRectangle;

                // Narrows only the right side by two margins so long text is cut off before the
                // hint's right edge.
                LocalRect.Width -= 2 * _HMargin;

                eg.Graphics.SetClip(LocalRect, System.Drawing.Drawing2D.CombineMode.Intersect);
                eg.Graphics.DrawString(_displayText, DrawingConstants.DefaultFont, DefaultTextBrush, TextLocation, DrawingConstants.DefaultStringFormat);

                eg.Graphics.Clip = oldRegion;
            }

            using (ImageAttributes imageAttr = new ImageAttributes())
            {
                // Leaves colors unchanged and scales only alpha by Opacity, so the timer and bar
                // images fade together with the hint.
                System.Drawing.Imaging.ColorMatrix cm = new System.Drawing.Imaging.ColorMatrix();

                cm.Matrix00 = 1;
                cm.Matrix11 = 1;
                cm.Matrix22 = 1;
                cm.Matrix33 = this.Opacity; // Alpha

                imageAttr.SetColorMatrix(cm);

                if (_showTimer)
                {
                    Rectangle timerRect;

                    // Refreshed on every paint so the drawn image shows the current elapsed time.
                    _timer.UpdateTimer();
                    timerRect = new Rectangle(TimerLocation, _timer.RenderedImage.Size);
                    
                    eg.Graphics.DrawImage(_timer.RenderedImage, timerRect, 0, 0, _timer.RenderedImage.Width, _timer.RenderedImage.Height, GraphicsUnit.Pixel, imageAttr);
                }

                if (_showProgress)
                {
                    Rectangle progRect = new Rectangle(ProgressBarLocation, _progressbar.RenderedImage.Size);

                    if (_progressbar.RenderedImage != null)
                    {
                        eg.Graphics.DrawImage(_progressbar.RenderedImage, progRect, 0, 0, _progressbar.RenderedImage.Width, _progressbar.RenderedImage.Height, GraphicsUnit.Pixel, imageAttr);
                    }
                }
            }

            if (_cancelCallback != null)
            {
                // Measured once on the first paint with a callback and cached; CancelRectangle
                // depends on this value.
                if (_cancelWidth == 0)
                {
                    _cancelWidth = (int)Math.Ceiling(eg.Graphics.MeasureString(_CancelString, DrawingConstants.DefaultFont).Width);
                }

                Font cancelFont = _CancelEnabledFont;
                Color cancelColor = Color.Navy;

                // Disabled look: plain default font without underline, in a dark grey instead of
                // navy.
                if (!_allowCancel)
                {
                    cancelFont = DrawingConstants.DefaultFont;
                    cancelColor = CColors.ControlDarkDark;
                }

                // Alpha follows Opacity, e.g. 0.5 gives ceil(127.5) = 128.
                eg.Graphics.DrawString(_CancelString, cancelFont,
                    CBrushes.GetSolidBrush(Color.FromArgb((int)Math.Ceiling(255f * this.Opacity), cancelColor)),
                    CancelTopRightCoord, DrawingConstants.DefaultRTLStringFormat);
            }
        }

        /// <summary>
        /// Triggers the mouse move.
        /// </summary>
        /// <param name="e">Action descriptor.</param>
        public override void TriggerMouseMove(MouseEventArgs e)
        {
            // Ignores mouse input while oCanvas is null.
            if (oCanvas == null)
            {
                return;
            }

            base.TriggerMouseMove(e);

            // Over an active link the forced waiting cursor is released and a hand shown; anywhere
            // else the forced cursor is restored.
            if (CanCancel(e.X, e.Y))
            {
                ParentContainer.Env.WaitingStateMessageFilter.ForceCursor = false;
                Canvas.Cursor = Cursors.Hand;
            }
            else
            {
                ParentContainer.Env.WaitingStateMessageFilter.ForceCursor = true;
                Canvas.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Triggers the mouse down.
        /// </summary>
        /// <param name="e">Action descriptor.</param>
        public override void TriggerMouseDown(MouseEventArgs e)
        {
            if (oCanvas == null)
            {
                return;
            }

            base.TriggerMouseDown(e);

            if ((_allowCancel) && (CanCancel(e.X, e.Y)))
            {
                // Text and permission change before the callback runs, so the link greys out, the
                // forced cursor returns and a second click cannot trigger it again.
                this.Text = "Requesting cancelation.";
                this.AllowCancelation = false;

                // The callback runs synchronously on the thread delivering the mouse event.
                _cancelCallback(this, EventArgs.Empty);
            }
        }
    }    
}
