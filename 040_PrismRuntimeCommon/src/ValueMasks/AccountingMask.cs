/*
 * Currency mask that formats the absolute value of numeric input through CurrencyMask, so negative
 * amounts are shown without their sign. String input that does not parse as currency in the mask's
 * own culture is returned unchanged. The constructors write the currency symbol into the
 * CultureInfo they are given.
 */
using System;
using System.Globalization;

namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// Currency mask which always displays the absolute amount.
	/// </summary>
	public class AccountingMask : CurrencyMask
	{
		public AccountingMask(CultureInfo cultureInfo) : base(cultureInfo)
		{
			category = MaskCategory.Accounting;
			// This changes the caller's CultureInfo object. The parameterless constructor passes a
			// clone of the execution culture, so the shared culture is left alone.
			cultureInfo.NumberFormat.CurrencySymbol = Prism.Runtime.Base.CommonConstants.ExecutionCulture.NumberFormat.CurrencySymbol;
		}

		public AccountingMask() : this(Prism.Runtime.Base.CommonConstants.ExecutionCulture.Clone() as CultureInfo)
		{
		}

		public AccountingMask(CultureInfo cultureInfo, string symbol, int decimalPlaces, NumberNegativePattern negativePattern) : base(cultureInfo, symbol, decimalPlaces, negativePattern)
		{
			category = MaskCategory.Accounting;
			cultureInfo.NumberFormat.CurrencySymbol = symbol;
			useThousandSeperators = true;
		}

		public AccountingMask(string serializedMask)
		{
			category = MaskCategory.Accounting;
		}

		public override string GetValue(double value)
		{
			return base.GetValue(System.Math.Abs(value));
		}

		public override string GetValue(float value)
		{
			return base.GetValue(System.Math.Abs(value));
		}

		public override string GetValue(int value)
		{
			return base.GetValue(System.Math.Abs(value));
		}

		public override string GetValue(string value)
		{
			double returnValue = 0;
			// Unlike CurrencyMask, parsing uses the mask's own culture with NumberStyles.Currency,
			// so text that includes the currency symbol is accepted. For example, "-12.5" parses
			// to -12.5 and is formatted as 12.5.
			bool valueIsDouble = double.TryParse(value,
												 NumberStyles.Currency,
												 cultureInfo.NumberFormat,
												 out returnValue);
			if (!valueIsDouble)
				return value;

			return base.GetValue(returnValue < 0 ? System.Math.Abs(returnValue) : returnValue);
		}
	}
}
