// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls): RadTreeView, RadTreeViewItem and RadSlider
// on top of the WPF TreeView/TreeViewItem/Slider they extend.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]

namespace Telerik.Windows.Controls
{
    public class RadTreeViewItemPreparedEventArgs : RoutedEventArgs
    {
        public RadTreeViewItemPreparedEventArgs(RoutedEvent routedEvent, RadTreeViewItem item) : base(routedEvent) { PreparedItem = item; }
        public RadTreeViewItem PreparedItem { get; private set; }
    }

    public delegate void RadTreeViewItemPreparedEventHandler(object sender, RadTreeViewItemPreparedEventArgs e);

    public class RadTreeView : TreeView
    {
        /// <summary>The scroll viewer of the control's template; null until the template is applied.</summary>
        public ScrollViewer ScrollViewer
        {
            get { return FindScrollViewer(this); }
        }

        private static ScrollViewer FindScrollViewer(DependencyObject parent)
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                ScrollViewer found = child as ScrollViewer ?? FindScrollViewer(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static readonly RoutedEvent ItemPreparedEvent = EventManager.RegisterRoutedEvent(
            "ItemPrepared", RoutingStrategy.Bubble, typeof(RadTreeViewItemPreparedEventHandler), typeof(RadTreeView));

        public event RadTreeViewItemPreparedEventHandler ItemPrepared
        {
            add { AddHandler(ItemPreparedEvent, value); }
            remove { RemoveHandler(ItemPreparedEvent, value); }
        }

        protected override DependencyObject GetContainerForItemOverride() { return new RadTreeViewItem(); }
        protected override bool IsItemItsOwnContainerOverride(object item) { return item is RadTreeViewItem; }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var container = element as RadTreeViewItem;
            if (container != null)
                container.RaiseEvent(new RadTreeViewItemPreparedEventArgs(ItemPreparedEvent, container));
        }
    }

    public class RadTreeViewItem : TreeViewItem
    {
        protected override DependencyObject GetContainerForItemOverride() { return new RadTreeViewItem(); }
        protected override bool IsItemItsOwnContainerOverride(object item) { return item is RadTreeViewItem; }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var container = element as RadTreeViewItem;
            if (container != null)
                container.RaiseEvent(new RadTreeViewItemPreparedEventArgs(RadTreeView.ItemPreparedEvent, container));
        }
    }

    /// <summary>
    /// Adds nothing to the WPF Slider in this stub, so only Slider's own members and template
    /// exist, unlike Telerik's RadSlider, which brings its own template and members.
    /// </summary>
    public class RadSlider : Slider
    {
    }
}
