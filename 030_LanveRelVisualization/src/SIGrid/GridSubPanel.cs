using System.ComponentModel;
using System.Windows.Forms;

namespace LanveRel.Visualization.SIGrid
{
	/// <summary>
	/// One of the grid's panels (fixed top rows, scrollable area); GridVirtual lays out its bounds.
	/// </summary>
	[ToolboxItem(false)]
	public class GridSubPanel : Panel
	{
		private readonly GridVirtual m_Grid;

		public GridSubPanel(GridVirtual grid)
		{
			m_Grid = grid;
		}

		public GridVirtual Grid
		{
			get { return m_Grid; }
		}
	}
}
