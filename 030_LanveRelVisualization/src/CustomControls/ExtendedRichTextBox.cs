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
		}

		public bool SelectionItalic
		{
			get { return SelectionFont != null && SelectionFont.Italic; }
		}

		public bool SelectionUnderline
		{
			get { return SelectionFont != null && SelectionFont.Underline; }
		}

		public float SelectionFontSize
		{
			get { return SelectionFont == null ? Font.Size : SelectionFont.Size; }
		}

		public string SelectionFontName
		{
			get { return SelectionFont == null ? Font.Name : SelectionFont.Name; }
		}

		protected override void OnContentsResized(ContentsResizedEventArgs e)
		{
			base.OnContentsResized(e);
			if (_autoFitHeight && !_updating)
				Height = e.NewRectangle.Height + 4;
		}
	}
}
