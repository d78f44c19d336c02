/*
 * Shows a stack of notifications, each wrapped in a NotificationItem and tracked in a map keyed by
 * the element the caller passed in. Add places the newest item at the top, makes the panel visible
 * and raises NotificationAdded. Remove fades an item out, then drops it, collapses the panel when
 * none remain and raises NotificationRemoved. AttachAsAdorner can float the panel over another
 * element through a stretching ContentAdorner.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Prism.Dravovex.Animations;
using Prism.Dravovex.Functions;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Controls.Window
{
	/// <summary>
	/// Interaction logic for NotificationPanel.xaml
	/// </summary>
	public partial class NotificationPanel : UserControl
	{
		#region Routed Events

		public static readonly RoutedEvent NotificationAddedEvent =
			EventManager.RegisterRoutedEvent("NotificationAdded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotificationPanel));

		public static readonly RoutedEvent NotificationRemovedEvent =
			EventManager.RegisterRoutedEvent("NotificationRemoved", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(NotificationPanel));

		public event RoutedEventHandler NotificationAdded
		{
			add { AddHandler(NotificationAddedEvent, value); }
			remove { RemoveHandler(NotificationAddedEvent, value); }
		}

		public event RoutedEventHandler NotificationRemoved
		{
			add { AddHandler(NotificationRemovedEvent, value); }
			remove { RemoveHandler(NotificationRemovedEvent, value); }
		}

		#endregion

		Dictionary<UIElement, NotificationItem> _map;

		public NotificationPanel()
		{
			InitializeComponent();
			_map = new Dictionary<UIElement,NotificationItem>();
		}

		public void Remove(NotificationItem item)
		{
			if (item == null)
				return;
			if (item.NotificationContent == null)
				return;
			if (_map.ContainsKey(item.NotificationContent) == false)
				return;

			// The map entry goes before the fade starts, so a second Remove for the same item
			// during the animation returns at the containment check.
			_map.Remove(item.NotificationContent);
			fAnimation animation = new fAnimation(1, 0, 14);
			animation.Function = new sin0to90();
			animation.Tag = item;
			// Removing the child, collapsing and raising the event wait for the fade to finish, so
			// the item stays visible while it fades.
			animation.Completed += delegate
			{
				_panel.Children.Remove(item);

				if (_map.Count == 0)
					this.Visibility = Visibility.Collapsed;

				this.RaiseEvent(new RoutedEventArgs(NotificationRemovedEvent, this));
			};
			item.BeginAnimation(OpacityProperty, animation);
		}
		public void Remove(UIElement item)
		{
			if (item == null)
				return;

			NotificationItem np = null;
			_map.TryGetValue(item, out np);
			this.Remove(np);
		}

		public void Add(UIElement item)
		{
			if (item == null)
				return;

			NotificationItem np = new NotificationItem(this, item);
			np.SetValue(DockPanel.DockProperty, Dock.Top);
			// Dictionary.Add throws for an element that is already shown, before any item is
			// inserted.
			_map.Add(item, np);
			_panel.Children.Insert(0, np);
			this.RaiseEvent(new RoutedEventArgs(NotificationAddedEvent, this));

			if (this.Visibility == Visibility.Collapsed)
				this.Visibility = Visibility.Visible;
		}

		public static void AttachAsAdorner(UIElement adornerRef, NotificationPanel instance)
		{
			PrismNullArgumentException.VerifyNotNull(adornerRef, "adornerRef");
			PrismNullArgumentException.VerifyNotNull(instance, "instance");
			// GetAdornerLayer returns null when adornerRef has no adorner layer above it, so the
			// element has to be in a visual tree under one.
			System.Windows.Documents.AdornerLayer layer = System.Windows.Documents.AdornerLayer.GetAdornerLayer(adornerRef);
			ContentAdorner<NotificationPanel> adorner = new ContentAdorner<NotificationPanel>(adornerRef, instance);
			adorner.StretchContent = true;
			adorner.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;

			layer.Add(adorner);
		}
	}
}
