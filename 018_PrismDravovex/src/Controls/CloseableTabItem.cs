/*
 * A tab item that raises the bubbling CloseTab routed event when the PART_Close button in its
 * template is clicked, or when MouseTools.IsMiddle accepts a mouse-up on the tab. The tab itself
 * is the source, so handlers higher in the tree can tell which tab to remove.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System;
using System.Windows;

namespace Prism.Dravovex.Controls
{
    [TemplatePart(Name = "PART_Close", Type = typeof(Button))]
    public class CloseableTabItem : TabItem
    {
        public static readonly RoutedUICommand CloseTabCommand;
        public static readonly RoutedEvent CloseTabEvent;

        static CloseableTabItem()
        {
            CloseTabCommand = new RoutedUICommand("Close Tab", "CloseTab", typeof(CloseableTabItem));
            CloseTabEvent = EventManager.RegisterRoutedEvent("CloseTab", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CloseableTabItem));

            // Without this override, the plain TabItem style would be used and there would be no
            // PART_Close part.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CloseableTabItem), new FrameworkPropertyMetadata(typeof(CloseableTabItem)));
        }

        public event RoutedEventHandler CloseTab
        {
            add { AddHandler(CloseTabEvent, value); }
            remove { RemoveHandler(CloseTabEvent, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate(); // must call

            // A template that has no PART_Close button leaves the middle-click as the only way to
            // close the tab.
            Button buttonClose = GetTemplateChild("PART_Close") as Button;
            if (buttonClose != null)
            {
                buttonClose.Click += new RoutedEventHandler(CloseButton_Click);
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);

            if (MouseTools.IsMiddle(e))
            {
                RaiseEvent(new RoutedEventArgs(CloseTabEvent, this));
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(CloseTabEvent, this));
        }
    }
}
