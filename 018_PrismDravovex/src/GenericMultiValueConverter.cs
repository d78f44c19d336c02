/*
 * Adapts callbacks to IMultiValueConverter. Convert hands the bound values, followed by the
 * converter parameter, to ConvertHandler as one array. ConvertBack passes the target value to
 * ConvertBackHandler and returns its array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

using Prism.Runtime.Base;

namespace Prism.Dravovex
{
    public class GenericMultiValueConverter : IMultiValueConverter
    {
        public GenericMultiValueConverter(GenericArgReturnCallback<object[], object> convert) :
            this(convert, null)
        {
        }

        public GenericMultiValueConverter(GenericArgReturnCallback<object[], object> convert,
                                          GenericArgReturnCallback<object, object[]> convertBack)
        {
            ConvertHandler = convert;
            ConvertBackHandler = convertBack;
        }

        public GenericArgReturnCallback<object[], object> ConvertHandler { get; private set; }

        public GenericArgReturnCallback<object, object[]> ConvertBackHandler { get; private set; }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (ConvertHandler != null)
            {
                // Values and parameter are merged into one array; e.g. values [a, b] with
                // parameter p give [a, b, p], with a null parameter give [a, b], and null values
                // with parameter p give [p].
                var rawValues = new List<object>();

                if (values != null)
                {
                    rawValues.AddRange(values);
                }

                if (parameter != null)
                {
                    rawValues.Add(parameter);
                }

                return ConvertHandler(rawValues.ToArray());
            }

            return null;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            if (ConvertBackHandler != null)
            {
                // Target types, parameter and culture are not passed on; the handler sees only the
                // value.
                return ConvertBackHandler(value);
            }

            return null;
        }

        #endregion
    }
}
