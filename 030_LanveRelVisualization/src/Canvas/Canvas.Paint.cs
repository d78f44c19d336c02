using System.Windows.Forms;

namespace LanveRel.Visualization.Canvas
{
	public partial class Canvas
	{
		/// <summary>
		/// Raised after the canvas has painted, so that its host can draw over it.
		/// </summary>
		public event PaintEventHandler AfterPaint;

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (AfterPaint != null)
				AfterPaint(this, e);
		}

		/// <summary>
		/// Repaints the canvas and its children, which read the themed colours when they paint.
		/// </summary>
		public void RefreshColorScheme()
		{
			Invalidate(true);
		}
	}
}
