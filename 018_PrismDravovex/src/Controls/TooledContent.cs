/*
 * A content control with an extra Toolbar dependency property that can hold any object and
 * defaults to null. It also has its own default style key, so it picks up a style of its own
 * instead of ContentControl's.
 */
using System.Windows;
using System.Windows.Controls;
using System;

namespace Prism.Dravovex.Controls
{
    public class TooledContent : ContentControl
    {
        static TooledContent()
        {
            ToolbarProperty = DependencyProperty.Register(
                "Toolbar",
                typeof(Object),
                typeof(TooledContent),
                new PropertyMetadata(null, HandleToolbarChanged));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TooledContent), new FrameworkPropertyMetadata(typeof(TooledContent)));
        }

        /// <summary>
        /// The change callback does nothing. New Toolbar values reach the UI only through bindings
        /// to the property.
        /// </summary>
        private static void HandleToolbarChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public object Toolbar
        {
            get { return GetValue(ToolbarProperty); }
            set { SetValue(ToolbarProperty, value); }
        }

        public static DependencyProperty ToolbarProperty;
    }
}
