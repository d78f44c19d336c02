/*
 * Turns a set of bound values into Visible or Collapsed by testing the bool ones against one of
 * eight all/any rules. Each instance fixes its rule at construction, and the static instances give
 * one shared converter per rule for bindings to use. Convert filters the inputs down to bools and
 * passes them to IsVisible. IsVisible picks IsAll or IsAny and negates the result for the
 * collapse-style rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class BoolsCollapser : IMultiValueConverter
    {
        /// <summary>
        /// Each name reads as the quantifier, then the bool tested, then the outcome when the test
        /// holds; for example, AnyFalseCollapsed collapses as soon as one input is false.
        /// </summary>
        public enum ComparisonType
        {
            AllTrueCollapse,
            AllTrueVisible,
            AllFalseCollapse,
            AllFalseVisible,
            AnyTrueVisible,
            AnyFalseVisible,
            AnyTrueCollapsed,
            AnyFalseCollapsed
        }

        public static readonly BoolsCollapser AllTrueCollapseInstance = new BoolsCollapser(ComparisonType.AllTrueCollapse);
        public static readonly BoolsCollapser AllTrueVisibleInstance = new BoolsCollapser(ComparisonType.AllTrueVisible);
        public static readonly BoolsCollapser AllFalseCollapseInstance = new BoolsCollapser(ComparisonType.AllFalseCollapse);
        public static readonly BoolsCollapser AllFalseVisibleInstance = new BoolsCollapser(ComparisonType.AllFalseVisible);
        public static readonly BoolsCollapser AnyTrueVisibleInstance = new BoolsCollapser(ComparisonType.AnyTrueVisible);
        public static readonly BoolsCollapser AnyFalseVisibleInstance = new BoolsCollapser(ComparisonType.AnyFalseVisible);
        public static readonly BoolsCollapser AnyTrueCollapsedInstance = new BoolsCollapser(ComparisonType.AnyTrueCollapsed);
        public static readonly BoolsCollapser AnyFalseCollapsedInstance = new BoolsCollapser(ComparisonType.AnyFalseCollapsed);

        /// <summary>
        /// Set only by the constructor, so an instance applies the same rule for its whole life.
        /// </summary>
        private ComparisonType _comparison;

        public BoolsCollapser(ComparisonType comparison)
        {
            _comparison = comparison;
        }

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A null array shows the element rather than hiding it.
            if (values == null)
                return Visibility.Visible;

            // OfType drops every non-bool input, including null and DependencyProperty.UnsetValue,
            // so only real bools count. Example with AllTrueCollapse and inputs {true, false}:
            // IsAll(true) is false, which is negated to true, giving Visible.
            if (IsVisible(values.OfType<bool>(), _comparison))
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
        /// All over an empty sequence is true, so with no bool inputs the All...Visible rules give
        /// Visible and the All...Collapse rules give Collapsed.
        /// </summary>
        private bool IsAll(bool value, IEnumerable<bool> values)
        {
            return values == null || values.All(v => v == value);
        }

        /// <summary>
        /// Any over an empty sequence is false, so with no bool inputs the Any...Visible rules
        /// collapse and the Any...Collapsed rules show.
        /// </summary>
        private bool IsAny(bool value, IEnumerable<bool> values)
        {
            return values == null || values.Any(v => v == value);
        }

        private bool IsVisible(IEnumerable<bool> values, ComparisonType comparison)
        {
            if (values == null)
                return true;

            // Each collapse case is the negation of its visible counterpart, so the result is
            // either the test itself or its inverse.
            switch (comparison)
            {
                case ComparisonType.AllFalseCollapse:
                    return !IsAll(false, values);

                case ComparisonType.AllFalseVisible:
                    return IsAll(false, values);

                case ComparisonType.AllTrueCollapse:
                    return !IsAll(true, values);

                case ComparisonType.AllTrueVisible:
                    return IsAll(true, values);

                case ComparisonType.AnyFalseCollapsed:
                    return !IsAny(false, values);

                case ComparisonType.AnyFalseVisible:
                    return IsAny(false, values);

                case ComparisonType.AnyTrueCollapsed:
                    return !IsAny(true, values);

                case ComparisonType.AnyTrueVisible:
                    return IsAny(true, values);

                // An enum value not listed here falls back to visible.
                default:
                    return true;
            }
        }
        #endregion
    }
}
