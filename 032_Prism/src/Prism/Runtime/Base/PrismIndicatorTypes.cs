namespace Prism.Runtime.Base
{
	/// <summary>
	/// Values follow declaration order from 0; append new types at the end to keep stored numbers
	/// valid.
	/// </summary>
	public enum PrismIndicatorTypes
	{
		ClassicCircular,
		ClassicHorizontalLinear,
		HandHeld,
		RoundNumber,
		TrafficLight,
		Light,
		DigitalNumber,
		VistaCircular,
		PercentileCircular,
		HalfCircle,
		Cylinder,
		// Other names callers use.
		ClassicGauge = ClassicCircular,
		ClassicLinear = ClassicHorizontalLinear,
		HandHead = HandHeld,
		Speedometer = ClassicCircular,
		Percentile = PercentileCircular,
		LED_Sectioned = DigitalNumber,
		IndicatorLabel = RoundNumber,
		// Names 001's indicator migrator uses (Generic: the "Numeric" indicator).
		Circle = ClassicCircular, Half = HalfCircle, Rounded = RoundNumber, Generic = DigitalNumber

	}
}
