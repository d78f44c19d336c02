/*
 * Provides an attached IsClosingOnMouseDown flag for Popup that closes the popup when a MouseHook
 * reports a mouse press while the popup is open. Turning the flag on subscribes to the popup's
 * Opened and Closed events. Opened creates and installs a hook, and Closed unhooks, uninstalls and
 * disposes it. The hook lives in a private read-only attached property on the popup, and the
 * hook's Tag points back at the popup, so the static handlers can get from either one to the
 * other.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Prism.Runtime.Common;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Dravovex.Controls
{
    public class PopupExtensions
    {
        #region IsClosingOnMouseDown

        //--------------------------------------------------------------------
        // PROPERTIES 
        //--------------------------------------------------------------------

        // Important: This isn't a clean implementation. Just mimics the behavior in PresentationUI,
        // which uses GlobalMouseEvent.

        #region Internal Resources

        private static readonly DependencyPropertyKey IsClosingOnMouseDown_MouseHookPropertyKey =
            DependencyProperty.RegisterAttachedReadOnly(
                "IsClosingOnMouseDown_MouseHook",
                typeof(MouseHook),
                typeof(PopupExtensions),
                new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// Holds the popup's active hook between Opened and Closed, and is null when no hook is
        /// installed.
        /// </summary>
        private static readonly DependencyProperty IsClosingOnMouseDown_MouseHookProperty = IsClosingOnMouseDown_MouseHookPropertyKey.DependencyProperty;

        #endregion

        /// <summary>
        /// Defaults to false. Change callbacks run only when the value actually changes, so setting
        /// true twice does not subscribe the handlers twice.
        /// </summary>
        public static readonly DependencyProperty IsClosingOnMouseDownProperty = DependencyProperty.RegisterAttached(
            "IsClosingOnMouseDown", 
            typeof(bool),
            typeof(PopupExtensions), 
            new PropertyMetadata((object)false, HandleIsClosingOnMouseDownChanged));

        public static bool GetIsClosingOnMouseDown(DependencyObject o)
        {
            return (bool)o.GetValue(IsClosingOnMouseDownProperty);
        }

        public static void SetIsClosingOnMouseDown(DependencyObject o, bool value)
        {
            o.SetValue(IsClosingOnMouseDownProperty, value);
        }

        //--------------------------------------------------------------------
        // INFRASTRUCTURE 
        //--------------------------------------------------------------------

        private static void IsClosingOnMouseDown_InstallHook(Popup p)
        {
            MouseHook mh = new MouseHook();

            // Set the variables for this hook...
            mh.Tag = p;
            // Stored on the popup before Install so that IsClosingOnMouseDown_UninstallHook can
            // retrieve this same instance later.
            p.SetValue(IsClosingOnMouseDown_MouseHookPropertyKey, mh);

            // Perform hook...
            mh.MouseDown += IsClosingOnMouseDown_OnHookMouseDown;
            mh.Install();
        }

        private static void IsClosingOnMouseDown_UninstallHook(Popup p)
        {
            // Relies on IsClosingOnMouseDown_InstallHook having stored a hook for this popup.
            MouseHook mh = (MouseHook)p.GetValue(IsClosingOnMouseDown_MouseHookProperty);

            mh.MouseDown -= IsClosingOnMouseDown_OnHookMouseDown;
            mh.Tag = null;
            mh.Uninstall();
            mh.Dispose();

            // The handler is detached, Tag is cleared and the slot is reset, so the popup and the
            // disposed hook no longer refer to each other.
            p.SetValue(IsClosingOnMouseDown_MouseHookPropertyKey, null);
        }

        private static void IsClosingOnMouseDown_OnHookMouseDown(object sender, MouseHookEventArgs e)
        {
            // The position of the press is not checked, so any mouse down the hook reports closes
            // the popup; setting IsOpen to false raises Closed, which removes the hook.
            Popup p = (Popup)((MouseHook)sender).Tag;
            p.IsOpen = false;
        }

        private static void HandleIsClosingOnMouseDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Verifies that the target is a Popup before the cast below.
            TypeErrorException.CheckType<Popup>(d);
            Popup p = (Popup)d;

            if ((bool)e.NewValue)
            {
                // Event hook...
                p.Opened += IsClosingOnMouseDown_HandlePopupOpened;
                p.Closed += IsClosingOnMouseDown_HandlePopupClosed;

                // An already open popup will not raise Opened for this opening, so the hook is
                // installed directly.
                if (p.IsOpen)
                {
                    IsClosingOnMouseDown_HandlePopupOpened(p, EventArgs.Empty);
                }
            }
            else
            {
                // Event unhook...
                p.Opened -= IsClosingOnMouseDown_HandlePopupOpened;
                p.Closed -= IsClosingOnMouseDown_HandlePopupClosed;

                // An open popup already has a hook, and the Closed handler was just detached, so
                // the hook is removed here instead.
                if (p.IsOpen)
                {
                    IsClosingOnMouseDown_HandlePopupClosed(p, EventArgs.Empty);
                }
            }
        }

        private static void IsClosingOnMouseDown_HandlePopupOpened(object sender, EventArgs e)
        {
            IsClosingOnMouseDown_InstallHook((Popup)sender);
        }

        private static void IsClosingOnMouseDown_HandlePopupClosed(object sender, EventArgs e)
        {
            IsClosingOnMouseDown_UninstallHook((Popup)sender);
        }

        #endregion
    }
}
