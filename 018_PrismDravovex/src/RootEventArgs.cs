/*
 * Routed event data that carries a single Root. The three internal constructors match the
 * RoutedEventArgs forms: no event, an event, and an event with a source. The Root cannot change
 * afterwards.
 */
using System;
using System.Windows;

using Prism.Dravovex.Controls;


namespace Prism.Dravovex
{
    public class RootEventArgs : RoutedEventArgs
    {
        internal RootEventArgs(Root root)
        {
            this.Root = root;
        }

        internal RootEventArgs(Root root, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            this.Root = root;
        }

        internal RootEventArgs(Root root, RoutedEvent routedEvent, Object source)
            : base(routedEvent, source)
        {
            this.Root = root;
        }

        public Root Root
        {
            get;
            private set;
        }
    }
}
