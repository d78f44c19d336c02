/*
 * Supplies four visibility converters for multi-bindings, each reachable through a static
 * instance, that collapse an element unless its bound values pass a chain of checks. Each
 * converter scans the value array by type rather than by position, taking the first bool,
 * DiagramViewModel or Column it finds. SyncOptionsVisibilityProvider builds on
 * ColumnAccumulativityVisibilityProvider. It first asks the shared column instance for a result,
 * then adds its own checks on the same Column, so both depend on the connection provider of the
 * column's table.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class TimerVisibilityProvider : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs exactly two inputs, none of them null or unset, and at least one of them a
            // bool; otherwise the timer stays hidden.
            if (values == null ||
                values.Count() != 2 ||
                values.Any(v => v == null || v == DependencyProperty.UnsetValue) ||
                values.OfType<bool>().Count() == 0)
                return Visibility.Collapsed;

            // Only the first bool counts, so inputs {someObject, true} and {true, false} both give
            // Visible.
            bool timerVisibility = values.OfType<bool>().First();

            if (timerVisibility == true)
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        public static TimerVisibilityProvider Instance = new TimerVisibilityProvider();
    }

    public class SelectionButtonVisibilityProvider : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values == DependencyProperty.UnsetValue || values.Length < 2)
                return Visibility.Collapsed;

            // FirstOrDefault yields false when no bool is bound, so a missing flag collapses the
            // button just as an explicit false does.
            var isReadOnlyMode = values.OfType<bool>().FirstOrDefault();
            if (isReadOnlyMode == false)
                return Visibility.Collapsed;

            var diagram = values.OfType<DiagramViewModel>().FirstOrDefault();
            if (diagram == null)
                return Visibility.Collapsed;

            // The button is hidden when exactly one item is selected and it is a TableViewModel.
            // No selection, several items, or a single item of another type leave it visible.
            if (diagram.Selection != null && diagram.Selection.Selection != null && diagram.Selection.Selection.Count == 1 &&
                diagram.Selection.Selection[0] is TableViewModel)
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        public static SelectionButtonVisibilityProvider Instance = new SelectionButtonVisibilityProvider();
    }

    public class ColumnAccumulativityVisibilityProvider : IMultiValueConverter
    {
        public static readonly ColumnAccumulativityVisibilityProvider Instance = new ColumnAccumulativityVisibilityProvider();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values == DependencyProperty.UnsetValue)
                return Visibility.Collapsed;

            var column = values.OfType<Column>().FirstOrDefault();
            if (column == null)
                return Visibility.Collapsed;

            // column.Table must be set, because its properties are read here without a check.
            ConnectionProperties props = column.Table.ConnectionProperties;

            // Only non-custom numeric or date-time columns of a non-derived table that has
            // connection properties go on to the provider checks.
            if (column.IsCustom || column.Table.IsDerived || props == null ||
                (!column.IsNumeric && !column.IsDateTime))
                return Visibility.Collapsed;

            string provider = props.Provider;
            // The Google checks run before the SQL/Hydra test, so a provider string matched by
            // both is collapsed. A provider matched by neither group is collapsed too.
            if (ProvidersService.IsGoogleAdwordsProvider(provider) || ProvidersService.IsGoogleAnalyticsProvider(provider))
                return Visibility.Collapsed;

            if (ProvidersService.IsSQLProvider(provider) || ProvidersService.IsHydraProvider(provider))
                return Visibility.Visible;

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class SyncOptionsVisibilityProvider : IMultiValueConverter
    {
        public static SyncOptionsVisibilityProvider Instance = new SyncOptionsVisibilityProvider();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The global setting is checked first, so when sliding accumulation is unsupported
            // nothing else is evaluated.
            if (!AbacusSettings.Instance.IsSlidingAccumulateSupported)
                return Visibility.Collapsed;

            var visibility = (Visibility)ColumnAccumulativityVisibilityProvider.Instance.Convert(values, targetType, parameter, culture);
            // The short-circuit matters here. The column converter collapses whenever no Column is
            // bound, so First is reached only when a Column exists and cannot throw.
            if (visibility == Visibility.Collapsed || !values.OfType<Column>().First().IsAccumulatingBy)
                return Visibility.Collapsed;

            var column = values.OfType<Column>().First();

            // Beyond the column converter's rules, the column must accumulate, must be a date-time
            // column, and its table's query must be a TableWhereColumnQuery.
            if (column == null || !column.IsAccumulatingBy || !column.IsDateTime || !(column.Table.Query is TableWhereColumnQuery))
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

}
