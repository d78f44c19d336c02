/*
 * Routed event data that carries a group of edges. The constructors mirror the RoutedEventArgs
 * forms and keep the given sequence reference as it is.
 */
using System;
using System.Windows;
using System.Collections.Generic;

using Prism.Dravovex.Controls;

namespace Prism.Dravovex.Managers.Edges
{
    public class EdgesEventArgs : RoutedEventArgs
    {
        internal EdgesEventArgs(IEnumerable<Edge> edges)
        {
            this.Edges = edges;
        }

        internal EdgesEventArgs(IEnumerable<Edge> edges, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            this.Edges = edges;
        }

        internal EdgesEventArgs(IEnumerable<Edge> edges, RoutedEvent routedEvent, Object source)
            : base(routedEvent, source)
        {
            this.Edges = edges;
        }
        
        /// <summary>
        /// The sequence is not copied into a list, so a lazy sequence is enumerated again each time
        /// a handler reads it.
        /// </summary>
        public IEnumerable<Edge> Edges
        {
            get;
            private set;
        }
    }
}
