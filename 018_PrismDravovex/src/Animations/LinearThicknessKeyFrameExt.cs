/*
 * Lets a linear thickness key frame be set one side at a time, for example from markup. Each of
 * the four double properties Left, Right, Top and Bottom has a change callback that rewrites only
 * that side of the frame's Value and keeps the other three. The sync runs one way only, so setting
 * Value directly does not update these properties.
 */
namespace Prism.Dravovex.Animations
{
	using System.Windows;
	using System.Windows.Media.Animation;

	public class LinearThicknessKeyFrameExt : LinearThicknessKeyFrame
	{
		#region DependencyProperties

		/// <summary>
		/// All four registrations default to 0, and a callback fires only when the value changes.
		/// Setting a side to the value it already holds (0 on a new frame) therefore leaves Value
		/// as it is.
		/// </summary>
		public static readonly DependencyProperty LeftProperty =
			DependencyProperty.Register("Left", typeof(double), typeof(LinearThicknessKeyFrameExt), new PropertyMetadata((double)0, LeftProparyChanged));

		public static readonly DependencyProperty RightProperty =
			DependencyProperty.Register("Right", typeof(double), typeof(LinearThicknessKeyFrameExt), new PropertyMetadata((double)0, RightProparyChanged));

		public static readonly DependencyProperty TopProperty =
			DependencyProperty.Register("Top", typeof(double), typeof(LinearThicknessKeyFrameExt), new PropertyMetadata((double)0, TopProparyChanged));

		public static readonly DependencyProperty BottomProperty =
			DependencyProperty.Register("Bottom", typeof(double), typeof(LinearThicknessKeyFrameExt), new PropertyMetadata((double)0, BottomProparyChanged));
		#endregion

		#region Properties
		/// <summary>
		/// Thickness is a struct, so the callback copies Value, changes the copy and assigns it
		/// back. With Value (1,2,3,4), Top = 9 gives (1,9,3,4).
		/// </summary>
		private static void TopProparyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LinearThicknessKeyFrameExt frame = d as LinearThicknessKeyFrameExt;
			Thickness t = frame.Value;
			t.Top = (double)e.NewValue;
			frame.Value = t;
		}
		private static void RightProparyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LinearThicknessKeyFrameExt frame = d as LinearThicknessKeyFrameExt;
			Thickness t = frame.Value;
			t.Right = (double)e.NewValue;
			frame.Value = t;
		}
		private static void LeftProparyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LinearThicknessKeyFrameExt frame = d as LinearThicknessKeyFrameExt;
			Thickness t = frame.Value;
			t.Left = (double)e.NewValue;
			frame.Value = t;
		}
		private static void BottomProparyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LinearThicknessKeyFrameExt frame = d as LinearThicknessKeyFrameExt;
			Thickness t = frame.Value;
			t.Bottom = (double)e.NewValue;
			frame.Value = t;
		}

		public double Top
		{
			get { return (double)GetValue(TopProperty); }
			set { SetValue(TopProperty, value); }
		}

		public double Bottom
		{
			get { return (double)GetValue(BottomProperty); }
			set { SetValue(BottomProperty, value); }
		}

		public double Left
		{
			get { return (double)GetValue(LeftProperty); }
			set { SetValue(LeftProperty, value); }
		}

		public double Right
		{
			get { return (double)GetValue(RightProperty); }
			set { SetValue(RightProperty, value); }
		}
		#endregion
	}
}
