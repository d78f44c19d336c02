using System.Runtime.CompilerServices;
using System.Windows;

namespace Prism.Dravovex
{
    /// <summary>
    /// Is raised when Dropped content itself is determined to be RootsCollection or Root.
    /// </summary>
    public delegate void RootsEventHandler(object sender, RootsEventArgs args);

}
