/*
 * Looks up behaviors of one type among those that AttachedBehaviors holds for a dependency object,
 * returning the first match or all matches; with no behavior collection it returns the type's
 * default or an empty list.
 */
using System.Linq;
using System.Windows;
using Prism.Dravovex;
using System.Collections.Generic;

namespace Prism.Dravovex
{
	public static class ExtensionMethods
	{
		public static TBehavior GetBehavior<TBehavior>(this DependencyObject d) where TBehavior : IAttachedBehavior
		{
			var c=AttachedBehaviors.GetBehaviors(d);
			if (c == null)
				return default(TBehavior);

			return c.Children.OfType<TBehavior>().FirstOrDefault();
		}

		public static IEnumerable<TBehavior> GetBehaviors<TBehavior>(this DependencyObject d) where TBehavior : IAttachedBehavior
		{
			var c = AttachedBehaviors.GetBehaviors(d);
			if (c == null)
				return new List<TBehavior>(0);

			return c.Children.OfType<TBehavior>();
		}

	}
}
