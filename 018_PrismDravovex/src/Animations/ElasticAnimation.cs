/*
 * Produces a springy double animation that overshoots or undershoots a straight line from start to
 * target. It resolves start and delta from From and To or the defaults, and chooses a curve by
 * EdgeBehavior. Springiness goes to each curve as amplitude and Oscillations as suppression. The
 * in-out curve joins the in and out curves, each over half the time and half the distance.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Prism.Dravovex.Animations
{
	public class ElasticAnimation : InOutAnimationBase
	{
		public static readonly DependencyProperty SpringinessProperty
			= DependencyProperty.Register(
				"Springiness", typeof(double), typeof(ElasticAnimation),
				new PropertyMetadata(3.0));

		public static readonly DependencyProperty OscillationsProperty
			= DependencyProperty.Register(
				"Oscillations", typeof(double), typeof(ElasticAnimation),
				new PropertyMetadata(10.0));

		public double Springiness
		{
			get { return (double)GetValue(SpringinessProperty); }
			set { SetValue(SpringinessProperty, value);         }
		}

		public double Oscillations
		{
			get { return (double)GetValue(OscillationsProperty); }
			set { SetValue(OscillationsProperty, value);         }
		}

		protected override double GetCurrentValueCore(double defaultOriginValue, double defaultDestinationValue, AnimationClock clock)
		{
			var start = From == null ? defaultOriginValue : (double)From;
			var delta = To == null ? defaultDestinationValue - start : (double)To - start;
			double animated;

			switch(EdgeBehavior)
			{
				case EdgeBehaviorTypes.EaseIn:     animated = easeIn   (clock.CurrentProgress.Value, start, delta, Springiness, Oscillations); break;
				case EdgeBehaviorTypes.EaseOut:    animated = easeOut  (clock.CurrentProgress.Value, start, delta, Springiness, Oscillations); break;
				case EdgeBehaviorTypes.EaseInOut:
				default:
					animated = easeInOut(clock.CurrentProgress.Value, start, delta, Springiness, Oscillations); break;
			}

			return animated;
		}

		protected override Freezable CreateInstanceCore() { return new ElasticAnimation(); }

		static double easeOut(double timeFraction, double start, double delta, double amplitude, double suppression)
		{
			var calculated = 0.0;
			// 0.5 makes sin(2π·t·0.5) run over half a period, so the wobble is zero at both t=0
			// and t=1.
			var bounces = 0.5;

			// t^suppression·amplitude·sin(πt)+t: with amplitude 3 and suppression 10, t=0.5 gives
			// about 0.5029, a slight overshoot near the end.
			calculated = Math.Pow(timeFraction, suppression) * amplitude * Math.Sin(2 * Math.PI * timeFraction * bounces) + timeFraction;

			calculated *= delta;
			calculated += start;

			return calculated;
		}

		static double easeIn(double timeFraction, double start, double delta, double amplitude, double suppression)
		{
			var calculated = 0.0;
			var bounces = 0.5;

			// The (1-t) factor and the sign flip put the undershoot early. With the same numbers,
			// t=0.5 gives about 0.4971.
			calculated = Math.Pow(1 - timeFraction, suppression) * amplitude * Math.Sin(2 * Math.PI * timeFraction * bounces) * -1 + timeFraction;

			calculated *= delta;
			calculated += start;

			return calculated;
		}

		static double easeInOut(double timeFraction, double start, double delta, double amplitude, double suppression)
		{
			var calculated = 0.0;

			if(timeFraction <= 0.5)
			{
				// The first half returns directly; only the second half needs the delta/2 offset.
				return easeIn(timeFraction * 2, start, delta / 2, amplitude, suppression);
			}

			calculated = easeOut((timeFraction - 0.5) * 2, start, delta / 2, amplitude, suppression);
			calculated += delta / 2;

			return calculated;
		}
	}
}
