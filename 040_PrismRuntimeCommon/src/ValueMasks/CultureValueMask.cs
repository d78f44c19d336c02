using System;

using System.Globalization;

namespace Prism.Runtime.Common.ValueMasks
{
	public abstract class CultureValueMask : ValueMask, ICulturalValueMask
	{
		protected CultureInfo cultureInfo;

		/// <summary>
		/// The default constructor initializes a GeneralMask with the available cultures
		/// of the local machine. If a culture could not be found the NEUTRAL culture will be used.
		/// </summary>
		public CultureValueMask()
		{
			// Copies the culture by name, so changes to this mask's number format do not reach
			// ExecutionCulture.
			cultureInfo = new CultureInfo(Prism.Runtime.Base.CommonConstants.ExecutionCulture.ToString());
		}

		/// <summary>
		/// This constructor allows you to create a new mask which must define the structure of
		/// the displayed date and the preferred CultureInfo object.
		/// </summary>
		/// <param name="cultureInfo">Property changing the culture of any value mask.</param>
		public CultureValueMask(CultureInfo cultureInfo)
		{
			// The instance is kept as given, so format changes made by the mask are visible to
			// every holder of the same CultureInfo.
			this.cultureInfo = cultureInfo;
		}

		/// <summary>
		/// This constructor allows you to create a new value mask by defining the
		/// desired culture using the parameter.
		/// </summary>
		/// <param name="cultureInfoType">Parameter using a language abbrevation to define the language.</param>
		public CultureValueMask(string cultureInfoType)
		{
			cultureInfo = new CultureInfo(cultureInfoType);
		}

		#region Properties
		#endregion

		#region Public members
		public override string GetValue(string value)
		{
			// The value is passed as an argument, so braces in it are kept as text.
			return String.Format(cultureInfo, "{0}", value);
		}
		public CultureInfo CultureInfo
		{
			get { return this.cultureInfo; }
		}
		#endregion
	}
}
