/*
 * Chart color model choices; None is 0, the default value.
 */
namespace Prism.Runtime.Base
{
	public enum PrismChartColorModels
	{
		None,
		Default,
		GrayScale,
		Excel,
		Light,
		Pastel,
		EarthTones,
		SemiTransparent,
		Berry,
		Chocolate,
		Fire,
		SeaGreen
	}
}
