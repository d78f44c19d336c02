/*
 * Draws the small button at the side of a combo: a white rounded shape showing either an up/down
 * arrow or three dots, depending on ButtonStyle. Each click flips an internal pressed flag, and
 * the arrow direction follows that flag. While pressed, the internal
 * RecalcGraphicsPath(GraphicElementBase) builds one outline around both this button and a given
 * drop-down element. Otherwise it falls back to the rounded button shape. Border pens come from
 * the parent when it has them, so the button's outline matches its owner.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	public class SIComboButton:SIButtonBase
	{
        /// <summary>
        /// Default width and height; also used by SIGraphicCombo to widen its popup.
        /// </summary>
        internal const int cWidth = 16;
		private ButtonStyles		oButtonStyle;
		private bool            	oDrawWhenMouseOver=false;
		private bool				oPressed=false;
		private Point[]				oPressedArrow;
		private Point[]				oReleasedArrow;


		public SIComboButton(Canvas canvas):base(canvas)
		{
			oBackColor			=	Color.FromArgb(150,150,200);
			oMouseOverBackColor	=	Color.FromArgb(150,170,220);
			oBorderPen			=	null;
			oMouseOverPen		=	null;
            Size				=   new Size(cWidth,cWidth);
			
			ReCalculateArrows();
            AllowFocus = false;
		}


		internal bool Pressed{	get{return oPressed;}}

		public ButtonStyles ButtonStyle
		{
			get		{return oButtonStyle;}
			set		{oButtonStyle=value;}
		}

		public bool DrawOnlyWhenMouseOver
		{
			get		{return oDrawWhenMouseOver;}
			set		{oDrawWhenMouseOver = value;}
		}

        /// <summary>
        /// Simulates a click, so the pressed flag flips and click handlers run.
        /// </summary>
        internal void Toggle()
        {
            OnClicked(new EventArgs());
        }

		
		internal void Reset()
		{
			// Clears the pressed state without raising a click.
			oPressed=false;
		}


		/// <summary>
		/// Builds two three-point polylines around the centre. The pressed one is a caret pointing
		/// up and the released one points down. For the 16x16 default, y = 10, y2 = 6, x1 = 4, x3 =
		/// 8 and x2 = 12, so the pressed arrow is (4,10)-(8,6)-(12,10).
		/// </summary>
		private void ReCalculateArrows()
		{
			int	y	=	(oSize.Height/2)+2;
			int	y2	=	(oSize.Height/2)-2;
			int x1	=	(oSize.Width/2)-4;
			int x2	=	(oSize.Width/2)+4;
			int x3	=	(oSize.Width/2);

            oPressedArrow	=	new Point[3];
			oPressedArrow[0] = new Point(x1,y);
			oPressedArrow[1] = new Point(x3,y2);
			oPressedArrow[2] = new Point(x2,y);
			
			oReleasedArrow	=	new Point[3];
			oReleasedArrow[0] = new Point(x1,y2);
			oReleasedArrow[1] = new Point(x3,y);
			oReleasedArrow[2] = new Point(x2,y2);
		}


		/// <summary>
		/// When pressed, the drop-down element's edges are converted to this button's local
		/// coordinates by subtracting X and Y. For example, a drop-down at (100,20) and a button at
		/// (150,0) give dl = -50 and dtop = 20. Those corners are then chained with the button's
		/// own rectangle into one polygon.
		/// </summary>
		internal void RecalcGraphicsPath(GraphicElementBase DDE)
		{
			oGraphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

			if (oPressed)
            {
				
				int dl	=	DDE.X-X;
				int dr	=	DDE.Right-X;
				int dtop	=	DDE.Y-Y;
				int dbot	=	DDE.Bottom-Y;

				Point[]	P	=	new Point[]{	//	DDElement
												new Point(dl,dtop),	
												new Point(dl,dbot),
												new Point(dr,dbot),	
												new Point(dr,dtop),
												//	Upper
												new Point(this.Width,this.Height),	
												new Point(this.Width,0),
												new Point(0,0),	
												new Point(0,this.Height),
												new Point(dl,dtop)};

				oGraphicsPath.AddPolygon(P);
				oGraphicsPath.CloseFigure();

				oPathBounds=oGraphicsPath.GetBounds();
			} //End of if pressed
			else
				RecalcGraphicsPath();

		}

		
		#region OVERRIDES

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter (e);
		}

		protected override void OnClicked(EventArgs e)
		{
			// The flag flips before base handling, so click handlers see the new state.
			oPressed=!oPressed;
			base.OnClicked (e);
		}
		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged (e);
			// Arrow points depend on oSize, so they are rebuilt whenever the size changes.
			ReCalculateArrows();
		}

		public override void Draw(ExtendedGraphics eg)
		{	
			// With DrawOnlyWhenMouseOver set, nothing is drawn unless the parent is hovered;
			// oParent must be set.
			if (oDrawWhenMouseOver  && !oParent.MouseOver)
				return;

			base.Draw(eg);

			// The mask is filled over the finished drawing.
			if (DrawMask)
				eg.Graphics.FillPath(MaskBrush,this.GraphicsPath);
		}


		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
			// The parent's hover or normal pen wins. The button's own pens are used only when the
			// parent's choice is null, and no border is drawn if both are null.
			Pen Brd = oParent.MouseOver? oParent.MouseOverPen : oParent.BorderPen;
			if (Brd==null)
				Brd = MouseOver ? MouseOverPen : BorderPen;
			if (Brd!=null)
				eg.Graphics.DrawPath(Brd,oGraphicsPath);	
		}

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			eg.Graphics.FillPath(Brushes.White,oGraphicsPath);
            // Stroke is 2 pixels wide and slightly lighter while the parent is hovered; it is
            // disposed at the end of the method.
            Pen p = new Pen(oParent.MouseOver ? Color.FromArgb(0, 20, 30) : Color.FromArgb(0, 0, 10), 2);
			switch (oButtonStyle)
			{
				case ButtonStyles.Arrow:
					if (oPressed)
						eg.Graphics.DrawLines(p,oPressedArrow);
					else
						eg.Graphics.DrawLines(p,oReleasedArrow);
					break;
				case ButtonStyles.ThreeDots:
					// Three 2-pixel-wide dots centred on the button; at width 16, x = 8, so the
					// dots span 4-5, 7-8 and 10-11.
					int y	=	this.Height/2;
					int x	=	this.Width/2;

					eg.Graphics.DrawLine(p,x-1,y,x,y);
					eg.Graphics.DrawLine(p,x-4,y,x-3,y);
					eg.Graphics.DrawLine(p,x+2,y,x+3,y);
					break;

			}

			p.Dispose();
		}

		protected override void RecalcGraphicsPath()
		{

			if(oGraphicsPath!=null)
				oGraphicsPath.Dispose();

			RectangleF			RF				=	(RectangleF)LocalRectangle;
			
			oGraphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

			// An 8-pixel arc diameter rounds the two right-hand corners. In right-to-left layout
			// it rounds the two left-hand corners instead, and the other side stays square.
			int diam = 8;
			if (IsRightToLeft())
			{
				oGraphicsPath.AddLine(diam,0,RF.Width-diam,0);
				oGraphicsPath.AddLine(oSize.Width,0,oSize.Width,oSize.Height);
				oGraphicsPath.AddLine(diam,oSize.Height,RF.Width-diam,oSize.Height);
				oGraphicsPath.AddArc(0,oSize.Height-diam,diam,diam,90,90);
				oGraphicsPath.AddLine(0,diam,0,oSize.Height-diam);
				oGraphicsPath.AddArc(0,0,diam,diam,180,90);			

			}
			else
			{
				oGraphicsPath.AddLine(0,0,RF.Width-diam,0);
				oGraphicsPath.AddArc(oSize.Width-diam,0,diam,diam,270,90);
				oGraphicsPath.AddLine(oSize.Width,diam,oSize.Width,oSize.Height-diam);
				oGraphicsPath.AddArc(oSize.Width-diam,oSize.Height-diam,diam,diam,0,90);
				oGraphicsPath.AddLine(oSize.Width-diam,oSize.Height,0,oSize.Height);
			}
			oGraphicsPath.CloseFigure();
		}
		#endregion

	}
}
