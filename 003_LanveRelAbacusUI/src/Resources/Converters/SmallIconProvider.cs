/*
 * Chooses a small status badge for a Log-rank publish entry, checking in a fixed order. A warning
 * gets the warning badge, and a success gets the check badge. An entry that is neither gets the x
 * badge, but only when it refers to a model element or to a listed build step. Because of the
 * order, warning wins over success, and anything unmatched gets null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using LanveRel.InformationSourceManager.Abacus;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class SmallIconProvider : IValueConverter
    {
        #region +Public+

        public static SmallIconProvider Instance = new SmallIconProvider();

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return null;

            PublishSessionLogEntry psle = value as PublishSessionLogEntry;
            if (psle == null)
                return null;

            // Only Log-rank entries get a badge here; unlike BigIconProvider, other ranks get
            // nothing.
            if (psle.Rank != PublishSessionLogEntry.ElementRankTypes.Log)
                return null;

            if (psle.IsWarning)
                return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/warning_8x8.png";
           
            if (psle.IsSuccess)
            {
                // The final successful build entry gets no check badge; BigIconProvider gives that
                // title its own OK icon.
                if (psle.Title == "Build successfully ended")
                    return null;

                return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/check_8x9.png";
            }
            // This is reached only for entries that are neither warning nor success. Any
            // model-element entry qualifies. A step entry qualifies only if its Title matches one
            // of these phrases exactly, apart from the Contains test. This list has "Cleaning
            // cloud" instead of the branded cleaning text, and it lacks "Creating dimensions" and
            // "Caching Members".
            if (psle.CloudModelElement != PublishSessionLogEntry.CloudModelElements.None ||
                    psle.Title == "Initializing" ||
                    psle.Title.Contains("Finalizing Build") ||
                    psle.Title == "Creating Schema" ||
                    psle.Title == "Getting number of rows" ||
                    psle.Title == "Optimizing Time members" ||
                    psle.Title == "Build successfully ended" ||
                    psle.Title == "Cleaning cloud" ||
                    psle.Title == "Build Terminated, cleaning up" ||
                    psle.Title == "Building dimensions")
            {
                return "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/elements/x_8x9.png";  
            }
                
            
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
