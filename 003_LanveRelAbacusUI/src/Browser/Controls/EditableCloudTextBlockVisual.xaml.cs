/*
 * A WPF user control that shows one cloud entry and can switch it into an in-place rename state.
 * Writing the edit-mode dependency property raises bubbling started and ended routed events, so
 * ancestors can react to the change. The IsCloudEditable flag gates both reads and writes of edit
 * mode, and entering edit mode records the current text. The execute-enabled flag turns the text
 * red or black and picks an empty-name or duplicate-name tooltip. Outside edit mode, Delete runs
 * the cloud's remove command and F12 enters rename mode. Two boolean guards, each with acquire and
 * release helpers, work as non-reentrant locks.
 */
using Localized = LanveRel.Abacus.UI.Resources.Localized;
namespace LanveRel.Abacus.UI.Browser.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Collections.Generic;
    using System.Windows.Media;

    using LanveRel.Abacus.UI.Resources;
    using LanveRel.Abacus.UI.Browser.Data;
    using Prism.Runtime.Base.Branding;
    using Prism.Runtime.Base;
    using Prism.Dravovex.Windows;

    /// <summary>
    /// Interaction logic for EditableCloudTextBlockVisual.xaml
    /// </summary>
    public partial class EditableCloudTextBlockVisual : UserControl
    {
        //
        // Events
        //
        #region Cloud rename started
        public static RoutedEvent CloudRenameStartedEvent = EventManager.RegisterRoutedEvent("CloudRenameStarted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EditableCloudTextBlockVisual));
        /// <summary>
        /// The CLR wrapper stores handlers in the element's routed-event store, so handlers
        /// attached in XAML by event name and handlers attached in code end up in one list.
        /// </summary>
        public event RoutedEventHandler CloudRenameStarted
        {
            add { AddHandler(CloudRenameStartedEvent, value); }
            remove { RemoveHandler(CloudRenameStartedEvent, value); }
        }

        /// <summary>
        /// Called from the edit-mode change callback when the stored value turns true; the event
        /// bubbles from this control up the element tree.
        /// </summary>
        protected virtual void OnCloudRenameStarted()
        {
            RoutedEventArgs args = new RoutedEventArgs(EditableCloudTextBlockVisual.CloudRenameStartedEvent, this);
            RaiseEvent(args);
        }
        #endregion

        #region Cloud rename ended
        public static RoutedEvent CloudRenameEndedEvent = EventManager.RegisterRoutedEvent("CloudRenameEnded", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(EditableCloudTextBlockVisual));
        public event RoutedEventHandler CloudRenameEnded
        {
            add { AddHandler(CloudRenameEndedEvent, value); }
            remove { RemoveHandler(CloudRenameEndedEvent, value); }
        }

        /// <summary>
        /// Called when the stored edit-mode value turns false; the callback runs only on a real
        /// change, so writing false twice raises this once.
        /// </summary>
        protected virtual void OnCloudRenameEnded()
        {
            RoutedEventArgs args = new RoutedEventArgs(EditableCloudTextBlockVisual.CloudRenameEndedEvent, this);
            RaiseEvent(args);
        }
        #endregion

        /// <summary>
        /// Used to indicate in which state something took action.
        /// </summary>
        public enum Result
        {
            Success,
            Fail
        }

        /// <summary>
        /// True if the initial state of this visual is in edit mode
        /// </summary>
        private bool _loadedInEditMode = false;

        /// <summary>
        /// Final-action guard; it is read and written only through the lock helpers below.
        /// </summary>
        private bool _isInFinalAction = false;
        /// <summary>
        /// Renaming guard; besides its helpers, SwitchToRenameMode also clears it directly.
        /// </summary>
        private bool _isInRenaming = false;
        /// <summary>
        /// Text recorded by the IsCloudInEditMode setter at the moment edit mode is switched on.
        /// </summary>
        private string _oldText = null;
        /// <summary>
        /// Backing field of IsCloudInRenameMode; it is a plain field, so changing it raises no
        /// notification and does not touch the edit-mode dependency property.
        /// </summary>
        private bool _isInRenameMode = false;

        //
        // Members
        //
        #region Required Event Handlers
        public EditableCloudTextBlockVisual()
        {
            // Loads the XAML and wires its named handlers; this must run before any named element
            // is used.
            InitializeComponent();

            // Lets the control itself hold keyboard focus; with a null FocusVisualStyle no dashed
            // focus rectangle is drawn around it.
            Focusable = true;
            FocusVisualStyle = null;
        }
        #endregion

        #region Public properties
        /// <summary>
        /// A plain flag: setting it raises no event and does not change IsCloudInEditMode.
        /// </summary>
        public bool IsCloudInRenameMode
        {
            get { return _isInRenameMode; }
            set { _isInRenameMode = value; }
        }

        /// <summary>
        /// Reads the environment value through AppWindow's dependency property; the as-cast yields
        /// null when the value is unset or of another type.
        /// </summary>
        public AbacusEnvironment Env
        {
            get { return GetValue(AppWindow.EnvironmentProperty) as AbacusEnvironment; }
        }

        public bool IsCloudLoaded => Cloud != null;

        public List<string> InvalidSiblingNames { get; set; }
        #endregion

        #region Dependency properties
        public static DependencyProperty CloudProperty = DependencyProperty.Register("Cloud", typeof(AvailableCloud), typeof(EditableCloudTextBlockVisual),
                                                                                             new PropertyMetadata(HandleCloudChanged));
        private static void HandleCloudChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditableCloudTextBlockVisual curr = (EditableCloudTextBlockVisual)d;

            // The new cloud becomes the control's Content, so WPF presents that object in place of
            // the current content; clearing Cloud sets Content to null.
            curr.Content = e.NewValue;

            if (null != e.NewValue)
            {
                var cloud = (AvailableCloud)e.NewValue;
            }
        }

        public AvailableCloud Cloud
        {
            get { return (AvailableCloud)GetValue(CloudProperty); }
            set { SetValue(CloudProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableCloudTextBlockVisual),
                                                                                             new PropertyMetadata(string.Empty));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Defaults to true; when false, IsCloudInEditMode reads false and ignores writes.
        /// </summary>
        public static readonly DependencyProperty IsCloudEditableProperty = DependencyProperty.Register("IsCloudEditable", typeof(bool), typeof(EditableCloudTextBlockVisual),
                                                                                                      new PropertyMetadata(true));
        public bool IsCloudEditable
        {
            get { return (bool)GetValue(IsCloudEditableProperty); }
            set { SetValue(IsCloudEditableProperty, value); }
        }


        /// <summary>
        /// The change callback fires only when the stored value actually changes, so writing the
        /// same value again raises no routed event.
        /// </summary>
        public static readonly DependencyProperty IsCloudInEditModeProperty = DependencyProperty.Register("IsCloudInEditMode", typeof(bool), typeof(EditableCloudTextBlockVisual),
                                                                                                        new PropertyMetadata(false,
                                                                                                                             HandleIsCloudInEditModeChanged));
        /// <summary>
        /// Maps each transition to one routed event: true raises the started event and false raises
        /// the ended event.
        /// </summary>
        private static void HandleIsCloudInEditModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var curr = (EditableCloudTextBlockVisual)d;

            if ((bool)e.NewValue)
            {
                curr.OnCloudRenameStarted();
            }
            else
            {
                curr.OnCloudRenameEnded();
            }
        }

        /// <summary>
        /// Reads combine both flags. For example, a stored true with IsCloudEditable false reads as
        /// false, while the stored value stays true.
        /// </summary>
        public bool IsCloudInEditMode
        {
            get
            {
                return IsCloudEditable && (bool)GetValue(IsCloudInEditModeProperty);
            }
            set
            {
                if (IsCloudEditable)
                {
                    // The text is recorded before SetValue because SetValue runs the change
                    // callback at once, so _oldText already holds the text from before editing
                    // when the started event is raised.
                    if (value) _oldText = Text;
                    SetValue(IsCloudInEditModeProperty, value);
                }
            }
        }


        public static readonly DependencyProperty IsExecuteEnabledProperty = DependencyProperty.Register("IsExecuteEnabled", typeof(bool), typeof(EditableCloudTextBlockVisual),
                                                                                                        new PropertyMetadata(true,
                                                                                                                             new PropertyChangedCallback(IsExecuteEnabled_ValueChanged)));
        private static void IsExecuteEnabled_ValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            EditableCloudTextBlockVisual V = d as EditableCloudTextBlockVisual;
            if ((bool)e.NewValue)
            {
                // Valid state: clears the tooltip and restores black text.
                V.ErrorTooltip = null;
                V.TextBoxForeground = new SolidColorBrush(Colors.Black);
            }
            else
            {
                // Invalid state: red text plus a message chosen only by whether Text is empty. For
                // example, "" gets the empty-name message and "Sales" gets the duplicate message,
                // whatever the real cause was.
                V.TextBoxForeground = new SolidColorBrush(Colors.Red);
                // IsNullOrEmpty treats a whitespace-only name as non-empty, so it gets the
                // duplicate-name message.
                if (String.IsNullOrEmpty(V.Text))
                    V.ErrorTooltip = BrandStringFormatter.Convert(Localized.Browser.EditCloudName_Tooltip_Empty, Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia);
                else
                    V.ErrorTooltip = BrandStringFormatter.Convert(Localized.Browser.EditCloudName_Tooltip_Duplicate, Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia);
            }
        }

        public bool IsExecuteEnabled
        {
            get { return (bool)GetValue(IsExecuteEnabledProperty); }
            set { SetValue(IsExecuteEnabledProperty, value); }
        }



        /// <summary>
        /// The black brush in the metadata is a single default value shared by every instance until
        /// one sets its own brush.
        /// </summary>
        public static readonly DependencyProperty TextBoxForegroundProperty = DependencyProperty.Register("TextBoxForeground", typeof(Brush), typeof(EditableCloudTextBlockVisual),
                                                                                                      new PropertyMetadata(new SolidColorBrush(Colors.Black)));
        public Brush TextBoxForeground
        {
            get { return (Brush)GetValue(TextBoxForegroundProperty); }
            set { SetValue(TextBoxForegroundProperty, value); }
        }

        /// <summary>
        /// A null value means no error tooltip is shown; the execute-enabled callback sets and
        /// clears it.
        /// </summary>
        public static readonly DependencyProperty ErrorTooltipProperty = DependencyProperty.Register("ErrorTooltip", typeof(string), typeof(EditableCloudTextBlockVisual),
                                                                                                      new PropertyMetadata(null));
        public string ErrorTooltip
        {
            get { return (string)GetValue(ErrorTooltipProperty); }
            set { SetValue(ErrorTooltipProperty, value); }
        }
        #endregion

        #region Private Methods


        /*
         * These method usage needs to ensure it will not conflict with the Renaming lock method.
         * These methdos act like the rename lock which will allow n nesting only one, and will fail silently if nested.
         */
        #region Final Action Locks

        /// <summary>
        /// Returns true if we are inside an the final action
        /// handler
        /// </summary>
        /// <returns></returns>
        private bool IsFinalActionLocked()
        {
            return _isInFinalAction;
        }

        /// <summary>
        /// force locking the final action handler
        /// </summary>
        private void ForceFinalActionLock()
        {
            _isInFinalAction = true;
        }

        /// <summary>
        /// force the releasing of the final action handler
        /// This method is useful when we need to release it without leaving
        /// the method that was aquiering it.
        /// </summary>
        private void ForceReleaseFinalActionLock()
        {
            _isInFinalAction = false;
        }

        /// <summary>
        /// Trys to aquire the final action lock
        /// returns true if succsessfull
        /// </summary>
        /// <returns></returns>
        private bool AcquireFinalActionLock()
        {
            // Non-reentrant check-then-set. The first call returns true and sets the flag; later
            // calls return false until ForceReleaseFinalActionLock clears it.
            if (IsFinalActionLocked())
                return false;

            ForceFinalActionLock();
            return true;
        }

        #endregion

        /*
         * Rename lock functions
         * used to control multiple lost/gain focus events without continously loop over handling
         */
        #region Renaming

        /// <summary>
        /// Returns true if we are inside the renaming
        /// handler
        /// </summary>
        /// <returns></returns>
        private bool IsRenamingLocked()
        {
            return _isInRenaming;
        }

        /// <summary>
        /// force locking the renaming handler
        /// </summary>
        private void ForceRenamingLock()
        {
            _isInRenaming = true;
        }

        /// <summary>
        /// force the releasing of the renaming handler
        /// This method is useful when we need to release it without leaving
        /// the method that was aquiering it.
        /// </summary>
        private void ForceReleaseRenamingLock()
        {
            _isInRenaming = false;
        }

        /// <summary>
        /// Trys to aquire the renaming lock
        /// returns true if succsessfull
        /// </summary>
        /// <returns></returns>
        private bool AcquireRenamingLock()
        {
            // Same pattern for renaming: the first call wins, and later calls fail silently until
            // the flag is cleared.
            if (IsRenamingLocked())
                return false;

            ForceRenamingLock();
            return true;
        }
        #endregion

        /// <summary>
        /// Order matters: the rename flag is set first, then edit mode (which raises the started
        /// event if editable), and then the renaming guard is cleared.
        /// </summary>
        private void SwitchToRenameMode()
        {
            IsCloudInRenameMode = true;
            // Dropped when IsCloudEditable is false, while IsCloudInRenameMode above still stays
            // true.
            IsCloudInEditMode   = true;
            // Clears the guard directly, with the same effect as ForceReleaseRenamingLock.
            _isInRenaming       = false;
        }

        private void Execute_RemoveCloud()
        {
            // Requires Cloud to be set; removal is left to the cloud's own command, called with a
            // null parameter.
            Cloud.RemoveCloudFromServerCommand.Execute(null);
        }

        #region Browser action handlers
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // A null sender returns early, before any subscription or focus work.
            if (sender == null)
                return;

            TextBox txtBox = sender as TextBox;

            // Asks any enclosing scrolling container to scroll the new text box into view.
            txtBox.BringIntoView();
            txtBox.IsKeyboardFocusedChanged += txtBox_IsKeyboardFocusedChanged;

            // Focus and select-all are delayed 200 ms through TimerService rather than run
            // directly in Loaded, so the whole name ends up selected and ready to be typed over.
            TimerService.Run(TimeSpan.FromMilliseconds(200), (o) =>
            {
                txtBox.Focus();
                txtBox.SelectAll();
                return false;
            });
        }

        private void txtBox_IsKeyboardFocusedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void _mainControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys are ignored while editing, so a Delete typed into the name box never triggers
            // cloud removal.
            if (IsCloudInEditMode)
                return;

            switch (e.Key)
            {
                case Key.Delete:
                    Execute_RemoveCloud();
                    break;
                // F12 enters rename mode through SwitchToRenameMode.
                case Key.F12:
                    SwitchToRenameMode();
                    break;
            }
        }

        #endregion

        #region ContextMenu, clicks, double-clicks, drag and drop
        #region
        private void EditMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Both Env and Cloud must be set; the command receives the inner Cloud.Cloud object,
            // not the AvailableCloud wrapper.
            AbacusEnvironment session = Env;
            var cloud = Cloud.Cloud;

            session.EditCloudCommand.Execute(Cloud.Cloud);
        }
        #endregion
        #endregion
        #endregion
    }
}
