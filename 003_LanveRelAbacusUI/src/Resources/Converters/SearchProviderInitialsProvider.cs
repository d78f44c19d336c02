/*
 * Maps a data-source provider name to the short localized initials shown for that source in
 * search. Several spellings map to the same initials, such as the two Excel names and the two sql
 * names. Unknown names and missing input return null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class SearchProviderInitialsProvider : IValueConverter
    {
        #region +Public+

        public static SearchProviderInitialsProvider Instance = new SearchProviderInitialsProvider();

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return null;
            
            // The cast throws for non-string values. A switch on string compares ordinally and
            // case-sensitively, so "excel" does not match "Excel".
            switch ((string)value)
            {
                case "Access2007":
                    return Localized.Diagram.Search_Initials_Access;
                case "Excel":
                case "Microsoft Excel 2007":
                    return Localized.Diagram.Search_Initials_Excel;
                case "CSV":
                    return Localized.Diagram.Search_Initials_Csv;
                case "sql":
                case "sql2005":
                    return Localized.Diagram.Search_Initials_SqlServer;
                case "MySql":
                    return Localized.Diagram.Search_Initials_MySql;
                case "Oracle":
                    return Localized.Diagram.Search_Initials_Oracle;
                case "OleDb":
                    return Localized.Diagram.Search_Initials_OleDb;
                case "ODBC":
                    return Localized.Diagram.Search_Initials_ODBC;
                case "GoogleAnalytics":
                    return Localized.Diagram.Search_Initials_Analytics;
                case "GoogleAdwords":
                    return Localized.Diagram.Search_Initials_Adwords;
                case "Google Spreadsheets":
                    return Localized.Diagram.Search_Initials_gSpreadsheets;
                // Zendesk and PostgreSQL read resources named ProviderInitials_ rather than
                // Search_Initials_.
                case "Zendesk":
                    return Localized.Diagram.ProviderInitials_ZenDesk;
                case "PostgreSQL":
                    return Localized.Diagram.ProviderInitials_Postgre;
                case "Hive":
                    return Localized.Diagram.Search_Initials_Hive;
    // Unlisted provider names get null, so no initials text is supplied.
    default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
