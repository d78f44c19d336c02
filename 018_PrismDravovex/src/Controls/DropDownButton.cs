#region Using Directives
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Prism.Dravovex;
#endregion
using Prism.Dravovex.Properties;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Dravovex.Controls {
  #region DropDownButton
  /// <summary>
  /// A ContentControl based button that exposes a content dropdown which is displayed in a popup.
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This is a major control on the user interface.")]
  [TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]
  [TemplatePart(Name = "PART_Button", Type = typeof(Button))]
  public class DropDownButton : ContentControl {

    #region Private Attached Properties
    /// <summary>
    /// Backing DependencyProperty for the IsClosingDropDown property.
    /// </summary>
    public static DependencyProperty IsClosingDropDownProperty =
        DependencyProperty.RegisterAttached(
          "IsClosingDropDown",
          typeof(bool),
          typeof(UIElement),
          new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(HandleIsClosingDropDown))
        );
    /// <summary>
    /// Sets the value of the IsClosingDropDown property when applied to a DependencyObject.
    /// </summary>
    public static void SetIsClosingDropDown(DependencyObject d, bool value) {
      // A null target is ignored instead of throwing. The getter treats null as false.
      if (d == null) { return; }
      d.SetValue(IsClosingDropDownProperty, value);
    }
    /// <summary>
    /// Gets the value of the IsClosingDropDown property when applied to a DependencyObject.
    /// </summary>
    public static bool GetIsClosingDropDown(DependencyObject d) {
      if (d == null) { return false; }
      return (bool)d.GetValue(IsClosingDropDownProperty);
    }
    private static void HandleIsClosingDropDown(DependencyObject d, DependencyPropertyChangedEventArgs e) {
    }
    #endregion

    #region Private Dependency Properties
    /// <summary>
    /// Backing DependencyProperty for the IsOpen property.
    /// </summary>
    public static DependencyProperty IsOpenProperty =
        DependencyProperty.Register(
          "IsOpen",
          typeof(bool),
          typeof(DropDownButton),
          new PropertyMetadata(false, new PropertyChangedCallback(HandleIsOpenChanged))
        );
    private static void HandleIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      DropDownButton ddButton = (DropDownButton)d;
      bool toPopup = (bool)e.NewValue;
      if (toPopup) {
        ddButton.OpenPopup();
      }
      else {
        ddButton.ClosePopup();
      }
    }
    /// <summary>
    /// Gets or sets the IsOpen. This is a DependencyProperty.
    /// </summary>
    public bool IsOpen { get { return (bool)GetValue(IsOpenProperty); } set { SetValue(IsOpenProperty, value); } }

    /// <summary>
    /// Backing DependencyProperty for the DropDownContent property.
    /// </summary>
    public static DependencyProperty DropDownContentProperty =
        DependencyProperty.Register(
          "DropDownContent",
          typeof(UIElement),
          typeof(DropDownButton),
          new PropertyMetadata(null, new PropertyChangedCallback(HandleDropDownContentChanged))
        );
    private static void HandleDropDownContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
    }
    /// <summary>
    /// Gets or sets the DropDownContent. This is a DependencyProperty.
    /// </summary>
    public UIElement DropDownContent { get { return (UIElement)GetValue(DropDownContentProperty); } set { SetValue(DropDownContentProperty, value); } }

    /// <summary>
    /// Backing DependencyProperty for the ClickMode property.
    /// </summary>
    public static DependencyProperty ClickModeProperty =
        DependencyProperty.Register(
          "ClickMode",
          typeof(ClickMode),
          typeof(DropDownButton),
          new PropertyMetadata(ClickMode.Release, new PropertyChangedCallback(HandleClickModeChanged), new CoerceValueCallback(HandleCoerceClickMode))
        );
    private static void HandleClickModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
    }
    /// <summary>
    /// Press is coerced to Release. A press-mode click would open the popup while the button is
    /// still pressed, and the mouse-up could land elsewhere. The value is left as is for Hover.
    /// </summary>
    private static object HandleCoerceClickMode(DependencyObject d, object baseValue) {
      ClickMode clickMode = (ClickMode)baseValue;
      if (clickMode == ClickMode.Press) {
        return ClickMode.Release;
      }
      return baseValue;
    }
    /// <summary>
    /// Gets or sets the ClickMode. This is a DependencyProperty.
    /// </summary>
    [Category("Behavior")]
    [Bindable(true)]
    public ClickMode ClickMode { get { return (ClickMode)GetValue(ClickModeProperty); } set { SetValue(ClickModeProperty, value); } }
    #endregion

    #region Private Fields
    #region Template Children
    /// <summary>
    /// Populated with PART_Popup template child.
    /// </summary>
    Popup _popup;
    /// <summary>
    /// Populated with PART_Button template child.
    /// </summary>
    Button _button;
    #endregion
    /// <summary>
    /// Flag indicating if the PART_Popup child is valid (and of the right type)
    /// </summary>
    bool _isValidTemplate;
    #endregion

    #region Public Events
    #region BeforeDropDown
    /// <summary>
    /// Defines a routed and cancellable event if needed.
    /// </summary>
    public static RoutedEvent BeforeClosedEvent = EventManager.RegisterRoutedEvent("BeforeClosed", RoutingStrategy.Bubble, typeof(RoutedCancelableHandler<DropDownButton>), typeof(DropDownButton));
    /// <summary>
    /// Routed and cancellable before execution notification event.
    /// </summary>
    public event RoutedCancelableHandler<DropDownButton> BeforeClosed { add { AddHandler(BeforeClosedEvent, value); } remove { RemoveHandler(BeforeClosedEvent, value); } }
    /// <summary>
    /// Invoked before ShowDropDown.
    /// </summary>
    protected virtual bool OnBeforeClosed() {
      RoutedCancelableArgs<DropDownButton> args = new RoutedCancelableArgs<DropDownButton>(this, false, BeforeClosedEvent, this);
      RaiseEvent(args);
      return args.Cancel;
    }
    #endregion
    #region DropDown
    /// <summary>
    /// Defines a routed and cancellable event if needed.
    /// </summary>
    public static RoutedEvent OpenedEvent = EventManager.RegisterRoutedEvent("Opened", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DropDownButton));
    /// <summary>
    /// Routed and cancellable event notification.
    /// </summary>
    public event RoutedEventHandler Opened { add { AddHandler(OpenedEvent, value); } remove { RemoveHandler(OpenedEvent, value); } }
    /// <summary>
    /// Invoked when ShowDropDown.
    /// </summary>
    protected virtual void OnOpened() {
      RaiseEvent(new RoutedEventArgs(OpenedEvent, this));
    }
    #endregion
    #region Closed
    /// <summary>
    /// Defines a routed and cancellable event if needed.
    /// </summary>
    public static RoutedEvent ClosedEvent = EventManager.RegisterRoutedEvent("Closed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DropDownButton));
    /// <summary>
    /// Routed and cancellable event notification.
    /// </summary>
    public event RoutedEventHandler Closed { add { AddHandler(ClosedEvent, value); } remove { RemoveHandler(ClosedEvent, value); } }
    /// <summary>
    /// Invoked when ShowDropDown.
    /// </summary>
    protected virtual void OnClosed() {
      RaiseEvent(new RoutedEventArgs(ClosedEvent, this));
    }
    #endregion
    #endregion

    #region Static C'Tor
    /// <summary>
    /// Static CTOR.
    /// </summary>
    static DropDownButton() {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(DropDownButton), new FrameworkPropertyMetadata(typeof(DropDownButton)));
    }
    #endregion

    #region C'Tor
    /// <summary>
    /// CTOR.
    /// </summary>
    public DropDownButton() {
      Unloaded += new RoutedEventHandler(DropDownButton_Unloaded);
    }
    private void DropDownButton_Unloaded(object sender, RoutedEventArgs e) {
    }
    #endregion

    #region Private Functions
    private void OpenPopup() {
      if (!_isValidTemplate) { return; }
      if (ClickMode != ClickMode.Hover) {
        // In non-hover modes the button stops taking hits while open. Clicking it again cannot
        // re-trigger the open, and the click falls through to close the popup instead.
        _button.IsHitTestVisible = false;
      }
      _popup.IsOpen = true;
      if (ClickMode != ClickMode.Hover) {
        // The poll below closes the popup once keyboard focus leaves it, so it starts with focus.
        _popup.Focus();
      }
      OnOpened();
      // Polls the popup every 100 ms with EvaluatePopupState. It is assumed, not shown, that the
      // poll stops once that method returns false.
      Prism.Runtime.Base.TimerService.Run(System.TimeSpan.FromMilliseconds(100), new TimerServiceHandler(EvaluatePopupState), this);
    }
    private void ClosePopup() {
      if (!_isValidTemplate) { return; }
      // Only _popup.IsOpen is cleared here, while IsOpen may stay true. The Popup.Closed handler
      // is what resets IsOpen.
      _popup.IsOpen = false;
      if (ClickMode != ClickMode.Hover) {
        _button.IsHitTestVisible = true;
      }
      OnClosed();
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Called when a template is applied.
    /// </summary>
    public override void OnApplyTemplate() {
      base.OnApplyTemplate();

      // Handlers and the binding from a previous template are detached before the new parts are
      // read. Re-templating then does not leave the old parts attached.
      _isValidTemplate = false;
      if (_button != null) {
        BindingOperations.ClearBinding(_button, DropDownButton.ClickModeProperty);
        _button.Click -= new RoutedEventHandler(HandleButtonClick);
      }
      if (_popup != null) {
        _popup.Closed -= new EventHandler(HandlePopupClosed);
        _popup.MouseEnter -= new MouseEventHandler(HandlePopupMouseEnter);
        _popup.MouseLeave -= new MouseEventHandler(HandlePopupMouseLeave);
      }
      _button = (Button)GetTemplateChild("PART_Button");
      // A missing part leaves _isValidTemplate false, so OpenPopup and ClosePopup do nothing.
      if (_button == null) { return; }
      _button.Click += new RoutedEventHandler(HandleButtonClick);
      _button.SetBinding(Button.ClickModeProperty, new Binding("ClickMode") { Source = this, Mode = BindingMode.OneWay });
      _popup = (Popup)GetTemplateChild("PART_Popup");
      if (_popup == null) { return; }
      _popup.Focusable = true;
      // StaysOpen is true, so WPF's own click-outside dismissal is off. Closing is left to the
      // polling, the close-trigger elements, DataContext changes and the IsOpen property.
      _popup.StaysOpen = true;
      _popup.Closed += new EventHandler(HandlePopupClosed);
      _popup.MouseEnter += new MouseEventHandler(HandlePopupMouseEnter);
      _popup.MouseLeave += new MouseEventHandler(HandlePopupMouseLeave);
      // A separate focus scope lets the popup hold keyboard focus on its own. The non-hover
      // polling checks exactly this.
      _popup.SetValue(FocusManager.IsFocusScopeProperty, true);
      _isValidTemplate = true;
    }
    /// <summary>
    /// Called when a properties value is changed.
    /// </summary>
    /// <param name="e">Details about the property change.</param>
    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
      base.OnPropertyChanged(e);
      if (e.Property == FrameworkElement.DataContextProperty) {
        // A DataContext change closes an open drop-down, so it never shows content for the old
        // context.
        if (this.IsOpen == true) { this.IsOpen = false; }
      }
    }

    /// <summary>
    /// Trigger used to close popup if an element has marked as a close trigger (via attached property)
    /// </summary>
    /// <param name="e"></param>
    protected override void OnPreviewMouseUp(MouseButtonEventArgs e) {
      base.OnPreviewMouseUp(e);
      // e.OriginalSource may not be a DependencyObject, for example a text run, and then this cast
      // throws.
      if (DropDownButton.GetIsClosingDropDown((DependencyObject)e.OriginalSource)) {
        ClosePopup();
      }
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Timer callback. Returning true keeps polling and false stops it. BeforeClosed is raised on
    /// every tick in hover mode, and a handler that cancels it keeps the popup open.
    /// </summary>
    private bool EvaluatePopupState(object o) {
      // If click-mode = Hovering, both the popup and the button control need to evalauate focus state.
      if (ClickMode == ClickMode.Hover) {
        bool closing = OnBeforeClosed();
        if (closing == false)
          if (this.IsMouseOver == false)
            if (_popup.IsMouseOver == false) {
            // The popup closes only when neither the button nor the popup is under the mouse.
            _popup.IsOpen = false;
            return false;
          }
        return true;
      }
      // if click-mode not equal to Hover, simply check to see if the popup has keyboard focus.
      else {
        // In non-hover modes the popup closes and the poll ends as soon as the popup lacks focus.
        // The Popup.Closed handler then resets IsOpen.
        if (!_popup.IsKeyboardFocusWithin) {
          _popup.IsOpen = false;
          return false;
        }
      }
      return true;
    }
    private void HandlePopupMouseLeave(object sender, MouseEventArgs e) {
    }
    private void HandlePopupMouseEnter(object sender, MouseEventArgs e) {
    }
    private void HandlePopupClosed(object sender, EventArgs e) {
      // Keeps IsOpen in step when the popup closes for any reason, so the button can be opened
      // again.
      IsOpen = false;
    }
    private void HandleButtonClick(object sender, RoutedEventArgs e) {
      IsOpen = true;
    }
    #endregion

  }
  #endregion

}
