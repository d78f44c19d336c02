/*
 * Produces a bouncing double animation between From and To, or the default values where those are
 * unset. GetCurrentValueCore works out the start and the distance to travel, then picks one of
 * three static curves by the inherited EdgeBehavior. It passes each curve the clock's progress
 * together with Bounciness and Bounces. easeInOut is built from easeIn and easeOut, each covering
 * half the time and half the distance.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Prism.Dravovex.Animations
{
	public class BounceAnimation : InOutAnimationBase
	{
		public static readonly DependencyProperty BouncesProperty
			= DependencyProperty.Register(
				"Bounces", typeof(int), typeof(BounceAnimation),
				new PropertyMetadata(5));

		public static readonly DependencyProperty BouncinessProperty
			= DependencyProperty.Register(
				"Bounciness", typeof(double), typeof(BounceAnimation),
				new PropertyMetadata(3.0));

		public int Bounces
		{
			get { return (int)GetValue(BouncesProperty); }
			set
			{
				// Zero and negative values are rejected here, but only through this wrapper; a
				// direct SetValue on BouncesProperty skips the check.
				if(0 < value) { SetValue(BouncesProperty, value);  }
				else { throw new ArgumentException("can't set the bounces to " + value); }
			}
		}

		public double Bounciness
		{
			get { return (double)GetValue(BouncinessProperty); }
			set
			{
				if(0 < value) { SetValue(BouncinessProperty, value);  }
				else          { throw new ArgumentException("can't set the bounciness to " + value); }
			}
		}

		protected override double GetCurrentValueCore(double defaultOriginValue, double defaultDestinationValue, AnimationClock clock)
		{
			var start = From == null ? defaultOriginValue : (double)From;
			var delta = To == null ? defaultDestinationValue - start : (double)To - start;
			double animated;

			switch(EdgeBehavior)
			{
				case EdgeBehaviorTypes.EaseIn:     animated = easeIn   (clock.CurrentProgress.Value, start, delta, Bounciness, Bounces); break;
				case EdgeBehaviorTypes.EaseOut:    animated = easeOut  (clock.CurrentProgress.Value, start, delta, Bounciness, Bounces); break;
				case EdgeBehaviorTypes.EaseInOut:
				// Any unlisted enum value falls through to the in-out curve along with EaseInOut.
				default:
					animated = easeInOut(clock.CurrentProgress.Value, start, delta, Bounciness, Bounces); break;
			}

			return animated;
		}

		protected override Freezable CreateInstanceCore() { return new BounceAnimation(); }

		static double easeOut(double timeFraction, double start, double delta, double bounciness, int bounces)
		{
			var calculated = 0.0;
			// |(1-t)^bounciness·cos(2π·t·bounces)| shrinks to 0 as t nears 1, so the result runs
			// from start at t=0 to start+delta at t=1. With 5 bounces the cosine first hits zero
			// at t=0.05, where the value touches the target.
			calculated  = Math.Abs(Math.Pow(1 - timeFraction, bounciness) * Math.Cos(2 * Math.PI * timeFraction * bounces));
			calculated  = delta - (calculated * delta);
			calculated += start;
			return calculated;
		}

		static double easeIn(double timeFraction, double start, double delta, double bounciness, int bounces)
		{
			var calculated = 0.0;

			// The mirror of easeOut: t^bounciness is 0 at t=0, giving start. At t=1,
			// |cos(2π·bounces)| is 1, giving start+delta.
			calculated  = Math.Abs(Math.Pow(timeFraction, bounciness) * Math.Cos(2 * Math.PI * timeFraction * bounces));
			calculated *= delta;
			calculated += start;

			return calculated;
		}

		static double easeInOut(double timeFraction, double start, double delta, double bounciness, int bounces)
		{
			var calculated = 0.0;

			if(timeFraction <= 0.5)
			{
				// Each half remaps its time to 0..1 and covers delta/2. At t=0.5 easeIn gives
				// start+delta/2, and easeOut(0)+delta/2 gives the same, so the curve is
				// continuous.
				calculated = BounceAnimation.easeIn(timeFraction * 2, start, delta / 2, bounciness, bounces);
			} else
			{
				calculated = BounceAnimation.easeOut((timeFraction - 0.5) * 2, start, delta / 2, bounciness, bounces);
				calculated += delta / 2;
			}

			return calculated;
		}
	}
}
