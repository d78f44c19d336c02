/*
 * Event data for a zoom change, holding the factor before and after. The three constructors mirror
 * the RoutedEventArgs overloads: none, a routed event, or a routed event with a source.
 */
using System;

using System.Windows;

using Prism.Dravovex;
using Prism.Dravovex.Managers.Content;


namespace Prism.Dravovex
{
    public class ZoomFactorArgs : RoutedEventArgs
    {
        /// <summary>
        /// With no routed event given, RoutedEvent must be set before raising; WPF refuses to raise
        /// args without one.
        /// </summary>
        internal ZoomFactorArgs(double previousValue, double newValue)
        {
            PreviousValue = previousValue;
            NewValue = newValue;
        }
        internal ZoomFactorArgs(double previousValue, double newValue, RoutedEvent routedEvent)
            : base(routedEvent)
        {
            PreviousValue = previousValue;
            NewValue = newValue;
        }
        internal ZoomFactorArgs(double previousValue, double newValue, RoutedEvent routedEvent, Object source)
            : base(routedEvent, source)
        {
            PreviousValue = previousValue;
            NewValue = newValue;
        }
        /// <summary>
        /// Both values are fixed once constructed, because the setters are private.
        /// </summary>
        public double NewValue { get; private set; }

        public double PreviousValue { get; private set; }

    }        
}
