/*
 * WPF binding converters that turn installer state, flags and view-model values into brushes,
 * opacities, images, border offsets, button captions and a yes/no validation result for the setup
 * UI. Each converter exposes a static Instance, or size-specific instances, so one shared object
 * can be referenced. None of them supports ConvertBack. Fixed brushes are created lazily on first
 * read, frozen and kept in static fields, so repeated calls return the same read-only object.
 * BackgroundProvider calls ForegroundProvider and compares its result by reference to invert the
 * tab colours. The image converters build pack URIs to resource files and cache each loaded bitmap
 * in a static dictionary keyed by the URI text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;
using Prism.Setup.UX.ViewModel;
using System.Windows.Media.Imaging;
using Prism.Setup.UX.Resources.Localized;
using Prism.Setup.UX.Branding;

namespace Prism.Setup.UX.Converter
{
    /// <summary>
    /// Convert an Installation State to a foreground color for highlighting
    /// </summary>
    public class ForegroundProvider : IMultiValueConverter
    {
        #region Methods

        /// <summary>
        /// White brush for the tab that matches the current state. It is created once on first read
        /// and frozen, so the shared instance is read-only and can be used from any thread.
        /// BackgroundProvider depends on this reference never changing.
        /// </summary>
        public static Brush SelectedBrush
        {
            get
            {
                if (null == _selectedBrush)
                {
                    _selectedBrush = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                    _selectedBrush.Freeze();
                }
                return _selectedBrush;
            }
        }

        /// <summary>
        /// Blue (45, 139, 189) brush for tabs that are not current. It is also the fallback for any
        /// unreadable input and uses the same lazy, frozen pattern.
        /// </summary>
        public static Brush DefaultBrush
        {
            get
            {
                if (null == _defaultBrush)
                {
                    _defaultBrush = new SolidColorBrush(Color.FromRgb(45, 139, 189));
                    _defaultBrush.Freeze();
                }
                return _defaultBrush;
            }
        }


        /// <summary>
        /// Expects values[0] to be an InstallationState and values[1] to be the tab's name text,
        /// which is matched against the localized Bar resource strings. A tab is highlighted only
        /// when the state belongs to that tab's stage. For example, Checking with the
        /// check-components name gives SelectedBrush, while Checking with the welcome name gives
        /// DefaultBrush. Values after the second are ignored.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than two values, or values of the wrong type, fall back to the unselected
            // colour instead of throwing.
            if (values == null ||
                values == DependencyProperty.UnsetValue ||
                values.Length < 2 ||
                !(values[0] is InstallationState) ||
                !(values[1] is string))
            {
                return DefaultBrush;
            }
            InstallationState state = (InstallationState)values[0];
            string barImgName = (string)values[1];
            // String == is an ordinal equality test against the localized text, so the bound tab
            // name must come from the same resource and culture to match.
            if (barImgName == Resources.Localized.Bar.tab_welcome)
            {
                if (state == InstallationState.DetectedAbsent ||
                    state == InstallationState.DetectedNewer ||
                    state == InstallationState.DetectedPresent ||
                    state == InstallationState.AdvanceInstallation)
                {
                    return SelectedBrush;
                }
                else
                {
                    return DefaultBrush;
                }
            }
            else if (barImgName == Resources.Localized.Bar.tab_downloadandinstall)
            {
                if (state == InstallationState.ProceedInstallation || state == InstallationState.Applying)
                {
                    return SelectedBrush;
                }
                else
                {
                    return DefaultBrush;
                }
            }
            else if (barImgName == Resources.Localized.Bar.tab_checkcomponents)
            {
                if (state == InstallationState.Checking)
                {
                    return SelectedBrush;
                }
                else
                {
                    return DefaultBrush;
                }
            }
            else if (barImgName == Resources.Localized.Bar.tab_finish)
            {
                if (state == InstallationState.Applied)
                {
                    return SelectedBrush;
                }
                else
                {
                    return DefaultBrush;
                }

            }
            else
            {
                // A tab name that matches none of the four resources is never highlighted.
                return DefaultBrush;
            }            
        }

        /// <summary>
        /// One-way converter; calling ConvertBack throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Instance

        /// <summary>
        /// Shared instance, also called directly by BackgroundProvider.Convert.
        /// </summary>
        public static ForegroundProvider Instance = new ForegroundProvider();

        #endregion

        /// <summary>
        /// Static backing fields for the lazy brushes; each stays null until its property is first
        /// read.
        /// </summary>
        static Brush _selectedBrush;
        static Brush _defaultBrush;
    }

    /// <summary>
    /// Convert an Installation State to a background color for bar highlighting
    /// </summary>
    public class BackgroundProvider : IMultiValueConverter
    {
        #region Methods

        /// <summary>
        /// Inverts the foreground result. The highlighted tab gets the blue DefaultBrush as its
        /// background, and every other tab gets white at 0.3 opacity. The reference comparison
        /// works because ForegroundProvider returns its cached SelectedBrush instance itself.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object newTarget = ForegroundProvider.Instance.Convert(values, targetType, parameter, culture);
            if (newTarget == ForegroundProvider.SelectedBrush)
            {
                return ForegroundProvider.DefaultBrush;
            }
            else
            {
                // A clone of a frozen brush is modifiable, so Opacity can be set without touching
                // the shared white brush. A new brush is built and frozen on every call on this
                // path.
                Brush b = ForegroundProvider.SelectedBrush.Clone();
                b.Opacity = 0.3;
                b.Freeze();
                return b;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Instance

        public static BackgroundProvider Instance = new BackgroundProvider();

        #endregion
    }

    /// <summary>
    /// Convert an error flag to the checking progress foreground color
    /// </summary>
    public class CheckingProgressForegroundProvider : IValueConverter
    {
        #region Methods

        /// <summary>
        /// This is an instance property, but it reads and fills a static field, so all instances
        /// share one frozen blue brush.
        /// </summary>
        public Brush Brush
        {
            get 
            {
                if (null == _brush)
                {
                    _brush = new SolidColorBrush(Color.FromRgb(45, 139, 189));
                    _brush.Freeze();
                }
                return _brush;
            }
        }

        /// <summary>
        /// Red (222, 75, 55) brush, returned when the bound error flag is true.
        /// </summary>
        public Brush ErrorBrush
        {
            get 
            {
                if (null == _errorBrush)
                {
                    _errorBrush = new SolidColorBrush(Color.FromRgb(222, 75, 55));
                    _errorBrush.Freeze();
                }
                return _errorBrush;
            }
        }

        /// <summary>
        /// Only a boxed true selects ErrorBrush; false, null, unset and non-bool values all give
        /// the normal blue.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null ||
                value == DependencyProperty.UnsetValue ||
                !(value is bool))
            {
                return Brush;
            }
            if((bool)value)
            {
                return ErrorBrush;
            }
            return Brush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Instance

        public static CheckingProgressForegroundProvider Instance = new CheckingProgressForegroundProvider();

        #endregion

        static Brush _brush;
        static Brush _errorBrush;
    }

    /// <summary>
    /// Convert installation state to pivot image
    /// </summary>
    public class PivotImageProvider : IValueConverter
    {
        #region Methods

        /// <summary>
        /// Get bitmap image for displaying on the pivot image
        /// </summary>
        /// <param name="localName"></param>
        /// <returns></returns>
        public static BitmapImage GetBitmapImage(string localName)
        {
            // The cache key is the full pack URI text, so a given relative path is loaded once and
            // later calls return the same bitmap without decoding again.
            Uri resourceUri = GetResourceUri(localName);
            string key = resourceUri.ToString();
            BitmapImage img;
            if (!_cachedImages.TryGetValue(key, out img))
            {
                // BeginInit and EndInit bracket the UriSource assignment so it is applied as one
                // initialization. Freeze then makes the cached image read-only, so one instance
                // can back any number of bindings.
                img = new BitmapImage();
                img.BeginInit();
                img.UriSource = resourceUri;
                img.EndInit();
                img.Freeze();
                _cachedImages[key] = img;
            }
            return img;
        }

        /// <summary>
        /// Get a Fully Qualified URI resource for a given resource name and assembly.
        /// </summary>
        /// <param name="localName">Name of resource file</param>
        /// <returns>string of Absolute Uri</returns>
        public static Uri GetResourceUri(string localName)
        {
            // A null or empty name yields a null Uri rather than a pack URI.
            if (string.IsNullOrEmpty(localName))
            {
                return null;
            }
            string url = string.Format("pack://application:,,,/WixUX;component/{0}", localName);
            return new Uri(url, UriKind.Absolute);
        }

        /// <summary>
        /// Maps the installer state to the side picture. A missing or non-state value returns null,
        /// and a null image source displays nothing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is InstallationState))
            {
                return null;
            }
            switch ((InstallationState)value)
            {
                case InstallationState.Checking:
                    return GetBitmapImage(@"Resources/treeChecking_257x327.png");
                // All three detection outcomes share one picture.
                case InstallationState.DetectedAbsent:
                case InstallationState.DetectedPresent:
                case InstallationState.DetectedNewer:
                    return GetBitmapImage(@"Resources/tree-01.png");
                case InstallationState.Applying:
                    return GetBitmapImage(@"Resources/Installing/tree-02.png");
                case InstallationState.Uninstall:
                    return GetBitmapImage(@"Resources/Images/Uninstall/tractor_149x169.png");
                case InstallationState.Uninstalling:
                    return GetBitmapImage(@"Resources/Images/Uninstall/tree_broken_495x242.png");
                // These states, and any state not listed, return null so the image area stays
                // empty.
                case InstallationState.Initializing:
                case InstallationState.Cancel:
                case InstallationState.Applied:
                case InstallationState.Failed:
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        // image path cache to avoid recreating URI instances for every image
        static Dictionary<string, BitmapImage> _cachedImages = new Dictionary<string, BitmapImage>();

        #region Instance

        public static PivotImageProvider Instance = new PivotImageProvider();

        #endregion
    }

    /// <summary>
    /// Convert installation state to wildcard/cloud background image
    /// </summary>
    public class CloudSourceProvider : IValueConverter
    {
        #region Program 

        public enum SizeTypes
        {
            Small = 0,
            Big,
            Wildcard
        }

        #region SizeType

        private SizeTypes _sizeType;
        public SizeTypes SizeType
        {
            get { return _sizeType; }
            set { _sizeType = value; }
        }

        #endregion

        #endregion

        #region About

        /// <summary>
        /// Stores the size variant; the three static instances below differ only in this value.
        /// </summary>
        public CloudSourceProvider(SizeTypes sType)
        {
            SizeType = sType;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get bitmap image for displaying on the pivot image
        /// </summary>
        /// <param name="localName"></param>
        /// <returns></returns>
        public static BitmapImage GetBitmapImage(string localName)
        {
            double imageWidth = 245;
            Uri resourceUri = GetResourceUri(localName);
            string key = resourceUri.ToString();
            BitmapImage img;
            // This class keeps its own static cache, separate from PivotImageProvider's, and keys
            // it the same way by full URI text.
            if (!_cachedImages.TryGetValue(key, out img))
            {
                img = new BitmapImage();
                img.BeginInit();
                img.UriSource = resourceUri;
                img.EndInit();
                img.Freeze();
                _cachedImages[key] = img;
            }
            return img;
        }

        /// <summary>
        /// Get a Fully Qualified URI resource for a given resource name and assembly.
        /// </summary>
        /// <param name="localName">Name of resource file</param>
        /// <returns>string of Absolute Uri</returns>
        public static Uri GetResourceUri(string localName)
        {
            if (string.IsNullOrEmpty(localName))
            {
                return null;
            }
            string url = string.Format("pack://application:,,,/WixUX;component/{0}", localName);
            return new Uri(url, UriKind.Absolute);
        }

        public double FIT_WIDTH_SMALL = 131d;
        public double FIT_WIDTH_BIG = 220;

        /// <summary>
        /// Unlike PivotImageProvider, every valid state produces an image. Applied and Failed have
        /// their own clouds, and every other state falls to the gray default cloud. Only a missing
        /// or non-state value yields null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is InstallationState))
            {
                return null;
            }
            switch ((InstallationState)value)
            {
                case InstallationState.Applied:
                    return GetBitmapImage(@"Resources/04a-successful/smiling-cloud.png");
                case InstallationState.Failed:
                    return GetBitmapImage(@"Resources/98-error/rain-cloud-big-15%gray.png");
                default:
                    return GetBitmapImage(@"Resources/99- common/cloud-nonVector-gray10%.png");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        // image path cache to avoid recreating URI instances for every image
        static Dictionary<string, BitmapImage> _cachedImages = new Dictionary<string, BitmapImage>();

        #region Instance

        /// <summary>
        /// Shared instances, one per size variant.
        /// </summary>
        public static CloudSourceProvider SmallInstance = new CloudSourceProvider(SizeTypes.Small);
        public static CloudSourceProvider BigInstance = new CloudSourceProvider(SizeTypes.Big);
        public static CloudSourceProvider WildcardInstance = new CloudSourceProvider(SizeTypes.Wildcard);

        #endregion
    }

    public class FinishButtonTextProvider: IValueConverter
    {
        #region Methods

        /// <summary>
        /// A boxed true gives the continue caption with the brand product name applied through
        /// BrandTools.Convert. Anything else, including null or non-bool input, gives the close
        /// caption.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is bool))
            {
                return Completed.btn_caption_close;
            }
            if((bool) value)
            {
                return BrandTools.Convert(Completed.btn_caption_continue, Brand.brand_product);
            }
            return Completed.btn_caption_close;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region Instance

        public static FinishButtonTextProvider Instance = new FinishButtonTextProvider();

        #endregion
    }

    /// <summary>
    /// Convert installation state to pivot image bottom border thickness
    /// </summary>
    public class PivotImageBottomProvider : IMultiValueConverter
    {
        #region Methods

        /// <summary>
        /// Needs exactly two values, neither null nor unset. The double and the Visibility are
        /// found by type, so their order in the binding does not matter. For example, {12.0,
        /// Visible} gives 12.0 and {12.0, Collapsed} gives 0.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null       ||
                values == DependencyProperty.UnsetValue ||
                values.Length != 2     ||
                values.Any(v => v == null || v == DependencyProperty.UnsetValue))
            {
                // Zero is returned as a double so the result has the same type as the pass-through
                // offset.
                return 0d;
            }
            //Get the bottom border offset value
            double bottomBorder = values.OfType<double>().FirstOrDefault();
            //Check visibility
            Visibility v = values.OfType<Visibility>().FirstOrDefault();
            // If no Visibility is among the values, FirstOrDefault yields Visible, the enum's zero
            // value, and the offset passes through. If no double is present, the offset read is 0.
            if (v == Visibility.Collapsed || v == Visibility.Hidden)
            {
                return 0d;
            }
            return bottomBorder;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Instance

        public static PivotImageBottomProvider Instance = new PivotImageBottomProvider();

        #endregion
    }

    /// <summary>
    /// Convert installation state to bar opacity
    /// </summary>
    public class BarOpacityProvider : IMultiValueConverter
    {
        #region Consts

        /// <summary>
        /// Dimmed and normal opacity values returned by Convert.
        /// </summary>
        public const double OPAC = 0.3;
        public const double DEFAULT = 1d;

        #endregion

        #region Methods

        /// <summary>
        /// Scans the values for the first InstallationViewModel and reads its State and
        /// IsProcessRunning directly. Other bound values are never read; they only make the
        /// multi-binding re-evaluate when they change.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values == DependencyProperty.UnsetValue)
            {
                return DEFAULT;
            }
            InstallationViewModel ivm = values.OfType<InstallationViewModel>().FirstOrDefault();
            if (ivm == null)
            {
                return DEFAULT;
            }
            // The bar dims to 0.3 while cancelling, or while applying with the process still
            // running. Applying with no running process stays fully opaque.
            if (ivm.State == InstallationState.Cancel || (ivm.State == InstallationState.Applying && ivm.IsProcessRunning))
            {
                return OPAC;
            }
            return DEFAULT;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Instance

        public static BarOpacityProvider Instance = new BarOpacityProvider();

        #endregion
    }

    /// <summary>
    /// Convert busy flag to bar background brush
    /// </summary>
    public class BarBackProvider : IValueConverter
    {
        #region Methods

        /// <summary>
        /// White brush for the idle bar, stored in a static field shared by all instances.
        /// </summary>
        public Brush DefaultBrush
        {
            get 
            {
                if (null == _defaultBrush)
                {
                    _defaultBrush = new SolidColorBrush(Colors.White);
                    _defaultBrush.Freeze();
                }
                return _defaultBrush;
            }
        }

        /// <summary>
        /// White at alpha 148 of 255, about 58 percent coverage, shown while busy.
        /// </summary>
        public Brush GrayedBrush
        {
            get
            {
                if (null == _grayedBrush)
                {
                    _grayedBrush = new SolidColorBrush(Color.FromArgb(148, 255, 255, 255));
                    _grayedBrush.Freeze();
                }
                return _grayedBrush;
            }
        }

        /// <summary>
        /// Only a boxed true returns the grayed brush; false and any invalid input return the
        /// default.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is bool) || !((bool) value))
            {
                return DefaultBrush;
            }
            return GrayedBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Instance

        public static BarBackProvider Instance = new BarBackProvider();

        #endregion

        static Brush _defaultBrush;
        static Brush _grayedBrush;
    }

    /// <summary>
    /// Convert busy flag to bar border brush
    /// </summary>
    public class BarBorderBrushProvider : IValueConverter
    {
        #region Methods

        public Brush DefaultBrush
        {
            get
            {
                if (null == _defaultBrush)
                {
                    // Light gray (217, 217, 217) border when not busy.
                    _defaultBrush = new SolidColorBrush(Color.FromRgb(217, 217, 217));
                    _defaultBrush.Freeze();
                }
                return _defaultBrush;
            }
        }

        public Brush GrayedBrush
        {
            get
            {
                if (null == _grayedBrush)
                {
                    // Dark gray at alpha 136 of 255, about 53 percent coverage, used while busy.
                    _grayedBrush = new SolidColorBrush(Color.FromArgb(136, 77, 77, 77));
                    _grayedBrush.Freeze();
                }
                return _grayedBrush;
            }
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is bool) || !((bool)value))
            {
                return DefaultBrush;
            }
            return GrayedBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Instance

        public static BarBorderBrushProvider Instance = new BarBorderBrushProvider();

        #endregion

        static Brush _defaultBrush;
        static Brush _grayedBrush;
    }

    /// <summary>
    /// Convert busy flag to opacity intensity
    /// </summary>
    public class BusyOpacityProvider : IValueConverter
    {
        #region Methods

        /// <summary>
        /// When the flag is true, the opacity comes from the converter parameter parsed as a
        /// double. When the flag is false or invalid, or the parameter is missing or unparsable,
        /// the result is 1, fully opaque. For example, true with parameter "0.4" gives 0.4.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is bool)||!((bool)value))
            {
                return 1d;
            }
            double opacity = 1d;
            // double.TryParse without a format provider reads the text with the current thread
            // culture, not the culture argument, so that culture's separators apply.
            if (parameter != null && double.TryParse(parameter.ToString(), out opacity))
            {
                return opacity;
            }
            return 1d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Instance

        public static BusyOpacityProvider Instance = new BusyOpacityProvider();

        #endregion
    }

    /// <summary>
    /// Check valid state to allow user to create new eqlicense
    /// </summary>
    public class NewEmailValidator : IMultiValueConverter
    {
        /// <summary>
        /// Returns true only when all of these hold: at least one string and at least one bool are
        /// present, every bool is true, the first RegistrationState is NewUser, and the first
        /// string is a non-blank address accepted by EmailValidator.IsMailValid. Values are picked
        /// by type, so binding order matters only among values of the same type.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if(values == null || values == DependencyProperty.UnsetValue || values.OfType<string>().Count()== 0
                || values.OfType<bool>().Count() == 0 || values.OfType<bool>().Any(b=>!b) || values.OfType<ViewModel.RegistrationState>().Count()== 0 || values.OfType<ViewModel.RegistrationState>().First()!= ViewModel.RegistrationState.NewUser)
            {
                return false;
            }
            if (values.OfType<bool>().Any(b => !b))
            {
                return false;
            }
            // The first string among the values is taken as the email address.
            string m_email = values.OfType<string>().First();
            //Validate the input format email pattern
            return (!string.IsNullOrWhiteSpace(m_email) && Validators.EmailValidator.IsMailValid(m_email));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #region Instance

        public static NewEmailValidator Instance = new NewEmailValidator();

        #endregion
    }
}
