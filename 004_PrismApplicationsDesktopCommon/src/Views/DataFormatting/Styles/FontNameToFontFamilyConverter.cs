/*
 * Maps a font name string to the BindableFont with that name in a BindableFonts list, and maps a
 * FontFamily back to its name. Convert returns the list entry rather than a FontFamily. The static
 * Instance builds its list from the installed system fonts when the type is first used.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Styles
{
    public class FontNameToFontFamilyConverter : IValueConverter
    {
        private BindableFonts _fonts;
        public FontNameToFontFamilyConverter(BindableFonts supportedFonts)
        {
            Fonts = supportedFonts;
        }

        public BindableFonts Fonts
        {
            get { return _fonts; }
            set { _fonts = value; }
        }

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Unset, null, non-string and empty inputs all give null.
            if (value == DependencyProperty.UnsetValue || string.IsNullOrEmpty(value as string))
                return null;

            // The match ignores case, so "arial" finds the entry named "Arial". A name that is not
            // in the list gives null.
            return Fonts.FirstOrDefault(f => (value as string).Equals(f.Name, StringComparison.InvariantCultureIgnoreCase));
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Entries of the supported fonts give their name; anything else but a FontFamily converts back to an empty name, not null.
            if (value == DependencyProperty.UnsetValue ||  !(value is FontFamily))
                return Fonts.Where(f => Equals(f, value)).Select(f => f.Name).FirstOrDefault() ?? string.Empty;
                
            // A FontFamily gives back its Source, which is the same string BindableFont.Name
            // reports.
            return (value as FontFamily).Source;
        }

        public static FontNameToFontFamilyConverter Instance = new FontNameToFontFamilyConverter(new BindableFonts());

    }

}
