/*
 * Shows a bound element only when the value is a PublishSessionLogEntry whose CloudModelElement is
 * not None. Any other value collapses the element, including null, unset and other entry types.
 * Conversion is one-way: ConvertBack throws NotSupportedException. A shared static Instance is
 * provided for bindings.
 */
using LanveRel.InformationSourceManager.Abacus;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class ModelElementCollapser : IValueConverter
    {
        public static ModelElementCollapser Instance = new ModelElementCollapser();

        private bool TryFindParentByModelElement(PublishSessionLogEntry.CloudModelElements mElement, PublishSessionEntryBase entry)
        {
            if (entry == null) 
                return false;

            if (entry is PublishSessionLogEntry && (entry as PublishSessionLogEntry).CloudModelElement == mElement)
                return true;

            return TryFindParentByModelElement(mElement, entry.Parent);
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return Visibility.Collapsed;

            // The as cast turns any other type into null, so such values collapse the element
            // instead of throwing.
            var entry = value as PublishSessionLogEntry;
            if (entry == null)
                return Visibility.Collapsed;

            if (entry.CloudModelElement == PublishSessionLogEntry.CloudModelElements.None)
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings using this converter must be one-way; a two-way binding would throw here
            // when the target value changes.
            throw new NotSupportedException();
        }
    }
}
