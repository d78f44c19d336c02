/*
 * A TreeView that wraps each item that is not its own container in a TreeViewItemExt, so those
 * items get its line drawing. Apart from container creation, every override just calls the base.
 */
using System.Windows.Automation.Peers;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Dravovex.Controls
{
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(TreeViewItemExt))]
    public class TreeViewExt : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            // The base container is created and then discarded. Only the new TreeViewItemExt is
            // returned.
            base.GetContainerForItemOverride();
            return new TreeViewItemExt();
        }
        protected override void OnSelectedItemChanged(
                                        RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
        }
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return base.OnCreateAutomationPeer();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return base.IsItemItsOwnContainerOverride(item);
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
        }
    }
}
