using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements.Titles
{
    /// <summary>
    /// Provides functionality to paint the title - header - of the SIForm.
    /// </summary>
    public class SolidTitle: ITitlePainter, IDisposable
    {
        /// <summary>
        /// Cached geometry built by RecalcTitle in the owner's local (0,0,w,h) space; the fill and
        /// border methods read it as is, so RecalcTitle must run after any size, border or corner
        /// change and before painting.
        /// </summary>
        Rectangle _innerRec;
        Rectangle _ownerRec;
        Rectangle _titleRec;
        Rectangle _titleInnerRec;
        Rectangle _borderInnerRec;
        
        GraphicsPath _innerPath;
        GraphicsPath _borderInnerPath;
        GraphicsPath _titleInnerPath;

        #region Constructor

        /// <summary>
        /// Default constructor for the instances of this class.
        /// </summary>
        public SolidTitle()
        {
        }

        #endregion

        #region Paint methods

        /// <summary>
        /// Calcualtes the color of the shadow of the title text for this title. Depending on the
        /// brightness of the textColor returns a dark shade of the theme color or a translucent white.
        /// </summary>
        /// <param name="themeColor"> A color from the current theme under which this title shadow color is 
        /// being calculated.</param>
        /// <param name="textColor">Framework text color under which shadow is being calcualted.</param>
        /// <returns>Calculated shadow color.</returns>
        public Color GetTextShadowColor(Color themeColor, Color textColor)
        {
            // calc shadow or border color that compliments the fore color and BG:
            HSL shaddowOrBorderColor = Prism.Runtime.Common.Drawing.HSL.RGB_to_HSL(themeColor);
            // A fixed low saturation keeps the shadow close to a grey tint of the theme hue
            // whatever the theme colour is.
            shaddowOrBorderColor.S = 0.09;

            // light or white text: darken color:
            if (CColors.IsLight(textColor))
            {
                // Light text gets a dark shade of the theme colour at alpha 80 out of 255; dark
                // text instead gets white at alpha 40, a faint glow rather than a shadow.
                shaddowOrBorderColor.L = 0.15;
                shaddowOrBorderColor.A = 80;
            }
            // dark or black text:
            else
            {
                shaddowOrBorderColor = HSL.RGB_to_HSL(Color.White);
                shaddowOrBorderColor.A = 40;
            }

            // The alpha set on the HSL value is expected to carry over into the returned colour.
            return HSL.HSL_to_RGB(shaddowOrBorderColor);
        }

        /// <summary>
        /// Returns the bottom margin that has to be left when doing the layout and determining the 
        /// display area.
        /// </summary>
        public int BottomMargin
        {
            // This title reserves no space below the display area.
            get { return 0; }
        }

        /// <summary>
        /// Recalculates parameters / metrics for the title.
        /// Called when canvas is first loaded or when elements are added/ removed.
        /// Also called when theme is changed or any element in the theme is changed by the user.
        /// Component calls this when any property of the title itself is changed (height for example.)
        /// </summary>
        /// <param name="owner">She component we are trying to control its header.</param>
        /// <param name="ownerPath">True GraphicsPath of the header. This is either a rectangle or a 
        /// round rectangle. Path is expressed in local coordinate system and is in display area
        /// so as = (0,0, w, h)</param>
        /// <param name="theme">Applicable theme at the time of the call</param>
        public void RecalcTitle(TitledHeaderOwner owner, GraphicsPath ownerPath, Theme theme)
        {
            {
                // dispose the old control paths and recalculate:
                if (_innerPath != null)
                {
                    // Old paths are released first so a recalculation never leaks GDI+ handles,
                    // even when the size check below returns early and leaves the paths null.
                    _innerPath.Dispose();
                    _innerPath = null;
                }

                if (_titleInnerPath != null)
                {
                    _titleInnerPath.Dispose();
                    _titleInnerPath = null;
                }

                if (_borderInnerPath != null)
                {
                    _borderInnerPath.Dispose();
                    _borderInnerPath = null;
                }

                // verify control height:
                // (It either must have a border or a header with a minimum height so as the title text fits)
                // (if all else fails, it just needs a height)
                if (owner.Height <= owner.BorderWidth*2 || owner.Width <= owner.BorderWidth*2)
                    return;

                // recalc and cache paths:
                // (owner rectangle:)
                _ownerRec = new Rectangle(0, 0, owner.Width, owner.Height);

                // (title rectangle:)
                _titleRec = new Rectangle(0, 0, owner.Width, owner.TitleBottom);

                // Without a visible border the title band is made one pixel shorter, so the title
                // fill does not spill past the body by the pixel the border would otherwise cover.
                ThemeBorderDef borderDef = owner.BorderDef;
                if (owner.BorderWidth == 0 || borderDef == null || borderDef.Color.A == 0)
                {
                    // (this is done to account for an extra pixel we have at the bottom when
                    // we first draw the border fill down below (it should be in fact smaller.)
                    _titleRec.Height = _titleRec.Height - 1;
                }

                // (control inner rectangle and inner path. the inner path
                // is used as a clip area for the control body fill.)
                _innerRec = new Rectangle(owner.BorderWidth - 1, owner.BorderWidth - 1,
                                          owner.Width - owner.BorderWidth*2 + 2,
                                          owner.Height - owner.BorderWidth*2 + 2);
                // accounts for a 1 pixel border because graphics path don't draw the last 
                // pixelsin either side in X or Y directions.
                _innerPath = CommonDrawingFunctions.GetRoundRectangle(_innerRec, owner.CornerDiameter,
                                                                      owner.RoundedCorners);

                // (control border inner rectangle and border inner path. the border inner path
                // is used as a clip area for the border fill.)
                _borderInnerRec = new Rectangle(owner.BorderWidth, owner.BorderWidth,
                                                owner.Width - owner.BorderWidth*2, owner.Height - owner.BorderWidth*2);
                // This path lies exactly inside the border, so the ring between it and the owner
                // rectangle is the area the border fill paints.
                _borderInnerPath = CommonDrawingFunctions.GetRoundRectangle(_borderInnerRec, owner.CornerDiameter,
                                                                            owner.RoundedCorners);

                // (title inner rectangle)
                _titleInnerRec = new Rectangle(_titleRec.X, _titleRec.Y, _titleRec.Width,
                                               (int) Math.Round(2*_titleRec.Height/ 3f));

                // (title title inner path: used to clip the title fill.
                _titleInnerPath = CommonDrawingFunctions.GetRoundRectangle(_titleInnerRec, owner.CornerDiameter,
                                                                           owner.RoundedCorners &
                                                                           ~(Corners.BottomLeft | Corners.BottomRight));
            }
        }

        /// <summary>
        /// Draws the title body.
        /// Called when canvas is loading initially and each time the the control thinks it needs to redraw.
        /// This could be caused by a control invalidation call or the themeing of the control has changed.
        /// 
        /// We fill the body of the control with a solid color and an inner gradient. This way no
        /// stock icon or background will be visible through. A solid color control basically.
        /// </summary>
        /// <param name="owner">She component we are trying to control its header.</param>
        /// <param name="ownerPath">True GraphicsPath of the header. This is either a rectangle or a 
        /// round rectangle. Path is expressed in local coordinate system and is in display area
        /// so as = (0,0, w, h)</param>
        /// <param name="theme">Applicable theme at the time of the call</param>
        /// <param name="eg">Drawing graphics.</param>
        public void FillBackground(TitledHeaderOwner owner, GraphicsPath ownerPath, Theme theme, 
                                   ExtendedGraphics eg)
        {
            #region Sanity

            // A missing graphics, owner or path is a caller error and throws, while a missing
            // theme or an undersized owner simply paints nothing.
            PrismNullArgumentException.VerifyNotNull(eg, "eg");
            PrismNullArgumentException.VerifyNotNull(owner, "owner");
            PrismNullArgumentException.VerifyNotNull(ownerPath, "ownerPath");

            // no theme:
            if (theme == null)
                return;

            // verify control height:
            // (It either must have a border or a header with a minimum height so as the title text fits)
            // (if all else fails, it just needs a height. no zero width or height. recalched metrics will
            // not be correct in this case.)
            if (owner.Height <= owner.BorderWidth * 2 || owner.Width <= owner.BorderWidth * 2)
                return;

            #endregion

            #region Locals

            // set display rectangle as appropriate for the component rendering mode (canvas or graphics):
            Rectangle displayRec = Rectangle.Empty;
            // When rendering to an image the whole control is drawn, so the clip rectangle is
            // unbounded; on the canvas only the visible part is painted.
            if (owner.IsRendering)
            {
                displayRec = DrawingConstants.MaxsizeRectangle;
            }
            else
            {
                displayRec = owner.Canvas.CurrentDisplayRectangleInCanvasWorld;

                // pad a little so as:
                // * control body fill is seemlesly done across canvas boundaries:
                // * control border is shown around the control body even if its at the outer
                // boundary of the display area as per current canvas scroll position:
                displayRec.X -= owner.Canvas.Zoom(10f);
                // The 10 unit pad on each side, scaled by zoom, widens the rectangle by 20 in
                // total, so fills and borders on the visible edge are not cut short.
                displayRec.Y -= owner.Canvas.Zoom(10f);
                displayRec.Width += owner.Canvas.Zoom(20f);
                displayRec.Height += owner.Canvas.Zoom(20f);
            }

            #endregion

            // local version of the display rectangle:
            Rectangle localDisplayRec = new Rectangle(displayRec.X - owner.X,
                                                      displayRec.Y - owner.Y,
                                                      displayRec.Width,
                                                      displayRec.Height);

            // get the appropriate body and border def:
            ThemeColorDef bodyDef = owner.BodyDef;
            ThemeBorderDef borderDef = owner.BorderDef;
            ThemeColorDef titleDef = owner.TitleDef;
            // Any missing definition skips the whole fill, since the body, title and border
            // colours are all needed for a consistent look.
            if (bodyDef == null || borderDef == null || titleDef == null)
                return;

            // double buffering as needed at runtime as we want a clean control redraw each time (canvas mode)
            bool doingCaching = owner.UseImageCaching && owner.IsRendering && owner.IsRenderingUsingHostingCanvas
                                && !owner.IsRenderingScaleGraphics;

            // Saved state is restored at the end so the zoom scale does not leak into later
            // painting on the same Graphics.
            GraphicsState g = null;
            if (doingCaching)
            {
                // scale graphics as we want items rendered at the right scale (zoom level):
                // This one line changes the rendering behaviour of items such as strings.. (no need to manually render
                // strings at the default font size:)
                g = eg.Graphics.Save();
                // Cached images are drawn at the canvas zoom, so geometry held in unzoomed local
                // units is scaled here.
                eg.Graphics.ScaleTransform(owner.Canvas.ZoomFactor, owner.Canvas.ZoomFactor);
            }

            // create a solid body fill:
            using (Region r = new Region())
            {
                // a new region is infinite: emptied, the unions below are what it holds
                r.MakeEmpty();
                if (bodyDef.C1.A > 0 || bodyDef.C2.A > 0)
                {
                    // union with inner rectangle, remove the title rectangle, clip to visib;e are:
                    r.Union(_innerRec);
                    // Xor takes away the title band, trimmed by 2 pixels, from the inner
                    // rectangle; the body then starts just inside the title and leaves no gap
                    // under it.
                    r.Xor(new Rectangle(_titleRec.X, _titleRec.Y, _titleRec.Width, _titleRec.Height - 2));
                    r.Intersect(localDisplayRec);
                    // The final clip to the rounded inner path keeps the fill within the rounded
                    // corners.
                    r.Intersect(_innerPath);

                    // fill as needed (if rectangle is visible):
                    if (!r.IsEmpty(eg.Graphics))
                    {
                        if (bodyDef.IsGradient)
                        {
                            // A gradient spans the whole inner rectangle, so its shading stays the
                            // same however much of it is clipped away.
                            ThemeColorDef.FillRegion(bodyDef, eg.Graphics, r, _innerRec);
                        }
                        else
                        {
                            DrawingTools.FillRegion(eg.Graphics, CBrushes.GetSolidBrush(bodyDef.C1), r);
                        }
                    }
                }

                // The region is reused for the title; clearing it stops the body area from leaking
                // into the title fill.
                r.MakeEmpty();

                // create a solid title text backgorund and body fill:
                if (owner.TitleVisible)
                {
                    // A fully transparent title colour skips both the solid fill and the
                    // highlight.
                    if (titleDef.MainColor.A > 0)
                    {
                        // fill the title area:
                        r.Union(_titleRec);
                        r.Intersect(localDisplayRec);
                        r.Intersect(_innerPath);
                        if (!r.IsEmpty(eg.Graphics))
                        {
                            DrawingTools.FillRegion(eg.Graphics, CBrushes.GetSolidBrush(titleDef.MainColor), r);

                            // add some depth to the title using an inner gradient:
                            r.Intersect(_titleInnerPath);
                            // This is true unless rendering outside the hosting canvas; only then
                            // is the highlight left out.
                            if (!owner.IsRendering || (owner.IsRendering && owner.IsRenderingUsingHostingCanvas))
                            {
                                // gradient with full lightness at the center:
                                using (LinearGradientBrush atopBrush = new LinearGradientBrush(_titleInnerRec,
                                                                                               Color.FromArgb(
                                                                                                   (int)
                                                                                                   (Prism.Runtime.Common.Drawing.HSL.RGB_to_HSL(
                                                                                                       titleDef.MainColor).L*
                                                                                                    50),
                                                                                                   Color.White),
                                                                                               Color.Transparent,
                                                                                               LinearGradientMode.Vertical))
                                {
                                    // fill it:
                                    DrawingTools.FillRegion(eg.Graphics, atopBrush, r);
                                }
                            }
                        }
                    }
                }
            }

            // double buffering as needed at runtime as we want a clean control redraw each time (canvas mode)
            if (doingCaching)
            {
                // Restore only when a Save happened, since g is null otherwise.
                eg.Graphics.Restore(g);
            }
        }

        /// <summary>
        /// Draws the title border.
        /// Called when canvas is loading initially and each time the control thinks it needs to reprint (this could be
        /// due to control invalidation or canvas Draw() method being called (canvas themeing changes..)
        /// 
        /// The filter title border is displayed along with an inner and outer borders for depth.
        /// </summary>
        /// <param name="owner">She Component we are trying to control its header.</param>
        /// <param name="ownerPath">True GraphicsPath of the header. This is either a rectangle or a 
        /// round rectangle. Path is expressed in local coordinate system and is in display area
        /// so as = (0,0, w, h)</param>
        /// <param name="theme">Applicable theme at the time of the call</param>
        /// <param name="eg">Drawing graphics.</param>
        public void DrawBorder(TitledHeaderOwner owner, GraphicsPath ownerPath, Theme theme, ExtendedGraphics eg)
        {
            #region Sanity

            PrismNullArgumentException.VerifyNotNull(eg, "eg");
            PrismNullArgumentException.VerifyNotNull(owner, "owner");
            PrismNullArgumentException.VerifyNotNull(ownerPath, "ownerPath");

            // no theme:
            if (theme == null)
                return;

            // verify control height:
            // (It either must have a border or a header with a minimum height so as the title text fits)
            if (owner.Height <= owner.BorderWidth * 2 || owner.Width <= owner.BorderWidth * 2)
                return;

            // Owners that draw no border skip everything below, including the border band fill.
            if (!owner.IsDrawingBorder)
                return;

            #endregion

            // filter has both inner and outer border:
            ThemeBorderDef borderDef = owner.BorderDef;
            // No border is drawn when the width is zero or the colour is invisible, which matches
            // the case where RecalcTitle shortened the title by a pixel.
            if (borderDef == null || owner.BorderWidth == 0 || borderDef.Color.A == 0)
                return;

            // set display rectangle as appropriate for the component rendering mode (canvas or graphics):
            Rectangle displayRec = Rectangle.Empty;
            if (owner.IsRendering)
            {
                displayRec = DrawingConstants.MaxsizeRectangle;
            }
            else
            {
                displayRec = owner.Canvas.CurrentDisplayRectangleInCanvasWorld;

                // pad a little so as:
                // * control body fill is seamlessly done across canvas boundaries:
                // * control border is shown around the control body even if its at the outer
                // boundary of the display area as per current canvas scroll position.
                displayRec.X -= owner.Canvas.Zoom(10f);
                displayRec.Y -= owner.Canvas.Zoom(10f);
                displayRec.Width += owner.Canvas.Zoom(20f);
                displayRec.Height += owner.Canvas.Zoom(20f);
            }

            // local version of the display rectangle:
            Rectangle localDisplayRec = new Rectangle(displayRec.X - owner.X,
                                                      displayRec.Y - owner.Y,
                                                      displayRec.Width,
                                                      displayRec.Height);

            // used to clip away unwanted headers:
            using (Region clipRegion = new Region())
            {
                // Owner rectangle xor the border inner path leaves just the border ring, then
                // clipped to the visible area and to the owner's outline.
                clipRegion.Union(_ownerRec);
                clipRegion.Xor(_borderInnerPath);
                clipRegion.Intersect(localDisplayRec);
                clipRegion.Intersect(ownerPath);

                // ensure we have some clipping to do:
                if (owner.BorderWidth > 1 && !clipRegion.IsEmpty(eg.Graphics))
                {
                    // fill in the body of the border (Body is rgb) as the body fill might not 
                    // extend to cover it (control body inner rectangle is smaller to allow for an
                    // outside border to be drawn.:
                    DrawingTools.FillRegion(eg.Graphics, CBrushes.GetSolidBrush(borderDef.Color), clipRegion);
                }

                // The 1 pixel outline gives a crisp rounded edge over the filled band and follows
                // the same corner diameter and corner set.
                if (owner.BorderWidth > 0)
                {
                    CommonDrawingFunctions.DrawClippedRoundRectangle(eg.Graphics,
                                                                     CPens.GetPen(1f, borderDef.Color), owner.LocalRectangle,
                                                                     localDisplayRec, owner.CornerDiameter, owner.RoundedCorners);
                }
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Releases the cached GDI+ paths; it can be called more than once, and RecalcTitle
        /// rebuilds the paths if the painter is used again.
        /// </summary>
        public void Dispose()
        {
            if (_innerPath != null)
            {
                _innerPath.Dispose();
                _innerPath = null;
            }

            if (_titleInnerPath != null)
            {
                _titleInnerPath.Dispose();
                _titleInnerPath = null;
            }

            if (_borderInnerPath != null)
            {
                _borderInnerPath.Dispose();
                _borderInnerPath = null;
            }
        }

        #endregion
    }
}
