/*
 * Draws a small rounded "Open Document" button from a background rectangle, a text label and an
 * outline rectangle. Entering the background switches text and background to the mouseover styles,
 * shows a hand cursor and asks the parent WelcomePicture's tooltip manager for a delayed hint
 * below the button. Leaving restores the default styles and cursor and hides the hint.
 */
using System;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using Prism.Runtime.Common.Resources.Branding;
using Prod = global::Prodige;
using Prism.Runtime.Base.Branding;
using System.Resources;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common;
using Microsoft.Win32;
using Prism.Runtime.Common.Controls;
using System.Windows.Forms;
using Keys = System.Windows.Forms.Keys;
using StringAlignment = System.Drawing.StringAlignment;
using StringTrimming = System.Drawing.StringTrimming;
using TextRenderingHint = System.Drawing.Text.TextRenderingHint;
using Rectangle = Prodige.Drawing.Rectangle;
namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
	public class Open : Prod::Drawing.Picture
	{
		protected PointText _text;
		private Rectangle _white;
		protected Rectangle _back;
		public Open()
			: base()
		{
			InitializeComponent();

			// Applies the default style names again, after InitializeComponent has added the
			// styles to Styles.
			_text.Style = "default_text";
			_back.Style = "default_background";
		}

		private void InitializeComponent()
		{
			Prod::Drawing.Styles.TextAppearance textAppearance1 = new Prod::Drawing.Styles.TextAppearance(Color.DimGray);
			Prod::Drawing.Styles.Stroke stroke1 = new Prod::Drawing.Styles.Stroke(Color.FromArgb(128, 192, 192, 192));
			Prod::Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prod::Drawing.Styles.LinearGradientFill(Prod::Drawing.Styles.GradientType.Linear);
			Prod::Drawing.Styles.TextAppearance textAppearance2 = new Prod::Drawing.Styles.TextAppearance(Color.FromArgb(64, 64, 64));
			Prod::Drawing.Styles.Stroke stroke2 = new Prod::Drawing.Styles.Stroke(Color.FromArgb(178, 192, 192, 192));
			Prod::Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prod::Drawing.Styles.LinearGradientFill(Prod::Drawing.Styles.GradientType.Linear);
			_back = new Prodige.Drawing.Rectangle();
			_text = new PointText();
			_white = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// _back
			// 
			this._back.CornerRadii = new Prod::Drawing.Radii(2f, 2f);
			this._back.Location = new Prod::Drawing.Vector(0f, 0f);
			this._back.Size = new Prod::Drawing.FSize(100f, 17f);
			this._back.Style = "default_background";
			this._back.MouseLeave += new Prod::Drawing.InputEventHandler(Item_MouseLeave);
			this._back.MouseEnter += new Prod::Drawing.InputEventHandler(Item_MouseEnter);
			// 
			// _text
			// 
			this._text.Enabled = false;
			this._text.Location = new Prod::Drawing.Vector(4f, 2f);
			this._text.Style = "default_text";
			this._text.Text = "Open Document";
			// 
			// _white
			// 
			this._white.CornerRadii = new Prod::Drawing.Radii(2f, 2f);
			this._white.DrawAction = Prod::Drawing.ShapeDrawAction.Draw;
			this._white.Location = new Prod::Drawing.Vector(1f, 1f);
			this._white.Size = new Prod::Drawing.FSize(98f, 15f);
			this._white.Stroke = new Prod::Drawing.Styles.Stroke(Color.FromArgb(102, 255, 255, 255));
			// 
			// Open
			// 
			this.Elements.AddRange(new Prod::Drawing.Element[] {
            this._back,
            this._text,
            this._white});
			textAppearance1.ClipToBounds = true;
			textAppearance1.FaceName = "Verdana";
			textAppearance1.HorizontalAlignment = StringAlignment.Near;
			textAppearance1.IncludeTrailingSpaces = false;
			textAppearance1.RenderingHint = TextRenderingHint.ClearTypeGridFit;
			textAppearance1.RightToLeft = false;
			textAppearance1.Size = 8F;
			textAppearance1.StrokeVisible = false;
			textAppearance1.Trimming = StringTrimming.Character;
			textAppearance1.Vertical = false;
			textAppearance1.VerticalAlignment = StringAlignment.Near;
			textAppearance1.WholeLines = false;
			textAppearance1.Wrap = false;
			stroke1.TransformWidth = false;
			stroke1.Width = 0f;
			linearGradientFill1.Angle = 90f;
			linearGradientFill1.BlendFocus = 0f;
			linearGradientFill1.EndColor = Color.FromArgb(38, 128, 128, 128);
			linearGradientFill1.EndOpacity = 0.1490196f;
			linearGradientFill1.StartColor = Color.FromArgb(77, 255, 255, 255);
			linearGradientFill1.StartOpacity = 0.3019608f;
			textAppearance2.ClipToBounds = true;
			textAppearance2.FaceName = "Verdana";
			textAppearance2.FillVisible = true;
			textAppearance2.HorizontalAlignment = StringAlignment.Near;
			textAppearance2.IncludeTrailingSpaces = false;
			textAppearance2.RenderingHint = TextRenderingHint.ClearTypeGridFit;
			textAppearance2.Size = 8F;
			textAppearance2.StrokeVisible = false;
			textAppearance2.Trimming = StringTrimming.Character;
			textAppearance2.Vertical = false;
			textAppearance2.VerticalAlignment = StringAlignment.Near;
			textAppearance2.WholeLines = false;
			textAppearance2.Wrap = false;
			stroke2.TransformWidth = false;
			stroke2.Width = 0f;
			linearGradientFill2.Angle = 90f;
			linearGradientFill2.BlendFocus = 1f;
			linearGradientFill2.BlendFocusScale = 1f;
			linearGradientFill2.EndColor = Color.FromArgb(38, 128, 128, 128);
			linearGradientFill2.EndOpacity = 0.1490196f;
			linearGradientFill2.StartColor = Color.FromArgb(128, 255, 255, 255);
			linearGradientFill2.StartOpacity = 0.5019608f;
			this.Styles.Add(new Prod::Drawing.Styles.Style("default_text", null, null, textAppearance1));
			this.Styles.Add(new Prod::Drawing.Styles.Style("default_background", stroke1, linearGradientFill1));
			this.Styles.Add(new Prod::Drawing.Styles.Style("mouseover_text", null, null, textAppearance2));
			this.Styles.Add(new Prod::Drawing.Styles.Style("mouseover_background", stroke2, linearGradientFill2));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		public string Text
		{
			get { return _text.Text; }
			internal set
			{
				_text.Text = value;
			}
		}

		/// <summary>
		/// Does nothing unless the parent is a WelcomePicture with an Environment, because each
		/// guard returns when ErrorReporting.Assert reports false.
		/// </summary>
		private void Item_MouseEnter(object sender, InputEventArgs e)
		{
			if (!ErrorReporting.Assert(Parent is WelcomePicture, "Open", "Item_MouseEnter", "Parent picture is either null or not WelcomePicture"))
				return;

			if (!ErrorReporting.Assert((Parent as WelcomePicture).Environment != null, "Open", "Item_MouseEnter", "ParentPicture.Environment is null"))
				return;
			_text.Style = "mouseover_text";
			_back.Style = "mouseover_background";
			this.GetCanvas().Cursor = System.Windows.Forms.Cursors.Hand;

			var parentOffsetLocation = Parent.Location;
			var offsetLocation = Location;

			// Sums parent offset, this offset and the label's X of 4 for the X coordinate, and
			// puts Y at Height plus 2 below the button's top. PointToScreen then turns this canvas
			// point into screen coordinates for the tooltip.
			var tooltipLoc = new System.Drawing.Point((int)(parentOffsetLocation.X + offsetLocation.X + this._text.Location.X)
				, (int)(parentOffsetLocation.Y + offsetLocation.Y + this.Height + 2));
			var screenTooltipLoc = GetCanvas().PointToScreen(tooltipLoc);

			TooltipData tooltip = WelcomePicture.GenerateTooltip(
				BrandStringFormatter.Convert(new string[] { "Click to open existing {0} Document.", Brand.Brand_bistudio }),
				screenTooltipLoc, this);
			(Parent as WelcomePicture).Environment.TooltipManager.ShowDelayed(tooltip, 497);
		}

		private void Item_MouseLeave(object sender, InputEventArgs e)
		{
			// The same two guards as on enter; if either fails, the mouseover styles and hand
			// cursor stay in place.
			if (!ErrorReporting.Assert(Parent is WelcomePicture, "Open", "Item_MouseLeave", "Parent picture is either null or not WelcomePicture"))
				return;

			if (!ErrorReporting.Assert((Parent as WelcomePicture).Environment != null, "Open", "Item_MouseLeave", "ParentPicture.Environment is null"))
				return;
			_text.Style = "default_text";
			_back.Style = "default_background";
			this.GetCanvas().Cursor = System.Windows.Forms.Cursors.Default;
			(Parent as WelcomePicture).Environment.TooltipManager.Hide();
		}
	}
}
