/*
 * Chooses the localized "open file" tooltip for a file connection from its provider name. Values
 * that are not FileConnectionProperties give an empty string. A recognized type with an unknown
 * provider gives DependencyProperty.UnsetValue.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class OpenEmbeddedDocumentTooltipProvider : IValueConverter
    {
        public static OpenEmbeddedDocumentTooltipProvider Instance = new OpenEmbeddedDocumentTooltipProvider();
        #region ctor
        #endregion ctor

        #region IValueConverter
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is FileConnectionProperties)) return String.Empty;
            
            FileConnectionProperties connectionProperties = (value as FileConnectionProperties);
            // Provider names are matched exactly, with the same two Excel spellings that
            // DocumentImageProvider uses.
            switch (connectionProperties.Provider)
            {
                case "Access2007":
                    return Localized.Diagram.Table_OpenFileTooltip_Access;
                case "Excel":
                case "Microsoft Excel 2007":
                    return Localized.Diagram.Table_OpenFileTooltip_Excel;
                case "CSV":
                    return Localized.Diagram.Table_OpenFileTooltip_Csv;
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion IValueConverter
    }
}
