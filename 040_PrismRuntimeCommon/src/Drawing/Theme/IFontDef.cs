/*
 * Describes themed text: alignment, font, colour, style, name and size can be set, and a read-only
 * Brush is exposed.
 */
using System.Drawing;
using System.Windows.Forms;
namespace Prism.Runtime.Common.Drawing.Theme
{
	public interface IFontDef
	{
		Brush Brush
		{
			get;
		}

		HorizontalAlignment TextAlign
		{
			get;
			set;
		}

		Font Font
		{
			get;
			set;
		}

		Color Color
		{
			get;
			set;
		}

		FontStyle FontStyle
		{
			get;
			set;
		}

		string FontName
		{
			get;
			set;
		}

		float FontSize
		{
			get;
			set;
		}
	}
}
