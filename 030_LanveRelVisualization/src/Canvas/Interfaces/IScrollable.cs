using System.Drawing;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.Interfaces
{
	/// <summary>
	/// Something whose content can be larger than its visible area and is moved by scroll bars
	/// (the canvas, scrollable graphic elements, the grid container, custom scrollable controls).
	/// </summary>
	public interface IScrollable
	{
		bool CanScroll { get; }
		int MaxVerticalValue { get; }
		int MaxHorizontalValue { get; }
		void TriggerScrollPositionChanged(ScrollBarType type, bool silent);
		void InvalidateScrollBars(ScrollBarType type);
		void UpdateScrollBars();
		Size RealSize { get; set; }
		Size ClientSize { get; }
		Point ScrollPosition { get; set; }
		void Invalidate();
	}
}
