/*
 * Builds the displayed name cell for a diagram column as a TextBlock from a multi-binding. The
 * name comes from ColumnNameProvider and the text colour from ColumnForegroundProvider. When the
 * column's view model is flagged as a search result, the text goes through
 * SearchedTextContentProvider.ColumnInstance so that matches are highlighted. Otherwise it becomes
 * a single-line block that trims with an ellipsis.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LanveRel.Abacus.UI.Diagram.Views;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using System.Windows.Media;
using LanveRel.Abacus.UI.Resources.Converters;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class ColumnNameContentProvider : IMultiValueConverter
    {
        /// <summary>
        /// Shared instance, so callers can use the converter without creating their own.
        /// </summary>
        public static ColumnNameContentProvider Instance = new ColumnNameContentProvider();
        /// <summary>
        /// Items in values are picked out by type, except the searched text, which must be the last
        /// item.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || values.Count() < 1)
            {
                return null;
            }

            // Takes the first ColumnViewModel among the bound values, wherever it sits in the
            // array.
            var columnViewModel = values.OfType<ColumnViewModel>().FirstOrDefault();
            var columnView = values.OfType<ColumnView>().FirstOrDefault(); // we will not be using this but keeping it around for some customizations

            // Passes only the view model to ColumnNameProvider and reuses the caller's parameter
            // and culture.
            string value = (string)ColumnNameProvider.Instance.Convert(new object[] { columnViewModel }, typeof(string), parameter, culture);
            // The foreground brush is resolved from the ColumnView rather than from the view
            // model.
            var brush = (SolidColorBrush)ColumnForegroundProvider.Instance.Convert(new object[] { values.OfType<ColumnView>().FirstOrDefault() }, targetType, parameter, culture);

            if (columnViewModel.IsSearchResult)
            {
                // Pairs the name with the final bound value, giving the [content, searchedText]
                // shape that SearchedTextContentProvider expects.
                var editableTextBlock = (TextBlock)SearchedTextContentProvider.ColumnInstance.Convert(new object[] { value, values[values.Length - 1] }, typeof(TextBlock), parameter, culture); // the last item is the searched value.
                // The highlight converter does not set the base foreground, so it is applied here
                // so that unmatched runs match the non-search case.
                editableTextBlock.Foreground = brush;
                return editableTextBlock;
            }
            else
            {
                return new TextBlock()
                {
                    TextWrapping = TextWrapping.NoWrap,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Text = value,
                    Foreground = brush
                };
            }
        }

        /// <summary>
        /// The converter is one-way only.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
