using System;
using System.Globalization;

namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// Class to handle numbers.
	/// </summary>
	public class NumberMask : CultureValueMask
	{
		#region Variables

		public const String CAPTION = "Number";
		public const String EMPTY_VALUE = "";

		protected bool useThousandSeperators;
		protected NumberNegativePattern numberNegativePattern = NumberNegativePattern.Sign;
		
		// This variable is used to determine if it's required to trim any
		// 0 decimals on a value after the point!  1.000 will be 1, and
		// 1.002 will be 1.002
		protected bool autoTrimZeroDecimals;

		#endregion

		#region Constructors

		/// <summary>
		/// Defaults are written straight into the passed culture's NumberFormat, which must
		/// therefore be writable; the parameterless constructor passes a clone for that reason.
		/// </summary>
		public NumberMask(CultureInfo cultureInfo) :	base(cultureInfo) 
		{
			category = MaskCategory.Number;
			
			// Set the default values...
			this.cultureInfo.NumberFormat.NumberDecimalDigits = 0;
			this.useThousandSeperators = true;
			// Pattern 1 puts a leading minus sign, as in -1,234.
			this.cultureInfo.NumberFormat.NumberNegativePattern = 1;
			this.numberNegativePattern = NumberNegativePattern.Sign;
		}

		public NumberMask() : this(Prism.Runtime.Base.CommonConstants.ExecutionCulture.Clone() as CultureInfo)
		{
			category = MaskCategory.Number;
		}

		public NumberMask(CultureInfo cultureInfo, int decimalPlaces, bool useThousandSeperators, NumberNegativePattern negativePattern) : base(cultureInfo)
		{
			this.cultureInfo.NumberFormat.NumberDecimalDigits = decimalPlaces;
			this.useThousandSeperators = useThousandSeperators;
			this.cultureInfo.NumberFormat.NumberNegativePattern = (byte) negativePattern;
			category = MaskCategory.Number;
		}

		/// <summary>
		/// The string is handed on as a culture name, not parsed as a serialized mask.
		/// </summary>
		public NumberMask(string serializedMask) : base(serializedMask) {}
		#endregion  

		#region Properties
		/// <summary>
		/// Controls if thousands are seperated using the current number seperator.
		/// On true numbers like ie 1012.12 will be displayed 1.012,12.
		/// </summary>
		public bool UseTousandSeperators
		{
			get { return this.useThousandSeperators; }
			set 
			{
				this.useThousandSeperators = value;
				// A group size of 0 means no grouping, so 1012.12 prints as 1012.12.
				if (value)
					cultureInfo.NumberFormat.NumberGroupSizes = new int [] {3};
				else
					cultureInfo.NumberFormat.NumberGroupSizes = new int[]{0};
			}
		}

		/// <summary>
		/// This property copies the negative pattern to the current number format instance.
		/// </summary>
		public NumberNegativePattern NegativePattern
		{
			get { return this.numberNegativePattern; }
			set 
			{
				numberNegativePattern = value;

				// Solve any bugs where different NumberFormatInfo instances is used...
				// -------------------------------------------------------------
				if (value.Equals(NumberNegativePattern.RedBrackets))
					cultureInfo.NumberFormat.NumberNegativePattern = 0;
				else if	(value.Equals(NumberNegativePattern.RedNoSign))
					cultureInfo.NumberFormat.NumberNegativePattern = 1;
				else if(value.Equals(NumberNegativePattern.None)) 
					return;
				else
					cultureInfo.NumberFormat.NumberNegativePattern = (byte)value; 
				// -------------------------------------------------------------
			}
		}

		/// <summary>
        /// Mask setting which allows the GetValue method to trim any zero decimals
        /// Ie 1234.000 will be 1234 but 1234.002 will be 1234.002
		/// </summary>
		public virtual bool AutoTrimZeroDecimals
		{
			get { return this.autoTrimZeroDecimals; }
			set { this.autoTrimZeroDecimals = value; }
		}

		
		/// <summary>
		/// Indicates the number of decimal places.
		/// </summary>
		public virtual int DecimalPlaces
		{
			get { return cultureInfo.NumberFormat.NumberDecimalDigits; }
			set 
			{
				// Clamped to 0..99, the range NumberFormatInfo accepts.
				if (value < 0) 
					cultureInfo.NumberFormat.NumberDecimalDigits = 0;
				else if (value > 99) 
					cultureInfo.NumberFormat.NumberDecimalDigits = 99;
				else
				    cultureInfo.NumberFormat.NumberDecimalDigits = value;
			}
		}

		/// <summary>
		/// Returns the NumberFormatInfo object from the CultureInfo instance passed
		/// as parameter to the constructor.
		/// </summary>
		public NumberFormatInfo NumberFormatInfo
		{
			get { return cultureInfo.NumberFormat; }
		}

		/// <summary>
		/// The property is used to initialize a new instance of the item control
		/// associated to this value mask.
		/// </summary>
		public virtual string Caption
		{
			get { return CAPTION; }
		}
		#endregion

		#region Methods
		public virtual string GetValue(int value)
		{
			// RedNoSign drops the sign, and the value's colour is expected to signal negatives.
			if (NegativePattern.Equals(NumberNegativePattern.RedNoSign))
				value = System.Math.Abs(value);

			return value.ToString("d", cultureInfo.NumberFormat);
		}

		public virtual string GetValue(float value)
		{
			if (NegativePattern.Equals(NumberNegativePattern.RedNoSign))
				value = (float)System.Math.Abs(value);

			return value.ToString("n", cultureInfo.NumberFormat);
		}

		public virtual string GetValue(double value)
		{
			if (NegativePattern.Equals(NumberNegativePattern.RedNoSign))
				value = System.Math.Abs(value);

			return value.ToString("n", cultureInfo.NumberFormat);
		}


		public override string GetValue(string value)
		{			
			double returnValue = 0;
			// Input is parsed with the serialization culture and output is formatted with this
			// mask's culture.
			bool valueIsDouble = double.TryParse(value,
												NumberStyles.Any,
                                                Prism.Runtime.Base.CommonConstants.Serialization_Culture,
												out returnValue);
			// Keeps the parsed value so later steps can go back to it after rounding.
			double percentageSaveValue = returnValue;
			if (valueIsDouble)
			{
				if (this.AutoTrimZeroDecimals)
				{
					#region AutoTrimZeroDecimals
					
					// diff is the fractional part's size, for example 3.25 gives 0.25.
					double z = Math.Round(returnValue);
					// Calculate the diff...~
					double diff = returnValue - z;
					diff = Math.Abs(diff);

					// HACK: If the number is smaller than the following
					if (returnValue < 0.01 && returnValue > 0)
					{
						// Save the current culture
						int zCulture = cultureInfo.NumberFormat.NumberDecimalDigits;

						// Cannot be reached, because the enclosing test already excludes zero.
						if (returnValue == 0)
							return value;

						if (returnValue <= 0.01 && returnValue > 0.001)
							cultureInfo.NumberFormat.NumberDecimalDigits = 2;

						else if (returnValue <= 0.001 && returnValue > 0.0001)
							cultureInfo.NumberFormat.NumberDecimalDigits = 3;

						else if (returnValue <= 0.0001 && returnValue > 0.00001)
							cultureInfo.NumberFormat.NumberDecimalDigits = 4;

						else if (returnValue <= 0.00001 && returnValue > 0.000001)
							cultureInfo.NumberFormat.NumberDecimalDigits = 5;
						else if (returnValue <= 0.000001 && returnValue > 0.0000001)
							cultureInfo.NumberFormat.NumberDecimalDigits = 6;
						else if (returnValue <= 0.0000001 && returnValue > 0.00000001)
							cultureInfo.NumberFormat.NumberDecimalDigits = 7;
						else if (returnValue <= 0.00000001 && returnValue > 0.000000001)
							cultureInfo.NumberFormat.NumberDecimalDigits = 8;

						// Set the return value...
						string rValue = returnValue.ToString("n", cultureInfo.NumberFormat);

						// Reset the culture...
						cultureInfo.NumberFormat.NumberDecimalDigits = zCulture;

						// Return
						return rValue;
					}
					else
					{
						// Compares the fraction, not the value, so this branch is reached only by
						// amounts too large for diff to hold a fraction.
						if (UseTextRepresantation && diff >= 10000)
						{
							string retVal = "";
							if (diff < 1000000 && diff >= 10000)
							{
								double dT = returnValue / 1000;
								retVal = dT.ToString() + "K";
							}
							else if (diff < 1000000000 && diff >= 1000000)
							{
								double dT = returnValue / 1000000;
								retVal = dT.ToString() + "M";
							}
							else if (diff >= 1000000000)
							{
								double dT = returnValue / 1000000000;
								retVal = dT.ToString() + "B";
							}
								
							return retVal;
						}
						else
						{
							// Try to round the result...
							if (diff > 0)
							{
								// Rounds the fraction to the mask's decimal places; if it becomes
								// 0, the value is shown with no decimals. For example, with 2
								// places 5.001 shows as 5 and 5.25 as 5.25.
								diff = Math.Round(diff, cultureInfo.NumberFormat.NumberDecimalDigits);
								// Restore the original value...
								returnValue = percentageSaveValue;
							}

							string rV;

							if (diff == 0)
							{
								// Save the current culture
								int zCulture = cultureInfo.NumberFormat.NumberDecimalDigits;
								// Decimals are set to 0 only for this one call and then put back.
								cultureInfo.NumberFormat.NumberDecimalDigits = 0;
							
								rV = returnValue.ToString("n", cultureInfo.NumberFormat);
								cultureInfo.NumberFormat.NumberDecimalDigits = zCulture;
							}
							else
							{								
								returnValue = percentageSaveValue;
								rV = returnValue.ToString("n", cultureInfo.NumberFormat);
							}
							return rV;
						}
					}
						
					#endregion 
				}
				else
				{
					#region No AutoTrimZeroDecimals

					if (NegativePattern.Equals(NumberNegativePattern.RedNoSign))
						returnValue = System.Math.Abs(returnValue);

					// Handle thousand representation..
					double rV = Math.Abs(returnValue);
					// Abbreviations use the default ToString of this thread's culture, not the
					// mask's culture, for example 25000 gives "25K".
					if (UseTextRepresantation)
					{
						if (rV >= 10000)
						{
							string retVal = "";
							if (rV < 1000000 && rV >= 10000)
							{
								double dT = returnValue / 1000;
								retVal = dT.ToString() + "K";
							}
							else if (rV < 1000000000 && rV >= 1000000)
							{
								double dT = returnValue / 1000000;
								retVal = dT.ToString() + "M";
							}
							else if (rV >= 1000000000)
								retVal = (returnValue / 1000000000).ToString() + "B";
								
							return retVal;
						}
						else
							return returnValue.ToString("n", cultureInfo.NumberFormat);
					}
					else
						return returnValue.ToString("n", cultureInfo.NumberFormat);

					#endregion
				}
			}
			else
			{
				// Null and empty input both come back as EMPTY_VALUE. Other text that does not
				// parse is returned unchanged.
				if (value == NumberMask.EMPTY_VALUE || string.IsNullOrEmpty(value))
					return NumberMask.EMPTY_VALUE;

				return value;
			}
		}
		#endregion

		public override object Clone()
		{
			return new NumberMask(cultureInfo.Clone() as CultureInfo, DecimalPlaces, UseTousandSeperators, NegativePattern);
		}
	}
}
