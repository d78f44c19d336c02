using System;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base.Exceptions;
using System.Reflection;

namespace Prism.Runtime.Common.Controls
{
    /// <summary>
    /// Displays an image in a popup window and allows the user to mouse over it for highlighting...
    /// </summary>
    [Obfuscation(Exclude=true, ApplyToMembers=true)]
    public class SmartTagForm : PopupFormBase
    {
        public SmartTagForm(IPopupOwnerWindow owner, Image image)
            : base(null, owner)
        {
            // A null image is rejected because OnPaint draws it unconditionally.
            PrismNullArgumentException.VerifyNotNull(image, "image");
            this._image = image;
            this.Cursor = Cursors.Hand;
            // Sized to the image plus a 4-pixel margin on each side, e.g. a 16x16 image gives a
            // 24x24 form.
            Size = new Size(image.Width + 2 * _DefaultMargin, image.Height + 2 * _DefaultMargin);
            this._mouseOverBorderPen = CPens.GetPen(0.0F, CColors.ControlDarkDark);
        }

        #region member fields & construction ------------------------------

        private const int _DefaultMargin = 4;

        private bool _forceHighlight;
        private Image _image;
        private Pen _mouseOverBorderPen;

        #endregion

        #region properties ------------------------------------------------

        /// <summary>
        /// Indicates whether or not this form should be shown as though
        /// the mouse is over it.
        /// </summary>
        public bool ForceHighlight
        {
            get { return this._forceHighlight; } 
            set 
            {
                this._forceHighlight = value;
                // Repaint, since OnPaint reads this flag to choose highlighted drawing.
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the border color to paint when the control is moused-over
        /// or forced to draw in highlighted mode.
        /// </summary>
        public Color MouseOverBorderColor
        {
            get { return this._mouseOverBorderPen.Color; }
            set { this._mouseOverBorderPen.Color = value; }
        }

        #endregion

        #region public methods ---------------------------------------------

        /// <summary>
        /// Creates our form handle if it does not exist...
        /// </summary>
        public void ForceHandleCreation()
        {
            // if we're already created, get out...
            if (IsHandleCreated)
                return;

            // otherwise, force it...
            Rectangle location = this.Bounds;
            // Bounds are captured before the handle exists and reapplied afterward, so the size
            // set in the constructor is kept.
            this.CreateHandle();
            this.SetBounds(
                location.X, location.Y, location.Width,
                location.Height, BoundsSpecified.All);
        }

        #endregion

        #region mouse over methods -----------------------------------------

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter (e);
            // The base call has already updated MouseOver, so the repaint uses the new state.
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave (e);
            Invalidate();
        }

        #endregion

        #region paint / dispose methods ------------------------------------

        protected override void Dispose(bool disposing)
        {
            base.Dispose (disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // draw base 'frame'...
            base.OnPaint (e);

            // adjust highlight, if needed...
            if (this.MouseOver || this._forceHighlight)
            {                
                // draw highlight rectangle...
                Rectangle rect = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                // The highlight is painted after the base frame, covering its border, and before
                // the image so the image stays on top.
                CommonDrawingFunctions.FillGroupHighlightRectangleOffice2007(e.Graphics, rect);
                e.Graphics.DrawRectangle(this._mouseOverBorderPen, rect);
            }

            // paint our preview image...
            e.Graphics.DrawImageUnscaled(this._image, _DefaultMargin, _DefaultMargin);
        }

        #endregion
    }
}
