/*
 * Chart palettes; Custom is implicitly 12, and the explicit values continue from 13 to 15.
 */
namespace Prism.Runtime.Base
{
	public enum PrismChartColorPalette
	{
		Prism,
		Berry,
		Chocolate,
		EarthTones,
		Excel,
		Fire,
		GrayScale,
		Light,
		Pastel,
		SeaGreen,
		SemiTransparent,
		Theme,
		Custom,
		Iridescent = 13,
		LightBeige = 14,
		LightSteelBlue = 15

	}
}
