/*
 * Two converters map an InstallationState to the look of a button. PreWelcomeButtonProvider yields
 * a pack URI for a normal or hover image, or a localized description. LicenseButtonProvider yields
 * the same kinds of values for a license button, with a header text in place of the description.
 * Each class has one static instance per output kind, and that instance's Type picks which value a
 * Convert call returns. DetectedPresent maps to repair assets, DetectedNewer to upgrade assets,
 * and every other state to the install assets.
 */
using Prism.Setup.UX;
using Prism.Setup.UX.ViewModel;
using System;
using System.Windows;
using System.Windows.Data;

namespace Prism.Setup.UX.Converter
{
    public class PreWelcomeButtonProvider : IValueConverter
    {
        /// <summary>
        /// There is one shared instance per output kind, so markup can reference a static instance
        /// instead of creating a converter.
        /// </summary>
        public static PreWelcomeButtonProvider ImageInstance = new PreWelcomeButtonProvider(Types.Image);
        public static PreWelcomeButtonProvider HoverImageInstance = new PreWelcomeButtonProvider(Types.HoverImage);
        public static PreWelcomeButtonProvider DescInstance = new PreWelcomeButtonProvider(Types.Description);

        public enum Types
        {
            Image,
            HoverImage,
            Description
        }

        private Types _type;
        /// <summary>
        /// Type is settable after construction, and changing it on a shared static instance affects
        /// every binding that uses that instance.
        /// </summary>
        public Types Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public PreWelcomeButtonProvider(Types type)
        {
            Type = type;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null, unset or non-InstallationState value returns UnsetValue, so the binding uses
            // its FallbackValue or the property default.
            if (value == null || (value == DependencyProperty.UnsetValue) || !(value is InstallationState))
                return DependencyProperty.UnsetValue;

            switch ((InstallationState)value)
            {
                case InstallationState.DetectedPresent:
                    // Within each state, Image and HoverImage get distinct pack URIs, and any
                    // other Type, here Description, gets the localized text.
                    if (Type == Types.Image)
                        return "pack://application:,,,/WixUX;component/Resources/Images/Repair/repair_81x75.png";
                    else if (Type == Types.HoverImage)
                        return "pack://application:,,,/WixUX;component/Resources/Images/Repair/repair_hover_81x75.png";
                    else
                        return Resources.Localized.WelcomeScreen.txt_continue_repair;
                case InstallationState.DetectedNewer:
                    if (Type == Types.Image)
                        return "pack://application:,,,/WixUX;component/Resources/Images/Upgrade/upgrade_81x75.png";
                    else if (Type == Types.HoverImage)
                        return "pack://application:,,,/WixUX;component/Resources/Images/Upgrade/upgrade_hover_81x75.png";
                    else
                        return Resources.Localized.WelcomeScreen.txt_continue_upgrade;
                // The default label is stacked with Initializing, so any state not listed,
                // including values outside the enum, gets the install assets.
                default:
                case InstallationState.Initializing:
                    if (Type == Types.Image)
                        return "pack://application:,,,/WixUX;component/Resources/Images/All/all_81x75.png";
                    else if (Type == Types.HoverImage)
                        return "pack://application:,,,/WixUX;component/Resources/Images/All/all_hover_81x75.png";
                    else
                        return Resources.Localized.WelcomeScreen.txt_installPrismFenbeno_desc;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class LicenseButtonProvider : IValueConverter
    {
        /// <summary>
        /// Follows the same per-kind static pattern as above, with Header replacing Description as
        /// the text output.
        /// </summary>
        public static LicenseButtonProvider ImageInstance = new LicenseButtonProvider(Types.Image);
        public static LicenseButtonProvider HoverImageInstance = new LicenseButtonProvider(Types.HoverImage);
        public static LicenseButtonProvider HeaderInstance = new LicenseButtonProvider(Types.Header);

        public enum Types
        {
            Image,
            HoverImage,
            Header
        }

        private Types _type;
        public Types Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public LicenseButtonProvider(Types type)
        {
            Type = type;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || (value == DependencyProperty.UnsetValue) || !(value is InstallationState))
                return DependencyProperty.UnsetValue;

            // Header text comes from the Repair, Upgrade or WelcomeScreen resources depending on
            // the state.
            switch ((InstallationState)value)
            {
                case InstallationState.DetectedPresent:
                    if (Type == Types.Image)
                        return "pack://application:,,,/WixUX;component/Resources/Images/License/repair_32x32.png";
                    else if (Type == Types.HoverImage)
                        return "pack://application:,,,/WixUX;component/Resources/Images/License/repair_hover_32x32.png";
                    else
                        return Resources.Localized.Repair.btn_header;
                case InstallationState.DetectedNewer:
                    if (Type == Types.Image)
                        return "pack://application:,,,/WixUX;component/Resources/Images/License/upgrade_32x32.png";
                    else if (Type == Types.HoverImage)
                        return "pack://application:,,,/WixUX;component/Resources/Images/License/upgrade_hover_32x32.png";
                    else
                        return Resources.Localized.Upgrade.btn_header;
                default:
                case InstallationState.Initializing:
                    // In the install branch both image kinds resolve to the same unbox icon, so
                    // hovering does not change the picture.
                    if (Type == Types.Image)
                        return "pack://application:,,,/WixUX;component/Resources/Images/License/unbox_32x32.png";
                    else if (Type == Types.HoverImage)
                        return "pack://application:,,,/WixUX;component/Resources/Images/License/unbox_32x32.png";
                    else
                        return Resources.Localized.WelcomeScreen.txt_installPrismFenbeno;
            }
        }

        /// <summary>
        /// ConvertBack is unsupported in both classes, so bindings using these converters must stay
        /// one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
