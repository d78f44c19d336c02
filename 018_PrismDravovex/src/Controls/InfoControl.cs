/*
 * A content control with a ShowInfo state that can be dismissed per key, plus a details button
 * tied to HelpUrl. Setting a non-empty InfoKey reads ShowInfo from FlagsService for that key.
 * HideCommand writes false under the key and hides this instance, so the dismissal is stored
 * against the key rather than only on the control. Applying the template wires PART_DetailsButton
 * so that it is enabled only for a non-empty HelpUrl and passes HelpUrl to ShellExecuteCommand
 * when clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Dravovex.Controls
{
  [TemplatePart(Name="PART_DetailsButton", Type = typeof(Button))]
  public class InfoControl : ContentControl
  {
    public static DependencyProperty HelpUrlProperty = DependencyProperty.Register("HelpUrl", typeof(string), typeof(InfoControl), new FrameworkPropertyMetadata(string.Empty,
      FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsParentMeasure | FrameworkPropertyMetadataOptions.AffectsParentArrange | FrameworkPropertyMetadataOptions.AffectsRender
      , HandleHelpUrlChanged));

    private static void HandleHelpUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
    }

    public string HelpUrl
    {
      get { return (string) GetValue(HelpUrlProperty); }
      set { SetValue(HelpUrlProperty, value); }
    }

    public static DependencyProperty InfoKeyProperty = DependencyProperty.Register("InfoKey", typeof(string), typeof(InfoControl), new FrameworkPropertyMetadata(string.Empty,HandleInfoKeyChanged));

    private static void HandleInfoKeyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      InfoControl p = (InfoControl)d;
      string key = (string)e.NewValue;

      // A null or empty key leaves ShowInfo at its current value, which is true by default.
      if (!string.IsNullOrEmpty(key))
      {
        p.ShowInfo = FlagsService.Get(key, true);
      }
    }

    public string InfoKey
    {
      get { return (string)GetValue(InfoKeyProperty); }
      set { SetValue(InfoKeyProperty, value); }
    }

    /// <summary>
    /// This is read-only to outside code, because only this class holds the key needed to set it.
    /// </summary>
    public static DependencyPropertyKey ShowInfoPropertyKey = DependencyProperty.RegisterReadOnly("ShowInfo", typeof(bool), typeof(InfoControl), new PropertyMetadata(true));

    public static DependencyProperty ShowInfoProperty = ShowInfoPropertyKey.DependencyProperty;

    public bool ShowInfo
    {
      get { return (bool) GetValue(ShowInfoProperty); }
      private set { SetValue(ShowInfoPropertyKey, value); }
    }

    private GenericCommand _hideCommand;

    public GenericCommand HideCommand
    {
      get
      {
        if (_hideCommand == null)
        {
          _hideCommand = new GenericCommand(HideCommandBody, HideCommandCanExecute);
        }

        return _hideCommand;
      }
    }

    /// <summary>
    /// Without a key there is nowhere to store the dismissal, so the command is disabled.
    /// </summary>
    private bool HideCommandCanExecute(object arg)
    {
      return !string.IsNullOrEmpty(InfoKey);
    }

    private object HideCommandBody(object arg)
    {
      FlagsService.Set(InfoKey, false);
      ShowInfo = false;

      return null;
    }

    static InfoControl()
    {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(InfoControl), new FrameworkPropertyMetadata(typeof(InfoControl)));
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);
      DependencyProperty p = e.Property;
      
      if (p == PaddingProperty)
      {
        return;
      }
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // A template can be applied more than once, so the old button's IsEnabled binding is removed
      // before the field points at the new part.
      BindingTools.UnBind(_detailsButton, IsEnabledProperty);
      Grid tt = (Grid)GetTemplateChild("tt");
      // The template must contain a Button named PART_DetailsButton, because the lines below use
      // it without a null check.
      _detailsButton = (Button)GetTemplateChild("PART_DetailsButton");

      // This is a one-way binding: IsEnabled is true only while HelpUrl is non-null and non-empty.
      BindingTools.Bind(this, "HelpUrl" , _detailsButton, IsEnabledProperty, 
        new GenericConverter<string, bool>(args => !string.IsNullOrEmpty(args.Value)), BindingMode.OneWay);

      _detailsButton.Click += (o, e) => { ShellExecuteCommand.Instance.Execute(HelpUrl); };
    }

    private Button _detailsButton;
  }
}
