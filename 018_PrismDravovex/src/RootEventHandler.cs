using System.Runtime.CompilerServices;
using System.Windows;

namespace Prism.Dravovex
{
    /// <summary>
    /// Is raised for an event concerning a single root.
    /// </summary>
    public delegate void RootEventHandler(object sender, RootEventArgs args);
}
