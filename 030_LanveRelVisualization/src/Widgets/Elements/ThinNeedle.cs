/*
 * Draws a needle as a gray triangle with a translucent white triangle over its left half, plus a
 * hidden selection rectangle; internal properties recolor the triangle and toggle selection.
 */
using LanveRel.Visualization.Widgets.CommonElements;
using Prodige.Drawing.Styles;
using Prodige.Drawing;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanveRel.Visualization.Widgets.Elements
{
	public class ThinNeedle : CommonNeedleElement
	{
		private Prodige.Drawing.Polyline Highlight;
		private LanveRel.Visualization.Widgets.CommonElements.SelectRectangle oSelectRectangle;
		private Prodige.Drawing.Polyline Background;

		public ThinNeedle()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
            Prodige.Drawing.Styles.Stroke secondStroke = new Prodige.Drawing.Styles.Stroke(Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))));
            this.Background = new Prodige.Drawing.Polyline();
            this.Highlight = new Prodige.Drawing.Polyline();
            this.oSelectRectangle = new LanveRel.Visualization.Widgets.CommonElements.SelectRectangle();
            ((System.ComponentModel.ISupportInitialize)(this.oSelectRectangle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // Background
            // 
            this.Background.Closed = true;
            this.Background.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.Background.Fill = new Prodige.Drawing.Styles.SolidFill(Color.Gray);
            this.Background.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(21.31202F, 35.77F),
            new Prodige.Drawing.Vector(-0.1919975F, -3.142071F),
            new Prodige.Drawing.Vector(-20.16001F, 35.77F)});
            this.Background.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Parent);
            // 
            // Highlight
            // 
            this.Highlight.Closed = true;
            this.Highlight.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.Highlight.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(111, 255, 255, 255));
            this.Highlight.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(-0.2370716F, -2.879927F),
            new Prodige.Drawing.Vector(0.02507234F, 35.91737F),
            new Prodige.Drawing.Vector(-20.16001F, 35.65523F)});
            // 
            // oSelectRectangle
            // 
            this.oSelectRectangle.Location = new Prodige.Drawing.Vector(-2F, 18F);
            this.oSelectRectangle.Visible = false;
            // 
            // ThinNeedle
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.Background,
            this.Highlight,
            this.oSelectRectangle});
            secondStroke.EndCap = System.Drawing.Drawing2D.LineCap.Round;
            secondStroke.StartCap = System.Drawing.Drawing2D.LineCap.Round;
            secondStroke.Width = 1F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Second", secondStroke, (Prodige.Drawing.Styles.Fill)null, (Prodige.Drawing.Styles.TextAppearance)null, (Prodige.Drawing.Styles.RenderAppearance)null));
            ((System.ComponentModel.ISupportInitialize)(this.oSelectRectangle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		public ThemeType Theme
		{
			get
			{
				return ThemeType.Prism;
			}

			set
			{
			}
		}

		/// <summary>
		/// Needs Background.Fill to remain the SolidFill set in InitializeComponent, because both
		/// accessors cast it to SolidFill.
		/// </summary>
		internal Color BackColor
		{
			get
			{
				return (this.Background.Fill as Prodige.Drawing.Styles.SolidFill).Color;
			}
			set
			{
				(this.Background.Fill as Prodige.Drawing.Styles.SolidFill).Color = value;
			}
		}

		/// <summary>
		/// Selection is simply the selection rectangle's visibility, which starts false.
		/// </summary>
		internal bool Selected
		{
			get
			{
				return this.oSelectRectangle.Visible;
			}
			set
			{
				this.oSelectRectangle.Visible = value;
			}
		}
	}
}
