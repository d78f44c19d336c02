/*
 * Adds an EdgeBehavior setting to DoubleAnimation that derived animations read to choose among
 * ease-in, ease-out or both.
 */
using System.Windows;
using System.Windows.Media.Animation;
using Prism.Dravovex.Functions;

namespace Prism.Dravovex.Animations
{
	public class InOutAnimationBase : DoubleAnimation
	{
		public enum EdgeBehaviorTypes
		{
			EaseIn,
			EaseOut,
			EaseInOut,
		}

		/// <summary>
		/// EaseInOut is the default, and subclasses also use it for unlisted values.
		/// </summary>
		public static readonly DependencyProperty EdgeBehaviorProperty
			= DependencyProperty.Register(
				"EdgeBehavior", typeof(EdgeBehaviorTypes), typeof(InOutAnimationBase),
				new PropertyMetadata(EdgeBehaviorTypes.EaseInOut));

		public EdgeBehaviorTypes EdgeBehavior
		{
			get { return (EdgeBehaviorTypes)GetValue(EdgeBehaviorProperty); }
			set { SetValue(EdgeBehaviorProperty, value); }
		}
	}
}
