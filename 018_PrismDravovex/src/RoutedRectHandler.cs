using System.Runtime.CompilerServices;
using System.Windows;

namespace Prism.Dravovex
{
    /// <summary>
    /// This handler is used for attached event of widgets for reporting a new rectangle allocation
    /// </summary>
    public delegate void RoutedRectHandler(object sender, RoutedRectEventArgs args);
}
