/*
 * Routed event data that carries a mouse position and lets handlers turn a drag off. Each
 * constructor records the position and sets AllowDrag to true, so a drag stays allowed unless some
 * handler clears the flag.
 */
using System;
using System.Windows;
using System.Collections.Generic;

using Prism.Dravovex.Controls;


namespace Prism.Dravovex
{
    public class AllowDragArgs : RoutedEventArgs
    {
        internal AllowDragArgs(Point mousePosition)
        {
            this.MousePosition = mousePosition;
            this.AllowDrag = true;
        }

        internal AllowDragArgs(Point mousePosition, IEnumerable<Root> roots, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            this.MousePosition = mousePosition;
            this.AllowDrag = true;
        }

        internal AllowDragArgs(Point mousePosition, RoutedEvent routedEvent, Object source)
            : base(routedEvent, source)
        {
            this.MousePosition = mousePosition;
            this.AllowDrag = true;
        }

        public Point MousePosition
        {
            get;
            protected set;
        }

        /// <summary>
        /// Handlers can write this flag, but MousePosition can be set only by this type and its
        /// subclasses.
        /// </summary>
        public Boolean AllowDrag
        {
            get;
            set;
        }
    }
}
