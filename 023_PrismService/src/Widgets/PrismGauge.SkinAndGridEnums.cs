using System.Drawing.Imaging;

namespace Prism.Service.Widgets
{
	#region Numeric Gauge Skins enum

	/// <summary>
	/// This enum defines all Prism skins for Numerci Gauge.
	/// </summary>
	public enum PrismNumericGaugeSkin
	{
		Simple = 1,

		Book,

		Mechanical,

		LCD,

		Legacy
	}
	#endregion

	#region Axis grid type enum

	public enum PrismAxisGridType
	{
		Minor = 0,

		Major
	}
	#endregion
}
