// Stand-in for WPF's keyboard enumerations (WindowsBase, System.Windows.Input). The parts compile
// key values into their code; no key input arrives headless.
namespace System.Windows.Input
{
    public enum Key
    {
        None = 0
    }

    [Flags]
    public enum ModifierKeys
    {
        None = 0,
        Alt = 1,
        Control = 2,
        Shift = 4,
        Windows = 8
    }
}
