/*
 * Extends the standard thickness animation so its target can be given side by side through ToLeft,
 * ToRight, ToTop and ToBottom. Each of these dependency properties has a callback that copies the
 * current To, swaps in one side and stores the result back, so the base animation runs with the
 * combined To. Setting To itself does not update the four side properties.
 */
namespace Prism.Dravovex.Animations
{
	using System.Windows;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Extended ThicknessAnimation to add Left, Right,Top and Bottom animation
	/// สำหรับการเคลื่อนที่ เป็นที่ต่างๆ ทีละด้าน
	/// </summary>
	public class ThicknessAnimationExt : ThicknessAnimation
	{
		#region DependencyProperties

		/// <summary>
		/// Defaults are 0 and callbacks fire only on change, so assigning 0 to a side of a new
		/// animation leaves To untouched, even when To is null.
		/// </summary>
		public static readonly DependencyProperty ToLeftProperty =
			DependencyProperty.Register("ToLeft", typeof(double), typeof(ThicknessAnimationExt), new PropertyMetadata((double)0, ToLeftPropertyChanged));

		public static readonly DependencyProperty ToRightProperty =
			DependencyProperty.Register("ToRight", typeof(double), typeof(ThicknessAnimationExt), new PropertyMetadata((double)0, ToRightPropertyChanged));

		public static readonly DependencyProperty ToTopProperty =
			DependencyProperty.Register("ToTop", typeof(double), typeof(ThicknessAnimationExt), new PropertyMetadata((double)0, ToTopPropertyChanged));

		public static readonly DependencyProperty ToBottomProperty =
			DependencyProperty.Register("ToBottom", typeof(double), typeof(ThicknessAnimationExt), new PropertyMetadata((double)0, ToBottomPropertyChanged));

		#endregion //DependencyProperties

		#region Ctor

		public ThicknessAnimationExt()
			: base()
		{

		}

		public ThicknessAnimationExt(Thickness from, Thickness to, Duration duration)
			: base(from, to, duration)
		{

		}

		public ThicknessAnimationExt(Thickness to, Duration duration)
			: base(to, duration)
		{

		}

		#endregion //Ctor

		#region Properties

		#region Update To Property
		/// <summary>
		/// To is nullable; when it is null the sides start from an all-zero Thickness. ToTop = 5 on
		/// a fresh animation yields To = (0,5,0,0), with Left, Right and Bottom at 0 rather than
		/// taken from the animated target.
		/// </summary>
		private static void ToTopPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ThicknessAnimationExt animation = d as ThicknessAnimationExt;
			Thickness t = animation.To ?? default(Thickness);
			t.Top = (double)e.NewValue;
			animation.To = t;
		}
		private static void ToRightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ThicknessAnimationExt animation = d as ThicknessAnimationExt;
			Thickness t = animation.To ?? default(Thickness);
			t.Right = (double)e.NewValue;
			animation.To = t;
		}
		private static void ToLeftPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ThicknessAnimationExt animation = d as ThicknessAnimationExt;
			Thickness t = animation.To ?? default(Thickness);
			t.Left = (double)e.NewValue;
			animation.To = t;
		}
		private static void ToBottomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ThicknessAnimationExt animation = d as ThicknessAnimationExt;
			Thickness t = animation.To ?? default(Thickness);
			t.Bottom = (double)e.NewValue;
			animation.To = t;
		}
		#endregion

		public double ToTop
		{
			get { return (double)GetValue(ToTopProperty); }
			set { SetValue(ToTopProperty, value); }
		}

		public double ToBottom
		{
			get { return (double)GetValue(ToBottomProperty); }
			set { SetValue(ToBottomProperty, value); }
		}

		public double ToLeft
		{
			get { return (double)GetValue(ToLeftProperty); }
			set { SetValue(ToLeftProperty, value); }
		}

		public double ToRight
		{
			get { return (double)GetValue(ToRightProperty); }
			set { SetValue(ToRightProperty, value); }
		}
		#endregion //Properties

		/// <summary>
		/// Freezable cloning asks this method for a blank instance of the same type, so copies stay
		/// ThicknessAnimationExt. Their property values are filled in afterwards by the base
		/// cloning.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			ThicknessAnimationExt am = new ThicknessAnimationExt();

			return am;
		}
	}
}
