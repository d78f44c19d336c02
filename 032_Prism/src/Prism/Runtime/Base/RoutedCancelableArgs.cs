/*
 * Carries a typed payload through a WPF routed event together with a Cancel flag that handlers can
 * set and the raiser can read once routing ends.
 */
using System.Windows;
using sd = System.Diagnostics;
using sl = System.Linq;
using IO = System.IO;
using st = System.Text;
using co = System.Collections;
using sc = System.Collections.Generic;
using sw = System.Windows;
using sm = System.Windows.Media;
using swd = System.Windows.Documents;
using swi = System.Windows.Ink;
using swc = System.Windows.Controls;
using swin = System.Windows.Input;
using swm = System.Windows.Media;
using swm3 = System.Windows.Media.Media3D;
using swsl = System.Windows.Shapes;


namespace Prism.Runtime.Base
{
    public class RoutedCancelableArgs<T> : RoutedEventArgs
    {
        /// <summary>
        /// Cancel starts false unless a constructor passes true.
        /// </summary>
        bool _cancel = false;
        T _args;

        /// <summary>
        /// Overloads without a RoutedEvent leave it unset on the base, so RoutedEvent must be
        /// assigned before these args are raised.
        /// </summary>
        public RoutedCancelableArgs(T args)
        {
            Args = args;
        }
        public RoutedCancelableArgs(T args, bool cancel)
        {
            Args = args;
            Cancel = cancel;
        }
        public RoutedCancelableArgs(T args, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            Args = args;
        }
        public RoutedCancelableArgs(T args, bool cancel, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            Args = args;
            Cancel = cancel;
        }
        /// <summary>
        /// The source overloads also fix Source up front, though WPF routing may still change it as
        /// the event crosses element boundaries.
        /// </summary>
        public RoutedCancelableArgs(T args, RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
            Args = args;
        }
        public RoutedCancelableArgs(T args, bool cancel, RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
            Args = args;
            Cancel = cancel;
        }

        public bool Cancel
        {
            get { return _cancel; }
            set { _cancel = value; }
        }

        public T Args
        {
            get { return _args; }
            // Args can be set only through a constructor, so every handler sees the same payload
            // reference, though a mutable T can still be changed by handlers.
            private set { _args = value; }
        }
    }
}
