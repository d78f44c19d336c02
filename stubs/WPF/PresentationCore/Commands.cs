// Stand-in for WPF's routed commands (PresentationCore, System.Windows.Input): named commands with
// a text and an owner type. No element tree routes them headless, so they never execute.
namespace System.Windows.Input
{
    public class RoutedCommand : ICommand
    {
        public RoutedCommand()
        {
        }

        public RoutedCommand(string name, Type ownerType)
        {
            Name = name;
            OwnerType = ownerType;
        }

        public string Name { get; private set; }
        public Type OwnerType { get; private set; }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        bool ICommand.CanExecute(object parameter)
        {
            return false;
        }

        void ICommand.Execute(object parameter)
        {
        }
    }

    public class RoutedUICommand : RoutedCommand
    {
        public RoutedUICommand()
        {
        }

        public RoutedUICommand(string text, string name, Type ownerType)
            : base(name, ownerType)
        {
            Text = text;
        }

        public string Text { get; set; }
    }
}
