using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.Visualization.SIGrid
{
	/// <summary>
	/// Base control of the grid: it scrolls by cell index rather than by pixels. CustomScrollIndex
	/// is the (column, row) of the first visible cell; derived grids clamp it to their row and
	/// column counts and report the size of what can be scrolled through ScrollArea.
	/// </summary>
	[ToolboxItem(false)]
	public class CustomScrollControl : UserControl
	{
		private Point m_CustomScrollIndex = Point.Empty;

		public event System.EventHandler CustomScrollIndexChanged;

		/// <summary>Size, in grid pixels, of the part that scrolls.</summary>
		public virtual Size ScrollArea
		{
			get { return Size.Empty; }
		}

		/// <summary>X is the first visible column, Y the first visible row.</summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Point CustomScrollIndex
		{
			get { return m_CustomScrollIndex; }
			set
			{
				if (m_CustomScrollIndex == value)
					return;
				m_CustomScrollIndex = value;
				if (CustomScrollIndexChanged != null)
					CustomScrollIndexChanged(this, System.EventArgs.Empty);
				Invalidate();
			}
		}
	}
}
