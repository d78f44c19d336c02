/*
 * Holds the display and invocation settings for one command entry: image, content, tool tip,
 * command, target and parameter. Each is a dependency property, so it can be set from markup or
 * through a binding. These entries are what CommandDataCollection gathers.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Prism.Dravovex
{
    public class CommandData : DependencyObject
    {
        /// <summary>
        /// Registered without metadata, so each property defaults to null and has no change
        /// callback.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(CommandData));
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(CommandData));
        public static readonly DependencyProperty ToolTipProperty = DependencyProperty.Register("ToolTip", typeof(object), typeof(CommandData));
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandData));
        /// <summary>
        /// Target and parameter are typed as object, so any value is stored without conversion or
        /// checking.
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(Object), typeof(CommandData));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(Object), typeof(CommandData));

        public CommandData()
        {
        }

        public ImageSource Image
        {
            // The as cast yields null, rather than throwing, when the stored value is not an
            // ImageSource; Command reads the same way.
            get { return GetValue(ImageProperty) as ImageSource; }
            set { SetValue(ImageProperty, value); }
        }
        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
        public object ToolTip
        {
            get { return GetValue(ToolTipProperty); }
            set { SetValue(ToolTipProperty, value); }
        }
        public ICommand Command
        {
            get { return GetValue(CommandProperty) as ICommand; }
            set { SetValue(CommandProperty, value); }
        }
        public object CommandTarget
        {
            get { return GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
    }
}
