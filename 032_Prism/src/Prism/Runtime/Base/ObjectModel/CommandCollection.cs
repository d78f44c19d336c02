/*
 * A concrete bindable collection of command items, used as the type of AggCommand's Children.
 */
namespace Prism.Runtime.Base.ObjectModel
{
    public class CommandCollection : BindableCollection<CommandItem> 
    { }
}
