/*
 * Drives a welcome view. It points two RSS data providers at localized feed addresses, arranges
 * canvas panels around a central tree element, manages an inline editor for naming a new cube, and
 * turns a clock when the pointer enters the recent panel. All layout goes through
 * UpdateWelcomeView, which runs on canvas load and resize, on guide resize, and shortly after the
 * editor is shown or hidden. Panel relations and connectors are created lazily the first time
 * layout needs them. The editor is hidden again when the rename control raises its ended event,
 * and an applied name is passed to the environment's CreateNewCloudCommand.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.Abacus.UI.Window.Welcome;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Prism.Dravovex.Windows;

namespace LanveRel.Abacus.UI.Window
{
    public partial class WelcomeVisual
    {
        #region fields
        private int _clockHour;
        /// <summary>
        /// Holds the total minutes the clock has advanced. It is never wrapped, so both hand angles
        /// keep growing.
        /// </summary>
        private int _clockMinute;

        private Storyboard _clockStory;
        /// <summary>
        /// Set once the minute angle reaches the limit checked in _clockStory_Completed; after
        /// that, mouse-overs no longer move the clock.
        /// </summary>
        private bool _isClockReachMax;
        private PropertySetterCommand _setAddDataTipVisibitlityCommand;
        private PropertySetterCommand _setNewCubeEditorVisibility;
        #endregion

        public WelcomeVisual()
        {
            InitializeComponent();
            // Both feeds read items from the rss/channel node of documents whose addresses come
            // from the localized Misc resources.
            XmlDataProvider qsDp = FindResource("quickStartRssData") as XmlDataProvider;
            qsDp.Source = new Uri(Misc.resx_qstart, UriKind.RelativeOrAbsolute);
            qsDp.XPath = "rss/channel";
            XmlDataProvider onlineDp = FindResource("onlineHelpRssData") as XmlDataProvider;
            onlineDp.Source = new Uri(Misc.resx_online, UriKind.RelativeOrAbsolute);
            onlineDp.XPath = "rss/channel";
        
            // The editor rejects the characters that Path.GetInvalidFileNameChars reports. The
            // rename control's applied and ended routed events are caught here to create the cube
            // and to hide the editor.
            _newCubeEditor.InvalidCharacters = Path.GetInvalidFileNameChars();
            AddHandler(Prism.Dravovex.Controls.RenameControl.RenameAppliedEvent, new RoutedGenericHandler<string>(HandleNewCubeApplied));
            AddHandler(Prism.Dravovex.Controls.RenameControl.RenameEndedEvent, new RoutedEventHandler(HandleNewCubeEnded));
        }

        #region interface
        #region public properties
        public int ClockHour
        {
            // Uses integer division with no wrap to 12, so 150 minutes give hour 2.
            get { return ClockMinute/60; }
        }
        
        public int ClockHourAngle
        {
            // Adds 30 degrees per hour and half a degree per minute past the hour, in integer
            // arithmetic: 75 minutes give 1*30 + 15/2 = 37.
            get { return ClockHour*30 + (ClockMinute%60)/2; }
        }

        public int ClockMinute
        {
            get
            {
                return _clockMinute;
            }
            set
            {
                _clockMinute = value;
            }
        }

        public int ClockMinuteAngle
        {
            // Uses 6 degrees per minute, unwrapped, so 75 minutes give 450, which is one and a
            // quarter turns.
            get { return ClockMinute*6; }
        }
      
        public static DependencyPropertyKey IsNewCubeEditorVisiblePropertyKey = DependencyProperty.RegisterReadOnly("IsNewCubeEditorVisible", typeof (bool), typeof (WelcomeVisual), new PropertyMetadata(false, HandleIsNewCubeEditorVisibleChanged));
        public static DependencyProperty IsNewCubeEditorVisibleProperty = IsNewCubeEditorVisiblePropertyKey.DependencyProperty;

        [Bindable(true)]
        public bool IsNewCubeEditorVisible
        {
            get { return (bool) GetValue(IsNewCubeEditorVisibleProperty); }
            private set { SetValue(IsNewCubeEditorVisiblePropertyKey, value);}
        }
        
        private static void HandleIsNewCubeEditorVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WelcomeVisual control = (WelcomeVisual)d;
            
            // Showing the editor clears its name and focuses it after 50 ms. It also starts a 200
            // ms check that ends the rename and redoes the layout once the view is no longer
            // visible in its window.
            if ( ((bool) e.NewValue) == true)
            {
                control._newCubeEditor.CurrentName = string.Empty;
                // give focus to text box after short delay
                TimerServiceHandler giveFocus = o =>
                {
                    control._newCubeEditor.Focus();
                    control.UpdateWelcomeView();
                    return false;
                };
                TimeSpan focusDelay = TimeSpan.FromMilliseconds(50);
                TimerService.Run(focusDelay, giveFocus, "abacusUI_welcomeView_GiveFocus");

                TimeSpan checkupPeriod = TimeSpan.FromMilliseconds(200);
                TimerServiceHandler checkup = o =>
                {
                    // When the view has left sight, the rename is ended through the editor's
                    // EndRenameCommand and the handler returns false; while the view stays visible
                    // it returns true.
                    if (!DependencyTools.IsVisible(control, System.Windows.Window.GetWindow(control)))
                    {
                        control._newCubeEditor.EndRenameCommand.Execute(null);
                        control.UpdateWelcomeView();
                        return false;
                    }
                    return true;
                };
                TimerService.Run(checkupPeriod, checkup, "abacusUI_welcomeView_NewCubeCheckup");
            }
            else
            {
                // The timers are named so that hiding the editor can cancel a pending focus and
                // the visibility check before a relayout is scheduled 20 ms later.
                TimerService.Kill("abacusUI_welcomeView_GiveFocus");
                TimerService.Kill("abacusUI_welcomeView_NewCubeCheckup");
                TimeSpan updateDelay = TimeSpan.FromMilliseconds(20);
                TimerServiceHandler giveFocus = o =>
                {
                    control.UpdateWelcomeView();
                    return false;
                };
                TimerService.Run(updateDelay, giveFocus);
            }
        }

        public PropertySetterCommand SetAddDataTipVisibitlityCommand
        {
            get
            {
                // Both commands are created on first use and then cached, each bound to this
                // control and a property name.
                return _setAddDataTipVisibitlityCommand ??
                       (_setAddDataTipVisibitlityCommand = new PropertySetterCommand(this, "ShowAddDataTip"));
            }
        }
        public PropertySetterCommand SetNewCubeEditorVisibility
        {
            get
            {
                return _setNewCubeEditorVisibility ??
                       (_setNewCubeEditorVisibility = new PropertySetterCommand(this, "IsNewCubeEditorVisible"));
            }
        }
        #endregion

        #region private parametrized  method
        private void InitConnectors()
        {
            // Each connector links the tree to one panel and that panel's curl element.
            // UpdateWelcomeView calls this only when the guide connector has no tree yet.
            _wGuideConnector.Tree = _wTree;
            _wGuideConnector.CurlHost = _wGuide;
            _wGuideConnector.Curl = _curlBG;

            _wHelpConnector.Tree = _wTree;
            _wHelpConnector.CurlHost = _wHelp;
            _wHelpConnector.Curl = _curlH;
            
            _wQStartConnector.Tree = _wTree;
            _wQStartConnector.CurlHost = _wQStart;
            _wQStartConnector.Curl = _curlQS;

            _wRecentConnector.Tree = _wTree;
            _wRecentConnector.CurlHost = _wRecent;
            _wRecentConnector.Curl = _curlRF;
        }

        private void InitRelatives()
        {
            // Each panel gets four reference elements, drawn from the other panels, the canvas and
            // the tree, plus its own margins. These are created the first time
            // _wText.Relatives.Left is found null.
            _wText.Relatives = new Relatives(_wHelp, _welcomeCanvas, _welcomeCanvas, _wTree, new Thickness(-85, 20, 20, 20));
            _wHelp.Relatives = new Relatives(_wGuide, _welcomeCanvas, _wText, _wTree, new Thickness(39, 20, 20, 20));
            _wGuide.Relatives = new Relatives(_welcomeCanvas, _welcomeCanvas, _wHelp, _wTree, new Thickness(21, 60, 20, 20));
            _wRecent.Relatives = new Relatives(_wQStart, _wTree, _welcomeCanvas, _welcomeCanvas, new Thickness(20, 20, 65, 20));
            _wQStart.Relatives = new Relatives(_welcomeCanvas, _wTree, _wRecent, _welcomeCanvas, new Thickness(20, 60, 68, 20));
        }
        
        private void UpdateWelcomeView()
        {
            // Layout is skipped until the view is loaded and the tree exists.
            if (!IsLoaded || _wTree == null)
                return;
            
            // The tree is placed before the panels whose Relatives refer to it. Quick start and
            // guide are then pulled to the canvas top, before the connectors and clouds follow the
            // final panel positions.
            _wTree.Relocate();
            if (_wText.Relatives.Left == null)
                InitRelatives();
            
            _wText.Relocate();
            
            _wHelp.Relocate();
            _wGuide.Relocate();
            _wRecent.Relocate();
            _wQStart.Relocate();

            _wQStart.AdjustToCanvasTop();
            _wGuide.AdjustToCanvasTop();

            if (_wGuideConnector.Tree == null)
                InitConnectors();

            // ToList copies the children first, so the canvas collection is not enumerated while
            // its elements relocate.
            _welcomeCanvas.Children.OfType<CanvasConnector>().ToList().ForEach(cc => cc.Relocate());
            _welcomeCanvas.Children.OfType<CanvasCloud>().ToList().ForEach(ci => ci.Relocate());
        }

        private void AddClockMinutes()
        {
            // Each mouse-over advances the clock by an hour and a quarter.
            AddClockMinutes(75);
        }

        private void AddClockMinutes(int minutes)
        {
            ClockMinute += minutes;
        }
        #endregion

        #region private parametrized handler
        private void HandleNewCubeEnded(object sender, RoutedEventArgs e)
        {
            IsNewCubeEditorVisible = false;
        }

        /// <summary>
        /// Reads the environment object through AppWindow.EnvironmentProperty and runs its
        /// CreateNewCloudCommand with the entered name.
        /// </summary>
        private void HandleNewCubeApplied(object sender, RoutedGenericArgs<string> e)
        {
            ((RenneTiaManagerEnvironment) GetValue(Prism.Dravovex.Windows.AppWindow.EnvironmentProperty)).
                CreateNewCloudCommand.Execute(e.Args);
        }
        
        #region Reset Clock
        private void _wRecent_MouseEnter(object sender, MouseEventArgs e)
        {
            // Only one clock animation runs at a time, and none start after the limit is reached.
            if (_isClockReachMax || _clockStory != null)
                return;
            _clockStory = new Storyboard
            {
                BeginTime = TimeSpan.FromSeconds(0)
                ,
                RepeatBehavior = new RepeatBehavior(1.0)
            };
            _clockStory.Completed += _clockStory_Completed;

            // Minutes are added before the animations are built, so their To values are the new
            // hand angles.
            AddClockMinutes();

            DoubleAnimation outerAnimation = new DoubleAnimation
            {
                BeginTime = TimeSpan.FromSeconds(0),
                To = ClockHourAngle,
                RepeatBehavior = new RepeatBehavior(1.0),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(0.5)
            };
            DoubleAnimation innerAnimation = new DoubleAnimation
            {
                BeginTime = TimeSpan.FromSeconds(0),
                To = ClockMinuteAngle,
                RepeatBehavior = new RepeatBehavior(1.0),
                AutoReverse = false,
                Duration = TimeSpan.FromSeconds(0.5)
            };

            Storyboard.SetTarget(outerAnimation, clock_hours);
            Storyboard.SetTarget(innerAnimation, clock_minutes);
            // Both hands turn through the Angle of their RenderTransform, so clock_hours and
            // clock_minutes need a RenderTransform that has an Angle property.
            Storyboard.SetTargetProperty(outerAnimation, new PropertyPath("RenderTransform.Angle"));
            Storyboard.SetTargetProperty(innerAnimation, new PropertyPath("RenderTransform.Angle"));

            _clockStory.Children.Add(outerAnimation);
            _clockStory.Children.Add(innerAnimation);
            _clockStory.Begin();
        }
        
        private void _clockStory_Completed(object sender, EventArgs e)
        {
            // Detaching the handler and clearing _clockStory lets the next mouse-over build a new
            // storyboard. The flag compares the unwrapped minute angle against the limit in the
            // code.
            _clockStory.Completed -= _clockStory_Completed;
            _clockStory.Resume();
            _isClockReachMax = ClockMinuteAngle >= 1073741823;
            _clockStory = null;
        }
        #endregion
        
        private void MainCanvas_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes before the canvas loads are ignored, because MainCanvas_Loaded does the
            // first layout.
            if (!_welcomeCanvas.IsLoaded)
                return;
            UpdateWelcomeView();
        }

        private void MainCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateWelcomeView();
        }

        private void _wGuide_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Relatives must exist before _wGuide.Relatives.Margins is read below.
            if (_wText.Relatives.Left == null)
                InitRelatives();
            
            Thickness treeMargin = _wTree.AnchorMargins;
            // The tree's left margin follows the guide width plus twice the guide's left margin of
            // 21, so a 200-wide guide gives 200 + 42 = 242.
            treeMargin.Left = _wGuide.ActualWidth + 2*_wGuide.Relatives.Margins.Left;
            _wTree.AnchorMargins = treeMargin;
            
            UpdateWelcomeView();
        }
        #endregion
        #endregion
    }
}
