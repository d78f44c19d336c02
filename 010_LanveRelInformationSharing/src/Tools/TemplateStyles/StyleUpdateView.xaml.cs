/*
 * Runs a floating WPF dialog that edits the text styles of three areas (header, body and values)
 * and a theme color, all held in one NamedStyles object. Each edit is previewed through two
 * callbacks supplied by the host. LoadView must run first: it stores the styles and both
 * callbacks, and keeps a clone as the baseline for Cancel. TriggerAfterShown then fills the font
 * combos and sets _wasInitialized, so the combo handlers ignore the selection events raised while
 * filling. Font, size and template edits change _namedStyles in place, send it to the style
 * callback and enable btnApply, which marks unapplied changes; Apply, OK and Cancel each settle
 * those changes differently.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES.Views;
using System.Windows.Controls.Primitives;
using LanveRel.GridServices;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Tools.TemplateStyles
{
    public partial class StyleUpdateView : FloatingWpfView
    {
        private const string NO_FRAME_AVAILABLE = "Unavailable...";

        /// <summary>
        /// The live styles being edited, shared by every handler. The style callback receives this
        /// same instance, not a copy, so edits reach the host as soon as it is called.
        /// </summary>
        private NamedStyles _namedStyles;
        /// <summary>
        /// Snapshot of _namedStyles taken at load time and again at each Apply. Cancel sends this
        /// back to the host to undo everything since that point.
        /// </summary>
        private NamedStyles _namedStylesOriginal;
        private NamedStyleUpdatedDelegate _applyUpdate;
        private ThemeUpdatedDelegate _applyThemeUpdate;
        /// <summary>
        /// Stays false until the font combos are filled in TriggerAfterShown. Filling them sets
        /// ItemsSource and SelectedIndex, which raise SelectionChanged, and the combo handlers
        /// return early on those events so the setup does not count as a user edit.
        /// </summary>
        private bool _wasInitialized;

        int[] FONT_SIZES = new int[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

        public StyleUpdateView()
            : base()
        {
            InitializeComponent();
        }

        public StyleUpdateView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            // The frame type is set before InitializeComponent, so it is already in place when the
            // XAML content is built.
            this.FloatingFrameType = Prism.Runtime.AES.FloatingFrameType.System;
            InitializeComponent();
        }

        /// <summary>
        /// Expects exactly three arguments in order: the NamedStyles to edit, the style-update
        /// callback and the theme-update callback. Any other count, or a wrong type in either of
        /// the first two slots, throws ArgumentException. The wait cursor is put back to the arrow
        /// before every throw and before the normal return, so a failed load does not leave the
        /// busy cursor showing.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            Cursor = Cursors.Wait;

            if (args.Length == 3)
            {
                if (!(args[0] is NamedStyles))
                {
                    Cursor = Cursors.Arrow;

                    throw new ArgumentException("No Named Style recieved for Update named styles view");
                }

                if (!(args[1] is NamedStyleUpdatedDelegate))
                {
                    Cursor = Cursors.Arrow;

                    throw new ArgumentException("No cUpdate callbak recieved for Update named styles view");
                }

                _namedStyles = (NamedStyles)args[0];
                // Clone so that later edits to _namedStyles do not change the Cancel baseline.
                _namedStylesOriginal = _namedStyles.Clone();

                _applyUpdate = (NamedStyleUpdatedDelegate)args[1];
                _applyThemeUpdate = (ThemeUpdatedDelegate)args[2];
            }
            else
            {
                Cursor = Cursors.Arrow;

                throw new ArgumentException("Not a valid number of arguments recieved for Update named styles view");
            }

            Cursor = Cursors.Arrow;

            return base.LoadView(args);
        }

        public override void TriggerAfterShown()
        {
            base.TriggerAfterShown();

            // The combos are filled here rather than in LoadView. The selections they get rely on
            // _namedStyles, which LoadView sets, and the selection events they raise are skipped
            // because _wasInitialized is still false.
            PopulateFontCombos();

            _wasInitialized = true;
        }

        private void PopulateTemplates()
        { }

        /// <summary>
        /// Scans the combo items in order and selects the first FontFamily whose Source equals the
        /// System.Drawing font name, for example "Arial" selects the Arial entry. If no item
        /// matches, the selection is left as it was.
        /// </summary>
        private void SetSelectedFont(ComboBox cmb, System.Drawing.Font font)
        {
            for (int i = 0; i < cmb.Items.Count; i++)
            {
                if ((cmb.Items[i] as FontFamily).Source.Equals(font.Name))
                {
                    cmb.SelectedIndex = i;

                    return;
                }
            }
        }

        private void PopulateFontCombos()
        {
            ComboBox head = comboHeaderFont;
            ComboBox body = comboBodyFont;
            ComboBox values = comboValuesFont;
            var fontFamilies = Fonts.SystemFontFamilies;

            // All three combos share one font collection. Each keeps its own SelectedIndex.
            head.ItemsSource = body.ItemsSource = values.ItemsSource = fontFamilies;

            var headFont = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style.TextFont;
            var bodyFont = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style.TextFont;
            var valuesFont = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style.TextFont;

            SetSelectedFont(comboHeaderFont, headFont);
            SetSelectedFont(comboBodyFont, bodyFont);
            SetSelectedFont(comboValuesFont, valuesFont);
        }

        /// <summary>
        /// Sends the theme color first and then the styles. The styles go out as a clone, so the
        /// host gets its own copy rather than a reference to the instance passed in. Nothing is
        /// sent unless both callbacks are set.
        /// </summary>
        private void UpdateThemeAndStyles(NamedStyles namedStyles)
        {
            if (_applyUpdate != null && _applyThemeUpdate != null)
            {
                NamedStyles tempNamedStyles = namedStyles.Clone();

                _applyThemeUpdate(namedStyles.ThemeColor);
                _applyUpdate(tempNamedStyles);
            }
        }

        /// <summary>
        /// ORs the flag into the current style mask. For example, Regular (0) | Bold (1) gives Bold
        /// (1). The Font(Font, FontStyle) constructor keeps the family and size, so only the style
        /// changes.
        /// </summary>
        private void FontAddStyle(System.Drawing.FontStyle fontStyle, LanveRel.GridServices.Style currentStyle)
        {
            currentStyle.TextFont = new System.Drawing.Font(currentStyle.TextFont, currentStyle.TextFont.Style | fontStyle);

            UpdateControlChange();
        }

        private void FontRemoveStyle(System.Drawing.FontStyle fontStyle, LanveRel.GridServices.Style currentStyle)
        {
            // Returns early when the flag is not set. The subtraction below is then only reached
            // when the bit is present, so it acts as clearing that one bit.
            if ((currentStyle.TextFont.Style & fontStyle) == System.Drawing.FontStyle.Regular)
            {
                return;
            }

            // With the bit known to be set, subtracting clears it. For example, Bold|Italic
            // (1+2=3) minus Bold (1) leaves Italic (2).
            currentStyle.TextFont = new System.Drawing.Font(currentStyle.TextFont, (System.Drawing.FontStyle)(currentStyle.TextFont.Style - fontStyle));

            UpdateControlChange();
        }

        /// <summary>
        /// Shared tail of every font change: previews the live styles through the host callback and
        /// enables Apply to mark a pending change.
        /// </summary>
        private void UpdateControlChange()
        {
            _applyUpdate(_namedStyles);

            this.btnApply.IsEnabled = true;
        }

        private void UpdateTheme()
        { _applyThemeUpdate(_namedStyles.ThemeColor); }

        /// <summary>
        /// OK with pending changes resends the current styles through UpdateThemeAndStyles. This
        /// includes the theme color, which no other path here sends together with the styles. If
        /// there are no pending changes, the window just closes.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (btnApply.IsEnabled)
            {
                UpdateThemeAndStyles(_namedStyles);
            }

            this.Close();
        }

        /// <summary>
        /// Cancel with pending changes pushes the last baseline (from load or the last Apply) back
        /// to the host. This undoes previewed edits made since then.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (btnApply.IsEnabled)
            {
                UpdateThemeAndStyles(_namedStylesOriginal);
            }

            this.Close();
        }

        /// <summary>
        /// Apply sends nothing to the host, because each edit was already previewed. It only clears
        /// the pending flag and moves the Cancel baseline to a fresh clone of the current styles.
        /// </summary>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            btnApply.IsEnabled = false;
            _namedStylesOriginal = _namedStyles.Clone();
        }

        /// <summary>
        /// Reads a template from the clicked button's visual content. The button's Content must be
        /// a Canvas whose first three children are the header, body and values canvases.
        /// </summary>
        private void btnTemplate_Click(object sender, RoutedEventArgs e)
        {
            Button item = sender as Button;
            Canvas canvas = (item.Content as Canvas);
            Canvas headerCanvas = ((canvas.Children[0] as Canvas));
            Canvas bodyCanvas = ((canvas.Children[1] as Canvas));
            Canvas valuesCanvas = ((canvas.Children[2] as Canvas));

            // The theme color comes from the second gradient stop of the button background. The
            // header, body and values colors come from the rectangle at index 0, 1 and 2 of their
            // own canvas.
            System.Windows.Media.Color themeColor = (item.Background as GradientBrush).GradientStops[1].Color;
            System.Windows.Media.Color headerColor = ((((headerCanvas.Children[0] as Rectangle)).Fill as SolidColorBrush).Color);
            System.Windows.Media.Color bodyColor = ((((bodyCanvas.Children[1] as Rectangle)).Fill as SolidColorBrush).Color);
            System.Windows.Media.Color valuesColor = ((((valuesCanvas.Children[2] as Rectangle)).Fill as SolidColorBrush).Color);

            // Converts the WPF color to System.Drawing by copying its A, R, G and B bytes one for
            // one.
            _namedStyles.ThemeColor = System.Drawing.Color.FromArgb(themeColor.A, themeColor.R, themeColor.G, themeColor.B);
            _applyThemeUpdate(_namedStyles.ThemeColor);

            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style.BackColor = System.Drawing.Color.FromArgb(headerColor.A, headerColor.R, headerColor.G, headerColor.B);
            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style.BackColor = System.Drawing.Color.FromArgb(bodyColor.A, bodyColor.R, bodyColor.G, bodyColor.B);
            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style.BackColor = System.Drawing.Color.FromArgb(valuesColor.A, valuesColor.R, valuesColor.G, valuesColor.B);

            // The theme color was already sent above. The three back colors reach the host through
            // this style callback.
            _applyUpdate(_namedStyles);
            this.btnApply.IsEnabled = true;
        }

        /// <summary>
        /// Unchecking the other two buttons keeps header alignment exclusive. Setting IsChecked to
        /// false raises their Unchecked event, not Checked, so their alignment handlers do not run
        /// again.
        /// </summary>
        private void btnHeaderAlignLeft_Checked(object sender, RoutedEventArgs e)
        {
            // Alignment changes are sent straight to the style callback without touching btnApply.
            this.btnHeaderAlignRight.IsChecked = this.btnHeaderAlignCenter.IsChecked = false;

            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            _applyUpdate(_namedStyles);
        }

        private void btnHeaderAlignRight_Checked(object sender, RoutedEventArgs e)
        {
            this.btnHeaderAlignLeft.IsChecked = this.btnHeaderAlignCenter.IsChecked = false;

            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            _applyUpdate(_namedStyles);
        }

        private void btnHeaderAlignCenter_Checked(object sender, RoutedEventArgs e)
        {
            this.btnHeaderAlignRight.IsChecked = this.btnHeaderAlignLeft.IsChecked = false;

            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            _applyUpdate(_namedStyles);
        }

        /// <summary>
        /// The toggle's new state decides the change: checked adds the Bold flag and unchecked
        /// removes it. This pattern repeats for every bold, italic and underline toggle in the
        /// three areas.
        /// </summary>
        private void btnHeaderBold_Click(object sender, RoutedEventArgs e)
        {
            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style;

            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value)
                FontAddStyle(System.Drawing.FontStyle.Bold, currentStyle);

            else
                FontRemoveStyle(System.Drawing.FontStyle.Bold, currentStyle);
        }

        private void btnHeaderItalic_Click(object sender, RoutedEventArgs e)
        {
            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style;

            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value)
                FontAddStyle(System.Drawing.FontStyle.Italic, currentStyle);

            else
                FontRemoveStyle(System.Drawing.FontStyle.Italic, currentStyle);
        }

        private void btnHeaderUnderline_Click(object sender, RoutedEventArgs e)
        {
            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style;

            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value)
                FontAddStyle(System.Drawing.FontStyle.Underline, currentStyle);

            else
                FontRemoveStyle(System.Drawing.FontStyle.Underline, currentStyle);
        }

        private void fontSizeHeaderPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_wasInitialized)
            {
                return;
            }

            // The selected item is a ComboBoxItem whose Content is the size text. For example,
            // "14" is parsed to 14f and used as the new size.
            float fontSize = float.Parse((string)((fontSizeHeaderPicker.SelectedValue as System.Windows.Controls.ComboBoxItem).Content));

            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style;

            // A new Font keeps the family and the style flags and changes only the size.
            currentStyle.TextFont = new System.Drawing.Font(currentStyle.TextFont.FontFamily, fontSize, currentStyle.TextFont.Style);

            UpdateControlChange();
        }



        /// <summary>
        /// Same exclusive pattern as the header alignment buttons, applied to the body style.
        /// </summary>
        private void btnBodyAlignLeft_Checked(object sender, RoutedEventArgs e)
        {
            this.btnBodyAlignRight.IsChecked = this.btnBodyAlignCenter.IsChecked = false;

            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            _applyUpdate(_namedStyles);
        }

        private void btnBodyAlignCenter_Checked(object sender, RoutedEventArgs e)
        {
            this.btnBodyAlignRight.IsChecked = this.btnBodyAlignLeft.IsChecked = false;

            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            _applyUpdate(_namedStyles);
        }

        private void btnBodyAlignRight_Checked(object sender, RoutedEventArgs e)
        {
            this.btnBodyAlignLeft.IsChecked = this.btnBodyAlignCenter.IsChecked = false;

            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            _applyUpdate(_namedStyles);
        }

        private void btnBodyBold_Click(object sender, RoutedEventArgs e)
        {
            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style;

            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value)
                FontAddStyle(System.Drawing.FontStyle.Bold, currentStyle);

            else
                FontRemoveStyle(System.Drawing.FontStyle.Bold, currentStyle);
        }

        private void btnBodyUnderline_Click(object sender, RoutedEventArgs e)
        {
            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style;

            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value)
                FontAddStyle(System.Drawing.FontStyle.Underline, currentStyle);

            else
                FontRemoveStyle(System.Drawing.FontStyle.Underline, currentStyle);
        }

        private void btnBodyItalic_Click(object sender, RoutedEventArgs e)
        {
            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style;

            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value)
                FontAddStyle(System.Drawing.FontStyle.Italic, currentStyle);

            else
                FontRemoveStyle(System.Drawing.FontStyle.Italic, currentStyle);
        }

        /// <summary>
        /// Same size handling as the header picker, applied to the body style. Selection events
        /// before initialization are ignored.
        /// </summary>
        private void fontSizeBodyPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_wasInitialized)
            {
                return;
            }

            float fontSize = float.Parse((string)((fontSizeBodyPicker.SelectedValue as System.Windows.Controls.ComboBoxItem).Content));

            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style;

            currentStyle.TextFont = new System.Drawing.Font(currentStyle.TextFont.FontFamily, fontSize, currentStyle.TextFont.Style);

            UpdateControlChange();
        }



        /// <summary>
        /// Values-area alignment, using the same exclusive pattern as the header and body buttons.
        /// </summary>
        private void btnValuesAlignLeft_Checked(object sender, RoutedEventArgs e)
        {
            this.btnValuesAlignRight.IsChecked = this.btnValuesAlignCenter.IsChecked = false;

            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            _applyUpdate(_namedStyles);
        }

        private void btnValuesAlignCenter_Checked(object sender, RoutedEventArgs e)
        {
            this.btnValuesAlignRight.IsChecked = this.btnValuesAlignLeft.IsChecked = false;

            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            _applyUpdate(_namedStyles);
        }

        private void btnValuesAlignRight_Checked(object sender, RoutedEventArgs e)
        {
            this.btnValuesAlignCenter.IsChecked = this.btnValuesAlignLeft.IsChecked = false;

            _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            _applyUpdate(_namedStyles);
        }

        private void btnValuesBold_Click(object sender, RoutedEventArgs e)
        {
            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style;

            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value)
                FontAddStyle(System.Drawing.FontStyle.Bold, currentStyle);

            else
                FontRemoveStyle(System.Drawing.FontStyle.Bold, currentStyle);
        }

        private void btnValuesItalic_Click(object sender, RoutedEventArgs e)
        {
            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style;

            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value)
                FontAddStyle(System.Drawing.FontStyle.Italic, currentStyle);

            else
                FontRemoveStyle(System.Drawing.FontStyle.Italic, currentStyle);
        }

        private void btnValuesUnderline_Click(object sender, RoutedEventArgs e)
        {
            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style;

            if ((sender as System.Windows.Controls.Primitives.ToggleButton).IsChecked.Value)
                FontAddStyle(System.Drawing.FontStyle.Underline, currentStyle);

            else
                FontRemoveStyle(System.Drawing.FontStyle.Underline, currentStyle);
        }

        /// <summary>
        /// Same size handling as the other pickers, applied to the values style.
        /// </summary>
        private void fontSizeValuesPicker_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_wasInitialized)
            {
                return;
            }

            float fontSize = float.Parse((string)((fontSizeValuesPicker.SelectedValue as System.Windows.Controls.ComboBoxItem).Content));

            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style;

            currentStyle.TextFont = new System.Drawing.Font(currentStyle.TextFont.FontFamily, fontSize, currentStyle.TextFont.Style);

            UpdateControlChange();
        }



        /// <summary>
        /// The selected item is a FontFamily from the system list. Its Source name builds the new
        /// Font, and the size and style flags are kept. Events raised while TriggerAfterShown fills
        /// the combos are skipped by the _wasInitialized check.
        /// </summary>
        private void comboHeaderFont_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_wasInitialized)
                return;

            string fontFamily = ((FontFamily)(sender as ComboBox).SelectedValue).Source;

            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.HEADER].Style;

            currentStyle.TextFont = new System.Drawing.Font(fontFamily, currentStyle.TextFont.Size, currentStyle.TextFont.Style);

            UpdateControlChange();
        }

        /// <summary>
        /// Body counterpart of the header font handler. It swaps only the family.
        /// </summary>
        private void comboBodyFont_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_wasInitialized)
                return;

            string fontFamily = ((FontFamily)(sender as ComboBox).SelectedValue).Source;

            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.BODY].Style;

            currentStyle.TextFont = new System.Drawing.Font(fontFamily, currentStyle.TextFont.Size, currentStyle.TextFont.Style);

            UpdateControlChange();
        }

        /// <summary>
        /// Values counterpart of the header font handler. It also enables Apply through
        /// UpdateControlChange.
        /// </summary>
        private void comboValuesFont_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_wasInitialized)
                return;

            string fontFamily = ((FontFamily)(sender as ComboBox).SelectedValue).Source;

            var currentStyle = _namedStyles[NamedStyle.AVAILBLE_STYLE_TYPES.VALUES].Style;

            currentStyle.TextFont = new System.Drawing.Font(fontFamily, currentStyle.TextFont.Size, currentStyle.TextFont.Style);

            UpdateControlChange();
        }
    }
}
