/*
 * Element whose Value dependency property holds a UserControl, so a view can be bound into it;
 * ServerAddRule reads that Value as a ConnectionVisual.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Runtime.Base;

namespace LanveRel.Abacus.UI.Browser.Data
{
    public class TheContainer : FrameworkElement
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(UserControl), typeof(TheContainer));

        public UserControl Value
        {
            get { return (UserControl)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }
    }
}
