/*
 * Base for text glyphs in combos. Subclasses set oText and measure oSize, and Draw writes the text
 * in black at the origin without wrapping.
 */
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
	public class StringElement : IGraphicalComboElement
	{
		/// <summary>
		/// Subclasses measure with this same font, so the measured oSize matches what Draw renders.
		/// </summary>
		protected Font oFont = new Font("Microsoft Sans Serif", 8.25f);
		protected Size oSize;
		protected string oText;

		#region IGraphicalComboElement Members

		/// <summary>
		/// Returns oSize unchanged; it is an empty size until a subclass measures its text.
		/// </summary>
		public System.Drawing.Size Size
		{
			get { return this.oSize; }
		}

		public void Draw(ExtendedGraphics eg)
		{
			eg.Graphics.DrawString(this.oText, this.oFont, Brushes.Black, new Point(0, 0), new System.Drawing.StringFormat(System.Drawing.StringFormatFlags.NoWrap));
		}

		#endregion
	}
}
