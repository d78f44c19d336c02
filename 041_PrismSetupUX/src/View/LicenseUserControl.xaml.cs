/*
 * Code-behind for the license and sign-in view, wired to named elements in its XAML. User actions
 * run through the commands bound to specific buttons, via TryExecute, so the view model's
 * CanExecute rules still apply. Focus changes that follow visibility changes are queued through
 * TryFocus, so they run once the dispatcher is idle. The control also keeps a validation popup
 * beside its target while the window moves, and plays a one-shot fade on an image.
 */
#region

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Prism.Setup.UX.Branding;

using Prism.Setup.UX.ViewModel;
using Prism.Setup.UX.Enviorments;
using System.Windows.Threading;

using Prism.Setup.UX.ViewModel.Mvvm;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

#endregion

namespace Prism.Setup.UX.View
{
    /// <summary>
    /// Interaction logic for LicenseUserControl.xaml
    /// </summary>
    public partial class LicenseUserControl
    {
        private Window _hostingWindow;
        public Window HostingWindow
        {
            get
            {
                if (_hostingWindow == null)
                {
                    _hostingWindow = Window.GetWindow(this);
                }
                return _hostingWindow;
            }
        }
        /// <summary>
        /// Represents the user control containing the fields collecting Prism Setup license information.
        /// </summary>
        public LicenseUserControl()
        {
            // Required to initialize variables
            InitializeComponent();
        }
        /// <summary>
        /// Safely executes provided button action.
        /// </summary>
        /// <param name="btn">The button to execute.</param>
        /// <param name="canParam">The value to pass to a Command.CanExecute method.</param>
        /// <param name="excParam">The value to pass to a Command.Execute method.</param>
        private void TryExecute(ButtonBase btn, object canParam, object excParam)
        {
            // If no command is bound, the request is ignored silently. The CanExecute and Execute
            // arguments are separate, and every caller here passes null for both.
            if (btn == null || btn.Command == null)
            {
                return;
            }
            if (btn.Command.CanExecute(canParam))
            {
                btn.Command.Execute(excParam);
            }
        }

        private void TryFocus(UIElement el)
        {
            if (el == null)
            {
                return;
            }

            try
            {
                // SystemIdle priority defers the focus call until pending layout and rendering
                // work is done. Otherwise focusing a field that has just become visible could
                // fail. Any exception from queueing is swallowed.
                WixUx.Dispatcher.BeginInvoke(new Action(() => el.Focus()), System.Windows.Threading.DispatcherPriority.SystemIdle,
                                             new object[0]);
            }
            catch
            {
                /* ignore */
            }
        }
        #region Inputs' event handlers
        /// <summary>
        /// Focuses the element right away when it loads, so typing can start without a click.
        /// </summary>
        private void firstBox_Loaded(object sender, RoutedEventArgs e)
        {
            UIElement el = sender as UIElement;
            if (el != null)
                el.Focus();
        }
        private void input_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter acts: it triggers actionButton's command as if the button were clicked.
            // All other keys are ignored.
            if (e.Key != Key.Return) return;
            TryExecute(actionButton, null, null);
        }
        #endregion

