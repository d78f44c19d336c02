/*
 * Adapts two typed callbacks to IValueConverter. Convert passes a value of type T1, with the
 * target type, parameter and culture, to ConvertHandler and returns its T2 result. ConvertBack
 * does the same from T2 to T1 through ConvertBackHandler. GenericConverterArgs carries those four
 * inputs to the callbacks.
 */
namespace Prism.Dravovex
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Prism.Runtime.Base;

    public class GenericConverter<T1, T2> : IValueConverter
    {
        /// <summary>
        /// Creates a one-way converter: with no ConvertBackHandler, ConvertBack returns null.
        /// </summary>
        public GenericConverter(GenericArgReturnCallback<GenericConverterArgs<T1>, T2> convert) :
            this(convert, null)
        {
        }

        public GenericConverter(GenericArgReturnCallback<GenericConverterArgs<T1>, T2> convert, 
            GenericArgReturnCallback<GenericConverterArgs<T2>, T1> convertBack)
        {
            ConvertHandler = convert;
            ConvertBackHandler = convertBack;
        }

        /// <summary>
        /// Settable by subclasses, so a derived converter can supply or replace its callbacks after
        /// construction.
        /// </summary>
        public GenericArgReturnCallback<GenericConverterArgs<T1>, T2> ConvertHandler { get; protected set; }

        public GenericArgReturnCallback<GenericConverterArgs<T2>, T1> ConvertBackHandler { get; protected set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (ConvertHandler != null)
            {
                // A value of another type is not passed to the handler; it falls through to the
                // null result below.
                if (value == null || (value is T1))
                {
                    // A null value is passed on as default(T1), which also covers a value type T1.
                    return ConvertHandler(new GenericConverterArgs<T1>
                                           {
                                               Culture = culture, 
                                               Parameter = parameter, 
                                               TargetType = targetType,
                                               Value = value == null ? default(T1) : (T1)value});
                }
            }

            // Null when there is no handler or the value is neither null nor a T1; e.g. with T1 as
            // int, the string "5" yields null rather than a conversion.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (ConvertBackHandler != null)
            {
                if (value == null || (value is T2))
                {
                    return ConvertBackHandler(new GenericConverterArgs<T2>
                                          {
                                              Culture = culture,
                                              Parameter = parameter,
                                              TargetType = targetType,
                                              Value = value == null ? default(T2) : (T2)value
                                          });
                }
            }

            return null;
        }

        #endregion
    }

    public class GenericConverterArgs<T>
    {
        /// <summary>
        /// Setters are internal, so only this assembly fills the arguments; callbacks can only read
        /// them.
        /// </summary>
        public T Value { get; internal set; }

        public Type TargetType { get; internal set; }

        public object Parameter { get; internal set; }

        public CultureInfo Culture { get; internal set; }
        
        #region Constructor

        public GenericConverterArgs()
        {            
        }

        #endregion
    }
}
