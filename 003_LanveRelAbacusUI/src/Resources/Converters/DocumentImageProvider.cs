/*
 * Maps a file connection's provider name to a pack URI for a small action icon. The state chosen
 * at construction selects the regular or hover variant of the image. Unknown providers and values
 * of other types return DependencyProperty.UnsetValue, so the binding falls back to its own
 * default.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class DocumentImageProvider : IValueConverter
    {
        #region members

        public enum States
        {
            Regular, Hover, Disabled, Error
        }

        /// <summary>
        /// Base pack URI that every icon path starts from. A provider prefix, the state text and
        /// the size suffix are appended to it.
        /// </summary>
        public const String UriProviders = "pack://application:,,,/LanveRel.Abacus.UI;component/Resources/Images/diagram/blueset/tables/actions/";
        /// <summary>
        /// The shared instances are not readonly, and State has a public setter, so callers can
        /// change them.
        /// </summary>
        public static DocumentImageProvider Instance = new DocumentImageProvider();
        public static DocumentImageProvider HoverInstance = new DocumentImageProvider(States.Hover);

        private States _state;
        #endregion members

        #region ctor

        public DocumentImageProvider() : this(States.Regular)
        {
        }

        public DocumentImageProvider(States state)
        {
            State = state;
        }
        #endregion ctor      

        #region properties

        public States State
        {
            get { return _state; }
            set { _state = value; }
        }
        #endregion properties
        /// <summary>
        /// Only Hover has its own images. Disabled and Error fall back to "regular".
        /// </summary>
        private string GetIconStateText()
        {
            switch (State)
            {
                case States.Regular:
                    return "regular";
                case States.Hover:
                    return "hover";
                default:
                    return "regular";
            }
        }


        #region IValueConverter

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is FileConnectionProperties))
                return DependencyProperty.UnsetValue;

            String replacementUri = String.Empty;

            // The match on Provider is exact and case-sensitive. "Excel" and "Microsoft Excel
            // 2007" share the excel icons.
            switch ((value as FileConnectionProperties).Provider)
            {
                case "Access2007":
                    replacementUri = UriProviders + "access_";
                    break;
                case "Excel":
                case "Microsoft Excel 2007":
                    replacementUri = UriProviders + "excel_";
                    break;
                case "CSV":
                    replacementUri = UriProviders + "csv_";
                    break;
                default:
                    return DependencyProperty.UnsetValue;
            }

            // For example, a CSV provider in the HoverInstance gives UriProviders +
            // "csv_hover_22x20.png".
            return replacementUri + GetIconStateText() + "_22x20.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion IValueConverter
    }
}
