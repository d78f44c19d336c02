/*
 * Percentage mask that formats with the "p" specifier, which multiplies by 100 and adds the
 * culture's percent symbol. Decimal places come from PercentDecimalDigits. String input is parsed
 * with the serialization culture. Input that is not a number becomes an empty string, not the
 * original text.
 */
using System.Globalization;

namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// Summary description for PercentageMask.
	/// </summary>
	public class PercentageMask : NumberMask
	{
		public const string CAPTION = "Percentage";

        public const string EMPTY_VALUE = "";

		/// <summary>
		/// Stored and exposed only. GetValue does not read it.
		/// </summary>
		protected int symbolIndex;

		public PercentageMask(CultureInfo cultureInfo) :	base(cultureInfo)
		{
			category = MaskCategory.Percentage;
			cultureInfo.NumberFormat.PercentSymbol = Prism.Runtime.Base.CommonConstants.ExecutionCulture.NumberFormat.PercentSymbol;
		}

		public PercentageMask() : this(Prism.Runtime.Base.CommonConstants.ExecutionCulture.Clone() as CultureInfo)
		{
		}

		/// <summary>
		/// NumberMask is given true for thousand separators, but this constructor then turns them
		/// off. Setting PercentGroupSeparator to empty removes grouping from "p" output, so 12.345
		/// at two digits shows 1234.50 without a separator.
		/// </summary>
		public PercentageMask(CultureInfo cultureInfo, string symbol, int decimalPlaces, NumberNegativePattern negativePattern) : base(cultureInfo, decimalPlaces, true, negativePattern)
		{
			category = MaskCategory.Percentage;
			cultureInfo.NumberFormat.PercentSymbol = symbol;
			useThousandSeperators = false;
			cultureInfo.NumberFormat.PercentGroupSeparator = NumberMask.EMPTY_VALUE;
		}

		public PercentageMask(string serializedMask)
		{
			category = MaskCategory.Percentage;
		}

		/// <summary>
		/// There is no clamp here, so NumberFormatInfo throws ArgumentOutOfRangeException outside
		/// 0–99.
		/// </summary>
		public override int DecimalPlaces
		{
			get { return cultureInfo.NumberFormat.PercentDecimalDigits; }
			set { cultureInfo.NumberFormat.PercentDecimalDigits = value; }
		}


		public string Symbol
		{
			get { return cultureInfo.NumberFormat.PercentSymbol; }
			set { cultureInfo.NumberFormat.PercentSymbol = value; }
		}

		public int SymbolIndex
		{
			get{ return symbolIndex; }
			set{ symbolIndex = value; }
		}

		public override string Caption
		{
			get { return PercentageMask.CAPTION; }
		}

		public override string GetValue(string value)
		{
			double returnValue = 0;
			// Null, empty or non-numeric text returns EMPTY_VALUE. For example, "0.125" with one
			// decimal digit gives 12.5 with the symbol placed by the culture's percent pattern.
			bool valueIsDouble = double.TryParse(value,
											NumberStyles.Float,
                                            Prism.Runtime.Base.CommonConstants.Serialization_Culture.NumberFormat,
											out returnValue);
			if (valueIsDouble)
			{
				return returnValue.ToString("p", cultureInfo.NumberFormat);
			}
			else
				return PercentageMask.EMPTY_VALUE;
		}

		public override object Clone()
		{
			// The culture is cloned first, so the copy's NumberFormat is separate from this
			// mask's. The constructor then applies the symbol, digits and negative pattern again.
			return new PercentageMask(cultureInfo.Clone() as CultureInfo, cultureInfo.NumberFormat.PercentSymbol, this.DecimalPlaces, this.NegativePattern);
		}
	}
}
