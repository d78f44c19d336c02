/*
 * Builds a .NET standard numeric format string from a number style, a decimal count and a
 * separator flag, or holds a custom format string exactly as given. Changing any of the three
 * settings rebuilds MaskString through ReEvaluateMask, but only when the setter reports a change.
 */
using System.Xml.Serialization;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class NumericMask : NumericMaskBase
    {

        public NumericMask() : this(NumberStyle.Numeric, 0)
        {}

        public NumericMask(NumberStyle style)
        {
            NumberStyle = style;
            ValueIfNull = "N\\A";
            // Called directly because assigning NumberStyle only rebuilds the mask when the new
            // style differs from the field's current value.
            ReEvaluateMask();
        }

        public NumericMask(NumberStyle style, int? decimalPlaces) : this(style)
        {
            if(decimalPlaces.HasValue)
                DecimalPlaces = decimalPlaces;
        }

        public NumericMask(string format)
        {
            // Sets the field rather than the property, so ReEvaluateMask does not run. With the
            // Custom style, later changes to DecimalPlaces or ShowCommaSeparators also leave
            // MaskString as given.
            _numberStyle = NumberStyle.Custom;
            MaskString = format;
        }

        public NumericMask(string format, System.Globalization.CultureInfo culture) : this(format)
        {
            if(culture != null)
                Culture = culture;
        }

        void ReEvaluateMask()
        {
            // Custom keeps the mask as supplied.
            if(NumberStyle == NumberStyle.Custom)
                return;

            string format = "n";
            string dec = "";

            // Numeric uses n, or f when separators are explicitly turned off; Percentage uses p,
            // and any other style uses c. Decimals are appended using the serialization culture,
            // so Numeric with 2 places and ShowCommaSeparators set to false gives f2, and
            // Percentage with no places gives p.
            if(NumberStyle == NumberStyle.Numeric)
            {
                if(_showCommaSeparators.HasValue && _showCommaSeparators.Value == false)
                    format = "f";
            }
            else if(NumberStyle == NumberStyle.Percentage) format = "p";
            else format = "c";

            if(_decimalPlaces.HasValue)
                dec = _decimalPlaces.Value.ToString(CommonConstants.Serialization_Culture);

            MaskString = format + dec;
        }


        int? _decimalPlaces;
        [XmlAttribute]
        public int? DecimalPlaces
        {
            get
            {
                return _decimalPlaces;
            }
            set
            {
                if(UpdateOnChangeAndRaise(ref _decimalPlaces, value, "DecimalPlaces"))
                    ReEvaluateMask();
            }
        }

        bool? _showCommaSeparators;
        [XmlAttribute]
        public bool? ShowCommaSeparators
        {
            get
            {
                return _showCommaSeparators;
            }
            set
            {
                if(UpdateOnChangeAndRaise(ref _showCommaSeparators, value, "ShowCommaSeparators"))
                    ReEvaluateMask();
            }
        }

        NumberStyle _numberStyle;
        [XmlAttribute]
        public NumberStyle NumberStyle
        {
            get
            {
                return _numberStyle;
            }
            set
            {
                if(UpdateOnChangeAndRaise(ref _numberStyle, value, "NumberStyle"))
                    ReEvaluateMask();
            }
        }
    }
}
