using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.Visualization.Canvas.GraphicElements.Titles
{
    /// <summary>
    /// The Office12 title painter.  Draws the border, body and title area of an element using the
    /// colors supplied by the element's theme definitions.
    /// </summary>
    public class Office12Title : ITitlePainter, System.IDisposable
    {
        #region Constants

        // Linear Gradient colors
        private static readonly Color _VBrushTop2Color = Color.FromArgb(89, Color.White);
        private static readonly Color _VBrushTop1Color = Color.FromArgb(34, Color.White);
        private static readonly Color _VBrushBottom1Color = Color.Transparent;
        private static readonly Color _VBrushBottom2Color = Color.FromArgb(3, Color.White);
        private static readonly Color _VBrushBottom3Color = Color.FromArgb(58, Color.White);

        private static readonly Color _HBrushLeftColor = Color.FromArgb(16, Color.White);
        private static readonly Color _HBrushMidColor = Color.FromArgb(8, Color.White);
        private static readonly Color _HBrushRightColor = Color.Transparent;

        private const Int32 _EdgeMargin = 2;
        private const Int32 _HorizontalWidth = 330;

        #endregion Constants

        #region Private Members

        // The cached horizontal linear gradient brush
        private LinearGradientBrush _horizGradient;
        // The cached vertical linear gradient brush
        private LinearGradientBrush _verticalGradient;

        #endregion Private Members

        #region Private Property Gets

        // The vertical linear gradient colors array
        private Color[] VerticalBrushColors
        {
            // The order of these colors must match the five entries returned by
            // VerticalBrushPositions.
            get { return new Color[] {_VBrushTop1Color, 
                                      _VBrushTop2Color, 
                                      _VBrushBottom1Color, 
                                      _VBrushBottom2Color, _VBrushBottom3Color}; }
        }
        // The vertical linear gradient positions array
        private float[] VerticalBrushPositions(int height)
        {
            // A height of zero would divide by zero below, so it is raised to 1.
            if (height == 0)
                height = 1;

            // The 0.44 entry appears twice, which gives a hard step in the gradient at 44% of the
            // height. Entry 3 places the last fade 3 pixels above the bottom. For a height of 30
            // it is 1 - 3/30 = 0.9. For heights of 3 or less it drops to 0 or below, out of order
            // with its neighbours.
            float[] positions = new float[5] { 0f, 0.44f, 0.44f, 0f, 1f };
            positions[3] = (float)Math.Min((1f - 3f / height), 1f);
            return positions;
        }
        // The horizontal linear gradient colors array
        private Color[] HorizBrushColors
        {
            get { return new Color[] {_HBrushLeftColor, 
                                      _HBrushMidColor, 
                                      _HBrushRightColor}; }
        }
        // The horizontal brush positions array
        private float[] HorizBrushPositions
        {
            get { return new float[3] {0f, 0.9f, 1f};}
        }

        // Retrieves the width of the horizontal linear gradient brush given the
        // TitledMovableElement it is to be applied to
        private int GetHBrushWidth(TitledHeaderOwner owner)
        {
            // The brush covers the title text plus 64 pixels. When that is under 330, it uses 330
            // instead, capped at the element width. Text 100 wide on a 250 wide element gives
            // min(330, 250) = 250; text 300 wide gives 364.
            int textWidth = owner.TitleBox.TextWidth + 64;

            if (_HorizontalWidth > textWidth)
                textWidth = Math.Min(_HorizontalWidth, owner.Width);

            return textWidth;
        }

        #endregion Private Property Gets

        #region Private Functions

        // Recalculates the _verticalGradient linear gradient brush
        private void RecalcVerticalGradient(TitledHeaderOwner owner)
        {
            if (this._verticalGradient != null)
            {
                this._verticalGradient.Dispose();
                this._verticalGradient = null;
            }

            // The brush rectangle starts one pixel above the inner border edge and is 2 pixels
            // taller than the title, so the gradient fully covers the title band. The height check
            // guards against a zero or negative header height.
            Rectangle verticalrect = new Rectangle(0, owner.BorderWidth - 1, 1, owner.TitleHeight + 2);
            if (verticalrect.Height > 0)
            {
                // The two White colors are only placeholders, because InterpolationColors replaces
                // them. An angle of 90 degrees runs the gradient from top to bottom.
                this._verticalGradient = new LinearGradientBrush(verticalrect,
                                                Color.White,
                                                Color.White, 90f);

                ColorBlend colors = new ColorBlend();
                colors.Colors = this.VerticalBrushColors;
                colors.Positions = this.VerticalBrushPositions(verticalrect.Height);
                this._verticalGradient.InterpolationColors = colors;
            }
        }

        // Recalcualtes the _horizGradient linear gradient brush
        private void RecalcHorizontalGradient(TitledHeaderOwner owner)
        {
            if (this._horizGradient != null)
            {
                this._horizGradient.Dispose();
                this._horizGradient = null;
            }

            // The rectangle starts at -1 and is 2 pixels wider than the brush width, so the ends
            // of the gradient fall just outside the painted area.
            Rectangle horizrect = new Rectangle(-1,
                                                0,
                                                this.GetHBrushWidth(owner) + 2, 1);

            // A width of 2 or less means the brush would have no usable span, so no brush is made.
            if (horizrect.Width > 2)
            {
                this._horizGradient = new LinearGradientBrush(horizrect,
                                                Color.White,
                                                Color.White, 360f);

                ColorBlend colors = new ColorBlend();
                colors.Colors = this.HorizBrushColors;
                colors.Positions = this.HorizBrushPositions;
                this._horizGradient.InterpolationColors = colors;
            }
        }


        #endregion Private Functions

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this instance
        /// </summary>
        public void Dispose()
        {
            if (this._horizGradient != null)
            {
                this._horizGradient.Dispose();
                this._horizGradient = null;
            }

            if (_verticalGradient != null)
            {
                this._verticalGradient.Dispose();
                this._verticalGradient = null;
            }
        }

        #endregion IDisposable Members

        #region Public Functions

        /// <summary>
        /// Retrieves a Color object representing a shadow drop down that will display next to the color that must be
        /// drawn.
        /// </summary>
        /// <param name="themeColor">The color of the theme</param>
        /// <param name="textColor">The text that will be drawn, ie the color</param>
        /// <returns></returns>
        public Color GetTextShadowColor(Color themeColor, Color textColor)
        {
            // default shadow
            HSL hsl = HSL.RGB_to_HSL(themeColor);
            // A light text color gets a dark, low-saturation shadow taken from the theme hue. Dark
            // text gets a faint white shadow instead.
            hsl.S = .09;
            if (Prism.Runtime.Common.Drawing.CColors.IsLight(textColor))
            {
                hsl.L = .15;
                hsl.A = 80;

            }
            else
            {
                hsl = HSL.RGB_to_HSL(Color.White);
                hsl.A = 40;
            }

            return HSL.HSL_to_RGB(hsl);
        }


        /// <summary>
        /// Retrieves the mount of margin required on the bottom of this element (in pixels)
        /// </summary>
        public int BottomMargin
        {
            get { return 0; }
        }

        #endregion Public Functions

        #region ITitlePainter Members

        /// <summary>
        /// Calculates any title specific attributes that can be used to speed up the drawing process.   
        /// For example, perhaps the location of a set of titles are always static, besides their size.  In this case
        /// RecalcTitle() can be used the recalculate the locations and re-cache them so that
        /// FillBackground() can utilize the cached locations.
        /// </summary>
        /// <param name="owner">The owner of this title</param>
        /// <param name="ownerPath">The graphics path that defines the SimpleHoleRegion of this element</param>
        public void RecalcTitle(TitledHeaderOwner owner, GraphicsPath ownerPath, Theme theme)
        {
            // The cached brushes depend on the owner's size and title, so they are only thrown
            // away here. They are rebuilt lazily on the next paint.
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(owner, "owner");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(ownerPath, "ownerPath");

            if (this._horizGradient != null)
            {
                this._horizGradient.Dispose();
                this._horizGradient = null;
            }

            if (this._verticalGradient != null)
            {
                this._verticalGradient.Dispose();
                this._verticalGradient = null;
            }
        }

        /// <summary>
        /// Fills the background of the title portion of this element's region
        /// </summary>
        /// <param name="owner">The owner of this title</param>
        /// <param name="ownerPath">The graphics path that defines the SimpleHoleRegion of this element</param>
        /// <param name="eg">The Extended Graphics that will be drawn to</param>
        public void FillBackground(TitledHeaderOwner owner, GraphicsPath ownerPath, Theme theme, ExtendedGraphics eg)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(eg, "eg");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(owner, "owner");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(ownerPath, "ownerPath");

            if (theme == null)
                return;

            // An element no wider or taller than its two borders has no inner area, so nothing is
            // drawn.
            if (owner.Height <= owner.BorderWidth * 2 || owner.Width <= owner.BorderWidth * 2)
                return;

            Rectangle TitleArea = new Rectangle(0, 0, owner.Width, owner.TitleBottom);
            Rectangle FillArea = new Rectangle(owner.BorderWidth,
                                                owner.BorderWidth,
                                                owner.Width - (owner.BorderWidth * 2),
                                                owner.Height - (owner.BorderWidth * 2));

            // if we are not currently rendering too an image, then we can utilize the drawn area.
            // if we are, then we need to draw the entire element
            Rectangle DrawnArea = Rectangle.Empty;
            // Rendering to an image must paint the whole element. Otherwise painting is clipped to
            // the visible canvas rectangle plus a 10 pixel margin, scaled by zoom, so edges just
            // off screen are still drawn.
            if (owner.IsRendering)
            {
                // we are drawing this elements entire rectangle, thus we have to draw the background of all
                // regions
                DrawnArea = DrawingConstants.MaxsizeRectangle;
            }
            else
            {
                // just draw the active area (ie, within the canvas)
                DrawnArea = owner.Canvas.CurrentDisplayRectangleInCanvasWorld;
                float DrawMargin = 10f;

                DrawnArea.X -= owner.Canvas.Zoom(DrawMargin);
                DrawnArea.Y -= owner.Canvas.Zoom(DrawMargin);
                DrawnArea.Width += owner.Canvas.Zoom(2 * DrawMargin);
                DrawnArea.Height += owner.Canvas.Zoom(2 * DrawMargin);
            }

            // This shifts the visible area from canvas coordinates into the element's own
            // coordinates, so it can be intersected with the local paths.
            Rectangle VisibleArea = new Rectangle(DrawnArea.X - owner.X,
                                                    DrawnArea.Y - owner.Y,
                                                    DrawnArea.Width, DrawnArea.Height);

            ThemeColorDef BodyDef = owner.BodyDef;
            ThemeBorderDef BorderDef = owner.BorderDef;
            ThemeColorDef TitleDef = owner.TitleDef;

            if (BodyDef == null || BorderDef == null || TitleDef == null)
                return;


            // when rendering a cached image through the hosting canvas, scale the
            // graphics by the canvas zoom factor
            bool restore = false;
            GraphicsState restorestate = null;
            // The save is paired with the Restore at the end of the method, so the scale does not
            // leak into later drawing. An early return before this point skips both the save and
            // the restore.
            if (owner.UseImageCaching && 
                    owner.IsRendering && owner.IsRenderingUsingHostingCanvas)
            {
                restorestate = eg.Graphics.Save();
                eg.Graphics.ScaleTransform(owner.Canvas.ZoomFactor, owner.Canvas.ZoomFactor);
                restore = true;
            }

            // draw background
            using (Region BackgroundRegion = new Region())
            {
                using (GraphicsPath FillPath = 
                    Prism.Runtime.Common.Drawing.CommonDrawingFunctions.GetRoundRectangle(
                                                                        FillArea, owner.CornerDiameter))
                {
                    if (owner.BorderWidth > 0 && BorderDef.Color.A > 0)
                    {
                        // draw border here
                        BackgroundRegion.Union(owner.LocalRectangle);
                        // The element rectangle XOR the rounded inner path leaves only the border
                        // ring, which is then clipped to the element's shape and the visible area.
                        BackgroundRegion.Xor(FillPath);
                        BackgroundRegion.Intersect(ownerPath);

                        BackgroundRegion.Intersect(VisibleArea);
                        
                        if (!BackgroundRegion.IsEmpty(eg.Graphics))
                            eg.Graphics.FillRegion(CBrushes.GetSolidBrush(BorderDef.Color),
                                                    BackgroundRegion);
                    }

                    // The same region is reused for each layer, so it must be emptied before the
                    // next union.
                    BackgroundRegion.MakeEmpty();
                    if (!(BodyDef.C1.A <= 0 && BodyDef.C2.A <= 0))
                    {
                        BackgroundRegion.Union(FillPath);
                        // Here XOR with the title area removes the title band from the body,
                        // because the title area lies inside the fill path.
                        BackgroundRegion.Xor(TitleArea);
                        BackgroundRegion.Intersect(VisibleArea);
                        BackgroundRegion.Intersect(ownerPath);
                        BackgroundRegion.Intersect(FillPath);

                        if (!BackgroundRegion.IsEmpty(eg.Graphics))
                        {
                            if (BodyDef.IsGradient)
                                ThemeColorDef.FillRegion(BodyDef, eg.Graphics, 
                                                    BackgroundRegion, FillArea);
                            else
                                eg.Graphics.FillRegion(CBrushes.GetSolidBrush(BodyDef.C1),
                                                BackgroundRegion);
                        }
                    }

                    BackgroundRegion.MakeEmpty();
                    if (owner.TitleVisible)
                    {
                       if (TitleDef.MainColor.A > 0)
                       {
                            BackgroundRegion.Union(TitleArea);
                            BackgroundRegion.Intersect(VisibleArea);
                            BackgroundRegion.Intersect(ownerPath);
                            BackgroundRegion.Intersect(FillPath);

                            if (!BackgroundRegion.IsEmpty(eg.Graphics))
                                eg.Graphics.FillRegion(CBrushes.GetSolidBrush(TitleDef.MainColor),
                                                   BackgroundRegion);
                            
                            // The vertical gloss brush is built only once, and stays until
                            // RecalcTitle or Dispose clears it. It is laid over the solid title
                            // color.
                            if (this._verticalGradient == null)
                                this.RecalcVerticalGradient(owner);

                            if (!BackgroundRegion.IsEmpty(eg.Graphics))
                            {
                                if (this._verticalGradient != null)
                                    eg.Graphics.FillRegion(this._verticalGradient, BackgroundRegion);
                            }
                        }
                    }
                }
            }

            if (restore)
                eg.Graphics.Restore(restorestate);
        }


        /// <summary>
        /// Draws the border of this element's region
        /// </summary>
        /// <param name="owner">The owner of this title</param>
        /// <param name="ownerPath">The graphics path that defines the SimpleHoleRegion of this element</param>
        /// <param name="eg">The Extended Graphics that will be drawn to</param>
        public void DrawBorder(TitledHeaderOwner owner, GraphicsPath ownerPath, Theme theme, ExtendedGraphics eg)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(eg, "eg");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(owner, "owner");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(ownerPath, "ownerPath");

            if (theme == null)
                return;

            if (owner.Height <= owner.BorderWidth * 2 || owner.Width <= owner.BorderWidth * 2)
                return;

            ThemeBorderDef BorderDef = owner.BorderDef;
            if (BorderDef == null)
                return;
            
            if (BorderDef.Color.A == 0)
                return;


            Rectangle FillArea = new Rectangle(owner.BorderWidth, owner.BorderWidth,
                                                owner.Width - (owner.BorderWidth * 2),
                                                owner.Height - (owner.BorderWidth * 2));

            // if we are not currently rendering too an image, then we can utilize the drawn area.
            // if we are, then we need to draw the entire element
            Rectangle DrawnArea = Rectangle.Empty;
            if (owner.IsRendering)
            {
                // we are drawing this elements entire rectangle, thus we have to draw the background of all
                // regions
                DrawnArea = DrawingConstants.MaxsizeRectangle;
            }
            else
            {
                DrawnArea = owner.Canvas.CurrentDisplayRectangleInCanvasWorld;
                float DrawMargin = 10f;

                DrawnArea.X -= owner.Canvas.Zoom(DrawMargin);
                DrawnArea.Y -= owner.Canvas.Zoom(DrawMargin);
                DrawnArea.Width += owner.Canvas.Zoom(2 * DrawMargin);
                DrawnArea.Height += owner.Canvas.Zoom(2 * DrawMargin);
            }

            Rectangle VisibleArea = new Rectangle(DrawnArea.X - owner.X,
                                                    DrawnArea.Y - owner.Y,
                                                    DrawnArea.Width, DrawnArea.Height);

            // Each ring is only one pixel wide. Border widths above 1, 2 and 3 add an inner edge,
            // then a dark shadow line, then a light highlight just inside the outer edge.
            Pen BorderPen = CPens.GetPen(1f, BorderDef.DarkerColor);
            
            if (owner.BorderWidth > 0)
                CommonDrawingFunctions.DrawClippedRoundRectangle(eg.Graphics, BorderPen, owner.LocalRectangle, 
                                                                    VisibleArea, owner.CornerDiameter);

            // The separator line is drawn on the last pixel row of the title, between the borders.
            if (owner.TitleVisible)
                eg.Graphics.DrawLine(BorderPen, owner.BorderWidth, owner.TitleBottom - 1,
                                     owner.Width - owner.BorderWidth, owner.TitleBottom - 1);


            if (owner.BorderWidth > 1)
            {
                CommonDrawingFunctions.DrawClippedRoundRectangle(eg.Graphics, BorderPen, FillArea,
                                                                    VisibleArea, owner.CornerDiameter);

                if (owner.BorderWidth > 2)
                {
                    FillArea.Inflate(1, 1);
                    CommonDrawingFunctions.DrawClippedRoundRectangle(eg.Graphics,
                                CPens.GetPen(1f, Color.FromArgb(34, Color.Black)), FillArea, 
                                    VisibleArea, owner.CornerDiameter);
                    
                    if (owner.BorderWidth > 3)
                    {
                        Rectangle Inner = new Rectangle(1, 1, owner.Width - 2, owner.Height - 2);
                        CommonDrawingFunctions.DrawClippedRoundRectangle(eg.Graphics,
                                CPens.GetPen(1f, Color.FromArgb(55, Color.White)), Inner, VisibleArea, owner.CornerDiameter);
                    }
                }
            }
        }

        #endregion ITitlePainter Members
    }
}
