/*
 * Draws a themed push button on the canvas as a stack of rectangles plus one text element, all
 * built once in InitializeComponent and added to Elements. The owning ButtonWrapper passes itself
 * in and then drives the picture. Its mouse handlers call UpdateButtonStatus to show or hide the
 * hover and pressed overlays, and its size changes call SetSize to resize every layer. Draw copies
 * the wrapper's enabled state, text, font, alignment and theme colors onto the elements just
 * before base.Draw renders them. When both theme button colors are fully transparent, hover and
 * press are shown as underlined text instead of overlays.
 */
using System;
using System.Collections.Generic;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Common;
using System.Drawing;
using DrawElements = Prodige.Drawing;
using DrawStyles = Prodige.Drawing.Styles;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class ButtonPicture : LanveRel.Visualization.Canvas.VGPictureBase
    {
        /// <summary>
        /// Source of Enabled, MouseOver, Text, Font, TextAlign, ForeColor, Width, Height and the
        /// theme read by the methods below; Draw does nothing while it is null.
        /// </summary>
        ButtonWrapper _parent;
        /// <summary>
        /// Layer fields: each is created and styled in InitializeComponent, and later code only
        /// toggles visibility, resizes or recolors them.
        /// </summary>
        DrawElements.Rectangle _mask;
        DrawElements.Rectangle _mouseOverRec;
        DrawElements.PointText _text;
        DrawElements.Rectangle _lightGradient;
        DrawElements.Rectangle _back;
        DrawElements.Rectangle _disabledFrame;
        DrawElements.Rectangle _whiteHighlight;
        DrawElements.Rectangle _mouseDownMask;

        public ButtonPicture()
            : base()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only this constructor sets the parent, so a picture from the parameterless constructor
        /// draws nothing until ParentButton is assigned.
        /// </summary>
        public ButtonPicture(ButtonWrapper parent)
            : this()
        {
            if (parent == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parent");
            _parent = parent;

            // These two layers start hidden, and Draw never turns them back on.
            _mask.Visible = false;
            _whiteHighlight.Visible = false;

            // Set after this() has run InitializeComponent, so these opacities replace the ones
            // given when the fills were built.
            _lightGradient.Fill.Opacity = 0.1F;
            _mouseDownMask.Fill.Opacity = 0.09F;
            _mouseOverRec.Fill.Opacity = 0.3F;
        }
        /// <summary>
        /// Builds every layer at a default 174 by 24 size with 2-unit rounded corners and adds them
        /// to Elements; SetSize later replaces these sizes. Each gradient opacity equals its
        /// color's alpha divided by 255, for example 120/255 ≈ 0.4706 for the mask start color. The
        /// hover and pressed overlays start hidden, and the text starts at (79, 13), the point Draw
        /// and SetSize compute for the default height.
        /// </summary>
        private void InitializeComponent()
        {
            this._mask = new DrawElements.Rectangle();
            this._mouseOverRec = new DrawElements.Rectangle();
            this._mouseDownMask = new DrawElements.Rectangle();
            this._text = new DrawElements.PointText();
            this._back = new DrawElements.Rectangle();
            this._lightGradient = new DrawElements.Rectangle();
            this._disabledFrame = new DrawElements.Rectangle();
            this._whiteHighlight = new DrawElements.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // _mask
            this._mask.CornerRadii = new DrawElements.Radii(2F, 2F);
            this._mask.DrawAction = DrawElements.ShapeDrawAction.FillStroke;
            DrawStyles.LinearGradientFill _mask_linearGradientFill = new DrawStyles.LinearGradientFill(0F, 0F, 1F, 0.8F, DrawStyles.FillCoordinateType.Relative, DrawStyles.GradientType.Normal);
            _mask_linearGradientFill.Angle = 90F;
            _mask_linearGradientFill.AngleType = Prodige.Drawing.Styles.GradientAngleType.Vector;
            _mask_linearGradientFill.EndColor = System.Drawing.Color.FromArgb(2, 255, 255, 255);
            _mask_linearGradientFill.EndOpacity = 0.007843138F;
            _mask_linearGradientFill.StartColor = System.Drawing.Color.FromArgb(120, 255, 255, 255);
            _mask_linearGradientFill.StartOpacity = 0.4705882F;
            this._mask.Fill = _mask_linearGradientFill;
            this._mask.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._mask.Size = new Prodige.Drawing.FSize(174F, 24F);

            // _mouseOverRec
            this._mouseOverRec.CornerRadii = new DrawElements.Radii(2F, 2F);
            this._mouseOverRec.DrawAction = DrawElements.ShapeDrawAction.FillStroke;
            DrawStyles.LinearGradientFill mouseOver_linearGradientFill = new DrawStyles.LinearGradientFill(0F, 0F, 1F, 0.8F, DrawStyles.FillCoordinateType.Relative, DrawStyles.GradientType.Normal);
            mouseOver_linearGradientFill.Angle = 90F;
            mouseOver_linearGradientFill.AngleType = Prodige.Drawing.Styles.GradientAngleType.Vector;
            mouseOver_linearGradientFill.EndColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            mouseOver_linearGradientFill.EndOpacity = 0F;
            mouseOver_linearGradientFill.StartColor = System.Drawing.Color.FromArgb(141, 255, 255, 255);
            mouseOver_linearGradientFill.StartOpacity = 0.5529412F;
            this._mouseOverRec.Fill = mouseOver_linearGradientFill;
            this._mouseOverRec.Location = new DrawElements.Vector(0F, 0F);
            this._mouseOverRec.Size = new Prodige.Drawing.FSize(174f, 24f);
            this._mouseOverRec.Visible = false;

            // _mouseDownMask
            this._mouseDownMask.CornerRadii = new DrawElements.Radii(2F, 2F);
            this._mouseDownMask.DrawAction = DrawElements.ShapeDrawAction.FillStroke;
            DrawStyles.PathGradientFill mouseDown_pathGradientFill = new DrawStyles.PathGradientFill();
            mouseDown_pathGradientFill.EndColor = System.Drawing.Color.FromArgb(28, 0, 0, 0);
            mouseDown_pathGradientFill.EndOpacity = 0.1098039F;
            mouseDown_pathGradientFill.FocusPoint = new Prodige.Drawing.Vector(0.4744027F, 0.1164676F);
            mouseDown_pathGradientFill.FocusScaling = new Prodige.Drawing.Scaling(0.01F, 0.01F);
            mouseDown_pathGradientFill.PathType = DrawStyles.PathType.Circle;
            mouseDown_pathGradientFill.StartColor = System.Drawing.Color.FromArgb(0, 0, 0, 0);
            mouseDown_pathGradientFill.StartOpacity = 0F;
            this._mouseDownMask.Fill = mouseDown_pathGradientFill;
            this._mouseDownMask.Location = new DrawElements.Vector(0F, 0F);
            this._mouseDownMask.Size = new DrawElements.FSize(174f, 24f);
            this._mouseDownMask.Stroke = new DrawStyles.Stroke(System.Drawing.Color.FromArgb(104, 128, 128, 128));
            this._mouseDownMask.Visible = false;
            // _text
            this._text.Location = new Prodige.Drawing.Vector(79F, 13F);
            this._text.Text = "TextHere";
            DrawStyles.TextAppearance _text_textAppearance = new DrawStyles.TextAppearance();
            _text_textAppearance.BottomPadding = 0F;
            _text_textAppearance.LeftPadding = 0F;
            _text_textAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            _text_textAppearance.RightPadding = 0F;
            _text_textAppearance.TopPadding = 0F;
            this._text.TextAppearance = _text_textAppearance;
            // _back
            this._back.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this._back.DrawAction = Prodige.Drawing.ShapeDrawAction.FillStroke;
            DrawStyles.LinearGradientFill _back_linearGradientFill = new DrawStyles.LinearGradientFill(DrawStyles.GradientType.Extrapolation);
            _back_linearGradientFill.Angle = 90F;
            _back_linearGradientFill.BlendFocus = 1F;
            _back_linearGradientFill.BlendFocusScale = 1F;
            _back_linearGradientFill.EndColor = System.Drawing.Color.FromArgb(255, 192, 128);
            _back_linearGradientFill.StartColor = System.Drawing.Color.FromArgb(255, 192, 128);
            this._back.Fill = _back_linearGradientFill;
            this._back.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._back.Size = new Prodige.Drawing.FSize(174F, 24F);
            DrawStyles.LinearGradientFill _back_stroke_linearGradientFill = new DrawStyles.LinearGradientFill(DrawStyles.GradientType.Extrapolation);
            _back_stroke_linearGradientFill.Angle = 90F;
            _back_stroke_linearGradientFill.BlendFocus = 1F;
            _back_stroke_linearGradientFill.BlendFocusScale = 1F;
            _back_stroke_linearGradientFill.EndColor = System.Drawing.Color.Gray;
            _back_stroke_linearGradientFill.StartColor = System.Drawing.Color.DarkGray;
            DrawStyles.Stroke _back_stroke = new DrawStyles.Stroke(_back_stroke_linearGradientFill);
            _back_stroke.TransformWidth = false;
            _back_stroke.Width = 1F;
            this._back.Stroke = _back_stroke;
            // _lightGradient
            this._lightGradient.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            DrawStyles.LinearGradientFill _lightGradient_linearGradientFill = new DrawStyles.LinearGradientFill(0F, 0F, 1F, 0.8F, DrawStyles.FillCoordinateType.Relative, DrawStyles.GradientType.Normal);
            _lightGradient_linearGradientFill.Angle = 90F;
            _lightGradient_linearGradientFill.AngleType = Prodige.Drawing.Styles.GradientAngleType.Vector;
            _lightGradient_linearGradientFill.EndColor = System.Drawing.Color.FromArgb(87, 255, 255, 255);
            _lightGradient_linearGradientFill.EndOpacity = 0.3411765F;
            _lightGradient_linearGradientFill.StartColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            _lightGradient_linearGradientFill.StartOpacity = 0F;
            this._lightGradient.Fill = _lightGradient_linearGradientFill;
            this._lightGradient.Location = new Prodige.Drawing.Vector(1F, 1F);
            this._lightGradient.Size = new Prodige.Drawing.FSize(172f, 22f);
            DrawStyles.LinearGradientFill _lightGradient_stroke_linearGradientFill = new DrawStyles.LinearGradientFill();
            _lightGradient_stroke_linearGradientFill.Angle = 270F;
            _lightGradient_stroke_linearGradientFill.EndColor = System.Drawing.Color.FromArgb(72, 255, 255, 255);
            _lightGradient_stroke_linearGradientFill.EndOpacity = 0.282353F;
            _lightGradient_stroke_linearGradientFill.StartColor = System.Drawing.Color.FromArgb(54, 0, 0, 0);
            _lightGradient_stroke_linearGradientFill.StartOpacity = 0.2117647F;
            DrawStyles.Stroke _lightGradient_stroke = new DrawStyles.Stroke(_lightGradient_stroke_linearGradientFill);
            _lightGradient_stroke.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
            _lightGradient_stroke.TransformWidth = false;
            _lightGradient_stroke.Width = 4F;
            this._lightGradient.Stroke = _lightGradient_stroke;
            // _disabledFrame
            this._disabledFrame.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this._disabledFrame.DrawAction = Prodige.Drawing.ShapeDrawAction.FillStroke;
            this._disabledFrame.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(159, 224, 224, 224));
            this._disabledFrame.Location = new Prodige.Drawing.Vector(-1F, -1F);
            this._disabledFrame.Size = new Prodige.Drawing.FSize(174F, 24F);
            DrawStyles.LinearGradientFill _disabledFrame_stroke_linearGradientFill = new DrawStyles.LinearGradientFill(DrawStyles.GradientType.Extrapolation);
            _disabledFrame_stroke_linearGradientFill.Angle = 90F;
            _disabledFrame_stroke_linearGradientFill.BlendFocus = 1F;
            _disabledFrame_stroke_linearGradientFill.BlendFocusScale = 1F;
            _disabledFrame_stroke_linearGradientFill.EndColor = System.Drawing.Color.Gray;
            _disabledFrame_stroke_linearGradientFill.StartColor = System.Drawing.Color.DarkGray;
            DrawStyles.Stroke _disabledFrame_stroke = new DrawStyles.Stroke(_disabledFrame_stroke_linearGradientFill);
            _disabledFrame_stroke.TransformWidth = false;
            _disabledFrame_stroke.Width = 1F;
            this._disabledFrame.Stroke = _disabledFrame_stroke;
            this._disabledFrame.Visible = false;
            // _whiteHighlight
            this._whiteHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.FillStroke;
            DrawStyles.LinearGradientFill _whiteHighlight_linearGradientFill = new DrawStyles.LinearGradientFill(DrawStyles.GradientType.Extrapolation);
            _whiteHighlight_linearGradientFill.Angle = 90F;
            _whiteHighlight_linearGradientFill.BlendFocus = 0.98F;
            _whiteHighlight_linearGradientFill.BlendFocusScale = 1F;
            _whiteHighlight_linearGradientFill.EndColor = System.Drawing.Color.FromArgb(74, 255, 255, 255);
            _whiteHighlight_linearGradientFill.EndOpacity = 0.2901961F;
            _whiteHighlight_linearGradientFill.StartColor = System.Drawing.Color.FromArgb(20, 255, 255, 255);
            _whiteHighlight_linearGradientFill.StartOpacity = 0.07843138F;
            this._whiteHighlight.Fill = _whiteHighlight_linearGradientFill;
            this._whiteHighlight.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._whiteHighlight.Size = new Prodige.Drawing.FSize(174F, 14F);
            this.Elements.AddRange(new DrawElements.Element[] {
            this._back,
            this._mask,
            this._mouseOverRec,
            this._whiteHighlight,
            this._text,
            this._lightGradient,
            this._mouseDownMask,
            this._disabledFrame});
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        public ButtonWrapper ParentButton
        {
            get
            {
                return this._parent;
            }
            set
            {
                this._parent = value;
            }
        }
        /// <summary>
        /// The pressed overlay is hidden in both branches, so re-enabling a button never restores a
        /// held-down look; only the hover overlay can return, and only if the pointer is still over
        /// the button.
        /// </summary>
        public void UpdateEnabledState(bool enabled)
        {
            if (enabled && ParentButton != null && ParentButton.MouseOver)
            {
                _mouseOverRec.Visible = true;
                _mouseDownMask.Visible = false;
            }
            else
            {
                _mouseDownMask.Visible = false;
                _mouseOverRec.Visible = false;
            }
        }
        public void UpdateButtonStatus(Prism.Runtime.Common.Drawing.MouseStatus status)
        {
            // A missing or disabled parent hides both overlays whatever the mouse status is.
            if (ParentButton != null && ParentButton.Enabled)
            {
                // Control.MouseButtons reports the buttons held at this moment, so a press made
                // without the left button alone (right button, or left and right together) counts
                // as plain hover.
                if (status ==
                    Runtime.Common.Drawing.MouseStatus.MouseOver ||
                    (status == Runtime.Common.Drawing.MouseStatus.MouseDown &&
                        System.Windows.Forms.Control.MouseButtons != System.Windows.Forms.MouseButtons.Left))
                {
                    _mouseOverRec.Visible = true;
                    _mouseDownMask.Visible = false;

                }
                else if (status == Runtime.Common.Drawing.MouseStatus.MouseDown)
                {
                    _mouseOverRec.Visible = true;
                    _mouseDownMask.Visible = true;
                }
                else
                {
                    _mouseDownMask.Visible = false;
                    _mouseOverRec.Visible = false;
                }
            }
            else
            {
                _mouseDownMask.Visible = false;
                _mouseOverRec.Visible = false;
            }
        }
        public override void Draw(LanveRel.Visualization.Canvas.Common.ExtendedGraphics eg)
        {
            eg.SaveSettings();
            if (ParentButton == null) return;

            // The enabled look (light gradient) and the disabled look (grey frame) are mutually
            // exclusive and follow Enabled on every draw.
            _lightGradient.Visible = this._parent.Enabled;
            _disabledFrame.Visible = !this._parent.Enabled;
            _back.Visible = true;


            Font f = ParentButton.Font;
            // Each property is assigned only when it differs, so a redraw with unchanged settings
            // leaves the text element untouched.
            if (_text.Text != ParentButton.Text)
                _text.Text = ParentButton.Text;
            if (f != null && _text.TextAppearance.FontStyle != f.Style)
                _text.TextAppearance.FontStyle = ParentButton.Font.Style;
            if (f != null && _text.TextAppearance.FaceName != f.Name)
                _text.TextAppearance.FaceName = ParentButton.Font.Name;
            if (f != null && _text.TextAppearance.Size != f.Size)
                _text.TextAppearance.Size = ParentButton.Font.Size;

            System.Windows.Forms.HorizontalAlignment align = ParentButton.TextAlign;
            // Vertical text position: half the height rounded up, plus one; a height of 24 gives
            // 13, and 23 gives 13 as well.
            int tx = (int)(Math.Ceiling(ParentButton.Height / 2.0)) + 1;
            if (align == System.Windows.Forms.HorizontalAlignment.Center)
            {
                // Centered text is anchored at its own center and placed at the middle of the
                // button's width.
                if (_text.TextAppearance.RightToLeft)
                    _text.TextAppearance.RightToLeft = false;
                if (_text.TransformationReference.Type !=
                    DrawElements.TransformationReferenceType.Center)
                    _text.TransformationReference =
                        new Prodige.Drawing.TransformationReference(
                        DrawElements.TransformationReferenceType.Center);
                if (_text.Left != ParentButton.Width / 2 ||
                    _text.Top != tx)
                    _text.Location = new DrawElements.Vector(ParentButton.Width / 2, tx);
                if (_text.TextAppearance.HorizontalAlignment != StringAlignment.Center)
                    _text.TextAppearance.HorizontalAlignment = StringAlignment.Center;
            }
            else if (align == System.Windows.Forms.HorizontalAlignment.Left)
            {
                // Left-aligned text is anchored at its left center and placed at x = 0.
                if (_text.TextAppearance.RightToLeft)
                    _text.TextAppearance.RightToLeft = false;
                if (_text.TransformationReference.Type !=
                    DrawElements.TransformationReferenceType.CenterLeft)
                    _text.TransformationReference =
                        new Prodige.Drawing.TransformationReference(
                        DrawElements.TransformationReferenceType.CenterLeft);
                if (_text.Left != 0 ||
                    _text.Top != tx)
                    _text.Location = new DrawElements.Vector(0, tx);
                if (_text.TextAppearance.HorizontalAlignment != StringAlignment.Near)
                    _text.TextAppearance.HorizontalAlignment = StringAlignment.Near;
            }
            else if (align == System.Windows.Forms.HorizontalAlignment.Right)
            {
                // Right alignment turns RightToLeft on and anchors the text at its right center on
                // the button's right edge, x = Width.
                if (!_text.TextAppearance.RightToLeft)
                    _text.TextAppearance.RightToLeft = true;
                if (_text.TransformationReference.Type !=
                    DrawElements.TransformationReferenceType.CenterRight)
                    _text.TransformationReference =
                        new Prodige.Drawing.TransformationReference(
                        DrawElements.TransformationReferenceType.CenterRight);
                if (_text.Left != ParentButton.Width ||
                    _text.Top != tx)
                    _text.Location = new DrawElements.Vector(ParentButton.Width, tx);
                if (_text.TextAppearance.HorizontalAlignment != StringAlignment.Near)
                    _text.TextAppearance.HorizontalAlignment = StringAlignment.Near;
            }
            Color textColor = ParentButton.ForeColor;
            if (!Prism.Runtime.Common.Drawing.CColors.Equals(_text.TextAppearance.Color, textColor))
                _text.TextAppearance.Color = textColor;

            bool disableMouseDownMask = false;
            bool disableMouseOverMask = false;
            bool disableUnderline = false;
            DrawStyles.LinearGradientFill backFill;
            // Theme colors C1 and C2 feed the back gradient's start and end below.
            ThemeColorDef cdef = this._parent.Parent.Theme.GetColorDef(ThemeBodyColorDefs.IndexButtonGroupButtonClient);

            backFill = _back.Fill as DrawStyles.LinearGradientFill;
            // Both colors fully transparent: the back, light gradient and disabled frame are
            // hidden, and an active hover or press is shown as underlined text instead of an
            // overlay.
            if ((cdef.C1.A == 0) && (cdef.C2.A == 0))
            {
                _lightGradient.Visible = false;
                _back.Visible = false;
                if (_mouseDownMask.Visible || _mouseOverRec.Visible)
                {
                    // disableUnderline is set only when the underline is switched on here, so an
                    // underline that was already on stays after drawing.
                    if (!_text.TextAppearance.Underline)
                    {
                        disableUnderline = true;
                        _text.TextAppearance.Underline = true;
                    }
                }
                if (_mouseDownMask.Visible)
                {
                    disableMouseDownMask = true;
                    _mouseDownMask.Visible = false;
                }
                if (_mouseOverRec.Visible)
                {
                    disableMouseOverMask = true;
                    _mouseOverRec.Visible = false;
                }
                if (_disabledFrame.Visible)
                {
                    _disabledFrame.Visible = false;
                }
            }
            // The back gradient is recolored from the theme whenever either end differs, even when
            // the transparent branch above has hidden it.
            if (!Prism.Runtime.Common.Drawing.CColors.Equals(backFill.StartColor, cdef.C1) || !Prism.Runtime.Common.Drawing.CColors.Equals(backFill.EndColor, cdef.C2))
            {

                backFill.StartColor = cdef.C1;
                backFill.EndColor = cdef.C2;
            }
            base.Draw(eg);
            // These resets run after base.Draw, so the overlay and underline changes made above
            // affect only what was just rendered.
            if (disableMouseOverMask) _mouseOverRec.Visible = false;
            if (disableMouseDownMask) _mouseDownMask.Visible = false;
            if (disableUnderline) _text.TextAppearance.Underline = false;

            eg.RestoreSettings();
        }
        /// <summary>
        /// base.SetSize always runs, but a width or height below 1 leaves every layer at its
        /// previous size.
        /// </summary>
        public override void SetSize(Size s)
        {
            base.SetSize(s);
            if (s.Width < 1 || s.Height < 1) return;
            DrawElements.FSize sizeParent = new DrawElements.FSize(s.Width, s.Height);
            _mask.Size = sizeParent;
            _back.Size = sizeParent;

            // The highlight covers the top of the button: for a height of 24, 8 × 24 / 20 = 9.6
            // rounds to 10, leaving 14.
            _whiteHighlight.Size = new DrawElements.FSize(sizeParent.Width,
                sizeParent.Height - (int)Math.Round(8.0 * sizeParent.Height / 20.0));
            // Two units larger than the button; with its location at (-1, -1), it extends one unit
            // past every edge.
            _disabledFrame.Size = new DrawElements.FSize(sizeParent.Width + 2,
                sizeParent.Height + 2);
            // Inset on each side by the light gradient's own offset: with Left and Top at 1, a 174
            // by 24 button gives 172 by 22.
            _lightGradient.Size = new DrawElements.FSize(s.Width - (_lightGradient.Left * 2),
                s.Height - (_lightGradient.Top * 2));
            _mouseDownMask.Size = sizeParent;
            _mouseOverRec.Size = sizeParent;
            // Recenters the text using integer halving of the width (175 gives 87); Draw
            // recomputes the position on each paint from TextAlign.
            _text.Location = new DrawElements.Vector(s.Width / 2,
                (float)Math.Ceiling(s.Height / 2.0) + 1);

        }
    }
}
