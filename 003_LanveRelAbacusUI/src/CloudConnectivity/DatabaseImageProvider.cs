/*
 * A one-way WPF value converter that turns a connection-properties object into a 32x32 group icon
 * for its category: web service, database or file. It checks the value's runtime type against a
 * fixed list of connection kinds and picks one of three folder prefixes. It then loads the
 * matching image from this assembly's resources as a BitmapImage. Any value it cannot place yields
 * null, so the binding shows no image.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LanveRel.InformationSourceManager;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Resources;

namespace LanveRel.Abacus.UI.CloudConnectivity
{
    /// <summary>
    /// Provides database icon.
    /// </summary>
    public class DatabaseImageProvider : IValueConverter
    {
        /// <summary>
        /// Database image provider singleton.
        /// </summary>
        public static readonly DatabaseImageProvider Instance = new DatabaseImageProvider();

        /// <summary>
        /// Convert database properties to database image uri.
        /// </summary>
        /// <param name="value">Database properties item.</param>
        /// <param name="targetType">Image type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Image.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing or not-yet-resolved binding value gives no image rather than an error.
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return null;
            }

            // The base folder is extended twice: first with a category prefix, then with the
            // shared file-name suffix.
            var dbsImagesPath = "Resources/Images/diagram/blueset/databases/";

            // The first matching branch wins, so the three named web connection kinds are tested
            // before the general database and file interfaces. If one of these types also matched
            // a later check, it would still get the web icon.
            if (value is Prism.Libraries.QuestionComposition.Databases.QuickBase.QuickBaseConnectionProperties)
            {
                dbsImagesPath += "web";
            }
            else if (value is Prism.Libraries.QuestionComposition.Databases.SalesForce.SalesForceConnectionProperties)
            {
                dbsImagesPath += "web";
            }
            else if (value is Prism.Libraries.QuestionComposition.Databases.Zendesk.ZendeskConnectionProperties)
            {
                dbsImagesPath += "web";
            }
            else if (value is Prism.Libraries.QuestionComposition.Databases.IDatabaseConnectionProperties)
            {
                dbsImagesPath += "db";
            }
            else if (value is Prism.Libraries.QuestionComposition.Databases.ConnectionStringConnectionProperties)
            {
                dbsImagesPath += "db";
            }
            else if (value is IFileConnectionProperties)
            {
                dbsImagesPath += "file";
            }
            else if (ProvidersService.IsWebServiceProvider(value as Prism.Libraries.QuestionComposition.Databases.ConnectionProperties))
            {
                dbsImagesPath += "web";
            }
            else
            {
                // Unrecognised kinds return before any image is built.
                return null;
            }

            // Example: a QuickBase value gives
            // "Resources/Images/diagram/blueset/databases/webGroup_32x32.png". The prefix and
            // suffix are joined with no separator.
            dbsImagesPath += "Group_32x32.png";

            var imgsource = new System.Windows.Media.Imaging.BitmapImage();
            // A BitmapImage's source must be set between BeginInit and EndInit; EndInit starts
            // loading from the URI.
            imgsource.BeginInit();
            // The resource URI is built from this converter's own assembly short name, so the
            // images must ship in the same assembly.
            imgsource.UriSource = ResourceExtractor.GetResourceUri(Assemblies.GetShortName(GetType().Assembly), dbsImagesPath);
            imgsource.EndInit();

            return imgsource;
        }

        /// <summary>
        /// Convert back.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="targetType">Type.</param>
        /// <param name="parameter">Parameter.</param>
        /// <param name="culture">Culture.</param>
        /// <returns>Object.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way conversion only; a two-way binding that writes back will throw.
            throw new NotImplementedException();
        }
    }
}
