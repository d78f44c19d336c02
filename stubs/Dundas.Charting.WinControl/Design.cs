// Stand-in for Dundas Chart for Windows Forms (Dundas.Charting.WinControl.Design): the colors of
// the default palette, which the chart uses for series and pie slices that have no color of their own.
using System.Drawing;

namespace Dundas.Charting.WinControl.Design
{
	public static class ChartPaletteColors
	{
		public static readonly Color[] Default =
		{
			Color.FromArgb(65, 140, 240), Color.FromArgb(252, 180, 65), Color.FromArgb(224, 64, 10), Color.FromArgb(5, 100, 146),
			Color.FromArgb(191, 191, 191), Color.FromArgb(26, 59, 105), Color.FromArgb(255, 227, 130), Color.FromArgb(18, 156, 221)
		};
	}
}
