/*
 * Converter that reads one public property, named by PropertyName, from the bound value by
 * reflection, with set fallbacks for a missing value or a missing property.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows;
using System.Windows.Data;

using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex
{
    [ValueConversion(typeof(Double), typeof(Double))]
    public class PropertyValueReader : CoverterBase
    {
        public String PropertyName { get; set; }
        public Object ValueIfNotSet { get; set; }
        public Object ValueIfPropertyMissing { get; set; }

        #region IValueConverter

        protected override Object ConvertCore(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // PropertyName must be non-empty; it is checked on each conversion rather than when
            // the converter is built.
            PrismNullArgumentException.VerifyNotNullOrEmpty(PropertyName, "PropertyName");

            if (value == DependencyProperty.UnsetValue || value == null)
            {
                return ValueIfNotSet;
            }

            // Lookup uses the runtime type, so a derived object's property is found; a type
            // lacking it yields ValueIfPropertyMissing instead of an exception.
            var property = value.GetType().GetProperty(PropertyName);

            if (property == null)
            {
                return ValueIfPropertyMissing;
            }

            return property.GetValue(value, null);
        }

        protected override Object ConvertBackCore(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
