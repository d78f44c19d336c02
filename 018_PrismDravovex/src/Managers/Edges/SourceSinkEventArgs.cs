/*
 * Routed event data that pairs a source end point with a sink end point. The end points are fixed
 * at construction, and the two locations are filled in later from inside the assembly.
 */
using System;
using System.Windows;

using Prism.Dravovex.Controls;

namespace Prism.Dravovex.Managers.Edges
{
    public class SourceSinkEventArgs : RoutedEventArgs
    {
        internal SourceSinkEventArgs(EndPoint sourceEndPoint, EndPoint sinkEndPoint)
        {
            this.SourceEndPoint = sourceEndPoint;
            this.SinkEndPoint = sinkEndPoint;
        }

        internal SourceSinkEventArgs(EndPoint sourceEndPoint, EndPoint sinkEndPoint, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            this.SourceEndPoint = sourceEndPoint;
            this.SinkEndPoint = sinkEndPoint;
        }

        internal SourceSinkEventArgs(EndPoint sourceEndPoint, EndPoint sinkEndPoint, RoutedEvent routedEvent, Object source)
            : base(routedEvent, source)
        {
            this.SourceEndPoint = sourceEndPoint;
            this.SinkEndPoint = sinkEndPoint;
        }

        /// <summary>
        /// No constructor sets either location, so both read as (0,0) until code in this assembly
        /// assigns them.
        /// </summary>
        public Point SourceLocation
        {
            get;
            internal set;
        }

        public Point SinkLocation
        {
            get;
            internal set;
        }

        /// <summary>
        /// The setter is private, so only the constructors assign it.
        /// </summary>
        public EndPoint SourceEndPoint
        {
            get;
            private set;
        }

        public EndPoint SinkEndPoint
        {
            get;
            private set;
        }
    }
}
