/*
 * Serializes a value mask into one ValueMask XML element whose type attribute comes from the
 * mask's runtime class, tested from the most derived class first. Number, Percentage, Currency and
 * Accounting masks also get the decimalPlaces, useThousandSeperators and negativePattern
 * attributes, and Currency adds symbol and symbolIndex. Any other object, null included, is
 * written with type General only. Serialize puts the mask into the inherited objectToWrite and
 * then calls serializeObject, which reads it back from there.
 */
using System.Globalization;
using System.Xml;
using Prism.Runtime.Common.Serialization;

namespace Prism.Runtime.Common.ValueMasks
{
    /// <summary>
    /// Writes a value mask as the &lt;ValueMask type=".." .../&gt; element that
    /// <see cref="ValueMaskReader"/> reads back.
    /// </summary>
    public class ValueMaskWriter : AbstractWriter
    {
        public const string VALUEMASK_TAG = "ValueMask";
        /// <summary>
        /// Values of the type attribute, one for each branch of serializeObject.
        /// </summary>
        public const string MASKTYPE_GENERAL = "General";
        public const string MASKTYPE_NUMBER = "Number";
        public const string MASKTYPE_CURRENCY = "Currency";
        public const string MASKTYPE_PERCENTAGE = "Percentage";
        public const string MASKTYPE_ACCOUNTING = "Accounting";
        /// <summary>
        /// Attribute names, written exactly as spelled here.
        /// </summary>
        public const string decimalPlaces = "decimalPlaces";
        public const string useThousandSeperators = "useThousandSeperators";
        public const string negativePattern = "negativePattern";
        public const string symbol = "symbol";
        public const string symbolIndex = "symbolIndex";

        public ValueMaskWriter() : base(VALUEMASK_TAG)
        {
        }

        public ValueMaskWriter(IValueMask mask) : base(VALUEMASK_TAG, mask)
        {
        }

        /// <summary>Writes <paramref name="mask"/> into the open writer.</summary>
        public void Serialize(IValueMask mask, XmlTextWriter xtw)
        {
            // Only the writer is checked; a null mask goes on and is written as General.
            if (xtw == null)
                throw new SerializeStreamNullException("xtw cant be null");
            // objectToWrite still holds this mask after the call returns.
            objectToWrite = mask;
            serializeObject(xtw);
        }

        protected override void serializeObject(XmlTextWriter xtw)
        {
            // as gives null for anything that is not an IValueMask, and null matches none of the
            // is tests below, so it ends in the General branch.
            IValueMask mask = objectToWrite as IValueMask;
            xtw.WriteStartElement(VALUEMASK_TAG);
            // Most derived first: Accounting is a Currency, Currency and Percentage are Numbers.
            if (mask is AccountingMask)
                WriteNumber(xtw, MASKTYPE_ACCOUNTING, (NumberMask)mask);
            else if (mask is CurrencyMask)
            {
                // The symbol attributes follow the number attributes; the Accounting branch above
                // writes only the number attributes.
                CurrencyMask currency = (CurrencyMask)mask;
                WriteNumber(xtw, MASKTYPE_CURRENCY, currency);
                xtw.WriteAttributeString(symbol, currency.Symbol);
                // Invariant culture keeps the number's text the same whatever the current culture
                // is.
                xtw.WriteAttributeString(symbolIndex, currency.SymbolIndex.ToString(CultureInfo.InvariantCulture));
            }
            else if (mask is PercentageMask)
                WriteNumber(xtw, MASKTYPE_PERCENTAGE, (NumberMask)mask);
            else if (mask is NumberMask)
                WriteNumber(xtw, MASKTYPE_NUMBER, (NumberMask)mask);
            else
                xtw.WriteAttributeString("type", MASKTYPE_GENERAL);
            xtw.WriteEndElement();
        }

        /// <summary>
        /// Writes type first and then the three number attributes, so the Currency branch's extra
        /// attributes come after them.
        /// </summary>
        private static void WriteNumber(XmlTextWriter xtw, string type, NumberMask mask)
        {
            xtw.WriteAttributeString("type", type);
            xtw.WriteAttributeString(decimalPlaces, mask.DecimalPlaces.ToString(CultureInfo.InvariantCulture));
            // The flag is written as "1" or "0", not as true or false.
            xtw.WriteAttributeString(useThousandSeperators, mask.UseTousandSeperators ? "1" : "0");
            xtw.WriteAttributeString(negativePattern, mask.NegativePattern.ToString());
        }
    }
}
