/*
 * Turns the web server type chosen in the advanced settings into one localized notification string
 * for binding. Each instance is fixed to a single part of the message: the text before it, the
 * text itself, or the text after it. A view can therefore bind the same web server type three
 * times and compose the full notice from the part instances.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Prism.Setup.UX.ViewModel;
using Prism.Setup.UX.Resources.Localized;

namespace Prism.Setup.UX.Converter
{
    public class AdvancedNotifictionProvider : IValueConverter {

        /// <summary>
        /// The parameterless constructor defaults to the Pre part, which XAML needs to create the
        /// converter directly.
        /// </summary>
        public AdvancedNotifictionProvider() : this(TextParts.Pre) { }

        public AdvancedNotifictionProvider(TextParts tParts)
        {
            this.TextPart = tParts;
        }


        /// <summary>
        /// Selects which of the three localized strings Convert returns for a given web server
        /// type.
        /// </summary>
        public enum TextParts
        {
            Pre = 0,
            Text = 1,
            Post = 2
        }

        /// <summary>
        /// Backing field for TextPart; it is read on every Convert call, so changing it later
        /// changes what the instance returns.
        /// </summary>
        private TextParts _textPart;
        public TextParts TextPart
        {
            get { return _textPart; }
            set { _textPart = value; }
        }

        /// <summary>
        /// Looks up the resource by two switches, web server type first and then TextPart. For
        /// example, IIS with TextPart Post yields Custom.notification_iis_post.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null rather than throwing when the binding source is not a WebServerTypes
            // value, so the bound text stays empty.
            if (value == null ||
               value == DependencyProperty.UnsetValue ||
               !(value is AdvancedViewModel.WebServerTypes))
                return null;

            switch ((AdvancedViewModel.WebServerTypes)value)
            {
                case AdvancedViewModel.WebServerTypes.Manual:
                    switch (TextPart)
                    {
                        case TextParts.Pre:
                            return Custom.notification_manual_pre;
                        case TextParts.Post:
                            return Custom.notification_manual_post;
                        case TextParts.Text:
                            return Custom.notification_manual_text;
                        default:
                            return null;
                    }
                case AdvancedViewModel.WebServerTypes.IIS:
                    switch (TextPart)
                    {
                        case TextParts.Pre:
                            return Custom.notification_iis_pre;
                        case TextParts.Post:
                            return Custom.notification_iis_post;
                        case TextParts.Text:
                            return Custom.notification_iis_text;
                        default:
                            return null;
                    }
            }

            // Reached for any web server type other than Manual or IIS, which have no notification
            // text.
            return null;
        }

        /// <summary>
        /// Only one-way bindings are supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Instance and PreInstance are both built with the default constructor and so both return
        /// the Pre text.
        /// </summary>
        public static AdvancedNotifictionProvider Instance = new AdvancedNotifictionProvider();
        public static AdvancedNotifictionProvider PreInstance = new AdvancedNotifictionProvider();
        public static AdvancedNotifictionProvider PostInstance = new AdvancedNotifictionProvider(TextParts.Post);
        public static AdvancedNotifictionProvider TextInstance = new AdvancedNotifictionProvider(TextParts.Text);
    }
}
