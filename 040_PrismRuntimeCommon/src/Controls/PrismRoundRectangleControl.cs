/*
 * A user control clipped to a rectangle whose corners can each be rounded, then filled and
 * outlined. RecalcPath rebuilds one GraphicsPath from ArcSize and the four corner flags, makes it
 * the control's Region and invalidates. It runs on every resize and whenever a corner flag or
 * ArcSize is set. OnPaint fills that region with BackColor and strokes the same path with the
 * border pen. BackColor hides the base property and keeps its own value.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;


namespace Prism.Runtime.Common.Controls
{
	[Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class PrismRoundRectangleControl : UserControl
	{

		#region Attributs

		// dessin
		private System.Drawing.Size oSize;
		private System.Drawing.Pen oPen;
		private System.Drawing.SolidBrush oBrush;
		private System.Drawing.Drawing2D.GraphicsPath oGP;
		private System.ComponentModel.Container components;
	
		// proprits
		private System.Drawing.Color oBackColor = System.Drawing.Color.FromArgb(150, 178, 222);
		private System.Drawing.Color oPenColor = System.Drawing.Color.DarkGray;
		private int oArcSize = 1;
		private float oPenWidth = 1;
		private bool oTopLeft = true;
		private bool oTopRight= true;
		private bool oButtomLeft = true;
		private bool oButtomRight = true;
        
		#endregion

		#region Constructeur

        public PrismRoundRectangleControl()
		{
			oPen = new Pen(oPenColor);
			oPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
			oSize = new Size(oArcSize, oArcSize);

			InitializeComponent();		
		}

		#endregion

		#region Evnements hrits

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(oPen != null)
				{
					oPen.Dispose();
					oPen = null;
				}

				if(oBrush != null)
				{
					oBrush.Dispose();
					oBrush = null;
				}

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}	

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
			RecalcPath();
		}

		#endregion
        		
		#region Mthodes
		
		/// <summary>
		/// Corners are added clockwise as quarter arcs starting at 180, 270, 0 and 90 degrees, and
		/// the path joins consecutive arcs with straight edges. A corner switched off gets a 1x1
		/// arc, which gives an almost square corner.
		/// </summary>
		protected void RecalcPath() 
		{
			// ArcSize is the side of each arc's bounding square, so it is the diameter. For
			// example, ArcSize 10 on a 296x56 control puts the top-right square at (286,0).
			oSize = new Size(oArcSize, oArcSize);
			Size autre = new Size(1,1);
			oGP = new System.Drawing.Drawing2D.GraphicsPath();

			// ligne en haut  gauche 
			if(TopLeftArc == true)
				oGP.AddArc(new Rectangle(new Point(0,0), oSize), 180, 90);
			else
				oGP.AddArc(new Rectangle(new Point(0,0), autre), 180, 90);

			// Ligne en haut  droite
			if(TopRightArc == true)
				oGP.AddArc(new Rectangle(new Point(this.Width - oArcSize, 0) , oSize), 270, 90);
			else
				oGP.AddArc(new Rectangle(new Point(this.Width - 1, 0) , autre), 270, 90);

	
			// Ligne en bas  droite
			if(ButtomRightArc == true)
				oGP.AddArc(new Rectangle(new Point(this.Width - oArcSize, this.Height - oArcSize), oSize), 0, 90);
			else
				oGP.AddArc(new Rectangle(new Point(this.Width - 1, this.Height - 1), autre), 0, 90);

			// Ligne en bas  gauche
			if(ButtomLeftArc == true)
				oGP.AddArc(new Rectangle(new Point(0, this.Height - oArcSize), oSize), 90, 90);
			else
				oGP.AddArc(new Rectangle(new Point(0, this.Height - 1), autre), 90, 90);

			// On ferme le chemin

			oGP.CloseFigure();
			// Setting Region clips the window to the path, so nothing outside the rounded outline
			// is painted.
			this.Region = new Region(oGP);

			this.Invalidate();			
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// A new brush is built from the current BackColor on each paint and disposed when the
			// using block ends.
			using(oBrush = new SolidBrush(BackColor))
			{
				e.Graphics.FillRegion(oBrush, this.Region);
				e.Graphics.DrawPath(oPen, oGP);
			}

			base.OnPaint (e);
		}

		#endregion

		#region Code gnr par le Concepteur de composants

		private void InitializeComponent()
		{
			// 
			// PrismRoundRectangleControl
			// 
			this.Name = "PrismRoundRectangleControl";
			this.Size = new System.Drawing.Size(296, 56);
		}

		#endregion

		#region Properitee

		public bool TopLeftArc
		{
			get {return oTopLeft;}
			set 
			{
				oTopLeft = value;
				RecalcPath();
			}
		}


		public bool ButtomRightArc
		{
			get {return oButtomRight;}
			set 
			{
				oButtomRight = value;
				RecalcPath();
			}
		}


		public bool ButtomLeftArc
		{
			get {return oButtomLeft;}
			set 
			{
				oButtomLeft = value;
				RecalcPath();
			}
		}


		public bool TopRightArc
		{
			get {return oTopRight;}
			set 
			{
				oTopRight = value;
				RecalcPath();
			}
		}


		public new System.Drawing.Color BackColor
		{
			get {return oBackColor;}
			set 
			{
				oBackColor = value;
				oBrush = new SolidBrush(BackColor);
				this.Invalidate();
			}
		}

		public System.Drawing.Color BorderColor
		{
			get {return oPenColor;}
			set 
			{
				oPenColor = value;
				oPen.Color = oPenColor;	
				this.Invalidate();
			}
		}

		public float BorderWidth
		{
			get {return oPenWidth;}
			set 
			{
				oPenWidth = value;
				// The pen is centred on the path and its outer half falls outside the clipped
				// Region. Doubling the width leaves about BorderWidth pixels visible; for example,
				// BorderWidth 2 gives a 4-pixel pen.
				oPen.Width = oPenWidth * 2;	
				this.Invalidate();
			}
		}
		
		public int ArcSize
		{
			get {return oArcSize;}
			set
			{
				// Zero or negative values become 1, so the arc rectangles never have an empty
				// size.
				if(value > 0)
				{
					oArcSize = value;
				}
				else
				{
					oArcSize = 1;
				}		
		  
				RecalcPath();
			}
		}
		#endregion
	}
}
