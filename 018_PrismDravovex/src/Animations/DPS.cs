/*
 * Holds the TotalTicks and Function dependency properties that fAnimation reads and writes. Both
 * are registered with Animatable as owner. TotalTicks defaults to -1, which fAnimation treats as
 * time based.
 */
using System.Windows;
using System.Windows.Media.Animation;
using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex.Functions;

namespace Prism.Dravovex.Animations
{
	public class DPS
	{
		public static readonly DependencyProperty TotalTicksProperty
			= DependencyProperty.Register(
				"TotalTicks", typeof(int), typeof(Animatable),
				new PropertyMetadata(-1, new PropertyChangedCallback(TotalTicksPropertyChanged)));

		static void TotalTicksPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PrismNullArgumentException.VerifyNotNull(d, "d");
			// Negative values, including the default -1, leave Duration untouched.
			if((int)e.NewValue < 0) { return; }
			// fAnimation returns its origin when Duration has no TimeSpan, so tick-based runs need
			// a concrete duration; one hour leaves room for the ticks to finish first.
			d.SetValue(Timeline.DurationProperty, new Duration(System.TimeSpan.FromHours(1.0)));
		}

		public static readonly DependencyProperty FunctionProperty
			= DependencyProperty.Register(
				"Function", typeof(IFunc), typeof(Animatable),
				new PropertyMetadata(null));
	}
}