        private void Shader_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the shaded backdrop closes the error alert, through the close button's
            // command, only while the alert is showing.
            if (errAlert.Visibility == Visibility.Visible)
            {
                TryExecute(btnCloseError, null,null);
            }
        }

        private void Popup_Loaded(object sender, RoutedEventArgs e)
        {
            var pp = sender as Popup;
            if (pp == null || HostingWindow == null)
            {
                return;
            }
            // The callback is installed only once, so later Loaded events keep the first one.
            // Example: popup 40 high on a target 200 wide gives the point (183, -20). The popup's
            // left edge sits 17 px inside the target's right edge, and it is centred vertically on
            // the target's top edge.
            if (pp.CustomPopupPlacementCallback == null)
            {
                pp.CustomPopupPlacementCallback = (ppSize, targetSize, offset) =>
                {
                   CustomPopupPlacement customPopupPlacement = new CustomPopupPlacement(new Point(targetSize.Width - 17, -0.5 * ppSize.Height),
                        PopupPrimaryAxis.None);
                    return new[] {customPopupPlacement};
                };
            }

            // A popup does not follow its window by itself. Nudging HorizontalOffset by one and
            // back forces it to recompute its position each time the window moves.
            EventHandler moveRefresh = delegate(Object s, EventArgs a)
                {
                    double ho = pp.HorizontalOffset;
                    pp.HorizontalOffset = ho + 1;
                    pp.HorizontalOffset = ho;
                };
            HostingWindow.LocationChanged += moveRefresh;
        }

        private void signbox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing the sign-in box collapses the serial-number panel first, if it is open.
            if (grdSerial != null && grdSerial.Visibility == Visibility.Visible)
            {
                TryExecute(btnCollapseSerial, null, null);
            }
        }

        private void ActivationState_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue arrives boxed as an object, so anything other than a bool is ignored.
            if (e.NewValue == null || !(e.NewValue is bool))
            {
                return;
            }

            if (!((bool) e.NewValue))
            {
                // Hiding the serial panel returns focus to the email field.
                if (sender == grdSerial)
                {
                    TryFocus(inputEmail);
                }
            }
            else
            {
                // Showing a panel focuses its first input: key, new-user email, serial number or
                // sign-in email.
                if (sender == fHost)
                {
                    TryFocus(fkey);
                }
                else if (sender == nuHost)
                {
                    TryFocus(newEmail);
                }
                else if (sender == grdSerial)
                {
                    TryFocus(inputSerialNumber);
                }
                else if (sender == siHost)
                {
                    TryFocus(inputEmail);
                }
            }
        }

        private void rainImg_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The animation starts only when the image becomes visible.
            if (e.NewValue == null || !(e.NewValue is bool) || !((bool)e.NewValue))
            {
                return;
            }

            Image gitem = rainImg;
            // The 1700 ms run is split 0.6 to 0.4. The image fades in to opacity 1 over 1020 ms
            // with ease-out, then fades out to 0 starting at 1020 ms, over the remaining 680 ms
            // with ease-in.
            int showMilliseconds = 1700;
            double inTransition = 0.6;

            Storyboard sb = new Storyboard { BeginTime = TimeSpan.FromMilliseconds(0), RepeatBehavior = new RepeatBehavior(1) };
            // No From value is set, so the fade-in starts from the image's current opacity.
            DoubleAnimation showAn = new DoubleAnimation
                {
                    FillBehavior = FillBehavior.HoldEnd,
                    BeginTime = TimeSpan.FromMilliseconds(0),
                    To = 1.0,
                    RepeatBehavior = new RepeatBehavior(1),
                    AutoReverse = false,
                    Duration = TimeSpan.FromMilliseconds(inTransition*showMilliseconds),
                    EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseOut}
                };

            // HoldEnd keeps the image at opacity 0 after the storyboard ends.
            DoubleAnimation hideAn = new DoubleAnimation
                {
                    FillBehavior = FillBehavior.HoldEnd,
                    BeginTime = TimeSpan.FromMilliseconds(inTransition * showMilliseconds),
                    To = 0f,
                    RepeatBehavior = new RepeatBehavior(1),
                    AutoReverse = false,
                    Duration = TimeSpan.FromMilliseconds(showMilliseconds - inTransition * showMilliseconds),
                    EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseIn}
                };
            List<Timeline> items = new List<Timeline> {showAn, hideAn};
            foreach (Timeline item in items)
            {
                Storyboard.SetTarget(item, gitem);
            }
            // Both animations drive the same Opacity property. The second one's BeginTime makes
            // them run one after the other instead of overlapping.
            Storyboard.SetTargetProperty(showAn, new PropertyPath("(Image.Opacity)", new object[0]));
            Storyboard.SetTargetProperty(hideAn, new PropertyPath("(Image.Opacity)", new object[0]));
            sb.Children.AddRange(items);
            sb.Begin();
        }
    }
}
