using System;
using System.Collections;

namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// Factory which creates new value masks, by using the static method
	/// CreateMask on this class. Or you can call getMask() directly, which
	/// returns a cloned value mask.
	/// 
	/// During first instantiation a value cache is being initialized which stores
	/// value masks for fast retrieval afterwards.
	/// </summary>
	public class ValueMaskFactory
	{
		#region Variables
		protected static ValueMaskFactory factory; // Singleton instance
		protected static Hashtable table;		 // Value masks cache.
		#endregion Variables

		#region Constructors
		/// <summary>
		/// Initializes the cache.  This constructor is only called once.
		/// </summary>
		private ValueMaskFactory()
		{
			// Keyed by MaskCategory; a duplicate category would make Add throw.
			table = new Hashtable(10);

			// Use temporary variable which will be replaced
			// with the generic IValueMask interface
			IValueMask mask = null;

            mask = new GeneralMask();
            table.Add(mask.Category, mask);

            mask = new NumberMask();
            table.Add(mask.Category, mask);

            mask = new CurrencyMask();
            table.Add(mask.Category, mask);

            mask = new AccountingMask();
            table.Add(mask.Category, mask);

            mask = new PercentageMask();
            table.Add(mask.Category, mask);
            mask = new DateTimeMask();
            table.Add(mask.Category, mask);
		}
		#endregion Constructors

		#region Methods
		/// <summary>
		/// Creates a new valuemask based on information given using the parameters.
		/// </summary>
		/// <param name="category">The category of the new value mask.</param>
		/// <param name="decimalPlaces">Decimal places will only be used if requested value mask is a number mask.</param>
		/// <returns></returns>
		public static IValueMask CreateMask(MaskCategory category, int decimalPlaces)
		{
			IValueMask mask = ValueMaskFactory.CreateMask(category);
			// Decimal places go only to NumberMask and its subclasses; other masks ignore the
			// argument.
			if (mask is NumberMask)
				(mask as NumberMask).DecimalPlaces = decimalPlaces;

			return mask;
		}

		/// <summary>
		/// Creates a new valuemask based on information given using the parameters.
		/// </summary>
		/// <param name="category">The category of the new value mask.</param>
		/// <returns></returns>
		public static IValueMask CreateMask(MaskCategory category)
		{
			// Lazy singleton set up without locking; creating it only fills the cache that GetMask
			// uses.
			if (ValueMaskFactory.factory == null)
				factory = new ValueMaskFactory();

            IValueMask mask = null;

			// Accounting, Scientific, Special and Custom all get a CurrencyMask here. Categories
			// without a case leave mask null, which triggers the assertion.
			switch (category)
			{
				case MaskCategory.General: 
					mask = new GeneralMask(); 
                    break;

				case MaskCategory.Number: 
					mask = new NumberMask(); 
                    break;

				case MaskCategory.Currency: 
					mask = new CurrencyMask(); 
                    break;

				case MaskCategory.Accounting:
                    mask = new CurrencyMask(); 
                    break;

				case MaskCategory.Percentage:
                    mask = new PercentageMask(); 
                    break;
                
                case MaskCategory.Scientific:
                    mask = new CurrencyMask();
                    break;

                case MaskCategory.Special:
                    mask = new CurrencyMask();
                    break;

                case MaskCategory.Custom:
                    mask = new CurrencyMask();
                    break;
                case MaskCategory.DateTime:
                    mask = new DateTimeMask();
                    break;
			}

			Prism.Runtime.Base.Online.ErrorReporting.Assert(((mask!=null)), "ValueMaskFactory", "CreateMask", "ValueMaskFactory.GetMask() failed. Could not create the given category.");
			return mask;
		}

		/// <summary>
		/// Always returns a cached instance of the requested mask.
		/// </summary>
		/// <param name="category">Category of the value mask</param>
		/// <returns>Cached instance of initialized mask.</returns>
		public static IValueMask GetMask(MaskCategory category)
		{
			if (ValueMaskFactory.factory == null)
				factory = new ValueMaskFactory();
			// Returns the shared cached instance, so changes made to it affect every caller. An
			// uncached category returns null.
			return (table[category] as IValueMask);
		}

		/// <summary>
		/// Returns a mask based on the category given by the user.
		/// 
		/// The method allows the user to use the value mask cache or to
		/// create a new instance of the value mask of the category given.
		/// </summary>
		/// <param name="category"></param>
		/// <param name="newMask">On true the returne value mask is not from the value mask cache,
		/// but instead a new value mask is created and returned.</param>
		/// <returns></returns>
		public static IValueMask GetMask(MaskCategory category, bool newMask)
		{
			if (ValueMaskFactory.factory == null)
				factory = new ValueMaskFactory();
			if (newMask)
				return table[category] == null ? CreateMask(category) : (table[category] as IValueMask).Clone() as IValueMask;
			else
				return (table[category] as IValueMask);
		}
		#endregion Methods
	}
}
