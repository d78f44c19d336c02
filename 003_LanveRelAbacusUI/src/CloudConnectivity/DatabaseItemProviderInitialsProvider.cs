/*
 * A one-way WPF value converter that maps a provider id string to a localized short label for that
 * provider, for display on diagram items. It asks the provider service a series of yes/no
 * questions about the id, one provider family at a time, and returns the localized initials for
 * the first family that matches. Values that are not strings, and ids no check recognises, give
 * null. The converter keeps no state, so the single shared instance can serve any number of
 * bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LanveRel.InformationSourceManager;

namespace LanveRel.Abacus.UI.CloudConnectivity
{
    /// <summary>
    /// Provides the Diagram item provider initials.
    /// </summary>
    public class DatabaseItemProviderInitialsProvider : IValueConverter
    {
        #region Public members

        /// <summary>
        /// Converts the provider id to the correct text.
        /// </summary>
        /// <param name="value">Provider id.</param>
        /// <param name="targetType">targetType.</param>
        /// <param name="parameter">parameter.</param>
        /// <param name="culture">culture.</param>
        /// <returns>returns the proper providers initials.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only string ids are handled. Null, an unset binding value or any other type returns
            // null without calling the provider service.
            if (value == null || value == DependencyProperty.UnsetValue || !(value is string))
            {
                return null;
            }

            // The string is passed unchanged to every check. Any case or format rules for the id
            // are left to the provider service.
            var provider = (string)value;
            // The checks run in a fixed order and the first one that returns true decides the
            // label. If an id satisfied two checks, only the earlier one would apply, so
            // reordering these blocks can change the shown initials.
            if (ProvidersService.IsAccessProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_Access;
            }

            if (ProvidersService.IsCsvProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_Csv;
            }

            if (ProvidersService.IsExcelProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_Excel;
            }

            if (ProvidersService.IsGoogleAdwordsProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_GAdwords;
            }

            if (ProvidersService.IsGoogleAnalyticsProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_GAnalytics;
            }

            if (ProvidersService.IsMSSQLProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_MsSql;
            }

            if (ProvidersService.IsMySQLProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_MySql;
            }

            if (ProvidersService.IsODBCProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_Odbc;
            }

            if (ProvidersService.IsOleDbProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_OleDb;
            }

            if (ProvidersService.IsOracleSQLProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_Oracle;
            }

            if (ProvidersService.IsQuickBooksProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_QuickBooks;
            }

            if (ProvidersService.IsQuickBaseProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_QuickBase;
            }

            if (ProvidersService.IsSalesForceProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_SalesForce;
            }

            if (ProvidersService.IsZenDeskProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_ZenDesk;
            }

            if (ProvidersService.IsPostgreSQLProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_Postgre;
            }

            if (ProvidersService.IsRedShiftProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_RedShift;
            }

            if (ProvidersService.IsHerokuPostgresProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_HerokuPostgres;
            }

            // The Hydra check returns the resource named ProviderInitials_Hive, under that name as
            // it stands.
            if (ProvidersService.IsHydraProvider(provider))
            {
                return Resources.Localized.Diagram.ProviderInitials_Hive;
            }

            // No check matched, so the binding gets null and shows no initials.
            return null;
        }

        /// <summary>
        /// Not implemented - back conversion of the provider id to the provider display name.
        /// </summary>
        /// <param name="value">Provider id.</param>
        /// <param name="targetType">targetType.</param>
        /// <param name="parameter">parameter.</param>
        /// <param name="culture">culture.</param>
        /// <returns>returns the proper providers initials.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion is one-way only; any write-back from a two-way binding throws here.
            throw new System.NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Shared instance of this converter. It has no fields, so sharing one object between
        /// callers is harmless.
        /// </summary>
        public static DatabaseItemProviderInitialsProvider Instance = new DatabaseItemProviderInitialsProvider();
    }
}
