/*
 * Turns a value into display text, with null handling, optional culture and mask-string settings
 * that subclasses use. ApplyOn is the public entry point. It replaces null or DBNull with
 * ValueIfNull and, when IsConvertingMembers is set, unwraps an IMember into a DateTime or a
 * double. The result is then passed to the overridable ApplyOnCore. The culture is stored only as
 * an LCID, and the Culture property maps it to and from a CultureInfo.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Libraries.QuestionComposition.Data.Calculations.Functions;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.InformationSourceManager.DataFormatting
{
    public class Mask : XmlAble
    {
        /// <summary>
        /// One shared instance; a change to its settings affects every caller that uses Default.
        /// </summary>
        public static readonly Mask Default = new Mask();

        private string _maskString;
        private string _valueIfNull = string.Empty;
        private bool _isConvertingMembers = true;
        /// <summary>
        /// A value of 0 or less means "no culture"; Culture then returns null and ToFormatProvider
        /// falls back to the current culture.
        /// </summary>
        private int _lcid = -1;        

        [XmlAttribute]
        public System.Globalization.CultureInfo Culture
        {
            get
            {
                // LCID 0 is treated the same as -1, so only positive identifiers reach
                // CultureCache.
                if (_lcid < 1)
                {
                    return null;
                }

                return CultureCache.Get(_lcid);
            }
            set
            {
                // Assigning null resets to -1. The Culture and LCID setters write the same field,
                // so setting one changes the other.
                if (value == null)
                {
                    _lcid = -1;
                    return;
                }

                _lcid = value.LCID;
            }
        }

        [XmlAttribute]
        public string ValueIfNull
        {
            get
            {
                return _valueIfNull;
            }
            set
            {
                // Unlike the other setters, this one assigns the field directly without
                // UpdateOnChangeAndRaise.
                _valueIfNull = value;                
            }
        }

        [XmlAttribute]
        public int LCID
        {
            get
            {
                return _lcid;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _lcid, value, "LCID");
            }
        }

        [XmlAttribute]
        public string MaskString
        {
            get
            {
                return _maskString;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _maskString, value, "MaskString");
            }
        }

		public bool IsConvertingMembers
		{
			get
			{
				return _isConvertingMembers;
			}
			// Protected, so only subclasses can turn off the IMember conversion.
			protected set
			{
				UpdateOnChangeAndRaise(ref _isConvertingMembers, value, "IsConvertingMembers");
			}
		}		

		protected virtual string ApplyOnCore(object input)
		{
            // Base behaviour: plain ToString, with an empty string for null.
            return input == null ? string.Empty : input.ToString();
		}

        public virtual IFormatProvider ToFormatProvider()
        {
            return Culture ?? System.Globalization.CultureInfo.CurrentCulture;
        }

        public string ApplyOn(object input)
        {          
            // Null and DBNull return ValueIfNull and never reach ApplyOnCore, so overrides can
            // assume a non-null input when called through here.
            if (input == null || input == DBNull.Value)
            {
                return _valueIfNull;
            }
            else if (_isConvertingMembers && input is IMember)
            {
                var memberInput = (IMember)input;
                // Date information takes priority. A member carrying both a date and a numeric
                // caption becomes a DateTime.
                if (memberInput.HasDateTimeInfo)
                {
                    input = memberInput.DateTimeInfo.AsDateTime;
                }
                else
                {                    
                    double doubleResult;
                    // Applies only to numeric dimensions. double.TryParse without a culture uses
                    // the current culture. Example: caption "42" becomes the double 42. A caption
                    // that fails to parse leaves the member as it is.
                    if (memberInput.ParentDimension.IsNumeric && double.TryParse(memberInput.Caption, out doubleResult))                    
                    {
                        input = doubleResult;                        
                    }
                }
            }

            return ApplyOnCore(input);
        }        
	}
}
