namespace Prism.Dravovex.Animations
{
	using System;
	using System.Linq;
	using System.Windows;
	using System.Windows.Media.Animation;

	using Prism.Dravovex.Functions;


	/// <summary>
	/// แอนนิเมชั่นขอพิกัด(Point) จาก A->B 
	/// </summary>
	public class fPointAnimation : PointAnimation
	{
		#region DependencyProperties

		private object _tag;
		#endregion //DependencyProperties

		#region Ctor

		public fPointAnimation(Point from, Point to, double msDuration,IFunc function)
			: this(from, to, msDuration)
		{
			Function = function;
		}


		public fPointAnimation(Point from, Point to, double msDuration)
			: this()
		{
			From = from;
			To = to;
			Duration = new Duration(TimeSpan.FromMilliseconds(msDuration));
		}

		public fPointAnimation()
		{

		}

		#endregion //Ctor

		#region Properties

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
		/// Calculates the animation effect based on a specified progress value.
		/// </summary>
		/// <param name="defaultOriginValue">
		/// The origin value provided to the animation if the animation does not have its own starting value 
		/// set.
		/// </param>
		/// <param name="defaultDestinationValue">
		/// The destination value provided to the animation if the animation does not have its own ending value 
		/// set.
		/// </param>
		/// <param name="clock">
		///The AnimationClock whose <see cref="P:System.Windows.Media.Animation.AnimationClock.CurrentProgress" /> value is used to calculate the current output value.
		/// </param>
		/// <returns>
		/// The new output value for this animation based on the values of the 
		/// <see cref="P:System.Windows.Media.Animation.AnimationClock.CurrentProgress" />
		/// value of the provided <paramref name="clock" />.
		/// </returns>
		protected override Point GetCurrentValueCore(Point defaultOriginValue, Point defaultDestinationValue, AnimationClock clock)
		{
			// Without an easing function the animation falls back to the plain linear base
			// behavior.
			if (Function == null)
			{
				return base.GetCurrentValueCore(defaultOriginValue, defaultDestinationValue, clock);
			}

			// An explicit From or To wins over the value handed in by the animation system, so an
			// unset end follows the target's current or base value.
			Point from = defaultOriginValue;
			if (From != null)
			{
				from = From.Value;
			}

			Point to = defaultDestinationValue;
			if (To != null)
			{
				to = To.Value;
			}

			Point length = Points.Subtract(to, from);

			// The eased progress is applied to both axes alike, e.g. from (0,0) to (100,50) with
			// eased progress 0.5 gives (50,25).
			double animProgress = Function.GetValue(clock.CurrentProgress.Value);

			Point val = Point.Add(from, new Vector(length.X * animProgress, length.Y * animProgress));

			return val;
		}

		/// <summary>
		/// Creates a modifiable clone (deep copy) of the <see cref="T:System.Windows.Media.Animation.PointAnimation" /> using its current values.
		/// </summary>
		protected override Freezable CreateInstanceCore()
		{
			// Only the tag is set by hand here; Function, From, To and Duration are dependency
			// properties that Freezable cloning copies separately.
			return new fPointAnimation() { _tag = _tag };
		}
	}
}
