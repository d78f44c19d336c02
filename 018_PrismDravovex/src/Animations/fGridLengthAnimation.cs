/*
 * Animates a GridLength between the doubles From and To by turning clock state into a fraction,
 * passing it through an IFunc and scaling To - From by the result. Progress is elapsed
 * milliseconds over Duration. When TotalTicks is above -1, progress instead comes from a private
 * counter that each evaluation advances until it reaches TotalTicks, and at that point the clock
 * is sought to its end.
 */
namespace Prism.Dravovex.Animations
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Media.Animation;

	using Prism.Dravovex.Functions;

	/// <summary>
	/// แอนนิเมชั่นของความยาว(GridLength) จาก A->B 
	/// </summary>
	public class fGridLengthAnimation : AnimationTimeline
	{
		#region DependencyProperties

		public static readonly DependencyProperty ToProperty =
			DependencyProperty.Register("To", typeof(double), typeof(fGridLengthAnimation), new PropertyMetadata((double)(0)));

		public static readonly DependencyProperty FromProperty =
			DependencyProperty.Register("From", typeof(double), typeof(fGridLengthAnimation), new PropertyMetadata((double)(0)));

		/// <summary>
		/// Tag is kept in this plain field rather than a dependency property, so CreateInstanceCore
		/// copies it by hand.
		/// </summary>
		private object _tag;
		#endregion //DependencyProperties

		#region Ctor

		public fGridLengthAnimation(double from, double to, int ticks, IFunc function)
			: this(from, to, ticks)
		{
			Function = function;
		}

		public fGridLengthAnimation(double from, double to, int ticks)
			: this()
		{
			From = from;
			To = to;
			TotalTicks = ticks;
		}

		public fGridLengthAnimation(double from, double to, double msDuration, IFunc function)
			: this(from, to, msDuration)
		{
			Function = function;
			SetValue(AnimationTimeline.IsAdditiveProperty, false);
		}

		public fGridLengthAnimation(double from, double to, double msDuration)
			: this()
		{
			From = from;
			To = to;
			Duration = new Duration(TimeSpan.FromMilliseconds(msDuration));
		}

		/// <summary>
		/// Every constructor chains here. The value is not held after the clock ends
		/// (FillBehavior.Stop), and it is neither added to the base value nor accumulated across
		/// repeats.
		/// </summary>
		public fGridLengthAnimation()
		{
			SetValue(Timeline.FillBehaviorProperty, FillBehavior.Stop);
			SetValue(AnimationTimeline.IsAdditiveProperty, false);
			SetValue(AnimationTimeline.IsCumulativeProperty, false);
		}
		#endregion //Ctor

		#region Properties

		private int _currTick;
		private bool _requestToEnd;

		public double To
		{
			get { return ((double)GetValue(ToProperty)); }
			set { SetValue(ToProperty, value); }
		}

		public double From
		{
			get { return ((double)GetValue(FromProperty)); }
			set { SetValue(FromProperty, value); }
		}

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
		/// With no Function this returns 0, which holds the output at From for the whole run.
		/// </summary>
		private double GetFunctionValue(AnimationClock clock)
		{
			IFunc function = Function;

			if (function == null)
			{
				return 0;
			}

			double maxValue = clock.Timeline.Duration.TimeSpan.TotalMilliseconds;
			double currValue = clock.CurrentTime.Value.TotalMilliseconds;

			// Example with TotalTicks 4: successive calls read the counter as 0, 1, 2, 3 and 4,
			// giving fractions 0, 0.25, 0.5, 0.75 and 1. On the fifth call the counter equals
			// TotalTicks, so _requestToEnd is set and the clock jumps to the end of its Duration;
			// from then on the counter stays at 4.
			if (IsTickBased)
			{
				maxValue = TotalTicks;
				currValue = _currTick;

				if (_requestToEnd == false)
				{
					if (_currTick == TotalTicks)
					{
						_requestToEnd = true;
						clock.Controller.SeekAlignedToLastTick(TimeSpan.FromMilliseconds(0), TimeSeekOrigin.Duration);
					}
					else
					{
						_currTick++;
					}
				}
			}

			double val = function.GetValue(currValue / maxValue);

			return val;
		}

		public override Type TargetPropertyType
		{
			get { return typeof(GridLength); }
		}

		/// <summary>
		/// Both modes need a Duration with a TimeSpan and a current time, otherwise From is
		/// returned. For From 100, To 200 and a function value of 0.25, the result is a pixel
		/// GridLength of 125.
		/// </summary>
		public override object GetCurrentValue(object defaultOriginValue, object defaultDestinationValue, AnimationClock animationClock)
		{
			if (!animationClock.Timeline.Duration.HasTimeSpan || !animationClock.CurrentTime.HasValue)
			{
				return new GridLength(From);
			}

			double val = GetFunctionValue(animationClock);

			return new GridLength(From + ((To - From) * val));
		}


		/// <summary>
		/// Creates a modifiable clone (deep copy) of the <see cref="T:Prism.Dravovex.Animations.fGridLengthAnimation" /> using its current values.
		/// </summary>
		protected override System.Windows.Freezable CreateInstanceCore()
		{
			return new fGridLengthAnimation() { _tag = _tag, _currTick = _currTick };
		}
	}
}
