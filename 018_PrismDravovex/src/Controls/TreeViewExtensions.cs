/*
 * Defines an attached property holding a TreeViewPaintHandler on any dependency object, with a
 * null default. Its accessors take their names from the registered name CustomLineDrawHandler,
 * which is what lets XAML use it.
 */
using System.Windows;
using System.Windows.Controls;

namespace Prism.Dravovex.Controls
{
    public static class TreeViewExtensions
    {
        public static DependencyProperty CustomLinePaintHandlerProperty =
            DependencyProperty.RegisterAttached("CustomLineDrawHandler", typeof(TreeViewPaintHandler), typeof(TreeViewExtensions), new PropertyMetadata(null, HandleCustomLinePaintHandlerChanged));

        /// <summary>
        /// The change callback does nothing.
        /// </summary>
        private static void HandleCustomLinePaintHandlerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        public static void SetCustomLineDrawHandler(DependencyObject d, TreeViewPaintHandler handler)
        {
            // A null target is ignored on set and gives null on get, instead of throwing.
            if (d == null)
                return;
            d.SetValue(CustomLinePaintHandlerProperty, handler);
        }
        public static TreeViewPaintHandler GetCustomLineDrawHandler(DependencyObject d)
        {
            if (d == null)
                return null;
            return (TreeViewPaintHandler)d.GetValue(CustomLinePaintHandlerProperty);
        }
    }
}
