namespace Prism.Runtime.Base
{
	/// <summary>
	/// Prism is 0, so an uninitialised palette field reads as Prism, not Custom.
	/// </summary>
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
		// Other names callers use.
		DEFAULT = Prism,
		Default = Prism,
		Visualization = Prism,
		None = Prism,
		ExcelLike = Excel,
		GreenBlue = SeaGreen,
		Iridescent = 13,
		LightBeige = 14,
		LightSteelBlue = 15

	}
}
