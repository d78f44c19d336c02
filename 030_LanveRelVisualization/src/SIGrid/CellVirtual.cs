using System;

namespace LanveRel.Visualization.SIGrid
{
	/// <summary>
	/// One cell model serving every cell of a grid: values are read and written by position, and
	/// the grid it is bound to is redrawn when a value changes.
	/// </summary>
	public abstract class CellVirtual
	{
		private GridVirtual m_Grid;

		public VisualModels.Common VisualModel { get; set; }

		public GridVirtual Grid { get { return m_Grid; } }

		public event PositionEventHandler ValueChanged;

		public void BindToGrid(GridVirtual grid)
		{
			m_Grid = grid;
		}

		public abstract object GetValue(Position p_Position);

		public abstract void SetValue(Position p_Position, object p_Value);

		protected virtual void OnValueChanged(PositionEventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
			if (m_Grid != null)
				m_Grid.Invalidate(m_Grid.ConvertIndexToControl(e.Position));
		}
	}

	public delegate void PositionEventHandler(object sender, PositionEventArgs e);

	/// <summary>
	/// A cell position and the cell model it belongs to.
	/// </summary>
	public class PositionEventArgs : EventArgs
	{
		public PositionEventArgs(Position position, CellVirtual cell)
		{
			Position = position;
			Cell = cell;
		}

		public Position Position { get; private set; }

		public CellVirtual Cell { get; private set; }
	}
}
