/*
 * Supplies the localized "is empty" caption as a text glyph. The constructor looks up the resource
 * string and measures it with the given Graphics, so Size fits the drawn text.
 */
using System.Text;
using System.Drawing;

using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements
{
	public class IsEmpty : StringElement
	{
		public IsEmpty(Graphics g)
		{
			this.oText = ResourceExtractor.GetString(@"Prism.Runtime.Common.Resources.UI.QuestionComposition.SlicerGeneral", "IS_EMPTY");
			this.oSize = g.MeasureString(this.oText, this.oFont).ToSize();
		}
	}
}
