/*
 * Maps a PublishSessionLogEntry to a pack URI string for an icon image in this assembly, or to
 * null when no icon applies. Entries whose Rank is not Log can only get a failure or warning icon.
 * Log entries are matched first by CloudModelElement. When that is None, the Title is compared
 * against fixed step phrases. The converter keeps no state, so the shared Instance can serve every
 * binding, and it converts one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class BigIconProvider : IValueConverter
    {
        #region +Public+

        /// <summary>
        /// One shared stateless instance, so XAML can refer to it through x:Static instead of
        /// declaring a resource.
        /// </summary>
        public static BigIconProvider Instance = new BigIconProvider();

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing or not-yet-resolved binding value gives null, so the image stays empty.
            if (value == null || value == DependencyProperty.UnsetValue)
                return null;

            // Any value that is not a PublishSessionLogEntry becomes null through the as cast and
            // gets no icon.
            PublishSessionLogEntry psle = value as PublishSessionLogEntry;
            if (psle == null)
                return null;

            if (psle.Rank != PublishSessionLogEntry.ElementRankTypes.Log) //Not a log - looking for category icon to extract
            {
                // Failure is tested before warning, so an entry flagged as both shows the cancel
                // icon.
                if(psle.IsFailure)
                    return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/CancelShadow_16.png";
                
                if(psle.IsWarning)
                    return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/warning_16.png";
                
                // A non-log entry that has neither failed nor warned gets no icon.
                return null;
            }

            //Log handling
            switch (psle.CloudModelElement)
            {
                // Each model-element kind has its own diagram icon; these cases do not look at
                // IsFailure.
                case (PublishSessionLogEntry.CloudModelElements.PhysicalTable):
                    return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/table_gray.png";
                case (PublishSessionLogEntry.CloudModelElements.CustomTable):
                    return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/custom_table.png";
                case (PublishSessionLogEntry.CloudModelElements.PhysicalColumn):
                    return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/table_column.png";
                case (PublishSessionLogEntry.CloudModelElements.CustomColumn):
                    return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/custom_column.png";
                case (PublishSessionLogEntry.CloudModelElements.MergedDimension):
                    return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/dimension_table.png";
                // None means the entry is a build step rather than a model element, so the step is
                // recognised from its Title. Matches are exact and case-sensitive, except for the
                // Contains test and the Caching Members test.
                case (PublishSessionLogEntry.CloudModelElements.None):
                    // Empty or whitespace titles return early, so the comparisons below never run
                    // on a null Title.
                    if (String.IsNullOrWhiteSpace(psle.Title))
                        return null;

                    if (psle.Title == "Initializing")
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/initializing.png";
                    // This is a substring test, so any title holding the phrase, such as
                    // "Finalizing Build 2", gets the finalizing icon.
                    if (psle.Title.Contains("Finalizing Build"))
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/finalizing.png";
                    if (psle.Title == "Creating Schema")
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/zones_stack.png";
                    if (psle.Title == "Getting number of rows")
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/counter.png";
                    if (psle.Title == "Optimizing Time members")
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/ruler_crop.png";
                    if (psle.Title == "Build successfully ended")
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/OkShadow_16.png";
                    // The first alternative is built on every call by formatting "Cleaning {0}"
                    // with Brand.Brand_rennetia, so the match follows whatever that brand string
                    // holds. Both alternatives share the eraser icon.
                    if (psle.Title == BrandStringFormatter.Convert(new string[] { "Cleaning {0}", Brand.Brand_rennetia }) || psle.Title == "Build Terminated, cleaning up")
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/eraser.png";
                    if (psle.Title == "Building dimensions")
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/dimension_table_star_blue.png";
                    // This step reuses the same icon as PhysicalColumn.
                    if (psle.Title == "Creating dimensions")
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/table_column.png";
                    // This is the only title compared ignoring case, so "caching members" also
                    // matches.
                    if (StringComparer.OrdinalIgnoreCase.Equals(psle.Title, "Caching Members"))
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/inbox.png";
                    // A step title not in the list falls back to the cancel icon when the entry
                    // failed, and to no icon otherwise.
                    if (psle.IsFailure)
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/CancelShadow_16.png";
                    return null;
                // Catches element kinds not listed above, using the same failure-only fallback.
                default:
                    if (psle.IsFailure)
                        return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/CancelShadow_16.png";
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // An icon URI cannot be turned back into a log entry, so reverse binding throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
