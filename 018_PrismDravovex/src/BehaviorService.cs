namespace Prism.Dravovex
{
	using System.Windows;

	/// <summary>
	/// XAML entry for attached behaviors: &lt;dravovex:BehaviorService.Behaviors&gt; fills the element's
	/// AttachedBehaviors set, creating and attaching it on first use.
	/// </summary>
	public static class BehaviorService
	{
		public static readonly DependencyProperty BehaviorsProperty = AttachedBehaviors.BehaviorsProperty;

		public static AttachedBehaviorCollection GetBehaviors(DependencyObject d)
		{
			var behaviors = AttachedBehaviors.GetBehaviors(d);
			if (behaviors == null)
			{
				behaviors = new AttachedBehaviors();
				AttachedBehaviors.SetBehaviors(d, behaviors);
			}
			return behaviors.Children;
		}
	}
}
