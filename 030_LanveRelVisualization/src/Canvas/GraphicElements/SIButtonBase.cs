/*
 * The base class for clickable canvas buttons. It tracks whether the mouse is out, over or pressed
 * and raises BeforeClick and then Clicked on the left button, either on press or on release
 * depending on NotifyType. It can paint a translucent gradient mask over the button, and it owns
 * that brush: it rebuilds it from the path bounds on every resize and disposes it when the mask is
 * turned off or the button is disposed. Mouse handling is ignored while the button is disabled or
 * the canvas is in its focus-less state.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    public abstract class SIButtonBase : GraphicElementBase
    {
        #region Data Members

        private ButtonNotifyType oNotifyType = ButtonNotifyType.OnMouseUp;
        private MouseStatus oStat;
        private bool oDrawMask = true;
        /// <summary>
        /// The mask brush is owned by this button and is disposed in Dispose, in OnSizeChanged and
        /// when DrawMask is turned off.
        /// </summary>
        private LinearGradientBrush oMaskBrush;

        public event EventHandler BeforeClick;
        public event EventHandler Clicked;

        #endregion Data Members

        #region Constructors / Destructor

        public SIButtonBase(Canvas canvas)
            : base(canvas)
        {
            FocusType = FocusTypes.None;
            Cursor = Cursors.Hand;
        }
        /// <summary>
        /// The Disposed check makes repeated calls do nothing, so the brush is not disposed twice.
        /// </summary>
        public override void Dispose()
        {
            if (Disposed)
                return;

            base.Dispose();

            if (oMaskBrush != null)
                oMaskBrush.Dispose();
        }

        #endregion Constructors / Destructor

        #region Properties

        /// <summary>
        /// Brush used to draw a masking gradient over the button
        /// </summary>
        public LinearGradientBrush MaskBrush
        {
            get { return oMaskBrush; }
            set { oMaskBrush = value; }
        }

        /// <summary>
        /// Should the button be drawn with a masking brush (oMaskBrush)
        /// </summary>
        public bool DrawMask
        {
            get
            {
                return oDrawMask;
            }
            set
            {
                oDrawMask = value;

                // Turning the mask on creates the brush only when the button has a size; at zero
                // size it waits for OnSizeChanged. Turning it off disposes the brush and clears
                // the field, so Draw then skips the mask.
                if (value && Height > 0 && Width > 0)
                    oMaskBrush = new LinearGradientBrush(oPathBounds, Color.FromArgb(80, 40, 40, 50), Color.FromArgb(80, 200, 200, 255), 275);
                else
                {
                    if (oMaskBrush != null)
                    {
                        oMaskBrush.Dispose();
                        oMaskBrush = null;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the mouse status.
        /// </summary>
        public MouseStatus ButtonStatus { get { return oStat; } }
        public ButtonNotifyType NotifyType
        {
            get { return oNotifyType; }
            set { oNotifyType = value; }
        }

        #endregion Properties

        #region Callbacks

        /// <summary>
        /// BeforeClick always runs before Clicked, with the same arguments, so subscribers can
        /// prepare before the click handlers act.
        /// </summary>
        protected virtual void OnClicked(EventArgs e)
        {
            if (BeforeClick != null)
                BeforeClick(this, e);

            if (Clicked != null)
                Clicked(this, e);
        }

        #endregion Callbacks

        #region Drawing

        /// <summary>
        /// The mask is painted after the base drawing, so it lies over the body and border.
        /// </summary>
        public override void Draw(ExtendedGraphics eg)
        {
            if (!Visible)
                return;

            base.Draw(eg);

            if (Height > 0 && Width > 0 && oDrawMask)
                eg.Graphics.FillPath(oMaskBrush, oGraphicsPath);
        }

        /// <summary>
        /// The old brush is disposed, and a new one is built from oPathBounds as they stand after
        /// the base handler. If either bound is zero, no new brush is created.
        /// </summary>
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            if (oMaskBrush != null)
                oMaskBrush.Dispose();

            if (oPathBounds.Height == 0 || oPathBounds.Width == 0)
                return;

            if (oDrawMask)
                oMaskBrush = new LinearGradientBrush(oPathBounds, Color.FromArgb(80, 40, 40, 50), Color.FromArgb(80, 200, 200, 255), 275);
        }

        #endregion Drawing

        #region Event Handlers

        /// <summary>
        /// In OnMouseDown mode, only the left button raises the click. Invalidate repaints the
        /// button so the pressed state shows.
        /// </summary>
        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);

            if (!Enabled)
                return;

            if (this.Canvas.FocusLessState)
                return;

            oStat = MouseStatus.MouseDown;

            if (oNotifyType == ButtonNotifyType.OnMouseDown && e.Button == MouseButtons.Left)
                OnClicked(EventArgs.Empty);

            Invalidate();
        }
        /// <summary>
        /// Only the state changes here; the repaint depends on other invalidation.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            if (!Enabled)
                return;

            if (this.Canvas.FocusLessState)
                return;

            oStat = MouseStatus.MouseOver;
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (!Enabled)
                return;

            if (this.Canvas.FocusLessState)
                return;

            oStat = MouseStatus.MouseOut;
        }
        /// <summary>
        /// The state is reset before the click is raised, so handlers see the button as hovered or
        /// out rather than pressed. In the default OnMouseUp mode this is where a left click fires.
        /// </summary>
        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            base.OnMouseUpOnGE(e);

            if (!Enabled)
                return;

            if (this.Canvas.FocusLessState)
                return;


            oStat = MouseOver ? MouseStatus.MouseOver : MouseStatus.MouseOut;
            Invalidate();

            if (oNotifyType == ButtonNotifyType.OnMouseUp && e.Button == MouseButtons.Left)
                OnClicked(EventArgs.Empty);
        }

        #endregion Event Handlers
    }
}
