using System.Drawing;

namespace LanveRel.Visualization.Widgets
{
	/// <summary>
	/// Painter that collects per-cell values during a grid paint pass (AddCell) and draws them all
	/// at once (Render); ClearCells starts the next pass. Implemented by RectangleBarPainter, used by
	/// the sheet grid view for data bars.
	/// </summary>
	public interface ICellPainter
	{
		float Max { set; }
		float Min { set; }
		BarAlignment PainterAlignment { get; set; }
		BarType PainterType { get; set; }
		BarStyle PainterStyle { get; set; }
		void AddCell(Rectangle rect, Color color, float val, float min, float max, bool addText);
		void ClearCells();
		void Render(Graphics g);
	}
}
