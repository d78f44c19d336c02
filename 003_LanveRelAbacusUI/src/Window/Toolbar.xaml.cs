/*
 * A WPF toolbar control that works out its buttons' state, tooltips and guidance tips from the
 * active cloud, and closes its flying popups when their buttons are clicked. Static converter
 * fields turn a cloud, or a set of bound values, into visibility, enabled state, tooltip text or a
 * caption. The constructor adds Loaded handlers that attach tip adorners (add data, build, new
 * dashboard) for tips not yet dismissed in AbacusSettings. RemoveAdorner then animates away one
 * visible tip at a time, holding a lock until the animation ends. Setting the environment property
 * rewires the edit-cloud hook and sets DataContext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Dravovex;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Tools;
using Prism.Dravovex.Windows;
using AppWindow = Prism.Dravovex.Windows.AppWindow;
using Branding = Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.Abacus.UI.Window
{
    /// <summary>
    /// Interaction logic for Toolbar.xaml
    /// </summary>
    public partial class Toolbar : UserControl
    {
        /// <summary>
        /// Gives true for any non-null cloud and false for null, so cloud-dependent items are
        /// enabled only while a cloud is present.
        /// </summary>
        public static readonly GenericConverter<AvailableCloud, bool> CloudItemsIsEnabledResolver = new GenericConverter<AvailableCloud, bool>((args) =>
        {
            if (args.Value == null)
            {
                return false;
            }

            return true;
        });

        /// <summary>
        /// Expects values[0] to be the cloud and values[1] to be the element whose IsEnabled is
        /// checked; the result is Visible only when a cloud is present and that element is enabled.
        /// </summary>
        public static readonly GenericMultiValueConverter SaveVisibilityResolver = new GenericMultiValueConverter((values) =>
        {
            var cloud = values[0] as AvailableCloud;
            if (cloud == null)
            {
                return Visibility.Collapsed;
            }

            var button = values[1] as FrameworkElement;
            if (!button.IsEnabled)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        });

        /// <summary>
        /// Caption is the bare file name, e.g. "C:\data\sales.cube" gives "sales".
        /// </summary>
        public static readonly GenericConverter<string, string> RecentItemsCaptionProvider = new GenericConverter<string, string>((arg) =>
        {
            return System.IO.Path.GetFileNameWithoutExtension(arg.Value);
        });

        /// <summary>
        /// Names of buttons whose clicks leave the enclosing popup open; HandleButtonClicked uses
        /// the dictionary as a set, and every value is true. The names must stay distinct, or
        /// ToDictionary throws when the class is first used.
        /// </summary>
        private static readonly Dictionary<string, bool> _nonPopupClosingButtonNames = new[] { "renameControl_closeButton", "hideInfoControlButton", "newCloudButton", "btn_remove_ecube", "btn_remove_server", "btn_refresh_server" }.ToDictionary(s => s, s => true);

        /// <summary>
        /// Visible only when the cloud and its inner Cloud both exist and the Cloud has at least
        /// one table.
        /// </summary>
        public static readonly GenericMultiValueConverter EditCloudTablesConnectivityVisibilityResolver = new GenericMultiValueConverter((values) =>
        {
            var cloud = values[0] as AvailableCloud;
            if (cloud == null || cloud.Cloud == null)
            {
                return Visibility.Collapsed;
            }

            if (cloud.Cloud.Tables.IsEmpty)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        });

        /// <summary>
        /// Picks the tooltip by priority: no cloud, then no tables, then processing, each formatted
        /// with the brand name. Only if none of these apply are the bound values themselves used as
        /// the format input.
        /// </summary>
        public static readonly GenericMultiValueConverter ProcessItemsTooltipProvider = new GenericMultiValueConverter((values) =>
        {
            var cloud = values[0] as AvailableCloud;
            if (cloud == null || cloud.Cloud == null)
            {
                return BrandStringFormatter.Convert(new[] { LanveRel.Abacus.UI.Resources.Localized.Window.btn_ProcessTooltip_NoCloud, Branding.Brand.Brand_rennetia });
            }
            else if (cloud.Cloud.Tables.IsEmpty)
            {
                return BrandStringFormatter.Convert(new[] { LanveRel.Abacus.UI.Resources.Localized.Window.btn_ProcessTooltip_NoTables, Branding.Brand.Brand_rennetia });
            }
            else if (cloud.IsProcessing)
            {
                return BrandStringFormatter.Convert(new[] { LanveRel.Abacus.UI.Resources.Localized.Window.btn_ProcessTooltip_Processing, Branding.Brand.Brand_rennetia });
            }

            // OfType<string> drops the cloud in values[0] and any other non-string value, keeping
            // the strings in order; e.g. [cloud, "fmt", "x"] formats ["fmt", "x"].
            var candidates = (values.OfType<string>()).ToArray();
            return BrandStringFormatter.Convert(candidates);
        });

        public static readonly GenericConverter<AvailableCloud, Visibility> CloudItemsVisibilityResolver = new GenericConverter<AvailableCloud, Visibility>((args) =>
        {
            return (args.Value != null ? Visibility.Visible : Visibility.Collapsed);
        });

        /// <summary>
        /// True selects the message for an opened build and false the one for a new build, both
        /// with the brand name filled in.
        /// </summary>
        public static readonly GenericConverter<bool, string> BuildGuidanceTipProvider = new GenericConverter<bool, string>((args) =>
        {
            if (args.Value)
            {
                return BrandStringFormatter.Convert(new[] { LanveRel.Abacus.UI.Resources.Localized.Window.guidance_build_opened, Branding.Brand.Brand_rennetia });
            }
            else
            {
                return BrandStringFormatter.Convert(new[] { LanveRel.Abacus.UI.Resources.Localized.Window.guidance_build_newly, Branding.Brand.Brand_rennetia });
            }
        });

        /// <summary>
        /// The add-data tip shows only while it is not dismissed, a cloud is among the values
        /// (found by type, so its position does not matter) and its diagram has no tables.
        /// </summary>
        public static readonly GenericMultiValueConverter AddDataGuidanceVisibilityResolver = new GenericMultiValueConverter(values =>
        {
            if (AbacusSettings.Instance.IsAddDataTipDismissed)
            {
                return Visibility.Collapsed;
            }

            var cloud = values.OfType<AvailableCloud>().FirstOrDefault();
            if (cloud == null)
            {
                return Visibility.Collapsed;
            }

            if (cloud.DiagramViewModel == null ||
                !cloud.DiagramViewModel.IsTablesEmpty)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        });

        /// <summary>
        /// The build tip needs an offline cloud whose diagram has tables, so it never shows at the
        /// same time as the add-data tip, which needs an empty diagram.
        /// </summary>
        public static readonly GenericMultiValueConverter BuildGuidanceVisibilityResolver = new GenericMultiValueConverter(values =>
        {
            if (AbacusSettings.Instance.IsBuildTipDismissed)
            {
                return Visibility.Collapsed;
            }

            var cloud = values.OfType<AvailableCloud>().FirstOrDefault();
            if (cloud == null)
            {
                return Visibility.Collapsed;
            }

            if (!cloud.IsOffline)
            {
                return Visibility.Collapsed;
            }

            if (cloud.DiagramViewModel == null ||
                cloud.DiagramViewModel.IsTablesEmpty)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        });

        /// <summary>
        /// The new-dashboard tip shows only for an online cloud with tables that is not processing
        /// and is both processed and processed once; failing any check collapses it.
        /// </summary>
        public static readonly GenericMultiValueConverter newDashboardGuidanceVisibilityResolver = new GenericMultiValueConverter(values =>
        {
            if (AbacusSettings.Instance.IsNewDashboardTipDismissed)
            {
                return Visibility.Collapsed;
            }

            var cloud = values.OfType<AvailableCloud>().FirstOrDefault();
            if (cloud == null ||
                cloud.IsOffline ||
                cloud.DiagramViewModel == null ||
                cloud.DiagramViewModel.IsTablesEmpty ||
                cloud.IsProcessing ||
                !cloud.IsProcessed ||
                !cloud.IsProcessedOnce)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        });

        private FlyingContentHostBehavior _helpPopupBehavior;
        private FlyingContentHostBehavior _toolbarPopupBehavior;
        /// <summary>
        /// Held by RemoveAdorner from the start of a tip's fade-out until its storyboard completes,
        /// so overlapping calls are dropped instead of queued.
        /// </summary>
        private object _guidanceLocker = new object();
        /// <summary>
        /// Each adorner stays null until its Loaded handler creates it, and RemoveAdorner sets it
        /// back to null when it begins removing it.
        /// </summary>
        private ContentAdorner<Border> _adAdorner, _bAdorner, _ndAdorner;

        public Toolbar()
        {
            InitializeComponent();

            // Catches unhandled Click events bubbling up from any button inside the control,
            // including buttons hosted in its popups.
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(HandleButtonClicked));
            // Both behaviors are looked up once here; HidePopups and HandleBeforeCloudEdit rely on
            // them being set.
            _helpPopupBehavior = headerContent.GetBehavior<FlyingContentHostBehavior>();
            _toolbarPopupBehavior = contentRoot.GetBehavior<FlyingContentHostBehavior>();


            // Each tip's handler is added only if the tip was not dismissed when the toolbar was
            // built; the null check inside stops a repeated Loaded event from adding a second
            // adorner.
            if (!AbacusSettings.Instance.IsAddDataTipDismissed)
            {
                this.Loaded += (s, e) =>
                {
                    if (_adAdorner != null)
                    {
                        return;
                    }

                    // The tip's content comes from the named resource, and its Width sets the
                    // horizontal offset below.
                    var border = FindResource("addTablesTip") as Border;
                    // Example: a 40-wide button and a 200-wide tip give x = 20 - 40 = -20 and y =
                    // the button height, so the tip sits under the button with its 20% point
                    // beneath the button's center.
                    _adAdorner = new ContentAdorner<Border>(_addData, border)
                    {
                        Offset = new Point(_addData.ActualWidth / 2d - border.Width * 0.2, _addData.ActualHeight)
                    };

                    var layer = AdornerLayer.GetAdornerLayer(_addData);
                    layer.Add(_adAdorner);
                };
            }

            if (!AbacusSettings.Instance.IsBuildTipDismissed)
            {
                this.Loaded += (s, e) =>
                {
                    if (_bAdorner != null)
                    {
                        return;
                    }

                    var border = FindResource("buildTip") as Border;
                    // Same placement as the add-data tip, but the 30% point of the tip sits under
                    // the button's center.
                    _bAdorner = new ContentAdorner<Border>(btn_quickBuild, border)
                    {
                        Offset = new Point(btn_quickBuild.ActualWidth / 2d - border.Width * 0.3, btn_quickBuild.ActualHeight)
                    };

                    var layer = AdornerLayer.GetAdornerLayer(btn_quickBuild);
                    layer.Add(_bAdorner);
                };
            }

            if (!AbacusSettings.Instance.IsNewDashboardTipDismissed)
            {
                this.Loaded += (s, e) =>
                {
                    if (_ndAdorner != null)
                    {
                        return;
                    }

                    var border = FindResource("newDashboardTip") as Border;
                    // Same placement again, with the 40% point of the tip under the button's
                    // center.
                    _ndAdorner = new ContentAdorner<Border>(btn_newDashboard, border)
                    {
                        Offset = new Point(btn_newDashboard.ActualWidth / 2d - border.Width * 0.4, btn_newDashboard.ActualHeight)
                    };

                    var layer = AdornerLayer.GetAdornerLayer(btn_newDashboard);
                    layer.Add(_ndAdorner);
                };
            }
        }

        public AbacusEnvironment Environment
        {
            get
            {
                // Read from the dependency property that AppWindow defines, not from a field of
                // this control.
                return (AbacusEnvironment)GetValue(AppWindow.EnvironmentProperty);
            }
        }

        /// <summary>
        /// Moves the BeforeExecution hook from the old environment's EditCloudCommand to the new
        /// one, so only the current environment closes these popups. The environment also becomes
        /// DataContext, and a null value clears it.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == AppWindow.EnvironmentProperty)
            {
                if (e.OldValue != null)
                {
                    var oldEnv = (AbacusEnvironment)e.OldValue;
                    oldEnv.EditCloudCommand.BeforeExecution -= HandleBeforeCloudEdit;
                }

                if (e.NewValue != null)
                {
                    var newEnv = (AbacusEnvironment)e.NewValue;
                    newEnv.EditCloudCommand.BeforeExecution += HandleBeforeCloudEdit;
                }

                DataContext = e.NewValue;
            }
        }

        public void HidePopups()
        {
            _helpPopupBehavior.Hide();
            _toolbarPopupBehavior.Hide();
        }

        /// <summary>
        /// Removes at most one tip per call, taking the first visible one in the order add data,
        /// build, new dashboard. If the lock is already held because a removal is animating,
        /// TryEnter fails and the call returns at once.
        /// </summary>
        private void RemoveAdorner()
        {
            if (!Monitor.TryEnter(_guidanceLocker))
            {
                return;
            }

            ContentAdorner<Border> adorner = null;
            UIElement target = null;
            double xPos = 0d;
            if (_adAdorner != null && _adAdorner.Child != null && _adAdorner.Child.Visibility == Visibility.Visible)
            {
                adorner = _adAdorner;
                // The animation targets the adorner's child, the tip content itself, not the
                // button it points at.
                target = adorner.Child;
                // Matches the 0.2 factor used in the add-data tip's Offset, so the shrink origin
                // lies under the button's center.
                xPos = 0.2;
                _adAdorner = null;
            }
            else if (_bAdorner != null && _bAdorner.Child != null && _bAdorner.Child.Visibility == Visibility.Visible)
            {
                adorner = _bAdorner;
                target = adorner.Child;
                xPos = 0.3;
                _bAdorner = null;
            }
            else if (_ndAdorner != null && _ndAdorner.Child != null && _ndAdorner.Child.Visibility == Visibility.Visible)
            {
                adorner = _ndAdorner;
                target = adorner.Child;
                xPos = 0.4;
                _ndAdorner = null;
            }
            else
            {
                // No tip is visible, so the lock is released here, since no storyboard will
                // release it.
                Monitor.Exit(_guidanceLocker);
                return;
            }

            var duration = 0.3d;
            var scaleXTransform = new ScaleTransform(1, 1, 1, 1);
            // The origin's x is the tip-width fraction under the button's center and its y is the
            // tip's top edge, so the tip shrinks toward the button.
            target.RenderTransformOrigin = new Point(xPos, 0d);
            target.RenderTransform = scaleXTransform;

            // Width and height shrink to a quarter over 0.3 s while opacity fades to 0 in 0.225 s
            // (0.3 × 0.75), so the tip is invisible before the shrink ends.
            var scaleXAnimation = new DoubleAnimation()
            {
                BeginTime = TimeSpan.FromSeconds(0),
                From = 1d,
                To = 0.25d,
                RepeatBehavior = new RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(duration),
                EasingFunction = new ExponentialEase()
                {
                    EasingMode = EasingMode.EaseIn
                }
            };

            var scaleYAnimation = new DoubleAnimation()
            {
                BeginTime = TimeSpan.FromSeconds(0),
                From = 1d,
                To = 0.25d,
                RepeatBehavior = new RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(duration),
                EasingFunction = new ExponentialEase()
                {
                    EasingMode = EasingMode.EaseIn
                }
            };

            var animation = new DoubleAnimation()
            {
                BeginTime = TimeSpan.FromSeconds(0),
                From = 1d,
                To = 0d,
                RepeatBehavior = new RepeatBehavior(1),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(duration * 0.75),
                EasingFunction = new ExponentialEase()
                {
                    EasingMode = EasingMode.EaseIn
                }
            };

            Storyboard.SetTarget(scaleXAnimation, target);
            Storyboard.SetTarget(scaleYAnimation, target);
            Storyboard.SetTarget(animation, target);

            Storyboard.SetTargetProperty(scaleXAnimation, new PropertyPath("RenderTransform.ScaleX"));
            Storyboard.SetTargetProperty(scaleYAnimation, new PropertyPath("RenderTransform.ScaleY"));
            Storyboard.SetTargetProperty(animation, new PropertyPath(UIElement.OpacityProperty));

            var storyboard = new Storyboard()
            {
                BeginTime = TimeSpan.FromSeconds(0),
                RepeatBehavior = new RepeatBehavior(1)
            };

            storyboard.Children.Add(scaleXAnimation);
            storyboard.Children.Add(scaleYAnimation);
            storyboard.Children.Add(animation);

            // Removal from the layer found for _build is wrapped in a catch that swallows errors,
            // and the finally releases the lock whether or not removal succeeds.
            storyboard.Completed += (s, e) =>
            {
                try
                {
                    var layer = AdornerLayer.GetAdornerLayer(_build);
                    try
                    {
                        layer.Remove(adorner);
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    Monitor.Exit(_guidanceLocker);
                }
            };

            storyboard.Begin();
        }

        private void HandleBeforeCloudEdit(Prism.Runtime.Base.ObjectModel.GenericCommand command, Prism.Runtime.Base.ObjectModel.GenericCommandBeforeExecutionArgs args)
        {
            // Closes both popups before the edit-cloud command runs.
            _helpPopupBehavior.Hide(false);
            _toolbarPopupBehavior.Hide(false);
        }

        private void HandleButtonClicked(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the button actually clicked, even when the event reached the
            // toolbar through nested elements.
            var button = e.OriginalSource as Button;
            if (button == null || _nonPopupClosingButtonNames.ContainsKey(button.Name))
            {
                return;
            }

            // Clicks on buttons outside any FlyingPopup leave everything as it is.
            var popup = DependencyTools.FindAncestorPopup<FlyingPopup>(button);
            if (popup == null)
            {
                return;
            }

            // Make sure it ui is paused after rendered button.
            TimerService.Run(TimeSpan.FromMilliseconds(2), (o) =>
            {
                if (popup != null && popup.Host != null)
                {
                    popup.Host.Hide(false);
                }

                return false;
            }, this.GetHashCode() + ".DiagramToolbar.HideMainPopup");
        }

        private void LayoutToolTip_Loaded(object sender, RoutedEventArgs e)
        {
            // Gives the tooltip a custom placement below and to the left of its target.
            ToolTipTools.RegisterCustom(sender as ToolTip, ToolTipTools.CustomOrientations.BottomLeftPlacementRectangleBottomRightDialog, true);
        }

        private void _aboutExpander_Expanded(object sender, RoutedEventArgs e)
        {
        }

        private void _aboutExpander_Collapsed(object sender, RoutedEventArgs e)
        {
        }

        private void _aboutExpander_MouseEnter(object sender, MouseEventArgs e)
        {
            if (_aboutExpander.IsExpanded)
            {
                // Uses the same key as the MouseLeave timer, so re-entering within 3 s cancels the
                // pending collapse.
                TimerService.Kill("Key_ExpanderTimer");
            }
        }

        private void _aboutExpander_MouseLeave(object sender, MouseEventArgs e)
        {
            if (_aboutExpander.IsExpanded)
            {
                // Collapses the expander 3 s after the mouse leaves, unless MouseEnter kills the
                // timer first.
                TimerService.Run(TimeSpan.FromSeconds(3), (timer) =>
                {
                    _aboutExpander.IsExpanded = false;
                    return false;
                }, "Key_ExpanderTimer");
            }
        }

        /// <summary>
        /// Runs only while the build tip is not dismissed; RemoveAdorner removes the first visible
        /// tip, which need not be the build tip.
        /// </summary>
        private void btn_quickBuild_Click(object sender, RoutedEventArgs e)
        {
            if (AbacusSettings.Instance.IsBuildTipDismissed)
            {
                return;
            }

            RemoveAdorner();
        }

        /// <summary>
        /// Builds the active cube: the process window takes the target server, build type and row
        /// limit into the process info, and the cube's ProcessCommand runs the build with it (the
        /// window has already asked, so the command shows no pre-build window of its own).
        /// </summary>
        private void btn_build_Click(object sender, RoutedEventArgs e)
        {
            // Yields null when the environment is missing or of a different type, and the method
            // then does nothing.
            var cloud = (Environment as RenneTiaManagerEnvironment)?.ActiveCloud;
            if (cloud == null)
            {
                return;
            }

            // The build defaults to FullUpdateExisting. CanExecute is checked before the dialog,
            // so no window opens for a build that cannot run.
            var info = new CloudProcessInfo(cloud, RenneTia.Shared.Types.ProcessType.FullUpdateExisting, false) { Cloud = cloud };
            if (!cloud.ProcessCommand.CanExecute(info))
            {
                return;
            }

            // ShowChildDialog returns a nullable bool; only an explicit true runs the build, while
            // false or null cancels it.
            var dialogResult = Environment.ApplicationWindow.ShowChildDialog(new ProcessWindow(info));
            if (dialogResult == true)
            {
                cloud.ProcessCommand.Execute(info);
            }
        }

        /// <summary>
        /// If all three tips are dismissed nothing happens; otherwise one visible tip is removed.
        /// args is never read.
        /// </summary>
        private void FlyingContentBehavior_BeforePopup(object sender, CancelableArgs<object> args)
        {
            if (AbacusSettings.Instance.IsBuildTipDismissed &&
                AbacusSettings.Instance.IsAddDataTipDismissed &&
                AbacusSettings.Instance.IsNewDashboardTipDismissed)
            {
                return;
            }

            RemoveAdorner();
        }

        private void ButtonTip_Loaded(object sender, RoutedEventArgs e)
        {
            // Passes null for args, which the called handler does not read.
            FlyingContentBehavior_BeforePopup(sender, null);
        }

        /// <summary>
        /// Same rule as FlyingContentBehavior_BeforePopup: once every tip is dismissed there is
        /// nothing to remove.
        /// </summary>
        private void AboutLink_Click(object sender, RoutedEventArgs e)
        {
            if (AbacusSettings.Instance.IsBuildTipDismissed &&
                AbacusSettings.Instance.IsAddDataTipDismissed &&
                AbacusSettings.Instance.IsNewDashboardTipDismissed)
            {
                return;
            }

            RemoveAdorner();
        }
    }
}
