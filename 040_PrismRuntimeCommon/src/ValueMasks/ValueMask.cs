using System;

namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// Abstract super class for all value masks used within javasheet.
	/// Implements behaviour shared by all value masks.
	/// </summary>
	public abstract class ValueMask : IValueMask
	{
		protected MaskCategory category;
		protected bool useTextRepresantation;

		#region Abstract members
		/// <summary>
		/// The worker method of any value mask, which needs to be implemented by the superclasses.
		/// Returns an exact copy of this instance.
		/// </summary>
		/// <returns>Exact copy of this final mask instance.</returns>
		public abstract Object Clone();
		#endregion

		#region Constructors

		/// <summary>
		/// Default constructor, <code>protected</code> so that this class can only be inherited but not instantiated.
		/// </summary>
		protected ValueMask(){}

		#endregion 
		
		#region Properties
		/// <summary>
		/// This indicates if the value mask should use textual representations.
		/// In that case a value of 1.000.000 will be 1m and 1.500.000 will be 1,5m.
		/// </summary>
		public bool UseTextRepresantation 
		{
			// On NumberMask and CurrencyMask, values of 10000 or more in magnitude are shortened
			// to K, M or B.
			get { return this.useTextRepresantation; } 
			set { this.useTextRepresantation = value; }
		}

		/// <summary>
		/// Returns the category of this mask.
		/// </summary>
		public MaskCategory Category
		{
			get { return category; }
		}

		#endregion

		#region Public members

		/// <summary>
		/// This method transforms the value given as a parmeter into a string by using the rules
		/// of the given value mask.
		/// </summary>
		/// <param name="value">An unformatted string.</param>
		/// <returns>A string which has been formatted using the rules of this value mask.</returns>
		public virtual string GetValue(string value)
		{
			return value;
		}

		/// <summary>
		/// Savety implementation to avoid this value mask to be used on any masks, other than
		/// any Number formats.
		/// </summary>
		public virtual string Caption
		{ 
			// Returns empty and ignores assignment unless a subclass overrides it.
			get { return string.Empty;} 
			set {}
		}

		#endregion
	}

}
