using System.Windows.Forms;

namespace LanveRel.Visualization.SIGrid
{
	/// <summary>Mouse event on a grid cell: the cell position and the original mouse event.</summary>
	public class PositionMouseEventArgs : System.EventArgs
	{
		public PositionMouseEventArgs(Position position, MouseEventArgs mouseEventArgs)
		{
			Position = position;
			MouseEventArgs = mouseEventArgs;
		}
		public Position Position { get; private set; }
		public MouseEventArgs MouseEventArgs { get; private set; }
	}

	/// <summary>What a cell does when the mouse is pressed or released on it.</summary>
	public interface IBehaviorModel
	{
		void OnMouseDown(PositionMouseEventArgs e);
		void OnMouseUp(PositionMouseEventArgs e);
	}
}

namespace LanveRel.Visualization.SIGrid.BehaviorModels
{
	/// <summary>Behaviour made of sub-models, each called in order.</summary>
	public class BehaviorModelGroup : IBehaviorModel
	{
		private readonly BehaviorModelCollection m_SubModels = new BehaviorModelCollection();

		public BehaviorModelCollection SubModels { get { return m_SubModels; } }

		public virtual void OnMouseDown(PositionMouseEventArgs e)
		{
			foreach (IBehaviorModel model in m_SubModels)
				model.OnMouseDown(e);
		}

		public virtual void OnMouseUp(PositionMouseEventArgs e)
		{
			foreach (IBehaviorModel model in m_SubModels)
				model.OnMouseUp(e);
		}
	}

	/// <summary>A cell that never takes the selection: pressing or releasing on it does nothing.</summary>
	public class Unselectable : IBehaviorModel
	{
		public static readonly Unselectable Default = new Unselectable();

		public void OnMouseDown(PositionMouseEventArgs e) { }
		public void OnMouseUp(PositionMouseEventArgs e) { }
	}
}
