/*
 * Mask in the DateTime category that formats with the culture's number settings. Integers use "d".
 * Floats, doubles and strings that parse as numbers use "n". Other text is returned unchanged. A
 * format pattern is stored with the mask and passed along by Clone.
 */
using System;
using System.Globalization;

namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// Summary description for DateTimeMask.
	/// </summary>
	public class DateTimeMask : CultureValueMask
	{
		protected string formatPattern;

		public DateTimeMask(CultureInfo cultureInfo) :	base(cultureInfo)
		{
			category = MaskCategory.DateTime;
		}

		public DateTimeMask() : this(Prism.Runtime.Base.CommonConstants.ExecutionCulture.Clone() as CultureInfo)
		{
		}

		public DateTimeMask(CultureInfo cultureInfo, string formatPattern) : this(cultureInfo)
		{
			category = MaskCategory.DateTime;
			this.formatPattern = formatPattern;
		}

		/// <summary>
		/// The string is passed to CultureValueMask, which uses it as a culture name for new
		/// CultureInfo. An unknown name throws.
		/// </summary>
		public DateTimeMask(string serializedMask) : base(serializedMask)
		{
			category = MaskCategory.DateTime;
		}
		
		#region Properties

		public string Pattern
		{
			get { return formatPattern;}
			set { formatPattern = value;}
		}

		/// <summary>
		/// Returns the DateTimeFormatInfo object from the CultureInfo instance passed
		/// as parameter to the constructor.
		/// </summary>
		public DateTimeFormatInfo DateTimeFormatInfo
		{
			get { return cultureInfo.DateTimeFormat; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// For example, 1234 with "d" gives "1234". With "n" and two NumberDecimalDigits, 1234.5
		/// gives "1,234.50" under en-US separators.
		/// </summary>
		public virtual string GetValue(int value)
		{
			return value.ToString("d", cultureInfo.NumberFormat);
		}

		public virtual string GetValue(float value)
		{
			return value.ToString("n", cultureInfo.NumberFormat);
		}

		public virtual string GetValue(double value)
		{
			return value.ToString("n", cultureInfo.NumberFormat);
		}


		public override string GetValue(string value)
		{			
			double returnValue = 0;
			// Parsing uses the mask's own culture with NumberStyles.Number, which allows group
			// separators. Text that is not a number, such as a date string, is returned as it was.
			bool valueIsDouble = double.TryParse(value,
												NumberStyles.Number,
												cultureInfo.NumberFormat,
												out returnValue);
			if (valueIsDouble)
			{
				return returnValue.ToString("n", cultureInfo.NumberFormat);
			}
			else
				return value;
		}

		public override object Clone()
		{
			// The clone receives the same CultureInfo object, so a format change made through one
			// mask also appears in the other.
			return new DateTimeMask(cultureInfo, formatPattern);
		}
		#endregion
	}
}
