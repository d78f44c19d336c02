using System.Drawing;

namespace LanveRel.Visualization.SIGrid.VisualModels
{
	/// <summary>
	/// The look of a set of grid cells. A read-only model is shared and not changed in place; a
	/// copy is made from a source model.
	/// </summary>
	public class Common
	{
		public Common() : this(false)
		{
		}

		public Common(bool p_bReadOnly)
		{
			IsReadOnly = p_bReadOnly;
		}

		public Common(Common p_Source, bool p_bReadOnly) : this(p_bReadOnly)
		{
			Tag = p_Source.Tag;
			BackColor = p_Source.BackColor;
			ForeColor = p_Source.ForeColor;
			Font = p_Source.Font;
			Border = p_Source.Border;
			WordWrap = p_Source.WordWrap;
		}

		public bool IsReadOnly { get; private set; }

		public object Tag { get; set; }

		public Color BackColor { get; set; }

		public Color ForeColor { get; set; }

		public Font Font { get; set; }

		public RectangleBorder Border { get; set; }

		public bool WordWrap { get; set; }
	}
}
