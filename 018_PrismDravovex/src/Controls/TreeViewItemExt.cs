/*
 * A tree view item that creates TreeViewItemExt containers for its children, so they get the same
 * drawing at every depth of the tree. Its other overrides only call the base.
 */
using System.Windows.Media;
using System.Windows.Automation.Peers;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Prism.Dravovex.Controls
{
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(TreeViewItemExt))]
    public class TreeViewItemExt : TreeViewItem
    {
        /// <summary>
        /// Only nested items draw anything here. The line runs from the item's centre to a point
        /// outside its top-left corner and is drawn beneath the base content.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // FindAncestor is asked for a TreeViewItemExt above this one, so only items with such
            // an ancestor draw the line.
            var parent = this.FindAncestor<TreeViewItemExt>();
            if (parent != null)
            {
                // The coordinates are in the item's own space. A 200 by 20 item draws a red,
                // 4-unit line from (100,10) to (-20,-20).
                drawingContext.DrawLine(new Pen(Brushes.Red, 4), new Point(ActualWidth / 2.0, ActualHeight / 2.0), new Point(-20.0, -20.0));
            }
            base.OnRender(drawingContext);
        }
        protected override DependencyObject GetContainerForItemOverride()
        {
            // The base result is ignored, so every child container is a TreeViewItemExt.
            base.GetContainerForItemOverride();
            return new TreeViewItemExt();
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
