/*
 * Makes a PasswordBox's text bindable by mirroring it into the attached BoundPassword string
 * property and checking it on every edit. When a binding sets the property, OnBoundPasswordChanged
 * detaches the PasswordChanged handler, copies the new value into the box, then attaches the
 * handler again. Typing in the box fires PasswordChanged, which writes the text back into the
 * property and marks the property's binding invalid while the text is blank. The static _updating
 * flag is shared by all boxes and keeps that write-back from being copied into the box a second
 * time.
 */
using System.Windows;
using System.Windows.Controls;
using Prism.Applications.Desktop.Common.Resources.Validators;

namespace Prism.Applications.Desktop.Common.Views.Publish
{
    using Prism.Applications.Desktop.Common.Resources.Localized;

    public class BoundPasswordBox
    {
        /// <summary>
        /// Set to true only while PasswordChanged pushes box text into the property, so the change
        /// callback skips reassigning Password with the text it already holds.
        /// </summary>
        static bool _updating = false;

        /// <summary>
        /// The default is an empty string, and every change to the value runs
        /// OnBoundPasswordChanged.
        /// </summary>
        public static readonly DependencyProperty BoundPasswordProperty =
            DependencyProperty.RegisterAttached("BoundPassword", typeof(string), typeof(BoundPasswordBox), 
            new FrameworkPropertyMetadata(string.Empty, OnBoundPasswordChanged));


        public static string GetBoundPassword(DependencyObject d)
        {
            return (string)d.GetValue(BoundPasswordProperty);
        }

        public static void SetBoundPassword(DependencyObject d, string value)
        {
            d.SetValue(BoundPasswordProperty, value);
        }

        private static void PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox passwordBox = sender as PasswordBox;
            _updating = true;
            SetBoundPassword(passwordBox, passwordBox.Password);
            // Whitespace-only text counts as empty, so "   " also marks the binding invalid with
            // the localized empty-password message.
            if (string.IsNullOrWhiteSpace(passwordBox.Password))
            {
                ValidationError error = new ValidationError(new NonEmptyStringValidator(), passwordBox.GetBindingExpression(BoundPasswordProperty)) { ErrorContent = Publish.Error_emptyPassword };
                Validation.MarkInvalid(passwordBox.GetBindingExpression(BoundPasswordProperty), error);
            }
            else
            {
                Validation.ClearInvalid(passwordBox.GetBindingExpression(BoundPasswordProperty));
            }
            _updating = false;
        }

        private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = d as PasswordBox;

            if (passwordBox != null)
            {
                // Removing the handler before adding it keeps one subscription per box however
                // often the value changes, and it stops the Password assignment below from
                // re-entering PasswordChanged.
                passwordBox.PasswordChanged -= new RoutedEventHandler(PasswordChanged);
            }

            if (e.NewValue != null)
            {
                if (!_updating)
                {
                    passwordBox.Password = e.NewValue.ToString();
                }
            }
            else
            {
                // A null value clears the box.
                passwordBox.Password = string.Empty;
            }
            passwordBox.PasswordChanged += new RoutedEventHandler(PasswordChanged);
        }
    }
}
