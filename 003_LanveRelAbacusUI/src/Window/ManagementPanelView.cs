/*
 * A WPF control shows a management popup while the pointer is over the control or its template
 * popup, and keeps the popup open while any of several state flags denies closure. Setting the
 * inherited AppWindow environment property assigns the model. Attaching that model subscribes to
 * the environment's command and close events and makes the model the DataContext. When the pointer
 * leaves both elements, a timer keyed on this control closes the popup. Closing the environment
 * disposes the control, which unhooks the application, popup and model handlers.
 */
using System;
using System.Linq;
using System.Windows;
using Prism.Dravovex;
using Prism.Dravovex.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LanveRel.Abacus.UI.Browser.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.Abacus.UI.Window
{
  [TemplatePart(Name = "PART_Popup", Type = typeof(UIElement))]
  public class ManagementPanelView : Control, IDisposable
  {
    #region IsOpen
    public bool IsOpen
    {
      get { return (bool)this.GetValue(IsOpenProperty); }
      set { this.SetValue(IsOpenProperty, value); }
    }

    private static void HandleIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      bool isOpen = (bool)e.NewValue;
    }

    public static DependencyProperty IsOpenProperty = DependencyProperty.Register(
      "IsOpen",
      typeof(bool),
      typeof(ManagementPanelView),
      new PropertyMetadata(false, new PropertyChangedCallback(HandleIsOpenChanged))
      );

    #endregion

    #region Model
    public vmManagement Model
    {
      get { return (vmManagement)this.GetValue(ModelProperty); }
      set { this.SetValue(ModelProperty, value); }
    }

    /// <summary>
    /// The old model is detached before the new one is attached. This clears the DataContext and
    /// removes the environment handlers, so swapping models never leaves handlers subscribed twice.
    /// </summary>
    private static void HandleModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var control = (d as ManagementPanelView);
      control.DettachModel((vmManagement)e.OldValue);
      control.AttachModel((vmManagement)e.NewValue);
    }

    /// <summary>
    /// The DataContext is cleared even when the old model is null. Handlers are removed from
    /// whatever environment the control currently holds, not from the model.
    /// </summary>
    private void DettachModel(vmManagement model)
    {
      this.DataContext = null;

      if (model == null)
        return;

      var env = (AbacusEnvironment)this.GetValue(AppWindow.EnvironmentProperty);

      if (env != null)
      {
        env.CommandExecuted -= new GenericCommandExecutedHandler(HandleEnvironmentCommandExecuted);
        env.EnvironmentClosed -= HandleEnvironmentClosed;
      }
    }

    private void AttachModel(vmManagement model)
    {
      if (model == null)
        return;

      var env = (AbacusEnvironment)this.GetValue(AppWindow.EnvironmentProperty);

      if (env != null)
      {
        env.CommandExecuted += new GenericCommandExecutedHandler(HandleEnvironmentCommandExecuted);
        env.EnvironmentClosed += HandleEnvironmentClosed;
      }

      this.DataContext = model;
    }

    public static DependencyProperty ModelProperty = DependencyProperty.Register(
      "Model",
      typeof(vmManagement),
      typeof(ManagementPanelView),
      new PropertyMetadata(null, new PropertyChangedCallback(HandleModelChanged))
      );
    #endregion

    #region SuspendMenus
    public bool SuspendMenus
    {
      get { return (bool)this.GetValue(SuspendMenusProperty); }
      set { this.SetValue(SuspendMenusProperty, value); }
    }

    /// <summary>
    /// The Inherits option lets descendants read a value set on an ancestor without setting it
    /// themselves.
    /// </summary>
    public static DependencyProperty SuspendMenusProperty = DependencyProperty.Register(
      "SuspendMenus",
      typeof(bool),
      typeof(FrameworkElement),
      new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits)
      );
    #endregion

    #region Constructors & C'tor
    public ManagementPanelView()
    {
      // These subscriptions on the application object stay in place until Dispose removes them.
      Application.Current.Activated += new EventHandler(HandleApplicationActivated);
      Application.Current.Deactivated += new EventHandler(HandleApplicationDeactivated);
    }
    #endregion

    #region Privates

    private UIElement _popup;
    private bool _isContextMenuOpen = false;
    private bool _isNewServerDialogOpen = false;
    private bool _isRenamingCloud = false;
    private bool _isCommandRunning = false;

    /// <summary>
    /// Hovering is not required while any of these flags is true, so menus, dialogs, renaming or a
    /// running command keep the popup open.
    /// </summary>
    private bool IsDenyingPopupClosure
    {
      get { return _isContextMenuOpen || _isNewServerDialogOpen || _isRenamingCloud || _isCommandRunning; }
    }

    /// <summary>
    /// The popup opens when the pointer is over either element or closure is denied, and any
    /// pending close timer is killed. Otherwise a 50 ms close timer starts, but only if none is
    /// running. For example, leaving and re-entering within 40 ms keeps the popup open.
    /// </summary>
    private void EvaluatePopupIsOpen()
    {
      if (_popup == null)
        return;

      if (_popup.IsMouseOver || this.IsMouseOver || IsDenyingPopupClosure)
      {
        if (IsOpen)
          TimerService.Kill(this);

        IsOpen = true;
      }
      else
      {
        if (!TimerService.IsRunning(this))
        {
          TimeSpan time = TimeSpan.FromMilliseconds(50);
          TimerServiceHandler callback = o =>
          {
            IsOpen = false;
            return false;
          };
          TimerService.Run(time, callback, this);
        }
      }
    }

    /// <summary>
    /// This uses a longer 1000 ms delay and is skipped entirely while either element is hovered.
    /// </summary>
    private void KillPopupTimed()
    {
      if (this.IsMouseOver || _popup.IsMouseOver)
      {
        return;
      }

      TimeSpan time = TimeSpan.FromMilliseconds(1000);
      TimerServiceHandler callback = o =>
      {
        IsOpen = false;
        return false;
      };
      TimerService.Run(time, callback, this);
    }

    private void HandlePopupIsMouseOverChanged(object sender, EventArgs e)
    {
      EvaluatePopupIsOpen();
    }

    /// <summary>
    /// The template part is cast to Popup. Its hover changes are hooked so that the pointer over
    /// popup content counts like the pointer over the control.
    /// </summary>
    private void UpdateAttachedPopup()
    {
      _popup = (Popup)GetTemplateChild("PART_Popup");

      if (_popup == null)
        return;

      DependencyTools.AddValueChanged(_popup, UIElement.IsMouseOverProperty, HandlePopupIsMouseOverChanged, true);
    }
    #endregion

    public void Dispose()
    {
      Application.Current.Activated -= HandleApplicationActivated;
      Application.Current.Deactivated -= HandleApplicationDeactivated;
      DependencyTools.RemoveValueChanged(_popup, UIElement.IsMouseOverProperty, HandlePopupIsMouseOverChanged);
      // Setting the model to null runs the model change callback, which detaches the environment
      // handlers and clears the DataContext.
      this.Model = null;
      _popup = null;
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      this.UpdateAttachedPopup();
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);

      if (e.Property == UIElement.IsMouseOverProperty)
      {
        // Hover changes on the control itself feed the same open and close decision as hover
        // changes on the popup.
        this.EvaluatePopupIsOpen();
      }
      else if (e.Property == AppWindow.EnvironmentProperty)
      {
        if (e.NewValue != null)
        {
          // The model always comes from the environment's management view model, and removing the
          // environment clears it.
          Model = (e.NewValue as AbacusEnvironment).ManagementViewModel;
        }
        else
        {
          this.Model = null;
        }
      }
    }

    #region Event-Handlers

    private void HandleEnvironmentClosed(object sender, EventArgs e)
    {
      this.Dispose();
    }

    private void HandleEnvironmentCommandExecuted(GenericCommand command, GenericCommandExecutedArgs args)
    {
      // Make sure that the hover-closure does not destroy the menu, when it was opened by launching
      // a command.
      if (!_isCommandRunning)
        return;

      // Hit-testing is restored and the running flag is cleared before the delayed close, so the
      // closure check no longer holds the popup open.
      _popup.IsHitTestVisible = true;
      this._isCommandRunning = false;
      KillPopupTimed();
    }

    private void HandleApplicationActivated(object sender, EventArgs e)
    {
      if (_isNewServerDialogOpen || _isCommandRunning)
      { // The current popup was probably removed from the window, open it again.
        IsOpen = true;
      }
    }

    private void HandleApplicationDeactivated(object sender, EventArgs e)
    {
      // Only the rename and context menu flags are reset here. The dialog and command flags
      // survive, so activation can reopen the popup.
      if (!IsOpen) return;
      _isRenamingCloud = false;
      _isContextMenuOpen = false;
      IsOpen = false;
    }

    #endregion
  }
}
