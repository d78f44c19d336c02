/*
 * Draws a balloon-shaped box as stacked shapes: a shadow, a rounded body with hatch and gradient
 * layers, an X button strip at the right edge, optional vertical separator lines, and a pointer
 * triangle below the body. InitializeComponent builds every layer with fixed sizes, and the order
 * of the final Elements list sets the paint order, from the shadow first to the triangle group
 * last. SetBoundsCore resizes and repositions the layers whenever the bounds change. The colour
 * properties recolour the body and triangle together. Callers drive the X highlight through the
 * enter and leave triggers and use IsOverXButton for hit testing.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Prism.Runtime.Common.Drawing;
using Rectangle = Prodige.Drawing.Rectangle;

namespace LanveRel.Visualization.Canvas.GraphicElements.StateElement
{
    public class StateElementPic : Picture
    {
        internal const int _XTopMargin = 1;
        internal const int _XRightMargin = 18;

        /// <summary>
        /// Height at the bottom of the bounds kept for the pointer triangle; SetBoundsCore
        /// subtracts it and _BalloonIntersection from the new height, so bounds 60 high give a body
        /// 60 - 16 - 4 = 40 high.
        /// </summary>
        public const int _BottomBalloonMargin = 16;

        internal const int _BalloonHMargin = 8;

        private const int _SepMargin = 6;

        private const int _ShadowMargin = 3;
        /// <summary>
        /// The triangle group is placed this far above the body's bottom edge, so the triangle
        /// overlaps the body instead of touching it.
        /// </summary>
        private const int _BalloonIntersection = 4;
        internal const int _BalloonTriHalfLength = 8;
        private const int _WhiteGradMargin = 1;

        private const float _InnerRecMargin = 0.5f;

        public StateElementPic()
        {
            InitializeComponent();
        }

        #region Auto-generated code

        private void InitializeComponent()
        {
            _innerborder = new Rectangle();
            _background = new Rectangle();	
            _whitePathGradient = new Rectangle();		
            _triFill = new Polyline();		
            _triBorder = new Polyline();		
            _shadowRec = new Rectangle();		
            _shadowTri = new Polyline();
            _hatch = new Rectangle();		
            _triDarken = new Polyline();		
            _sepLight = new Polyline();		
            _sepDark = new Polyline();		
            _darkPathGradient = new Rectangle();		
            _triInnerBorder = new Polyline();		
            _x = new PointText();		
            _xdarksep = new Polyline();		
            polyline2 = new Polyline();		
            _buttonsSep = new Group();		
            _xlightsep = new Group();		
            _xdarkRec = new Rectangle();		
            _xlightRec = new Rectangle();		
            _xbeavel = new Rectangle();		
            _xmouseover = new Rectangle();		
            _xGroup = new Group();
            _triGroup = new Group();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();					
            // 
            // _innerborder
            // 
            _innerborder.CornerRadii = new Radii(4f, 4f);
            _innerborder.DrawAction = ShapeDrawAction.Draw;
            _innerborder.Location = new Vector(0.5F, 0.5F);
            _innerborder.Size = new FSize(239f, 39f);
            LinearGradientFill linearGradientFill1 = new LinearGradientFill();
            linearGradientFill1.Angle = 90f;
            linearGradientFill1.EndColor = Color.FromArgb(178, 255, 255, 255);
            linearGradientFill1.EndOpacity = 0.6980392f;
            linearGradientFill1.StartColor = Color.FromArgb(229, 255, 255, 255);
            linearGradientFill1.StartOpacity = 0.8980392f;
            Stroke stroke1 = new Stroke(linearGradientFill1);
            stroke1.Width = 1f;
            _innerborder.Stroke = stroke1;		
            // 
            // _background
            // 
            _background.CornerRadii = new Radii(4f, 4f);
            _background.Fill = new SolidFill(Color.FromArgb(255, 224, 192));
            _background.Location = new Vector(0, 0);
            _background.Size = new FSize(240f, 40f);
            Stroke stroke2 = new Stroke(Color.Silver);
            stroke2.Width = 1;
            _background.Stroke = stroke2;					
            // 
            // _whitePathGradient
            // 	
            _whitePathGradient.CornerRadii = new Radii(4f, 4f);
            _whitePathGradient.DrawAction = ShapeDrawAction.Fill;
            PathGradientFill pathGradientFill1 = new PathGradientFill();
            pathGradientFill1.EndColor = Color.FromArgb(115, 255, 255, 255);
            pathGradientFill1.EndOpacity = 0.4509804f;
            pathGradientFill1.FocusPoint = new Vector(0, 0.09500721f);
            pathGradientFill1.PathType = PathType.Circle;
            pathGradientFill1.StartColor = Color.FromArgb(0, 255, 255, 255);
            pathGradientFill1.StartOpacity = 0;
            _whitePathGradient.Fill = pathGradientFill1;
            _whitePathGradient.Location = new Vector(1, 1);
            _whitePathGradient.Size = new FSize(238f, 38f);					
            // 
            // _triFill
            // 	
            _triFill.Closed = true;
            _triFill.DrawAction = ShapeDrawAction.Fill;
            _triFill.Fill = new SolidFill(Color.FromArgb(255, 224, 192));
            _triFill.Points.AddRange(new Vector[] {
			                         	new Vector(4.072371f, 37.99999f),
			                         	new Vector(11.72367f, 53.99996f),
			                         	new Vector(19.375f, 37.99999f)});
            // 
            // _triBorder
            // 	
            _triBorder.DrawAction = ShapeDrawAction.Draw;
            _triBorder.Points.AddRange(new Vector[] {
			                           	new Vector(4.072371f, 37.99999f),
			                           	new Vector(11.80924f, 53.99996f),
			                           	new Vector(19.54606f, 37.99999f)});
            Stroke stroke3 = new Stroke(Color.Silver);
            stroke3.Width = 0;
            _triBorder.Stroke = stroke3;					
            // 
            // _shadowRec
            // 	
            _shadowRec.CornerRadii = new Radii(4f, 4f);
            _shadowRec.DrawAction = ShapeDrawAction.Fill;
            _shadowRec.Fill = new SolidFill(Color.FromArgb(33, 0, 0, 0));
            _shadowRec.Location = new Vector(4f, 4f);
            _shadowRec.Size = new FSize(240f, 40f);
            _shadowRec.Stroke = new Stroke(Color.Silver);					
            // 
            // _shadowTri
            // 	
            _shadowTri.Closed = true;
            _shadowTri.DrawAction = ShapeDrawAction.Fill;
            _shadowTri.Fill = new SolidFill(Color.FromArgb(33, 0, 0, 0));
            _shadowTri.Points.AddRange(new Vector[] {
			                           	new Vector(8.125f, 43.75f),
			                           	new Vector(13.81251f, 56.5f),
			                           	new Vector(19.5f, 43.75f)});
            // 
            // _hatch
            // 
            _hatch.CornerRadii = new Radii(4f, 4f);
            _hatch.DrawAction = ShapeDrawAction.Fill;
            _hatch.Fill = new HatchFill(HatchStyle.Percent20, Color.FromArgb(13, 64, 64, 64), Color.FromArgb(0, 255, 255, 255));
            _hatch.Location = new Vector(0, 0);
            _hatch.Size = new FSize(240f, 40f);
            // 
            // _triDarken
            // 	
            _triDarken.Closed = true;
            _triDarken.DrawAction = ShapeDrawAction.Fill;
            LinearGradientFill linearGradientFill2 = new LinearGradientFill();
            linearGradientFill2.Angle = 90f;
            linearGradientFill2.EndColor = Color.FromArgb(55, 0, 0, 0);
            linearGradientFill2.EndOpacity = 0.2156863f;
            linearGradientFill2.StartColor = Color.FromArgb(12, 0, 0, 0);
            linearGradientFill2.StartOpacity = 0.04705882f;
            _triDarken.Fill = linearGradientFill2;
            _triDarken.Points.AddRange(new Vector[] {
			                           	new Vector(3.75f, 38f),
			                           	new Vector(11.64806f, 53.25f),
			                           	new Vector(19.54607f, 38f)});
            Stroke stroke4 = new Stroke(Color.FromArgb(255, 255, 255));
            stroke4.Width = 1;
            _triDarken.Stroke = stroke4;					
            // 
            // _sepLight
            // 
            _sepLight.DrawAction = ShapeDrawAction.Draw;
            _sepLight.Points.AddRange(new Vector[] {
			                          	new Vector(190f, 4f),
			                          	new Vector(190f, 36f)});
            Stroke stroke5 = new Stroke(Color.FromArgb(187, 255, 255, 255));
            stroke5.Width = 1;
            _sepLight.Stroke = stroke5;					
            // 
            // _sepDark
            // 
            _sepDark.DrawAction = ShapeDrawAction.Draw;
            _sepDark.Points.AddRange(new Vector[] {
			                         	new Vector(189f, 4f),
			                         	new Vector(189f, 36f)});
            Stroke stroke6 = new Stroke(Color.FromArgb(39, 64, 64, 64));
            stroke6.TransformWidth = false;
            stroke6.Width = 0;
            _sepDark.Stroke = stroke6;					
            // 
            // _darkPathGradient
            // 
            _darkPathGradient.CornerRadii = new Radii(4f, 4f);
            _darkPathGradient.DrawAction = ShapeDrawAction.Fill;
            LinearGradientFill linearGradientFill3 = new LinearGradientFill();
            linearGradientFill3.Angle = 90f;
            linearGradientFill3.EndColor = Color.FromArgb(13, 0, 0, 0);
            linearGradientFill3.EndOpacity = 0.05098039f;
            linearGradientFill3.StartColor = Color.FromArgb(6, 255, 255, 255);
            linearGradientFill3.StartOpacity = 0.02352941f;
            _darkPathGradient.Fill = linearGradientFill3;
            _darkPathGradient.Location = new Vector(1, 1);
            _darkPathGradient.Size = new FSize(238f, 38f);
            // 
            // _triInnerBorder
            // 
            _triInnerBorder.DrawAction = ShapeDrawAction.Draw;
            _triInnerBorder.Points.AddRange(new Vector[] {
			                                	new Vector(11.16451f, 53.5f),
			                                	new Vector(18.75f, 37.625f)});
            LinearGradientFill linearGradientFill4 = new LinearGradientFill();
            linearGradientFill4.Angle = 90f;
            linearGradientFill4.EndColor = Color.FromArgb(229, 255, 255, 255);
            linearGradientFill4.EndOpacity = 0.8980392f;
            linearGradientFill4.StartColor = Color.FromArgb(178, 255, 255, 255);
            linearGradientFill4.StartOpacity = 0.6980392f;
            Stroke stroke7 = new Stroke(linearGradientFill4);
            stroke7.Width = 1;
            _triInnerBorder.Stroke = stroke7;					
            // 
            // _x
            // 
            _x.Location = new Vector(231.7714f, 21.26315f);
            _x.Text = "X";
            TextAppearance textAppearance1 = new TextAppearance(Color.FromArgb(192, 96, 0));
            textAppearance1.FaceName = "Corbel";
            textAppearance1.FillVisible = true;
            textAppearance1.FontStyle = FontStyle.Bold;
            textAppearance1.RenderingHint = TextRenderingHint.ClearTypeGridFit;
            textAppearance1.Size = 8f;
            Stroke stroke10 = new Stroke(Color.FromArgb(192, 96, 0));
            stroke10.TransformWidth = false;
            stroke10.Width = 0;
            textAppearance1.Stroke = stroke10;
            textAppearance1.StrokeVisible = false;
            _x.TextAppearance = textAppearance1;					
            // 
            // _xdarksep
            // 
            _xdarksep.DrawAction = ShapeDrawAction.Draw;
            _xdarksep.Points.AddRange(new Vector[] {
			                          	new Vector(222f, 0),
			                          	new Vector(222f, 40f)});
            Stroke stroke8 = new Stroke(Color.FromArgb(39, 64, 64, 64));
            stroke8.TransformWidth = false;
            stroke8.Width = 0;
            _xdarksep.Stroke = stroke8;
            
            // 
            // polyline2
            // 
            polyline2.DrawAction = ShapeDrawAction.Draw;
            polyline2.Points.AddRange(new Vector[] {
			                          	new Vector(223.0286f, 0),
			                          	new Vector(223.0286f, 40f)});
            Stroke stroke9 = new Stroke(Color.FromArgb(187, 255, 255, 255));
            stroke9.Width = 1;
            polyline2.Stroke = stroke9;
            // 
            // _buttonsSep
            // 
            _buttonsSep.Elements.AddRange(new Element[] {
			                              	_sepDark,
			                              	_sepLight});					
            // 
            // _xlightsep
            // 
            _xlightsep.Elements.AddRange(new Element[] {
			                             	_xdarksep,
			                             	polyline2});					
            // 
            // _xdarkRec
            // 
            _xdarkRec.DrawAction = ShapeDrawAction.Fill;
            LinearGradientFill radialGradientFill1 = new LinearGradientFill(GradientType.Radial);
            radialGradientFill1.Angle = 0;
            radialGradientFill1.BlendFocus = 1;
            radialGradientFill1.EndColor = Color.FromArgb(23, 64, 64, 64);
            radialGradientFill1.EndOpacity = 0.09019608f;
            radialGradientFill1.StartColor = Color.FromArgb(10, 64, 64, 64);
            radialGradientFill1.StartOpacity = 0.03921569f;
            _xdarkRec.Fill = radialGradientFill1;
            _xdarkRec.Location = new Vector(223.5429f, 1);
            _xdarkRec.Size = new FSize(15.3093f, 38f);
            // 
            // _xlightRec
            // 
            _xlightRec.CornerRadii = new Radii(2f, 2f);
            _xlightRec.DrawAction = ShapeDrawAction.Fill;
            PathGradientFill pathGradientFill2 = new PathGradientFill();
            pathGradientFill2.EndColor = Color.FromArgb(38, 255, 255, 255);
            pathGradientFill2.EndOpacity = 0.1490196f;
            pathGradientFill2.FocusPoint = new Vector(0.1326271f, 0.03649635f);
            pathGradientFill2.PathType = PathType.Circle;
            pathGradientFill2.StartColor = Color.FromArgb(0, 255, 255, 255);
            pathGradientFill2.StartOpacity = 0;
            _xlightRec.Fill = pathGradientFill2;
            _xlightRec.Location = new Vector(223.5429f, 0.75f);
            _xlightRec.Size = new FSize(15.20711f, 39.24999f);
            // 
            // _xbeavel
            // 
            _xbeavel.CornerRadii = new Radii(4f, 4f);
            _xbeavel.DrawAction = ShapeDrawAction.Fill;
            PathGradientFill pathGradientFill3 = new PathGradientFill();
            pathGradientFill3.EndColor = Color.FromArgb(23, 255, 255, 255);
            pathGradientFill3.EndOpacity = 0.09019608f;
            pathGradientFill3.FocusPoint = new Vector(0.9216991f, 0.9343066f);
            pathGradientFill3.PathType = PathType.Circle;
            pathGradientFill3.StartColor = Color.FromArgb(0, 255, 255, 255);
            pathGradientFill3.StartOpacity = 0;
            _xbeavel.Fill = pathGradientFill3;
            _xbeavel.Location = new Vector(223.5429f, 1.125f);
            _xbeavel.Size = new FSize(15.4343f, 38f);
            // 
            // _xmouseover
            // 
            _xmouseover.CornerRadii = new Radii(2f, 2f);
            _xmouseover.DrawAction = ShapeDrawAction.Fill;
            PathGradientFill pathGradientFill4 = new PathGradientFill();
            pathGradientFill4.EndColor = Color.FromArgb(38, 255, 255, 255);
            pathGradientFill4.EndOpacity = 0.1490196f;
            pathGradientFill4.FocusPoint = new Vector(0.6006528f, 0.540146f);
            pathGradientFill4.PathType = PathType.Circle;
            pathGradientFill4.StartColor = Color.FromArgb(0, 255, 255, 255);
            pathGradientFill4.StartOpacity = 0;
            _xmouseover.Fill = pathGradientFill4;
            _xmouseover.Location = new Vector(223.5429f, 1.5f);
            _xmouseover.Size = new FSize(14.95711f, 37.5f);
            _xmouseover.Visible = false;					
            // 
            // _xGroup
            // 
            _xGroup.Elements.AddRange(new Element[] {
			                          	_xdarkRec,
			                          	_x,
			                          	_xlightsep,
			                          	_xlightRec,
			                          	_xbeavel,
			                          	_xmouseover});					
            // 
            // _triGroup
            // 
            _triGroup.Elements.AddRange(new Element[] {
			                            	_shadowTri,
			                            	_triFill,
			                            	_triDarken,
			                            	_triInnerBorder,
			                            	_triBorder});					
            // 
            // StateElementPic
            // 
            this.Elements.AddRange(new Element[] {
			                       	_shadowRec,
			                       	_background,
			                       	_hatch,
			                       	_darkPathGradient,
			                       	_whitePathGradient,
			                       	_buttonsSep,
			                       	_xGroup,
			                       	_innerborder,
			                       	_triGroup});					

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region Specific methods

        bool _mouseOverButton = false;

        /// <summary>
        /// Read only in SetBoundsCore, so a new SeparatorX value moves the separator lines at the
        /// next bounds change, not right away.
        /// </summary>
        int _sepx;

        Rectangle _innerborder;
        Rectangle _background;
        Polyline _triFill, _triBorder;
        Rectangle _shadowRec;
        Polyline _shadowTri;
        Rectangle _hatch;
        Polyline _triDarken;
        Polyline _sepLight;
        Polyline _sepDark;
        Rectangle _darkPathGradient;
        Polyline _triInnerBorder;
        PointText _x;
        Polyline _xdarksep;
        Polyline polyline2;
        Group _buttonsSep;
        Group _xlightsep;
        Rectangle _xdarkRec;
        Rectangle _xlightRec;
        Rectangle _xbeavel;
        Rectangle _xmouseover;
        Group _xGroup;
        Group _triGroup;
        Rectangle _whitePathGradient;
        public bool MouseOverXButton
        {
            get { return _mouseOverButton; }
        }

        public int SeparatorX
        {
            get { return _sepx; }
            set { _sepx = value; }
        }

        /// <summary>
        /// The background color of the element. The X button text color is the same color
        /// with its brightness set to 30%.
        /// </summary>
        /// <remarks>The triangle is filled with the same color.</remarks>
        public Color BackgroundColor
        {
            // The cast relies on the body and triangle keeping the SolidFill set in
            // InitializeComponent; any other fill type makes the getter and setter throw
            // InvalidCastException.
            get { return (((SolidFill)_background.Fill)).Color; }
            set
            {
                (((SolidFill)_background.Fill)).Color = value;
                (((SolidFill)_triFill.Fill)).Color = value;
                Color c = HSL.SetBrightness(value, 0.3f);
                _x.TextAppearance.Color = c;
                _x.TextAppearance.Stroke.Color = c;
            }
        }

        /// <summary>
        /// The border color of the element.
        /// </summary>
        /// <remarks>The triangle border takes the same color as its box border.</remarks>
        public Color BorderColor
        {
            get { return _background.Stroke.Color; }
            set { _background.Stroke.Color = value; _triBorder.Stroke.Color = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show 2 vertical separator lines.
        /// </summary>
        public bool SeparatorVisible
        {
            get { return _sepDark.Visible; }
            set
            {
                _sepDark.Visible = _sepLight.Visible =
                    value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the point is over the X button.
        /// </summary>
        public bool IsOverXButton(Point p)
        {
            // Uses strict bounds on both axes; with a body 240 wide, X must lie between 222 and
            // 240, the strip where SetBoundsCore places the X group.
            return p.X > _background.Width - _XRightMargin && p.X < _background.Width && p.Y > _XTopMargin && p.Y < _background.Bottom;
        }

        internal void TriggerMouseEnterButton()
        {
            // The flag and the overlay change together, so MouseOverXButton always matches what is
            // drawn.
            _mouseOverButton = true;
            _xmouseover.Visible = true;
        }

        internal void TriggerMouseLeaveButton()
        {
            _mouseOverButton = false;
            _xmouseover.Visible = false;
        }
        
        #endregion

        #region Overrides

        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            // Body size for the new bounds: full width, and the height minus the space taken by
            // the triangle.
            FSize newTSize = new FSize(newBounds.Width, newBounds.Height - _BottomBalloonMargin - _BalloonIntersection);

            // The shadow is offset 3 units right and down from the body, so it shows below and to
            // the right of the body.
            _shadowRec.Location = new Prodige.Drawing.Vector(_background.Left + _ShadowMargin, _background.Top + _ShadowMargin);
            _shadowRec.Size = _hatch.Size = _background.Size = newTSize;
            // One unit smaller than the body and drawn at a half-unit offset, so its stroke sits
            // just inside the outer border.
            _innerborder.Size = new FSize(newTSize.Width - 1, newTSize.Height - 1);

            // Both gradient layers are inset by one unit on each side, so a 240 by 40 body gives
            // 238 by 38.
            _whitePathGradient.Size = new FSize(newTSize.Width - _WhiteGradMargin*2, newTSize.Height - _WhiteGradMargin*2);
            _darkPathGradient.Size = new FSize(newTSize.Width - _WhiteGradMargin*2, newTSize.Height - _WhiteGradMargin*2);

            _xGroup.Location = new Prodige.Drawing.Vector(_background.Width - _XRightMargin, _XTopMargin);
            // The X strip leaves one unit at the top and one at the bottom, so it is 38 high in a
            // 40 high body.
            _xGroup.Height = _background.Height - _XTopMargin * 2;

            // Each separator runs from 6 units below the top to 6 above the bottom, with the light
            // line one unit right of the dark one.
            _sepDark.Points[0] = new Vector((float)_sepx, _SepMargin);
            _sepDark.Points[1] = new Vector((float)_sepx, _background.Bottom - _SepMargin);
            _sepLight.Points[0] = new Vector((float)_sepx + 1, _SepMargin);
            _sepLight.Points[1] = new Vector((float)_sepx + 1, _background.Bottom - _SepMargin);
            // The triangle group starts 8 units in from the body's left edge.
            _triGroup.Location = new Vector(_background.Left + _BalloonHMargin, _background.Bottom - _BalloonIntersection);

            return true;
        }
        #endregion
    }
}
