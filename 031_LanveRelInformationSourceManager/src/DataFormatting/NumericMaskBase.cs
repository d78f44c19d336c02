/*
 * Formats numbers with MaskString and the optional Culture, and falls back to plain text when the
 * input is not a number. ApplyOnCore converts doubles, other numeric types and parseable strings
 * to a double. If that fails, it returns the input's own ToString. Otherwise it formats the double
 * with the mask.
 */
using System;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;

namespace LanveRel.InformationSourceManager.DataFormatting
{   
    public class NumericMaskBase : Mask
    {
        public override IFormatProvider ToFormatProvider()
        {
            return base.ToFormatProvider();
        }

        protected override string ApplyOnCore(object input)
        {
            var inputtedDouble = double.NaN;
            // GetType needs a non-null input; Mask.ApplyOn filters null out before calling this
            // method.
            var inputType = input.GetType();
            if (input is double)
            {
                inputtedDouble = (double)input;
            }
            else if(inputType.IsNumeric())
            {
                inputtedDouble = Convert.ToDouble(input);
            }
            else if (input is string)
            {
                // Strings are parsed with NumberStyles.Any and the serialization culture rather
                // than Culture. A failed parse leaves NaN, and the input is then returned as plain
                // text.
                if (!double.TryParse((string)input, NumberStyles.Any, CommonConstants.Serialization_Culture, out inputtedDouble))
                {                    
                    inputtedDouble = double.NaN;
                }                
            }

            // A double input that is itself NaN also ends up here and is printed by its own
            // ToString.
            if (double.IsNaN(inputtedDouble))
            {                
                return input == null ? string.Empty : input.ToString();
            }
            else
            {
                // An empty mask or one made only of whitespace prints the number with the default
                // ToString.
                if (string.IsNullOrEmpty(MaskString) || string.IsNullOrEmpty(MaskString.Trim()))
                {
                    return inputtedDouble.ToString();
                }
                else
                {
                    if (Culture == null)
                    {
                        // Without a Culture, ToString(format) uses the current culture, while
                        // Culture, when set, is passed explicitly. Example: 1234.5 with mask
                        // "0.00" and the invariant culture gives "1234.50".
                        return inputtedDouble.ToString(MaskString);
                    }
                    else
                    {
                        return inputtedDouble.ToString(MaskString, Culture);
                    }
                }
            }
        }        
    }
}
