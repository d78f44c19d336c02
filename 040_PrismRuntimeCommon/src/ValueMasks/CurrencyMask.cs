/*
 * Currency mask that formats numbers with the "c" specifier against its own CultureInfo. Decimal
 * places and the symbol live in that culture's NumberFormat, so the properties read and write it
 * directly. String input is parsed with the serialization culture and can be shortened to K, M or
 * B. Clone copies the culture so that the clone can change independently.
 */
using System;
using System.Globalization;

namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// This class is used for any number masks. It is a generic class supporting 
	/// so many variations, as no specific one enough by itself.
	/// 
	/// All known number values have been implemented into this generic number mask.
	/// </summary>
	public class CurrencyMask : NumberMask
	{
		public const string CAPTION = "Currency";

		/// <summary>
		/// Stored and exposed only. The formatting code here does not read it.
		/// </summary>
		protected int symbolIndex;

		/// <summary>
		/// This changes the passed CultureInfo. The parameterless constructor passes a clone of the
		/// execution culture.
		/// </summary>
		public CurrencyMask(CultureInfo cultureInfo) :	base(cultureInfo)
		{
			category = MaskCategory.Currency;
			cultureInfo.NumberFormat.CurrencySymbol = Prism.Runtime.Base.CommonConstants.ExecutionCulture.NumberFormat.CurrencySymbol;
		}
		public CurrencyMask() : this(Prism.Runtime.Base.CommonConstants.ExecutionCulture.Clone() as CultureInfo)
		{
		}

		/// <summary>
		/// NumberMask receives true for thousand separators. The symbol then replaces the culture's
		/// currency symbol.
		/// </summary>
		public CurrencyMask(CultureInfo cultureInfo, string symbol, int decimalPlaces, NumberNegativePattern negativePattern) : base(cultureInfo, decimalPlaces, true, negativePattern)
		{
			category = MaskCategory.Currency;
			cultureInfo.NumberFormat.CurrencySymbol = symbol;
			useThousandSeperators = true;
		}

		public CurrencyMask(string serializedMask)
		{
			category = MaskCategory.Currency;
		}

		/// <summary>
		/// Uses CurrencyDecimalDigits, which is the field the "c" specifier reads. There is no 0–99
		/// clamp as in NumberMask, so values outside that range make NumberFormatInfo throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		public override int DecimalPlaces
		{
			get { return cultureInfo.NumberFormat.CurrencyDecimalDigits; }
			set { cultureInfo.NumberFormat.CurrencyDecimalDigits = value; }
		}

		public string Symbol
		{
			get { return cultureInfo.NumberFormat.CurrencySymbol; }
			set { cultureInfo.NumberFormat.CurrencySymbol = value; }
		}

		public int SymbolIndex
		{
			get{ return symbolIndex; }
			set{ symbolIndex = value; }
		}

		public override string Caption
		{
			get { return CurrencyMask.CAPTION; }
		}

		public override string GetValue(int value)
		{
			// With RedNoSign the sign is removed first, so -5 formats like 5.
			// Math.Abs(int.MinValue) throws OverflowException.
			if (NegativePattern.Equals(NumberNegativePattern.RedNoSign))
				value = System.Math.Abs(value);

			return value.ToString("c", cultureInfo.NumberFormat);
		}

		public override string GetValue(float value)
		{
			if (NegativePattern.Equals(NumberNegativePattern.RedNoSign))
				value = (float)System.Math.Abs(value);

			return value.ToString("c", cultureInfo.NumberFormat);
		}

		public override string GetValue(double value)
		{
			if (NegativePattern.Equals(NumberNegativePattern.RedNoSign))
				value = (double)System.Math.Abs(value);

			return value.ToString("c", cultureInfo.NumberFormat);
		}


		public override string GetValue(string value)
		{						
			// Return empty value if emtpy...
			if (value == null || value == string.Empty)
				return value;

			// Value..
			double returnValue = 0;
			// Input is parsed with the serialization culture, not the display culture, so stored
			// text follows that culture's separators whatever cultureInfo is. Null or empty input
			// has already been returned unchanged.
			bool valueIsDouble = double.TryParse(value,
												 NumberStyles.Float,
                                                 Prism.Runtime.Base.CommonConstants.Serialization_Culture.NumberFormat,
                                                 out returnValue);

			// If value is valid double, then format it...
			if (valueIsDouble)
			{
				// Handle 1.000.000 etc...
				// Handle general negative number patterns...
				if (NegativePattern.Equals(NumberNegativePattern.RedNoSign))
					returnValue = Math.Abs(returnValue);

                // Handle thousand representation..
                double rV = Math.Abs(returnValue);
                // Abbreviation applies only at 10000 and above in absolute value. For example,
                // -45000 gives -45 formatted as currency plus "K", and 2500000 gives 2.5 formatted
                // as currency plus "M". The division keeps the sign.
                if (UseTextRepresantation && rV >= 10000)
				{
					string strEnd = "";
                    double newValue = 0.0;

					if (rV < 1000000 && rV >= 10000)
					{
                        newValue = returnValue / 1000;
						strEnd = "K";
					}
					else if (rV < 1000000000 && rV >= 1000000)
					{
                        newValue = returnValue / 1000000;
						strEnd = "M";
					}
					else if (rV >= 1000000000)
					{
                        newValue = returnValue / 1000000000;
						strEnd = "B";
					}
					
                    // The suffix goes after the whole formatted string, so it comes after any
                    // trailing symbol or bracket the culture's pattern adds.
                    string s1 = newValue.ToString("c", cultureInfo.NumberFormat);
                    string strValue = s1 + strEnd;

					return strValue;
				}
				else
				{
					return returnValue.ToString("c", cultureInfo.NumberFormat);
				}
			}
			else
				return value;
		}


		/// <summary>
		/// MemberwiseClone alone would share one CultureInfo between original and copy, and the
		/// setters change its NumberFormat. Cloning the culture keeps the copy's settings separate.
		/// </summary>
		public override object Clone()
		{
			CurrencyMask clone = (CurrencyMask)this.MemberwiseClone();
			clone.cultureInfo = (CultureInfo)cultureInfo.Clone();
			return clone;
		}
	}
}
