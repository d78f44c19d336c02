/*
 * Animates a Thickness from one value to another, bending progress through an optional IFunc.
 * GetCurrentValueCore picks From and To, or falls back to the values the animation system
 * supplies, and then GetFunctionValue interpolates all four sides with the same progress. ToLeft,
 * ToRight, ToTop and ToBottom each rewrite one side of the nullable To, starting from an all-zero
 * Thickness when To is null.
 */
namespace Prism.Dravovex.Animations
{
	using System.Windows;
	using System.Windows.Media.Animation;
	using System;

	using Prism.Dravovex.Functions;
	using Prism.Dravovex;

	/// <summary>
	/// แอนนิเมชั่นขอเส้นรอบวง(Thickness) จาก A->B 
	/// </summary>
	public class fThicknessAnimation : ThicknessAnimation
	{
		#region DependencyProperties

		/// <summary>
		/// Defaults of 0 plus change-only callbacks mean that setting a side to 0 on a new
		/// animation does not touch To.
		/// </summary>
		public static readonly DependencyProperty ToLeftProperty =
			DependencyProperty.Register("ToLeft", typeof(double), typeof(fThicknessAnimation), new PropertyMetadata((double)0, ToLeftPropertyChanged));

		public static readonly DependencyProperty ToRightProperty =
			DependencyProperty.Register("ToRight", typeof(double), typeof(fThicknessAnimation), new PropertyMetadata((double)0, ToRightPropertyChanged));

		public static readonly DependencyProperty ToTopProperty =
			DependencyProperty.Register("ToTop", typeof(double), typeof(fThicknessAnimation), new PropertyMetadata((double)0, ToTopPropertyChanged));

		public static readonly DependencyProperty ToBottomProperty =
			DependencyProperty.Register("ToBottom", typeof(double), typeof(fThicknessAnimation), new PropertyMetadata((double)0, ToBottomPropertyChanged));

		/// <summary>
		/// Tag is a plain field, not a dependency property, so CreateInstanceCore copies it
		/// explicitly into clones.
		/// </summary>
		private object _tag;
		#endregion //DependencyProperties

		#region Ctor

		public fThicknessAnimation(Thickness from, Thickness to, int ticks, IFunc function)
			: this(from, to, ticks)
		{
			Function = function;
		}

		public fThicknessAnimation(Thickness from, Thickness to, int ticks)
			: this()
		{
			From = from;
			To = to;
			TotalTicks = ticks;
		}

		public fThicknessAnimation(Thickness from, Thickness to, double msDuration, IFunc function)
			: this(from, to, msDuration)
		{
			Function = function;
		}

		public fThicknessAnimation(Thickness from, Thickness to, double msDuration)
			: this()
		{
			From = from;
			To = to;
			Duration = new Duration(TimeSpan.FromMilliseconds(msDuration));
		}

		/// <summary>
		/// Every constructor chains here. It marks the animation additive and cumulative and holds
		/// the final value once the clock ends (FillBehavior.HoldEnd).
		/// </summary>
		public fThicknessAnimation()
		{
			SetValue(IsAdditiveProperty, true);
			SetValue(IsCumulativeProperty, true);
			SetValue(Timeline.FillBehaviorProperty, FillBehavior.HoldEnd);
		}

		#endregion //Ctor

		#region Properties

		/// <summary>
		/// Copies To (or zero when it is null), replaces the top side and stores the result back.
		/// With To (1,2,3,4), ToTop = 9 gives (1,9,3,4).
		/// </summary>
		private static void ToTopPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			fThicknessAnimation animation = d as fThicknessAnimation;
			Thickness t = animation.To ?? default(Thickness);
			t.Top = (double)e.NewValue;
			animation.To = t;
		}
		private static void ToRightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			fThicknessAnimation animation = d as fThicknessAnimation;
			Thickness t = animation.To ?? default(Thickness);
			t.Right = (double)e.NewValue;
			animation.To = t;
		}
		private static void ToLeftPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			fThicknessAnimation animation = d as fThicknessAnimation;
			Thickness t = animation.To ?? default(Thickness);
			t.Left = (double)e.NewValue;
			animation.To = t;
		}
		private static void ToBottomPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			fThicknessAnimation animation = d as fThicknessAnimation;
			Thickness t = animation.To ?? default(Thickness);
			t.Bottom = (double)e.NewValue;
			animation.To = t;
		}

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

		/// <summary>
		/// Tick mode is reported when TotalTicks is above -1. The count itself is stored through
		/// DPS.TotalTicksProperty.
		/// </summary>
		public bool IsTickBased
		{
			get { return TotalTicks > -1; }
		}

		public int TotalTicks
		{
			get { return (int)GetValue(DPS.TotalTicksProperty); }
			set { SetValue(DPS.TotalTicksProperty, value); }
		}

		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}

		public IFunc Function
		{
			get { return GetValue(DPS.FunctionProperty) as IFunc; }
			set { SetValue(DPS.FunctionProperty, value); }
		}

		#endregion //Properties

		/// <summary>
		/// Each side is computed as start + progress × (end − start), with no clamping. A function
		/// returning values outside 0 to 1 therefore overshoots or undershoots. For start
		/// (0,0,0,0), end (20,10,0,0) and progress 0.5, the result is (10,5,0,0).
		/// </summary>
		private Thickness GetFunctionValue(AnimationClock clock, Thickness start, Thickness end)
		{
			IFunc function = Function;

			double animProgress;
			if (function == null)
			{
				// With no easing function the progress is used as it is, giving a linear value.
				animProgress = clock.CurrentProgress.Value;
			}
			else
			{
				animProgress = function.GetValue(clock.CurrentProgress.Value);
			}

			Thickness val = new Thickness(start.Left + (end.Left - start.Left) * animProgress,
	start.Top + (animProgress * (end.Top - start.Top)),
	start.Right + (animProgress * (end.Right - start.Right)),
	start.Bottom + (animProgress * (end.Bottom - start.Bottom)));

			return val;
		}

		/// <summary>
		/// From and To take precedence over the supplied defaults when they are set. A Duration
		/// without a TimeSpan, or a clock with no current time, returns the start value unchanged
		/// instead of interpolating.
		/// </summary>
		protected override Thickness GetCurrentValueCore(Thickness defaultOriginValue, Thickness defaultDestinationValue, AnimationClock clock)
		{
			Thickness from = From != null ? From.Value : defaultOriginValue;
			Thickness to = To != null ? To.Value : defaultDestinationValue;


			if (!clock.Timeline.Duration.HasTimeSpan || !clock.CurrentTime.HasValue)
			{
				return from;
			}

			Thickness val = GetFunctionValue(clock, from, to);

			return val;
		}

		/// <summary>
		/// Creates a modifiable clone (deep copy) of the <see cref="T:System.Windows.Media.Animation.ThicknessAnimation" /> using its current values.
		/// </summary>
		protected override System.Windows.Freezable CreateInstanceCore()
		{
			// Supplies the empty instance that Freezable cloning then fills with dependency
			// property values. It also carries over the plain _tag field, which that cloning does
			// not copy.
			return new fThicknessAnimation() { _tag = _tag };
		}
	}
}
