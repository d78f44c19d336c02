/*
 * Converts a bool into one of two info icons, the visible variant for true and the invisible
 * variant for false. Each image is loaded from this assembly's resources on first use and cached
 * in a static field. Every instance and binding therefore shares the same two frozen BitmapImage
 * objects. Null or unset input gives no image.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class TableProviderInfoIcon : IValueConverter
    {
        #region +Public+

        /// <summary>
        /// Resource folder to which each image file name is appended.
        /// </summary>
        public const string FilesRelativePath = "Resources/Images/diagram/blueset/tables/";
        public static TableProviderInfoIcon Instance = new TableProviderInfoIcon();
        private static BitmapImage _visibleImage;
        private static BitmapImage _invisibleImage;

        #endregion

        #region +Static+

        public BitmapImage VisibleImage
        {
            get
            {
                // The image is created lazily. BeginInit and EndInit bracket the property setup so
                // UriSource takes effect at EndInit, and Freeze makes the bitmap read-only so it
                // can be shared across bindings and threads.
                if (_visibleImage == null)
                {
                    _visibleImage = new BitmapImage();
                    _visibleImage.BeginInit();
                    // The URI comes from ResourceExtractor.GetResourceUri, given this assembly's
                    // short name and FilesRelativePath plus "infoVisible_16x16.png".
                    _visibleImage.UriSource = ResourceExtractor.GetResourceUri(GetType().Assembly.GetShortName(),
                        FilesRelativePath + "infoVisible_16x16.png");
                    _visibleImage.EndInit();
                    _visibleImage.Freeze();
                }
                return _visibleImage;
            }
        }

        public BitmapImage InvisibleImage
        {
            get
            {
                // Same lazy, frozen, shared setup as VisibleImage, using the invisible file.
                if (_invisibleImage == null)
                {
                    _invisibleImage = new BitmapImage();
                    _invisibleImage.BeginInit();
                    _invisibleImage.UriSource = ResourceExtractor.GetResourceUri(GetType().Assembly.GetShortName(),
                        FilesRelativePath + "infoInvisible_16x16.png");
                    _invisibleImage.EndInit();
                    _invisibleImage.Freeze();
                }
                return _invisibleImage;
            }
        }

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
                return null;
            // A non-bool value makes this cast throw; true selects VisibleImage.
            if ((bool) value)
                return VisibleImage;
            return InvisibleImage;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
