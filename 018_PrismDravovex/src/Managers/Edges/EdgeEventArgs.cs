/*
 * Routed event data that carries a single Edge. The three internal constructors match the
 * RoutedEventArgs forms: no event, an event, and an event with a source. Each one fixes the Edge
 * for the life of the object.
 */
using System;
using System.Windows;

using Prism.Dravovex.Controls;

namespace Prism.Dravovex.Managers.Edges
{
    public class EdgeEventArgs : RoutedEventArgs
    {
        internal EdgeEventArgs(Edge edge)
        {
            this.Edge = edge;
        }

        internal EdgeEventArgs(Edge edge, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            this.Edge = edge;
        }

        internal EdgeEventArgs(Edge edge, RoutedEvent routedEvent, Object source)
            : base(routedEvent, source)
        {
            this.Edge = edge;
        }
        
        public Edge Edge
        {
            get;
            private set;
        }
    }
}
