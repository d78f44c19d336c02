namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Styles
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Lets the user pick one of the basic colors
    /// </summary>
    public partial class BasicColorPicker : UserControl
    {
        #region CTOR

        public BasicColorPicker()
        {
            InitializeComponent();

            // Each picker starts with its own color list and no selection
            SetCurrentValue(ColorsProperty, new BasicColors());
            ClearValue(SelectedProperty);
        }

        #endregion CTOR


        #region Dependency Properties

        /// <summary>
        /// Identifies the colors dependency property
        /// </summary>
        public static readonly DependencyProperty ColorsProperty =
            DependencyProperty.Register("Colors", typeof(BasicColors), typeof(BasicColorPicker), new PropertyMetadata(new BasicColors(), Colors_Changed));


         /// <summary>
        /// Identifies the selected color dependency property
        /// </summary>
        public static readonly DependencyProperty SelectedProperty =
            DependencyProperty.Register("Selected", typeof(BindableColor), typeof(BasicColorPicker), new PropertyMetadata(null, Selected_Chnaged));

        

        #region Dependency Properties Callbacks

        /// <summary>
        /// A new collection makes its first color the selection; a null collection clears it. First
        /// throws when the new collection is empty.
        /// </summary>
        private static void Colors_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // change the selected color 
            if (!(e.NewValue is BasicColors))
            {
                (d as BasicColorPicker).Selected = null;
            }
            else
            {
                // Update the selected property to first one
                (d as BasicColorPicker).Selected = (e.NewValue as BasicColors).First();
            }
        }

        #endregion


        #region Properties

        /// <summary>
        /// Gets or Sets the colors to pick from
        /// <para>Dependency property</para>
        /// </summary>
        public BasicColors Colors
        {
            get { return (BasicColors)GetValue(ColorsProperty); }
            set { SetValue(ColorsProperty, value); }
        }

        private static void Selected_Chnaged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A cleared selection leaves the color list as it is.
            if (e.NewValue == DependencyProperty.UnsetValue || e.NewValue == null)
            {
                return;
            }
            // A selected color that is not in the list yet is appended, compared by color value
            // only, so the picker can show it.
            if (!(d as BasicColorPicker).Colors.Any(c => c.Color == (e.NewValue as BindableColor).Color))
            {
                (d as BasicColorPicker).Colors.Add(e.NewValue as BindableColor);
            }
        }

        /// <summary>
        /// Gets or sets the selected value
        /// </summary>
        public BindableColor Selected
        {
            get { return (BindableColor)GetValue(SelectedProperty); }
            set { SetValue(SelectedProperty, value); }
        }
        #endregion

        #endregion
    }
}
