/*
 * Builds a value mask from serialized XML. ReadElement skips forward to the value-mask element and
 * reads its "type" attribute. It then creates the matching mask and copies the named attributes
 * into its properties one at a time. When the type matches none of the known constants, Mask keeps
 * its previous value, which is null on a new reader. Parse failures from Int32.Parse or Enum.Parse
 * propagate to the caller.
 */
using System;
using System.Xml;
using Prism.Runtime.Common.Serialization;

namespace Prism.Runtime.Common.ValueMasks
{
	/// <summary>
	/// Abstract AbstractRangeReader.cs based, which can be used to create a reader
	/// for value masks.
	/// </summary>
	public class ValueMaskReader : AbstractReader
	{
		/// <summary>
		/// The <code>Mask</code> member is being initialized during
		/// execution of SaveXML method defined by the super class.
		/// </summary>
		private IValueMask mask;

		/// <summary>
		/// The ssid is passed unchanged to AbstractReader.
		/// </summary>
		public ValueMaskReader(string ssid) : base(ssid)
		{}

		public IValueMask Mask { get {return mask;} }

		public override void ReadElement(XmlTextReader reader)
		{
			// Skips earlier nodes until the reader is on the value-mask element, because the
			// attributes below are read from that element.
			while(!reader.Name.Equals(ValueMaskWriter.VALUEMASK_TAG))
				reader.Read();

			reader.MoveToAttribute("type");
			string maskType = reader.Value;

			// Analyse the type of element.
			if (maskType.Equals(ValueMaskWriter.MASKTYPE_GENERAL))
			{
				// A general mask has no settings, so no more attributes are read.
				this.mask = new GeneralMask(); 
				return;
			}
			else if (maskType.Equals(ValueMaskWriter.MASKTYPE_CURRENCY))
			{
				this.mask = new CurrencyMask();

				// Int32.Parse throws FormatException on text that is not an integer.
				reader.MoveToAttribute(ValueMaskWriter.decimalPlaces);
				(this.mask as CurrencyMask).DecimalPlaces = Int32.Parse(reader.Value);

				// Only the integer 1 turns thousand separators on. Any other integer turns them
				// off.
				reader.MoveToAttribute(ValueMaskWriter.useThousandSeperators);
				(this.mask as CurrencyMask).UseTousandSeperators = Int32.Parse(reader.Value) == 1;
								
				// Enum.Parse accepts either the member name or its numeric value. The
				// NegativePattern setter also writes the matching NumberNegativePattern into the
				// mask's culture.
				reader.MoveToAttribute(ValueMaskWriter.negativePattern);
				(this.mask as CurrencyMask).NegativePattern = (NumberNegativePattern)Enum.Parse(typeof(NumberNegativePattern), reader.Value);

				// The symbol replaces the default execution-culture currency symbol that the
				// constructor set.
				reader.MoveToAttribute(ValueMaskWriter.symbol);
				(this.mask as CurrencyMask).Symbol = reader.Value;

				// Only the currency branch reads the symbol index.
				reader.MoveToAttribute(ValueMaskWriter.symbolIndex);
				(this.mask as CurrencyMask).SymbolIndex = Int32.Parse(reader.Value);	

				return;
			}
			else if (maskType.Equals(ValueMaskWriter.MASKTYPE_NUMBER))
			{
				this.mask = new NumberMask();

				// NumberMask.DecimalPlaces clamps the parsed value to the range 0 to 99.
				reader.MoveToAttribute(ValueMaskWriter.decimalPlaces);
				(this.mask as NumberMask).DecimalPlaces = Int32.Parse(reader.Value);

				reader.MoveToAttribute(ValueMaskWriter.useThousandSeperators);
				(this.mask as NumberMask).UseTousandSeperators = Int32.Parse(reader.Value) == 1;
				
				reader.MoveToAttribute(ValueMaskWriter.negativePattern);
				(this.mask as NumberMask).NegativePattern = (NumberNegativePattern)Enum.Parse(typeof(NumberNegativePattern), reader.Value);
				
				return;
			}
			else if (maskType.Equals(ValueMaskWriter.MASKTYPE_PERCENTAGE))
			{
				this.mask = new PercentageMask();
	
				// The cast is to NumberMask, but DecimalPlaces is virtual, so PercentageMask's
				// override runs and writes PercentDecimalDigits without any clamp.
				reader.MoveToAttribute(ValueMaskWriter.decimalPlaces);
				(this.mask as NumberMask).DecimalPlaces = Int32.Parse(reader.Value);

				reader.MoveToAttribute(ValueMaskWriter.useThousandSeperators);
				(this.mask as NumberMask).UseTousandSeperators = Int32.Parse(reader.Value) == 1;

				reader.MoveToAttribute(ValueMaskWriter.negativePattern);
				(this.mask as NumberMask).NegativePattern = (NumberNegativePattern)Enum.Parse(typeof(NumberNegativePattern), reader.Value);

				return;
			}
            else if (maskType.Equals(ValueMaskWriter.MASKTYPE_ACCOUNTING))
            {
                // Accounting reads the same three attributes as Number, but not symbol or
                // symbolIndex. It therefore keeps the currency symbol its constructor took from
                // the execution culture.
                this.mask = new AccountingMask();

                reader.MoveToAttribute(ValueMaskWriter.decimalPlaces);
                (this.mask as AccountingMask).DecimalPlaces = Int32.Parse(reader.Value);

                reader.MoveToAttribute(ValueMaskWriter.useThousandSeperators);
                (this.mask as AccountingMask).UseTousandSeperators = Int32.Parse(reader.Value) == 1;

                reader.MoveToAttribute(ValueMaskWriter.negativePattern);
                (this.mask as AccountingMask).NegativePattern = (NumberNegativePattern)Enum.Parse(typeof(NumberNegativePattern), reader.Value);

                return;
            }
		}		
	}
}
