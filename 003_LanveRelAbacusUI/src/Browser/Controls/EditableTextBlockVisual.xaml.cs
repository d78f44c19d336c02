/*
 * A WPF control that edits the name of a table or view in place and picks its behaviour from the
 * type of its DataContext. Edit mode is a dependency property gated by IsEditable, and its setter
 * records the text when editing starts. Losing focus, or pressing Return or Escape, ends editing.
 * For views, the new name is first checked against the sibling view names through TryEditCloud,
 * which can restore the recorded text when the check fails. Tables leave edit mode with no check,
 * and the menu handlers act only for views.
 */
namespace LanveRel.Abacus.UI.Browser.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using LanveRel.Abacus.UI.Browser.Data;
    using Prism.Dravovex.Windows;

    /// <summary>
    /// Interaction logic for EditableTextBlockVisual.xaml
    /// </summary>
    public partial class EditableTextBlockVisual : UserControl
    {
        //
        // Enums
        //
        /// <summary>
        /// Used inside the TryEditCloud function.
        /// </summary>
        public enum Result
        {
            Success,
            Fail
        }

        /// <summary>
        /// The value comes from AvailableMemberType; Unknown covers a null DataContext and any
        /// other type.
        /// </summary>
        public enum MemberType
        {
            Table = 0,
            View,
            Unknown
        }


        /// <summary>
        /// Text recorded by the IsInEditMode setter when editing starts; the view-name checks use
        /// it to restore a rejected name.
        /// </summary>
        private string _oldText = null;

        //
        // Members
        //
        #region Required Event Handlers
        public EditableTextBlockVisual()
        {
            InitializeComponent();

            Focusable = true;
            FocusVisualStyle = null;
        }
        #endregion

        #region Dependency properties
        /// <summary>
        /// Defaults to an empty string, which the view handlers treat as "no name entered".
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlockVisual),
                                                                                             new PropertyMetadata(""));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }


        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool), typeof(EditableTextBlockVisual),
                                                                                                   new PropertyMetadata(true));
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }


        public static readonly DependencyProperty IsInEditModeProperty = DependencyProperty.Register("IsInEditMode", typeof(bool), typeof(EditableTextBlockVisual),
                                                                                                     new PropertyMetadata(false));
        /// <summary>
        /// Gated by IsEditable: when IsEditable is false, reads return false and writes are
        /// ignored, so _oldText is not refreshed either.
        /// </summary>
        public bool IsInEditMode
        {
            get
            {
                return IsEditable && (bool)GetValue(IsInEditModeProperty);
            }
            set
            {
                if (IsEditable)
                {
                    if (value) _oldText = Text;
                    SetValue(IsInEditModeProperty, value);
                }
            }
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Recomputed on every read, in this order: null gives Unknown, then AvailableTable gives
        /// Table, then AvailableView gives View, and anything else gives Unknown.
        /// </summary>
        public MemberType AvailableMemberType
        {
            get
            {
                if (DataContext == null) return MemberType.Unknown;

                if (DataContext is AvailableTable)
                    return MemberType.Table;

                if (DataContext is AvailableView)
                    return MemberType.View;

                return MemberType.Unknown;
            }
        }

        /// <summary>
        /// Null unless the DataContext is a view; TryEditCloud dereferences it, so TryEditCloud
        /// needs a view DataContext.
        /// </summary>
        public AvailableView View
        {
            get
            {
                if (AvailableMemberType == MemberType.View)
                    return (AvailableView)DataContext;

                return null;
            }
        }

        public AvailableTable Table
        {
            get
            {
                if (AvailableMemberType == MemberType.Table)
                    return (AvailableTable)DataContext;

                return null;
            }
        }

        public AbacusEnvironment Env
        {
            get { return GetValue(AppWindow.EnvironmentProperty) as AbacusEnvironment; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Checks Text against the sibling view names. For example, with siblings {"A","B"}, the
        /// name "B" fails (restoring _oldText when asked) and "C" succeeds and calls
        /// Execute_EditCloud.
        /// </summary>
        public Result TryEditCloud(bool recoverOldTextOnFailure)
        {
            // names already used by sibling views are not allowed
            bool isNameTaken = View.SiblingViewsNames.Contains(Text);

            // if any of these is true we have and error. For now no ErrorMessage box will be shown.
            if (isNameTaken)
            {
                // With recovery off, Text is assigned its own value and nothing changes, so the
                // rejected name stays in the box for the user to correct.
                Text = recoverOldTextOnFailure ? _oldText : Text;
                return Result.Fail;
            }
            else
            {
                Execute_EditCloud();
                return Result.Success;
            }
        }

        private void Execute_EditCloud()
        {
        }

        private void Execute_RemoveCloud()
        {
        }

        private void Execute_ProcessCloud()
        {
            if (View.PhysicalCloud == null) return;

            throw new NotImplementedException("Cloud Processing is not implemented yet.");
        }

        private void ShowNotificationMessage(string notificationMessage)
        {
        }

        #region Browser action handlers
        /// <summary>
        /// Focuses the box and selects all its text as soon as it loads; the sender must be a
        /// TextBox.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox current = sender as TextBox;

            current.Focus();
            current.SelectAll();
        }

        /// <summary>
        /// Edit mode is switched off first, then the name is checked. For views, an empty name
        /// falls back to _oldText and any other name is checked with recovery on. Tables get no
        /// check.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (IsInEditMode)
            {
                IsInEditMode = false;
                switch (AvailableMemberType)
                {
                    case MemberType.Table:
                    break;
                    case MemberType.View:
                    // For example, clearing the box and clicking away puts back the name from
                    // before editing.
                    if (string.IsNullOrEmpty(Text))
                        Text = _oldText;
                    else
                        TryEditCloud(true);
                    break;
                }
            }
        }

        /// <summary>
        /// In edit mode, Return and Escape are handled the same way: for a view, both try to commit
        /// the typed name.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (IsInEditMode)
            {
                switch (e.Key)
                {
                    case Key.Return:
                    case Key.Escape:
                    {
                        switch (AvailableMemberType)
                        {
                            case MemberType.View:
                                {
                                    // don't allow empty names when editing views
                                    if (string.IsNullOrEmpty(Text))
                                    {
                                        // Returns early without leaving edit mode and without
                                        // marking the key handled, so the user stays in the box.
                                        ShowNotificationMessage("Empty name is not allowed");
                                        return;
                                    }

                                    // Recovery is off here, so a duplicate name stays visible
                                    // while editing continues.
                                    bool tryFailed = TryEditCloud(false) == Result.Fail;
                                    if (tryFailed)
                                    {
                                        ShowNotificationMessage("Name already exist");
                                        return;
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                        // Reached for tables, for unknown types, and for view names that passed
                        // both checks; marking the key handled stops it from bubbling further.
                        IsInEditMode = false;
                        e.Handled = true;
                    }
                    break;
                }
            }
            else
            {
                switch (e.Key)
                {
                    case Key.Return:
                    if (AvailableMemberType == MemberType.View)
                        Execute_EditCloud();

                    IsInEditMode = false;

                    e.Handled = true;

                    break;
                    case Key.Delete:
                    if (AvailableMemberType == MemberType.View)
                    throw new NotImplementedException("Deleting a cloud is unsopported yet.");

                    break;
                }
            }
        }
        #endregion

        #region ContextMenu, clicks, double-clicks, drag and drop
        #region View
        private void _menu_Edit(object sender, RoutedEventArgs e)
        {
            if (AvailableMemberType == MemberType.View)
                Execute_EditCloud();
        }

        private void _menu_Remove(object sender, RoutedEventArgs e)
        {
            if (AvailableMemberType == MemberType.View)
                Execute_RemoveCloud();
        }

        private void _menu_Process(object sender, RoutedEventArgs e)
        {
            if (AvailableMemberType == MemberType.View)
                Execute_ProcessCloud();
        }
        #endregion

        /// <summary>
        /// Only a double click (ClickCount 2) acts, and it calls the edit helper whatever the
        /// member type; single clicks do nothing.
        /// </summary>
        private void textBlock_LeftClick(object sender, MouseButtonEventArgs e)
        {
            switch (e.ClickCount)
            {
                // double clicks
                case 2:
                Execute_EditCloud();
                break;
            }
        }

        #endregion
        #endregion
    }
}
