/*
 * Animates a double by passing progress through an IFunc and scaling the result between From and
 * To. Timing comes either from a millisecond Duration or from counting frames, the latter when
 * TotalTicks is zero or more. Tick counting lives in per-instance fields that are never reset.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using LanveRel.Visualization;
using Prism.Dravovex.Functions;
using Prism.Runtime.Base;

namespace Prism.Dravovex.Animations
{
	public class fAnimation : DoubleAnimation
	{
		/// <summary> .ctor </summary>
		public fAnimation(double from, double to, int ticks, IFunc function)
			: this(from, to, ticks)
		{
			this.Function = function;
		}

		/// <summary> .ctor </summary>
		public fAnimation(double from, double to, int ticks)
			: this()
		{
			this.From       = from;
			this.To         = to;
			// Setting a non-negative tick count makes the DPS callback replace Duration with one
			// hour.
			this.TotalTicks = ticks;
		}

		/// <summary> .ctor </summary>
		public fAnimation(double from, double to, double msDuration, IFunc function)
			: this(from, to, msDuration)
		{
			this.Function = function;
		}

		/// <summary> .ctor </summary>
		public fAnimation(double from, double to, double msDuration)
			: this()
		{
			this.From = from;
			this.To = to;
			this.Duration = new Duration(TimeSpan.FromMilliseconds(msDuration));
		}

		/// <summary> .ctor </summary>
		public fAnimation()
			: base()
		{
			// Every constructor chains here, so all instances start additive, cumulative and
			// holding their final value.
			this.SetValue(AnimationTimeline.IsAdditiveProperty , true);
			this.SetValue(AnimationTimeline.IsCumulativeProperty, true);
			this.SetValue(DoubleAnimation.FillBehaviorProperty, FillBehavior.HoldEnd);
		}

		/// <summary>
		/// Depends on the -1 default of TotalTicksProperty.
		/// </summary>
		public bool IsTickBased { get { return TotalTicks > -1; } }

		public int TotalTicks
		{
			get { return (int)GetValue(DPS.TotalTicksProperty); }
			set { SetValue(DPS.TotalTicksProperty, value); }
		}

		/// <summary> Tag. </summary>
		public object Tag
		{
			get { return this._tag; }
			set { this._tag = value; }
		}

		/// <summary> アニメーションに使う関数を取得または設定します。 </summary>
		public IFunc Function
		{
			get { return GetValue(DPS.FunctionProperty) as IFunc; }
			set { SetValue(DPS.FunctionProperty, value); }
		}

		/// <summary>
		/// Each call counts one frame, and progress is the share of TotalTicks counted so far. After
		/// TotalTicks frames, the clock is sought to its end so progress reaches 1.
		/// </summary>
		double GetFunctionValue(AnimationClock clock)
		{
			var f = this.Function;
			// A missing function makes progress 0, so the animation stays at its origin.
			if(f == null) { return 0.0; }

			if(IsTickBased)
			{
				if(!_requestToEnd)
				{
					// With TotalTicks 4, calls one to four raise _currTick to 1..4, giving 0.25 to
					// 1.0. The fifth call seeks to the end, and clock progress is used from then
					// on. The first frame is already 1/TotalTicks.
					if(_currTick == TotalTicks)
					{
						_requestToEnd = true;
						// A zero offset from the Duration origin seeks to the very end of the
						// timeline.
						clock.Controller.SeekAlignedToLastTick(TimeSpan.FromMilliseconds(0.0), TimeSeekOrigin.Duration);
					} else
					{
						_currTick++;
					}
				}
			}
			return f.GetValue(IsTickBased && !_requestToEnd ? (double)_currTick / TotalTicks : clock.CurrentProgress.Value);
		}

		protected override double GetCurrentValueCore(double defaultOriginValue, double defaultDestinationValue, AnimationClock clock)
		{
			double origin = this.From != null ? (double)this.From : defaultOriginValue;
			double delta  = this.To   != null ? (double)this.To   - origin : defaultDestinationValue - origin;

			// Covers Automatic or Forever durations and clocks with no current time.
			if(!clock.Timeline.Duration.HasTimeSpan || !clock.CurrentTime.HasValue) { return origin; } // 静的な数値を保てるので戻る
			else
			{
				return origin + delta * GetFunctionValue(clock);
			}
		}

		protected override System.Windows.Freezable CreateInstanceCore()
		{
			// Freezable cloning copies dependency properties; _tag is a plain field, so it is
			// copied by hand, while tick counters start fresh.
			return new fAnimation() { _tag = this._tag };
		}

		object _tag = null;
		int _currTick = 0;
		bool _requestToEnd = false;
	}
}
