/*
 * Base overlay that covers a widget with a translucent white wash and a beveled panel inset 8
 * pixels. It shows a bold title above a centred, wrapping link. Subclasses change the texts and
 * override MouseUpOnLink, which is wired to the link's mouse-up event and does nothing here.
 * Layout is recomputed in UpdateElementsLocation on each size change, before the base handler
 * runs. Drawing happens inside a saved graphics state that is clipped to the layer, so the wash
 * and the panel cannot spill outside it.
 */
namespace LanveRel.InformationSharing.CanvasViews.TopLayers
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using Prism.Runtime.AES.Documents;
	using Prism.Runtime.Common.Drawing;
	using LanveRel.Visualization.Canvas.Interfaces;
	using LanveRel.Visualization.Canvas.GraphicElements;
	using LanveRel.Visualization.Canvas;
	using LanveRel.Visualization.Canvas.Common;
	using LanveRel.IntelliAppServices.Query;
	using LanveRel.IntelliAppServices.Tools;
	using LanveRel.IntelliAppServices;

	public class TitleAndLinkLayer : WidgetTopLayerBase
	{
		/// <summary>
		/// This field is never assigned in this class, so the gap between title and link is 0.
		/// </summary>
		private int								_Margin;
		private SITextElement					_link;
		private SITextElement					_title;

		public TitleAndLinkLayer (Canvas canvas, IWidget host)
			: base (canvas, host)
		{
			Opacity = 225;
			_title = new SITextElement (canvas);
			_title.Font = new Font ("Verdana", 18f, FontStyle.Bold);

			_title.ForeColor = CColors.ControlDarkDark;
			_title.AutoScale = true;
			_title.VerticalPadding = 0;

			_link = new SITextElement (canvas);
			_link.VerticalPadding = 0;
			_link.Font = DrawingConstants.DefaultHyperlinkFont;
			_link.ForeColor = CColors.HyperLinkColor;
			_link.Cursor = Cursors.Hand;
			_link.IsHorizontallyCentered = true;
			_link.WrapText = true;
			_link.AutoScaleHeight = true;
			_link.Text = "Click here to add data...";

			_link.MouseUpOnGE += new MouseEventHandler (MouseUpOnLink);
			Add (_title);
			Add (_link);
		}

		#region Properties

		protected virtual void UpdateElementsLocation ()
		{
			// Title and link are centred together as one block. For a 300x200 layer, a 200x30
			// title and a 40-pixel link, ydiff is 65 and xdiff is 50, so the title sits at (50,65)
			// and the link starts at y 95.
			int ydiff = Math.Max (0, (this.Height - (_link.Height + _title.Height + this._Margin)) / 2);
			int xdiff = Math.Max (0, (this.Width - _title.Width) / 2);

			_title.Location = new Point (xdiff, ydiff);
			int _ydiff = ydiff + _title.Height + this._Margin;

			// Link
			int _xdiff = 8;
			// The link keeps an 8-pixel inset on both sides, so it is 284 pixels wide in the
			// example above.
			_link.Width = this.Width - 16;

			// When the title is not present (ie. grid view) the link is centered on its own.
			if (string.IsNullOrEmpty (_title.Text))
				_ydiff = Math.Max (0, (this.Height - _link.Height) / 2);

			_link.Location = new Point (_xdiff, _ydiff);
		}

		public SITextElement LinkElement
		{
			get { return this._link; }
		}

		public SITextElement TitleElement
		{
			get { return this._title; }
		}

		/// <summary>
		/// Gets the background white panel rectangle.
		/// </summary>
		/// <value>The background white panel rectangle.</value>
		public Rectangle BackPanelRectangle
		{
			get
			{
				int tm = 8; // top margin
				int lm = 8; //left margin
				int rm = this.Width - 8; // right margin
				int bm = this.Height - 8; // bottom margin

				// For a 300x200 layer, the panel is (8,8,284,184).
				return new Rectangle (lm, tm, rm - lm, bm - tm);
			}
		}

		#endregion

		protected override void DrawObjectBody (ExtendedGraphics eg)
		{

			// The state is saved so that the IntersectClip below is undone by Restore, and later
			// drawing is not clipped to this layer.
			GraphicsState gs = eg.Graphics.Save ();
			eg.Graphics.IntersectClip (this.LocalRectangle);
			// The wash alpha comes from Opacity, which the constructor sets to 225.
			eg.Graphics.FillPath (Prism.Runtime.Common.Drawing.CBrushes.GetSolidBrush (Color.FromArgb (Opacity, Color.White)), oGraphicsPath);

			DrawingTools.FillBeaveledRectangle (eg.Graphics, this.BackPanelRectangle, !base.IsRendering);

			// The base draws the title and link children, on top of the wash and the panel.
			base.DrawObjectBody (eg);
			eg.Graphics.Restore (gs);
		}

		#region Events

		protected override void OnSizeChanged (SizeChangedEventArgs e)
		{
			this.UpdateElementsLocation ();
			base.OnSizeChanged (e);
		}

		protected virtual void MouseUpOnLink (object sender, MouseEventArgs e)
		{
		}

		#endregion
	}
}
