/*
 * Chooses a gray 18x18 icon for a loaded table in the diagram, based on where its data comes from.
 * Derived tables map to "custom", file sources to "file", and SalesForce, Zendesk, Google sources,
 * RedShift and HerokuPostgres to "globe". Other database or connection-string sources map to "db".
 * The key gets "_gray" appended, names the image file, and indexes a per-instance cache, so each
 * icon is built and frozen once per converter. Tables that are not loaded, or that have an
 * unrecognised connection type, get null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Google.Analytics;
using Prism.Libraries.QuestionComposition.Databases.Google.Adwords;
using Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets;
using Prism.Libraries.QuestionComposition.Databases.PostgreSQL;
using Prism.Libraries.QuestionComposition.Databases.SalesForce;
using Prism.Libraries.QuestionComposition.Databases.Zendesk;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources;
using Table = LanveRel.InformationSourceManager.Abacus.Model.Table;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class TableSearchProviderGroupIcon : IValueConverter
    {
        #region +Public+

        public const string FilesRelativePath = "Resources/Images/diagram/blueset/tables/"; //For images used in code
        public static TableSearchProviderGroupIcon Instance = new TableSearchProviderGroupIcon();

        #endregion

        #region +Private+

        /// <summary>
        /// The cache is keyed by the suffixed type, for example "db_gray". It can hold at most four
        /// entries: custom, file, globe and db, each with "_gray".
        /// </summary>
        private Dictionary<string, BitmapImage> _cache = new Dictionary<string, BitmapImage>();


        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is TableViewModel))
                return null;

            TableViewModel tvm = value as TableViewModel;

            // A table view model that is not loaded yet gets no icon, and its Model is never read.
            if (!tvm.IsLoaded)
                return null;

            Table table = tvm.Model;

            string koopaType = String.Empty;
            // Derived tables are classified without looking at their connection properties.
            if (table.IsDerived)
            {
                koopaType = "custom";
            }
            else
            {
                ConnectionProperties cp = table.ConnectionProperties;

                // The type tests run from top to bottom and the first match wins.
                // NpgsqlConnectionProperties is tested before the general
                // IDatabaseConnectionProperties check, which lets it be split by provider.
                if (cp is IFileConnectionProperties)
                    koopaType = "file";
                else if (cp is SalesForceConnectionProperties || cp is ZendeskConnectionProperties)
                    koopaType = "globe";
                else if (cp is NpgsqlConnectionProperties)
                {
                    // Provider is compared exactly and case-sensitively. RedShift and
                    // HerokuPostgres become "globe"; every other Npgsql provider becomes "db".
                    if (cp.Provider == "RedShift" || cp.Provider == "HerokuPostgres") //Only this two for now
                    {
                        koopaType = "globe";
                    }
                    else //PostgreSQL
                    {
                        koopaType = "db";
                    }
                }
                else if (cp is IDatabaseConnectionProperties || cp is IConnectionStringConnectionProperties)
                    koopaType = "db";
                else if (cp is GAnalyticsConnectionProperties || cp is AdwordsConnectionProperties || cp is GSpreadsheetConnectionProperties)
                {
                    koopaType = "globe";
                }
                else
                    return null;
            }

            // For example, "file" becomes "file_gray", which loads "file_gray_18x18.png" and uses
            // "file_gray" as the cache key.
            koopaType += "_gray";

            BitmapImage imageForReturn = null;

            // On a miss, TryGetValue leaves imageForReturn null, so a new bitmap is built and
            // added. On a hit, the cached frozen image is returned without reloading.
            if (!_cache.TryGetValue(koopaType, out imageForReturn))
            {
                //Does not exist in cache 
                imageForReturn = new BitmapImage();
                imageForReturn.BeginInit();
                imageForReturn.UriSource = ResourceExtractor.GetResourceUri(GetType().Assembly.GetShortName(),
                        FilesRelativePath + koopaType + "_18x18.png");
                imageForReturn.EndInit();
                // Freezing makes the cached bitmap read-only, so one object can be handed to every
                // binding that asks for the same key.
                imageForReturn.Freeze();

                _cache.Add(koopaType, imageForReturn);
            }

            return imageForReturn;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
