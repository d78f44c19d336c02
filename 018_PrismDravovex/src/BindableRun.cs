/*
 * A Run whose displayed text can be driven by binding: each change to the BoundText dependency
 * property is copied into the inherited Text property.
 */
using System.Windows.Documents;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Automation.Peers;

namespace Prism.Dravovex
{
    [ContentProperty("BoundText")]
    public class BindableRun : Run
    {
        public static readonly DependencyProperty BoundTextProperty = DependencyProperty.Register("BoundText", typeof(string), typeof(BindableRun), new PropertyMetadata(null,
            (DependencyObject d, DependencyPropertyChangedEventArgs e) =>
            {
                BindableRun br = (BindableRun)d;
                // The copy runs only from BoundText to Text, so edits made directly to Text are
                // not written back to BoundText.
                br.Text = (string)e.NewValue;
            }));

        public string BoundText
        {
            get { return (string)GetValue(BoundTextProperty); }
            set { SetValue(BoundTextProperty, value); }
        }
    }
}
