using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.Visualization.CustomControls
{
	/// <summary>
	/// A RichTextBox with the selection-format helpers the rich edit element uses (bold, italic,
	/// underline, font name and size of the selection), a zoom that follows the canvas, and
	/// auto-fit of its height to the content.
	/// </summary>
	public class ExtendedRichTextBox : RichTextBox
	{
		private bool _autoFitHeight;
		private bool _updating;

		public event EventHandler AutoFitHeightChanged;

		/// <summary>
		/// While set, content changes do not resize the box.
		/// </summary>
		public bool Updating
		{
			get { return _updating; }
			set { _updating = value; }
		}

		/// <summary>
		/// When set, the height follows the content height.
		/// </summary>
		public bool AutoFitHeight
		{
			get { return _autoFitHeight; }
			set
			{
				if (_autoFitHeight == value)
					return;
				_autoFitHeight = value;
				if (AutoFitHeightChanged != null)
					AutoFitHeightChanged(this, EventArgs.Empty);
			}
		}

		public void UpdateZoomFactor(float zoom)
		{
			if (zoom > 0.015625f && zoom < 64f)
				ZoomFactor = zoom;
		}

		public bool SelectionBold
		{
			get { return SelectionFont != null && SelectionFont.Bold; }
			set { SetSelectionStyle(FontStyle.Bold, value); }
		}

		public bool SelectionItalic
		{
			get { return SelectionFont != null && SelectionFont.Italic; }
			set { SetSelectionStyle(FontStyle.Italic, value); }
		}

		public bool SelectionUnderline
		{
			get { return SelectionFont != null && SelectionFont.Underline; }
			set { SetSelectionStyle(FontStyle.Underline, value); }
		}

		public float SelectionFontSize
		{
			get { return SelectionFont == null ? Font.Size : SelectionFont.Size; }
			set { Font f = SelectionFont ?? Font; SelectionFont = new Font(f.FontFamily, value, f.Style); }
		}

		public string SelectionFontName
		{
			get { return SelectionFont == null ? Font.Name : SelectionFont.Name; }
			set { Font f = SelectionFont ?? Font; SelectionFont = new Font(value, f.Size, f.Style); }
		}

		/// <summary>Turns one style bit of the selected text on or off, keeping the others.</summary>
		private void SetSelectionStyle(FontStyle style, bool on)
		{
			Font f = SelectionFont ?? Font;
			SelectionFont = new Font(f, on ? f.Style | style : f.Style & ~style);
		}

		protected override void OnContentsResized(ContentsResizedEventArgs e)
		{
			base.OnContentsResized(e);
			if (_autoFitHeight && !_updating)
				Height = e.NewRectangle.Height + 4;
		}
	}
}
