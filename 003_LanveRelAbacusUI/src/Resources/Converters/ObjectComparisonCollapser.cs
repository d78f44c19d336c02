/*
 * Shows or hides an element by comparing the first bound value with every other bound value under
 * one of four match rules. Each instance keeps the rule it was built with, and the static
 * instances offer one per rule. Convert splits the array into the reference value and the rest.
 * IsCompatible then dispatches to the helper for the rule, and the two Differs helpers are
 * negations of the Match ones.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class ObjectComparisonCollapser : IMultiValueConverter
    {
        public enum ComparisonType
        {
            AllMatch,
            AnyMatch,
            AnyDiffers,
            AllDiffers
        }

        public static readonly ObjectComparisonCollapser AllMatchInstance = new ObjectComparisonCollapser(ComparisonType.AllMatch);
        public static readonly ObjectComparisonCollapser AnyMatchInstance = new ObjectComparisonCollapser(ComparisonType.AnyMatch);

        public static readonly ObjectComparisonCollapser AllDiffersInstance =
            new ObjectComparisonCollapser(ComparisonType.AllDiffers);

        public static readonly ObjectComparisonCollapser AnyDiffersInstance =
            new ObjectComparisonCollapser(ComparisonType.AnyDiffers);

        private ComparisonType _comparison;

        public ObjectComparisonCollapser(ComparisonType comparison)
        {
            _comparison = comparison;
        }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // At least two values and a non-null first value are required, because the first value
            // is the receiver of Equals in every comparison.
            if (values == null || values.Length < 2 || values[0] == null)
                return Visibility.Collapsed;

            // Example with {A, A, B}: AllMatch and AllDiffers collapse, while AnyMatch and
            // AnyDiffers show. With exactly two values, AllMatch and AnyMatch always agree, and so
            // do the two Differs rules.
            if (IsCompatible(values[0], values.Skip(1), _comparison))
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region HELPERS

        /// <summary>
        /// Equality comes from the first value's Equals override, so boxed values must also share a
        /// type; for example, a boxed int never equals a boxed long.
        /// </summary>
        private bool IsAllMatch(object value, IEnumerable<object> values)
        {
            return values.All(v => value.Equals(v));
        }

        private bool IsAnyMatch(object value, IEnumerable<object> values)
        {
            return values.Any(v => value.Equals(v));
        }

        /// <summary>
        /// Negation of AnyMatch: true only if no other value equals the first.
        /// </summary>
        private bool IsAllDiffers(object value, IEnumerable<object> values)
        {
            return !IsAnyMatch(value, values);
        }

        /// <summary>
        /// Negation of AllMatch: true if at least one other value differs from the first.
        /// </summary>
        private bool IsAnyDiffers(object value, IEnumerable<object> values)
        {
            return !IsAllMatch(value, values);
        }

        private bool IsCompatible(object value, IEnumerable<object> values, ComparisonType comparison)
        {
            switch (comparison)
            {
                case ComparisonType.AllMatch:
                    return IsAllMatch(value, values);

                case ComparisonType.AnyMatch:
                    return IsAnyMatch(value, values);

                case ComparisonType.AllDiffers:
                    return IsAllDiffers(value, values);

                case ComparisonType.AnyDiffers:
                    return IsAnyDiffers(value, values);
                default:
                    return true;
            }
        }

        #endregion
    }
}
