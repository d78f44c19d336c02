/*
 * Shows a configurable message window: the caller fills a MessageCustomBoxArgs with a title,
 * texts, a ButtonsWrapper of ButtonWrapper entries and an optional DontShowMeAgainHandler, and
 * ShowCustomMessage builds the window from it. Init copies those args into dependency properties,
 * which WPF bindings can observe. It also keeps the args object so that Button_Click can write the
 * chosen button and the checkbox state back into it. The static helpers read ResultButton from
 * that same args object once the window has been shown. DefaultButtons builds ready-made buttons
 * by name or enum value, and TextToVisibilityConverter hides text whose value is null or empty.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

using Prism.Dravovex.Resources.Localized;

namespace Prism.Dravovex.Windows.Messaging {

  /// <summary>
  /// Interaction logic for MessageCustomBox.xaml
  /// </summary>
  public partial class MessageCustomBox : Window {

    #region Dependency properties

    /// <summary>
    /// Backing store for Message. As a dependency property, its changes are visible to WPF
    /// bindings. Init sets it once from the args.
    /// </summary>
    public static readonly DependencyProperty MessageProperty
      = DependencyProperty.Register("Message", typeof(string), typeof(MessageCustomBox));

    public static readonly DependencyProperty ScrolledInnerMessageProperty
      = DependencyProperty.Register("ScrolledInnerMessage", typeof(string), typeof(MessageCustomBox));

    public static readonly DependencyProperty FooterProperty
      = DependencyProperty.Register("Footer", typeof(string), typeof(MessageCustomBox));

    /// <summary>
    /// Whether the don't-show-again option is offered. It defaults to false, and Init sets it from
    /// ShowTheDontShow, which is true only when a DontShowMeAgainHandler was supplied.
    /// </summary>
    public static readonly DependencyProperty IsDontShowMeAgainShownProperty
      = DependencyProperty.Register("IsDontShowMeAgainShown", typeof(bool), typeof(MessageCustomBox), new PropertyMetadata(false));

    /// <summary>
    /// Current checkbox state. Init seeds it from the handler, and it is copied back to the handler
    /// only when a closing button is clicked.
    /// </summary>
    public static readonly DependencyProperty IsDontShowMeAgainProperty
      = DependencyProperty.Register("IsDontShowMeAgain", typeof(bool), typeof(MessageCustomBox), new PropertyMetadata(false));

    /// <summary>
    /// Holds the button collection. The registered callback runs when this property gets a new
    /// collection, not when items are added to or removed from the existing one.
    /// </summary>
    public static readonly DependencyProperty ButtonsProperty
      = DependencyProperty.Register("Buttons", typeof(ButtonsWrapper), typeof(MessageCustomBox), new PropertyMetadata(null, Buttons_CollectionChanged));

    #endregion

    #region Fields

    /// <summary>
    /// The caller's own args instance, kept so that Button_Click writes ResultButton and IsDontShow
    /// into the same object that ShowCustomMessage later reads.
    /// </summary>
    private MessageCustomBoxArgs _args;

    #endregion

    #region Constructors

    /// <summary>
    /// Loads the XAML only. Without Init, the dependency properties keep their defaults and _args
    /// stays null.
    /// </summary>
    public MessageCustomBox() {
      InitializeComponent();
    }

    /// <summary>
    /// InitializeComponent runs first through this(), so the XAML exists before Init assigns the
    /// properties. args must be non-null.
    /// </summary>
    public MessageCustomBox(MessageCustomBoxArgs args)
      : this() {
      Init(args);
    }

    #endregion

    #region Public properties

    public string Message {
      get {
        return (string)GetValue(MessageProperty);
      }
      set {
        SetValue(MessageProperty, value);
      }
    }

    public string ScrolledInnerMessage {
      get {
        return (string)GetValue(ScrolledInnerMessageProperty);
      }
      set {
        SetValue(ScrolledInnerMessageProperty, value);
      }
    }

    public string Footer {
      get {
        return (string)GetValue(FooterProperty);
      }
      set {
        SetValue(FooterProperty, value);
      }
    }

    public bool IsDontShowMeAgainShown {
      get {
        return (bool)GetValue(IsDontShowMeAgainShownProperty);
      }
      set {
        SetValue(IsDontShowMeAgainShownProperty, value);
      }
    }

    public bool IsDontShowMeAgain {
      get {
        return (bool)GetValue(IsDontShowMeAgainProperty);
      }
      set {
        SetValue(IsDontShowMeAgainProperty, value);
      }
    }

    private static void Buttons_CollectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
    }

    public ButtonsWrapper Buttons {
      get {
        return (ButtonsWrapper)GetValue(ButtonsProperty);
      }
      set {
        SetValue(ButtonsProperty, value);
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Copies each args field into the window. Title is the Window's own property; the rest are
    /// this class's dependency properties. IsDontShowMeAgain is read from the handler only when
    /// IsDontShowMeAgainShown is true, because that flag is true exactly when DontShowMeAgainArgs
    /// is non-null, and reading it otherwise would dereference null.
    /// </summary>
    private void Init(MessageCustomBoxArgs args) {
      _args = args;
      Title = _args.Title;
      Message = _args.Message;
      ScrolledInnerMessage = _args.ScrolledMessage;
      Footer = _args.Footer;
      Buttons = _args.Buttons;
      IsDontShowMeAgainShown = _args.ShowTheDontShow;
      if (IsDontShowMeAgainShown) {
        IsDontShowMeAgain = _args.DontShowMeAgainArgs.IsDontShow;
      }
    }

    protected override void OnClosed(EventArgs e) {
      base.OnClosed(e);
    }

    /// <summary>
    /// Handles a click on a button whose DataContext is a ButtonWrapper. The wrapper's action runs
    /// first, even for buttons that keep the dialog open. Only when IsCloseDialogOnHit is set is
    /// the wrapper recorded as the result, the checkbox state pushed back to the caller's handler,
    /// and the window closed. Example: a button built with isCloseDialogOnHit false runs its action
    /// and leaves ResultButton untouched.
    /// </summary>
    private void Button_Click(object sender, RoutedEventArgs e) {
      ButtonWrapper wrapper = (sender as Button).DataContext as ButtonWrapper;
      if (wrapper.ActionOnHit != null) {
        wrapper.ActionOnHit();
      }
      if (wrapper.IsCloseDialogOnHit) {
        _args.ResultButton = wrapper;
        // Same guard as in Init: a handler exists only when this flag is true.
        if (IsDontShowMeAgainShown) {
          _args.DontShowMeAgainArgs.IsDontShow = IsDontShowMeAgain;
        }
        Close();
      }
    }

    #region Static methods

    /// <summary>
    /// Builds the window from args and shows it. With isModal true, ShowDialog blocks until the
    /// window closes, so the return value is the closing button that was clicked, or whatever args
    /// held before if the window closed another way. With isModal false, Show returns at once, so
    /// the return value is ResultButton as it stood before any click; a later click still updates
    /// args.ResultButton.
    /// </summary>
    public static ButtonWrapper ShowCustomMessage(MessageCustomBoxArgs args, bool isModal) {
      Window message = new MessageCustomBox(args);
      if (isModal) {
        message.ShowDialog();
      } else {
        message.Show();
      }
      return args.ResultButton;
    }

    /// <summary>
    /// Overload without scrolled text, footer or don't-show-again option. Because the args object
    /// is created here, only the return value carries the result back to the caller.
    /// </summary>
    public static ButtonWrapper ShowCustomMessage(ButtonsWrapper buttons, string title, string message, bool isModal) {
      MessageCustomBoxArgs args = new MessageCustomBoxArgs(title, message, buttons);
      return ShowCustomMessage(args, isModal);
    }

    /// <summary>
    /// Like the overload above, but it passes a handler, so the option is offered. The caller keeps
    /// the handler reference and can read IsDontShow from it after a modal call.
    /// </summary>
    public static ButtonWrapper ShowCustomMessage(ButtonsWrapper buttons, string title, string message, MessageCustomBoxArgs.DontShowMeAgainHandler dontShowMeAgainArgs, bool isModal) {
      MessageCustomBoxArgs args = new MessageCustomBoxArgs(title, message, buttons, dontShowMeAgainArgs);
      return ShowCustomMessage(args, isModal);
    }

    #endregion

    #endregion
  }

  /// <summary>
  /// Maps a bound value to Visibility: anything that is not a non-empty string collapses the
  /// element. Examples: null, DependencyProperty.UnsetValue, 42 and "" give Collapsed, while "Hi"
  /// and even " " give Visible, since only emptiness is tested, not whitespace.
  /// </summary>
  public class TextToVisibilityConverter : IValueConverter {
    public static TextToVisibilityConverter Instance = new TextToVisibilityConverter();

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      if (value == null ||
          value == DependencyProperty.UnsetValue ||
          !(value is string) ||
          string.IsNullOrEmpty(value as string)) {
        return Visibility.Collapsed;
      } else {
        return Visibility.Visible;
      }
    }

    /// <summary>
    /// Only one-way conversion is supported; a binding that writes back reaches this exception.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      throw new NotImplementedException();
    }
  }

  #region wrapper classes

  /// <summary>
  /// Carries input to the window and output back from it. The window writes ResultButton and the
  /// handler's IsDontShow; it only reads the other properties.
  /// </summary>
  public class MessageCustomBoxArgs {

    #region Constructors

    public MessageCustomBoxArgs(string title, string message, ButtonsWrapper buttons) {
      Title = title;
      Message = message;
      Buttons = buttons;
    }

    /// <summary>
    /// Chains through the three-argument constructor, then adds the scrolled text and footer. The
    /// shorter overloads leave these two null.
    /// </summary>
    public MessageCustomBoxArgs(string title, string message, string scrolledMessage, string footer, ButtonsWrapper buttons)
      : this(title, message, buttons) {
      ScrolledMessage = scrolledMessage;
      Footer = footer;
    }

    public MessageCustomBoxArgs(string title, string message, ButtonsWrapper buttons, DontShowMeAgainHandler dontShowMeAgainArgs)
      : this(title, message, buttons) {
      DontShowMeAgainArgs = dontShowMeAgainArgs;
    }

    /// <summary>
    /// Chains 6 to 5 to 3 arguments. The three-argument constructor sets title, message and
    /// buttons, the five-argument one adds the scrolled message and footer, and this one adds the
    /// handler.
    /// </summary>
    public MessageCustomBoxArgs(string title, string message, string scrolledMessage, string footer, ButtonsWrapper buttons, DontShowMeAgainHandler dontShowMeAgainArgs)
      : this(title, message, scrolledMessage, footer, buttons) {
      DontShowMeAgainArgs = dontShowMeAgainArgs;
    }

    #endregion

    #region Public properties

    public string Title { get; set; }
    public string Message { get; set; }
    public string ScrolledMessage { get; set; }
    public string Footer { get; set; }
    public ButtonsWrapper Buttons { get; set; }
    /// <summary>
    /// Null until a closing button is clicked in a window built from this object; Button_Click is
    /// the only place in this class that sets it.
    /// </summary>
    public ButtonWrapper ResultButton { get; set; }
    public DontShowMeAgainHandler DontShowMeAgainArgs { get; set; }
    /// <summary>
    /// Derived, not stored: it is true exactly when a handler is set, and it is what makes Init
    /// offer the option.
    /// </summary>
    public bool ShowTheDontShow {
      get {
        return DontShowMeAgainArgs != null;
      }
    }

    #endregion

    #region Sub-classes

    /// <summary>
    /// Mutable box for the checkbox state, shared by reference between the caller and the window so
    /// the choice survives the window closing. The same instance can be passed to several messages
    /// to carry one choice across them.
    /// </summary>
    public class DontShowMeAgainHandler {

      #region Constants

      /// <summary>
      /// Initial IsDontShow value used by the parameterless constructor.
      /// </summary>
      public const bool DEFAULT = false;

      #endregion

      #region Constructor

      public DontShowMeAgainHandler() : this(DEFAULT) { }

      public DontShowMeAgainHandler(bool defaultValue) {
        IsDontShow = defaultValue;
      }

      #endregion

      #region Public properties

      public bool IsDontShow { get; set; }

      #endregion

    }

    #endregion

  }

  /// <summary>
  /// Describes one button for the window. Name identifies it (DefaultButtons uses names such as
  /// btnOK), Caption and Tooltip are display text, and ActionOnHit together with IsCloseDialogOnHit
  /// drives Button_Click.
  /// </summary>
  public class ButtonWrapper {

    #region Constructors

    /// <summary>
    /// Only name, caption, tooltip and isVisible are required. By default the button is enabled,
    /// closes the dialog, is neither cancel nor default, and has no action.
    /// </summary>
    public ButtonWrapper(string name, string caption, string tooltip, bool isVisible, bool isEnabled = true, bool isCloseDialogOnHit = true, bool isCancel = false, bool isDefault = false, System.Action action = null) {
      System.Action actionOnHit = action;
      this.Name = name;
      this.Caption = caption;
      this.Tooltip = tooltip;
      this.IsVisible = isVisible;
      this.IsEnabled = isEnabled;
      this.IsCloseDialogOnHit = isCloseDialogOnHit;
      this.IsCancel = isCancel;
      this.IsDefault = isDefault;
      this.ActionOnHit = actionOnHit;
    }

    #endregion

    #region Public properties

    public string Name { get; set; }
    public string Caption { get; set; }
    public string Tooltip { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsVisible { get; set; }
    public System.Action ActionOnHit { get; set; }
    public bool IsCloseDialogOnHit { get; set; }
    public bool IsCancel { get; set; }
    public bool IsDefault { get; set; }

    #endregion

  }

  /// <summary>
  /// Observable list of ButtonWrapper, so that adding or removing items raises CollectionChanged.
  /// </summary>
  public class ButtonsWrapper : ObservableCollection<ButtonWrapper> {

    #region Constructors

    public ButtonsWrapper() : base() { }

    /// <summary>
    /// The params form lets callers write new ButtonsWrapper(a, b), and the order given is the
    /// order stored.
    /// </summary>
    public ButtonsWrapper(params ButtonWrapper[] buttons) : base(buttons) { }

    public ButtonsWrapper(System.Collections.Generic.IEnumerable<ButtonWrapper> collection) : base(collection) { }

    /// <summary>
    /// Builds each button from a DefaultButtonTypes value through GetDefaultButton, so the variants
    /// without tooltips are used. Example: { Yes, No } gives btnYes, then btnNo. A value outside
    /// the enum makes GetDefaultButton return null, and that null is added as it is.
    /// </summary>
    public ButtonsWrapper(System.Collections.Generic.IEnumerable<DefaultButtons.DefaultButtonTypes> collection) {
      foreach (DefaultButtons.DefaultButtonTypes buttonType in collection) {
        this.Add(DefaultButtons.GetDefaultButton(buttonType));
      }
    }

    /// <summary>
    /// When a List is passed, the List overloads are chosen over the IEnumerable ones because they
    /// are more specific; both behave the same.
    /// </summary>
    public ButtonsWrapper(System.Collections.Generic.List<ButtonWrapper> list) : base(list) { }

    public ButtonsWrapper(System.Collections.Generic.List<DefaultButtons.DefaultButtonTypes> list) {
      foreach (DefaultButtons.DefaultButtonTypes buttonType in list) {
        this.Add(DefaultButtons.GetDefaultButton(buttonType));
      }
    }

    #endregion

    #region Override methods

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
      base.OnCollectionChanged(e);
    }

    #endregion

    /// <summary>
    /// Factory for standard buttons. Each property getter builds a new ButtonWrapper on every
    /// access, so changing one returned button never affects another. Cancel, No and Close are
    /// marked cancel; Continue, Abort, OK, Yes, Retry and Accept are marked default; Ignore, Skip
    /// and EditConnection are neither.
    /// </summary>
    public class DefaultButtons {

      #region Public properties

      /// <summary>
      /// Captions and tooltips come from the localized Misc resources and are looked up again on
      /// each access.
      /// </summary>
      public static ButtonWrapper ButtonContinue {
        get {
          return GetDefaultSettedButton("btnContinue", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Continue_Caption, false, true);
        }
      }

      public static ButtonWrapper ButtonContinueWithTooltip {
        get {
          return GetDefaultSettedButton("btnContinue", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Continue_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Continue_Tooltip, false, true);
        }
      }

      public static ButtonWrapper ButtonAbort {
        get {
          return GetDefaultSettedButton("btnAbort", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Abort_Caption, false, true);
        }
      }

      public static ButtonWrapper ButtonAbortWithTooltip {
        get {
          return GetDefaultSettedButton("btnAbort", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Abort_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Abort_Tooltip, false, true);
        }
      }

      public static ButtonWrapper ButtonOK {
        get {
          return GetDefaultSettedButton("btnOK", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_OK_Caption, false, true);
        }
      }

      public static ButtonWrapper ButtonOKWithTooltip {
        get {
          return GetDefaultSettedButton("btnOK", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_OK_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_OK_Tooltip, false, true);
        }
      }

      public static ButtonWrapper ButtonCancel {
        get {
          return GetDefaultSettedButton("btnCancel", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Cancel_Caption, true, false);
        }
      }

      public static ButtonWrapper ButtonCancelWithTooltip {
        get {
          return GetDefaultSettedButton("btnCancel", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Cancel_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Cancel_Tooltip, true, false);
        }
      }

      public static ButtonWrapper ButtonYes {
        get {
          return GetDefaultSettedButton("btnYes", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Yes_Caption, false, true);
        }
      }

      public static ButtonWrapper ButtonYesWithTooltip {
        get {
          return GetDefaultSettedButton("btnYes", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Yes_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Yes_Tooltip, false, true);
        }
      }

      public static ButtonWrapper ButtonNo {
        get {
          return GetDefaultSettedButton("btnNo", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_No_Caption, true, false);
        }
      }

      public static ButtonWrapper ButtonNoWithTooltip {
        get {
          return GetDefaultSettedButton("btnNo", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_No_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_No_Tooltip, true, false);
        }
      }

      public static ButtonWrapper ButtonClose {
        get {
          return GetDefaultSettedButton("btnClose", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Close_Caption, true, false);
        }
      }

      public static ButtonWrapper ButtonCloseWithTooltip {
        get {
          return GetDefaultSettedButton("btnClose", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Close_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Close_Tooltip, true, false);
        }
      }

      public static ButtonWrapper ButtonIgnore {
        get {
          return GetDefaultSettedButton("btnIgnore", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Ignore_Caption, false, false);
        }
      }

      public static ButtonWrapper ButtonIgnoreWithTooltip {
        get {
          return GetDefaultSettedButton("btnIgnore", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Ignore_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Ignore_Tooltip, false, false);
        }
      }

      public static ButtonWrapper ButtonSkip {
        get {
          return GetDefaultSettedButton("btnSkip", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Skip_Caption, false, false);
        }
      }

      public static ButtonWrapper ButtonSkipWithTooltip {
        get {
          return GetDefaultSettedButton("btnSkip", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Skip_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Skip_Tooltip, false, false);
        }
      }

      public static ButtonWrapper ButtonRetry {
        get {
          return GetDefaultSettedButton("btnRetry", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Retry_Caption, false, true);
        }
      }

      public static ButtonWrapper ButtonRetryWithTooltip {
        get {
          return GetDefaultSettedButton("btnRetry", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Retry_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Retry_Tooltip, false, true);
        }
      }

      public static ButtonWrapper ButtonAccept {
        get {
          return GetDefaultSettedButton("btnAccept", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Accept_Caption, false, true);
        }
      }

      public static ButtonWrapper ButtonAcceptWithTooltip {
        get {
          return GetDefaultSettedButton("btnAccept", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Accept_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_Accept_Tooltip, false, true);
        }
      }

      public static ButtonWrapper ButtonEditConnection {
        get {
          return GetDefaultSettedButton("btnEditConnection", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_EditConnection_Caption, false, false);
        }
      }

      public static ButtonWrapper ButtonEditConnectionWithTooltip {
        get {
          return GetDefaultSettedButton("btnEditConnection", Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_EditConnection_Caption, Prism.Dravovex.Resources.Localized.Misc.messageDefaultButton_EditConnection_Tooltip, false, false);
        }
      }

      /// <summary>
      /// Returns a new collection on each access, Yes then No, and each button in it is also new.
      /// </summary>
      public static ButtonsWrapper YesNo {
        get {
          return new ButtonsWrapper(new ButtonWrapper[] { ButtonYes, ButtonNo });
        }
      }

      public static ButtonsWrapper OKCancel {
        get {
          return new ButtonsWrapper(new ButtonWrapper[] { ButtonOK, ButtonCancel });
        }
      }

      #endregion

      #region Static methods

      /// <summary>
      /// Both overloads set visible, enabled and close-on-hit to true and leave ActionOnHit null;
      /// this one also leaves the tooltip null.
      /// </summary>
      public static ButtonWrapper GetDefaultSettedButton(string name, string caption, bool isCancel, bool isDefault) {
        return new ButtonWrapper(name, caption, null, true, true, true, isCancel, isDefault, null);
      }

      public static ButtonWrapper GetDefaultSettedButton(string name, string caption, string tooltip, bool isCancel, bool isDefault) {
        return new ButtonWrapper(name, caption, tooltip, true, true, true, isCancel, isDefault, null);
      }

      /// <summary>
      /// Maps an enum value to the button without a tooltip. All twelve DefaultButtonTypes members
      /// are handled, so null comes only from an integer cast to the enum that matches no member.
      /// </summary>
      public static ButtonWrapper GetDefaultButton(DefaultButtonTypes buttonType) {
        switch (buttonType) {
          case DefaultButtonTypes.Accept:
            return ButtonAccept;
          case DefaultButtonTypes.Cancel:
            return ButtonCancel;
          case DefaultButtonTypes.Close:
            return ButtonClose;
          case DefaultButtonTypes.Ignore:
            return ButtonIgnore;
          case DefaultButtonTypes.No:
            return ButtonNo;
          case DefaultButtonTypes.OK:
            return ButtonOK;
          case DefaultButtonTypes.Retry:
            return ButtonRetry;
          case DefaultButtonTypes.Skip:
            return ButtonSkip;
          case DefaultButtonTypes.Yes:
            return ButtonYes;
          case DefaultButtonTypes.EditConnection:
            return ButtonEditConnection;
          case DefaultButtonTypes.Continue:
            return ButtonContinue;
          case DefaultButtonTypes.Abort:
            return ButtonAbort;
          default:
            return null;
        }
      }

      /// <summary>
      /// Same mapping as GetDefaultButton, but it returns the variants that also carry a localized
      /// tooltip.
      /// </summary>
      public static ButtonWrapper GetDefaultButtonWithTooltip(DefaultButtonTypes buttonType) {
        switch (buttonType) {
          case DefaultButtonTypes.Accept:
            return ButtonAcceptWithTooltip;
          case DefaultButtonTypes.Cancel:
            return ButtonCancelWithTooltip;
          case DefaultButtonTypes.Close:
            return ButtonCloseWithTooltip;
          case DefaultButtonTypes.Ignore:
            return ButtonIgnoreWithTooltip;
          case DefaultButtonTypes.No:
            return ButtonNoWithTooltip;
          case DefaultButtonTypes.OK:
            return ButtonOKWithTooltip;
          case DefaultButtonTypes.Retry:
            return ButtonRetryWithTooltip;
          case DefaultButtonTypes.Skip:
            return ButtonSkipWithTooltip;
          case DefaultButtonTypes.Yes:
            return ButtonYesWithTooltip;
          case DefaultButtonTypes.EditConnection:
            return ButtonEditConnectionWithTooltip;
          case DefaultButtonTypes.Continue:
            return ButtonContinueWithTooltip;
          case DefaultButtonTypes.Abort:
            return ButtonAbortWithTooltip;
          default:
            return null;
        }
      }

      #endregion

      #region Enums

      /// <summary>
      /// Members take the implicit values 0 to 11 in the order listed, so inserting or reordering
      /// members changes the integer behind each name.
      /// </summary>
      public enum DefaultButtonTypes {
        OK,
        Cancel,
        Yes,
        No,
        Close,
        Ignore,
        Retry,
        Skip,
        Accept,
        Abort,
        Continue,
        EditConnection
      }
      #endregion
    }

  }
  #endregion
}
