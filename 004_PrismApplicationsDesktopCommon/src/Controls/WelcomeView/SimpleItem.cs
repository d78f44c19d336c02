/*
 * A hoverable list item made of a 384x42 rounded background rectangle with a title text and an
 * italic description text drawn over it. InitializeComponent registers six named styles: a default
 * and a mouseover style for each of the background, the title and the description. The constructor
 * then overwrites the mouseover colours with themed Prism2008 list item colours. Mouse enter and
 * leave events on the background switch all three elements between the two style sets and change
 * the canvas cursor. Text and Description read and write the two text elements.
 */
using System;
using System.Collections.Generic;

using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Windows.Forms;

namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
    public class SimpleItem : Picture
    {
		#region Class member descriptions

	    protected PointText _text;
	    protected Prodige.Drawing.Rectangle _back;
	    protected PointText _Desc;

		#endregion

        #region Initialization (CreateComponent, Dispose, ...)

        public SimpleItem()
        {
            // The styles looked up by name below are only added inside InitializeComponent, so
            // that call must come first.
            InitializeComponent();

            ((LinearGradientFill)((GradientFill)Styles["mouseover_background"].Fill)).EndColor = Runtime.Common.Drawing.ThemedDrawing.ListItems.Prism2008.back_top_mouseover;
            ((LinearGradientFill)((GradientFill)Styles["mouseover_background"].Fill)).StartColor = Runtime.Common.Drawing.ThemedDrawing.ListItems.Prism2008.back_bottom_mouseover;
            ((FillParent)Styles["mouseover_background"].Stroke).Color = Runtime.Common.Drawing.ThemedDrawing.ListItems.Prism2008.border_mouseover;
            ((FillParent)Styles["mouseover_text"].TextAppearance).Color = Runtime.Common.Drawing.ThemedDrawing.ListItems.Prism2008.title_mouseover;
            ((FillParent)Styles["mouseover_desc_text"].TextAppearance).Color = Runtime.Common.Drawing.ThemedDrawing.ListItems.Prism2008.subtitle_mouseover;

            _text.Style = "default_text";
            _Desc.Style = "default_desc_text";

            _back.Style = "default_background";
        }

        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(((System.Byte)(84)), ((System.Byte)(84)), ((System.Byte)(84))));
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.DarkGray);
            Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(164))));
            Prodige.Drawing.Styles.TextAppearance textAppearance4 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.White);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
            this._back = new Prodige.Drawing.Rectangle();
            this._text = new Prodige.Drawing.PointText();
            this._Desc = new Prodige.Drawing.PointText();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this._back.CornerRadii = new Radii(2f, 2f);
            this._back.Location = new Prodige.Drawing.Vector(0f, 0f);
            this._back.Size = new FSize(384f, 42f);
            this._back.Style = "default_background";
            this._back.MouseLeave += new Prodige.Drawing.InputEventHandler(this.Item_MouseLeave);
            this._back.MouseEnter += new Prodige.Drawing.InputEventHandler(this.Item_MouseEnter);
            this._text.Enabled = false;
            this._text.Location = new Prodige.Drawing.Vector(6f, 8f);
            this._text.Style = "default_text";
            this._text.Text = "Filename";
            this._text.Translation = new Prodige.Drawing.Vector(0f, 14f);
            this._Desc.Enabled = false;
            this._Desc.Location = new Prodige.Drawing.Vector(8f, 24f);
            this._Desc.Style = "default_desc_text";
            this._Desc.Text = "_Desc";
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this._back,
            this._text,
            this._Desc});
            textAppearance1.ClipToBounds = true;
            textAppearance1.FaceName = "Trebuchet MS";
            textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance1.IncludeTrailingSpaces = false;
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            textAppearance1.RightToLeft = false;
            textAppearance1.Size = 11F;
            textAppearance1.StrokeVisible = false;
            textAppearance1.Trimming = System.Drawing.StringTrimming.Character;
            textAppearance1.Vertical = false;
            textAppearance1.VerticalAlignment = System.Drawing.StringAlignment.Far;
            textAppearance1.WholeLines = false;
            textAppearance1.Wrap = false;
            textAppearance2.ClipToBounds = true;
            textAppearance2.FaceName = "Verdana";
            textAppearance2.FontStyle = System.Drawing.FontStyle.Italic;
            textAppearance2.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance2.IncludeTrailingSpaces = false;
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            textAppearance2.Size = 8F;
            textAppearance2.Trimming = System.Drawing.StringTrimming.Character;
            textAppearance2.Vertical = false;
            textAppearance2.VerticalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance2.WholeLines = false;
            textAppearance2.Wrap = false;
            textAppearance3.ClipToBounds = true;
            textAppearance3.FaceName = "Trebuchet MS";
            textAppearance3.FillVisible = true;
            textAppearance3.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance3.IncludeTrailingSpaces = false;
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            textAppearance3.Size = 11F;
            textAppearance3.StrokeVisible = false;
            textAppearance3.Trimming = System.Drawing.StringTrimming.Character;
            textAppearance3.Vertical = false;
            textAppearance3.VerticalAlignment = System.Drawing.StringAlignment.Far;
            textAppearance3.WholeLines = false;
            textAppearance3.Wrap = false;
            textAppearance4.ClipToBounds = true;
            textAppearance4.FaceName = "Verdana";
            textAppearance4.FontStyle = System.Drawing.FontStyle.Italic;
            textAppearance4.HorizontalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance4.IncludeTrailingSpaces = false;
            textAppearance4.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            textAppearance4.Size = 8F;
            textAppearance4.Trimming = System.Drawing.StringTrimming.Character;
            textAppearance4.Vertical = false;
            textAppearance4.VerticalAlignment = System.Drawing.StringAlignment.Near;
            textAppearance4.WholeLines = false;
            textAppearance4.Wrap = false;
            linearGradientFill1.Angle = 90F;
            linearGradientFill1.BlendFocus = 0F;
            linearGradientFill1.BlendFocusScale = 0.42F;
            linearGradientFill1.EndColor = System.Drawing.Color.Silver;
            linearGradientFill1.StartColor = System.Drawing.Color.Gray;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("default_text", null, null, textAppearance1, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("default_desc_text", null, null, textAppearance2, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("default_background", new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F)), new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)))), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouseover_text", null, null, textAppearance3, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouseover_desc_text", null, null, textAppearance4, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("mouseover_background", new Stroke(System.Drawing.Color.FromArgb(((System.Byte)(185)), ((System.Byte)(105)), ((System.Byte)(105)), ((System.Byte)(105)))), linearGradientFill1, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reads and writes the smaller italic line drawn under the title.
        /// </summary>
        public string Description
        {
            get
            {
                return _Desc.Text;
            }
            set
            {
                _Desc.Text = value;
            }
        }

        public string Text
        {
            get
            {
                return _text.Text;
            }
            set
            {
                _text.Text = value;
            }
        }

        #endregion

		#region Button states

		/// <summary>
		/// This handler and the leave handler are attached only to _back, so hovering is judged
		/// against the background rectangle's area.
		/// </summary>
		private void Item_MouseEnter(object sender, InputEventArgs e)
		{
			_text.Style = "mouseover_text";
			_Desc.Style = "mouseover_desc_text";
			// The mouseover background uses a vertical gradient with a border, replacing the
			// default background style.
			_back.Style = "mouseover_background";
			GetCanvas().Cursor = Cursors.Hand;
		}

        private void Item_MouseLeave(object sender, InputEventArgs e)
        {
            _text.Style = "default_text";
            _Desc.Style = "default_desc_text";
            _back.Style = "default_background";
            // The cursor is reset only when the item can still reach a canvas.
            Canvas cvs = GetCanvas();
            if (cvs != null) cvs.Cursor = Cursors.Default;
        }

        #endregion
    }
}
