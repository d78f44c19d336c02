/*
 * Declares an empty public class with no members.
 */
using System.Windows;

using Prism.Dravovex.Controls;

namespace Prism.Dravovex
{
    public class RoutedEvents
    {
    }
}
