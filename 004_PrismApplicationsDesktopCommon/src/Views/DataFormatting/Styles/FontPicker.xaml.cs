/*
 * A font picker control that holds a list of BindableFont entries and the currently selected one.
 * Whenever the Fonts property gets a new value, Selected is reset to the first entry, or to null.
 * BindableFonts fills itself with the system font families when it is constructed. BindableFont
 * wraps a FontFamily and exposes its Source as Name. The default value in the metadata is one
 * BindableFonts object shared by every FontPicker. WPF does not call the change callback for that
 * default value, so Selected stays null until Fonts is set explicitly.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Styles
{
    /// <summary>
    /// Interaction logic for FontPicker.xaml
    /// </summary>
    public partial class FontPicker : UserControl
    {
        public FontPicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The property is registered as "Fonts" and exposed through the Fonts and Colors wrappers; bindings
        /// in markup must use the name "Fonts".
        /// </summary>
        public static readonly DependencyProperty FontsProeprty =
            DependencyProperty.Register("Fonts", typeof(BindableFonts), typeof(FontPicker), new PropertyMetadata(new BindableFonts(), Fonts_Changed));

        /// <summary>
        /// This is the same DependencyProperty object as FontsProeprty, not a second registration,
        /// so either field can be used.
        /// </summary>
        public static readonly DependencyProperty FontsProperty = FontsProeprty;

        private static void Fonts_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null value also fails this test and clears the selection. An empty list clears it
            // too, through FirstOrDefault below.
            if (!(e.NewValue is BindableFonts))
            {
                (d as FontPicker).Selected = null;
                return;
            }

            (d as FontPicker).Selected = (e.NewValue as BindableFonts).FirstOrDefault();
        }

        public BindableFonts Colors
        {
            get { return (BindableFonts)GetValue(FontsProeprty); }
            set { SetValue(FontsProeprty, value); }
        }

        public BindableFonts Fonts
        {
            get { return (BindableFonts)GetValue(FontsProperty); }
            set { SetValue(FontsProperty, value); }
        }

        public static readonly DependencyProperty SelectedProperty =
            DependencyProperty.Register("Selected", typeof(BindableFont), typeof(FontPicker));

        public BindableFont Selected
        {
            get { return (BindableFont)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }
    }

    public class BindableFonts : Runtime.Base.ObjectModel.BindableCollection<BindableFont>
    {
        public BindableFonts()
        {
            // The system font families are copied into a list once, so the collection does not
            // change if fonts are installed later.
            System.Windows.Media.Fonts.SystemFontFamilies.ToList().ForEach(f => this.Add(new BindableFont(f)));
        }
    }

    public class BindableFont : Runtime.Base.ObjectModel.BindableObject
    {
        private FontFamily _font;

        public BindableFont(FontFamily font)
            : base(Runtime.Base.ObjectModel.ThreadContextType.None)
        {
            Font = font;
        }

        public FontFamily Font
        {
            get { return _font; }
            // Name is raised together with Font because Name is computed from Font.
            set { UpdateOnChangeAndRaise(ref _font, value, "Font", "Name"); }
        }

        public string Name
        {
            get
            {
                // A missing font gives an empty name instead of null.
                if (Font == null)
                    return string.Empty;
                return Font.Source;
            }
        }
    }
}
