/*
 * Draws one digit by filling named shapes from the XAML with one of two brushes. Setting Digit
 * runs Digit_ValueChanged, which passes the value to SetValue(int). That method chooses a brush
 * for each of the seven d_ shapes and sets the visibility of s_u and s_l, for digits 0 to 9 and
 * for -1.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LanveRel.Abacus.UI.Diagram.Controls
{
	///<summary>
	/// StopClockDigit class.
	///</summary>
	public partial class StopClockDigit : UserControl
	{
		#region ID

		private const string ID = "StopClockDigit";

        #endregion

        #region CTORS 
        /// <summary>
        /// Default constructor.
        /// </summary>
        public StopClockDigit() 
        {
            InitializeComponent();
        }
		#endregion

        #region STATICS 
        
        /// <summary>
        /// The default of -2 lies outside -1 to 9, and the callback runs only on an actual change.
        /// Until Digit is first set to a different value, the shapes keep their XAML fills.
        /// </summary>
        public static readonly DependencyProperty DigitProperty = DependencyProperty.Register("Digit", typeof(int), typeof(StopClockDigit),
            new PropertyMetadata(-2, new PropertyChangedCallback(Digit_ValueChanged)));

        /// <summary>
        /// Both brushes use the same color and differ only in alpha. BrightBrush has alpha 20 out
        /// of 255 and DarkBrush is fully opaque, so BrightBrush shapes look faint and DarkBrush
        /// shapes stand out.
        /// </summary>
        private readonly Brush BrightBrush = new SolidColorBrush(Color.FromArgb(20, 10, 24, 27));
        private readonly Brush DarkBrush = new SolidColorBrush(Color.FromArgb(255, 10, 24, 27));

        private static void Digit_ValueChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                (d as StopClockDigit).SetValue((int)e.NewValue);
            }
        }

        #endregion 

        #region PROPERTIES 

        public int Digit
        {
            get { return (int)GetValue(DigitProperty); }
            set { SetValue(DigitProperty, value); }
        }
       
        #endregion #PROPERTIES

        #region FUNCTIONS 
        /// <summary>
        /// This overload sits beside DependencyObject.SetValue, and calling it directly redraws the
        /// digit without changing Digit. For 7, d_u, d_ur and d_lr get DarkBrush while the other
        /// four d_ shapes get BrightBrush. For 8, all seven are dark.
        /// </summary>
        public void SetValue(int val)
        {
            switch (val)
            {
                // For -1, every d_ shape is faint and s_u and s_l are shown in DarkBrush. Every
                // other case hides those two shapes.
                case (-1) :
                    d_u.Fill = d_ur.Fill = d_lr.Fill = d_l.Fill = d_ll.Fill 
                        = d_ul.Fill = d_m.Fill = BrightBrush;
                    s_u.Visibility = s_l.Visibility = System.Windows.Visibility.Visible;
                    s_u.Fill = s_l.Fill = DarkBrush;
                    break;
                // For 0, every d_ shape is dark except d_m.
                case (0):
                    d_u.Fill = d_ur.Fill = d_lr.Fill = d_l.Fill = d_ll.Fill =
                        d_ul.Fill = DarkBrush;
                    d_m.Fill = BrightBrush;

                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
                case 1:
                    d_u.Fill = 
                        d_l.Fill = d_ll.Fill = d_ul.Fill = 
                        d_m.Fill = BrightBrush;
                    d_ur.Fill = d_lr.Fill = DarkBrush;

                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
                case 2:
                    d_u.Fill = d_ur.Fill = d_l.Fill = d_ll.Fill = 
                        d_m.Fill = DarkBrush;
                    d_ul.Fill = d_lr.Fill = BrightBrush;
                     
                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
                case 3:
                    d_u.Fill = d_ur.Fill = d_lr.Fill = d_l.Fill = d_m.Fill = DarkBrush;
                    d_ll.Fill = d_ul.Fill = BrightBrush;

                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
                case 4:
                    d_ur.Fill = d_lr.Fill = d_ul.Fill = d_m.Fill = DarkBrush;
                    d_u.Fill = d_ll.Fill = 
                        d_l.Fill = BrightBrush;
                        
                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
                case 5:
                    d_ur.Fill = d_ll.Fill = BrightBrush;
                    d_u.Fill = d_lr.Fill = d_l.Fill = d_ul.Fill = d_m.Fill = DarkBrush;

                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
                case 6:
                    d_u.Fill = d_ur.Fill = BrightBrush;
                    d_lr.Fill = d_l.Fill = d_ll.Fill = d_ul.Fill = d_m.Fill = DarkBrush;

                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
                case 7:
                    d_l.Fill = d_ll.Fill = d_ul.Fill = d_m.Fill = BrightBrush;
                    d_u.Fill = d_ur.Fill = d_lr.Fill = DarkBrush;

                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
                case 8:
                    d_u.Fill = d_ur.Fill = d_lr.Fill = d_l.Fill = d_ll.Fill = d_ul.Fill = d_m.Fill = DarkBrush;

                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
                case 9:
                    d_u.Fill = d_ur.Fill = d_lr.Fill = d_ul.Fill = d_m.Fill = DarkBrush;
                    d_l.Fill = d_ll.Fill = BrightBrush;

                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
                // Any value outside -1 to 9, including the -2 default, draws all seven d_ shapes
                // faint and hides s_u and s_l, which leaves the digit blank.
                default:
                    d_u.Fill = d_ur.Fill = d_lr.Fill = d_l.Fill = d_ll.Fill
                        = d_ul.Fill = d_m.Fill = BrightBrush;
                    s_u.Visibility = s_l.Visibility = Visibility.Hidden;
                    break;
            }

        }
        #endregion
        
    }
}
