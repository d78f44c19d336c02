/*
 * Wraps one ICommand in a dependency property, so a command can be set or bound in XAML as an
 * entry of a command collection; the change callback does nothing.
 */
using System.Windows;
using System.Windows.Input;

namespace Prism.Runtime.Base.ObjectModel
{
    public class CommandItem : DependencyObject
    {
        public static readonly DependencyProperty CommandProperty = 
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandItem), new PropertyMetadata(null, HandleCommandChanged));

        public ICommand Command {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        private static void HandleCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }
    }
}
