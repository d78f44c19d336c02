/*
 * Routed event data that carries a group of roots. The constructors mirror the RoutedEventArgs
 * forms and keep the given sequence reference without copying it, so handlers see later changes to
 * a mutable collection that was passed in.
 */
using System;
using System.Windows;
using System.Collections.Generic;

using Prism.Dravovex.Controls;


namespace Prism.Dravovex
{
    public class RootsEventArgs : RoutedEventArgs
    {
        internal RootsEventArgs(IEnumerable<Root> roots)
        {
            this.Roots = roots;
        }

        internal RootsEventArgs(IEnumerable<Root> roots, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            this.Roots = roots;
        }

        internal RootsEventArgs(IEnumerable<Root> roots, RoutedEvent routedEvent, Object source)
            : base(routedEvent, source)
        {
            this.Roots = roots;
        }

        public IEnumerable<Root> Roots
        {
            get;
            private set;
        }
    }
}
