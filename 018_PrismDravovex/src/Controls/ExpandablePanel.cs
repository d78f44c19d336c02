/*
 * Keeps two child elements, one for the expanded and one for the collapsed state, and animates the
 * panel's size between them. Assigning either content adds it as a logical child and re-runs
 * IsExpanded coercion, which turns a requested true into false while ExpandedContent is missing
 * and keeps the current state when a collapse is requested without CollapsedContent. Animate sets
 * IsChangingState, raises the content matching IsExpanded above the other and moves Width and
 * Height toward that content's desired size. When the storyboard completes, IsChangingState is
 * cleared and the other content is collapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Prism.Dravovex.Animations;
using Prism.Dravovex.Functions;

namespace Prism.Dravovex.Controls
{
  public class ExpandablePanel : Control
  {
    public static DependencyProperty ExpandedContentProperty;
    public static DependencyProperty CollapsedContentProperty;

    /// <summary>
    /// Re-coercing lets a value requested before any content existed take effect later: IsExpanded
    /// = true with no ExpandedContent is coerced to false, and once ExpandedContent is assigned the
    /// base value true passes coercion and the panel reads as expanded.
    /// </summary>
    private static void HandleExpandedContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ExpandablePanel panel = (ExpandablePanel) d;
      panel.AddLogicalChild(e.NewValue);
      panel.CoerceValue(IsExpandedProperty);
    }

    public FrameworkElement ExpandedContent
    {
      get { return (FrameworkElement) GetValue(ExpandedContentProperty); }
      set { SetValue(ExpandedContentProperty, value); }
    }

    private static void CollapsedContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ExpandablePanel panel = (ExpandablePanel) d;
      panel.AddLogicalChild(e.NewValue);
      panel.CoerceValue(IsExpandedProperty);
    }

    public FrameworkElement CollapsedContent
    {
      get { return (FrameworkElement) GetValue(CollapsedContentProperty); }
      set { SetValue(CollapsedContentProperty, value); }
    }

    public static DependencyProperty IsExpandedProperty;

    private static void IsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ExpandablePanel p = (ExpandablePanel) d;
    }

    /// <summary>
    /// Width animates from 0 to 250 ms, while Height starts at 100 ms and lasts 150 ms, so the
    /// height change trails the width but both end at 250 ms. From is taken from the actual size,
    /// so a run started mid-transition begins at the panel's present size.
    /// </summary>
    private void Animate()
    {
      fAnimation a = new fAnimation();
      a.Function = new sqrt_sin0to90();
      Storyboard.SetTarget(a, this);
      Storyboard.SetTargetProperty(a, new PropertyPath(WidthProperty));
      a.From = ActualWidth;
      a.Duration = new Duration(TimeSpan.FromMilliseconds(250));

      fAnimation a2 = new fAnimation();
      a2.Function = new sqrt_sin0to90();
      Storyboard.SetTarget(a2, this);
      Storyboard.SetTargetProperty(a2, new PropertyPath(HeightProperty));
      a2.From = ActualHeight;
      a2.BeginTime = TimeSpan.FromMilliseconds(100);
      a2.Duration = new Duration(TimeSpan.FromMilliseconds(150));

      IsChangingState = true;

      // Each branch dereferences the content it shows without a null check, so that content must
      // be set when Animate runs in that state; only the other content is null-checked.
      if (IsExpanded)
      {
        // The expanded content is left at automatic size before measuring, so its desired size
        // reflects its own content.
        ExpandedContent.Width = double.NaN;
        ExpandedContent.Height = double.NaN;
        ExpandedContent.Visibility = Visibility.Visible;
        ExpandedContent.Measure(Sizes.Inifinity);
        ExpandedContent.Arrange(new Rect(Points.Empty, Sizes.Large));
        // The content being shown gets ZIndex 1 and the other gets 0, so when both sit in the same
        // Panel the incoming one draws on top during the transition.
        Panel.SetZIndex(ExpandedContent, 1);

        if (CollapsedContent != null) Panel.SetZIndex(CollapsedContent, 0);

        a2.To = ExpandedContent.DesiredSize.Height;

        a.To = ExpandedContent.DesiredSize.Width;
      }
      else
      {
        CollapsedContent.Visibility = Visibility.Visible;
        CollapsedContent.Measure(Sizes.Inifinity);
        Panel.SetZIndex(CollapsedContent, 1);

        if (ExpandedContent != null) Panel.SetZIndex(ExpandedContent, 0);

        a2.To = CollapsedContent.DesiredSize.Height;

        a.To = CollapsedContent.DesiredSize.Width;
      }

      Storyboard sBoard = new Storyboard();
      sBoard.Children.Add(a);
      sBoard.Children.Add(a2);

      sBoard.Completed += storyBoard_Completed;
      sBoard.Changed += sboard_Changed;

      BeginStoryboard(sBoard);
    }

    private void sboard_Changed(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// The outgoing content is hidden only after the storyboard ends, so it stays visible
    /// underneath while the size changes; collapsing it then removes it from layout.
    /// </summary>
    private void storyBoard_Completed(object o, EventArgs e)
    {
      IsChangingState = false;

      if (IsExpanded)
      {
        if (CollapsedContent != null) CollapsedContent.Visibility = Visibility.Collapsed;
      }
      else
      {
        if (ExpandedContent != null) ExpandedContent.Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// Expanding without ExpandedContent yields false; collapsing without CollapsedContent keeps
    /// the current value.
    /// </summary>
    private static object CoerceIsExpanded(DependencyObject d, object baseValue)
    {
      ExpandablePanel panel = (ExpandablePanel) d;
      bool expand = (bool) baseValue;

      if (expand)
      {
        if (panel.ExpandedContent == null) return false;
      }
      else
      {
        // Example: with the panel expanded and CollapsedContent null, assigning IsExpanded = false
        // leaves the effective value true, because the current value comes back instead of
        // baseValue.
        if (panel.CollapsedContent == null) return panel.IsExpanded;
      }

      return baseValue;
    }

    public bool IsExpanded
    {
      get { return (bool) GetValue(IsExpandedProperty); }
      set { SetValue(IsExpandedProperty, value); }
    }

    public static DependencyProperty IsChangingStateProperty;

    private static void IsChangingStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      ExpandablePanel p = (ExpandablePanel) d;
    }

    public bool IsChangingState
    {
      get { return (bool) GetValue(IsChangingStateProperty); }
      set { SetValue(IsChangingStateProperty, value); }
    }

    /// <summary>
    /// Registering here assigns the static fields before any instance exists; overriding
    /// DefaultStyleKey makes WPF look up a style keyed by ExpandablePanel instead of one for
    /// Control.
    /// </summary>
    static ExpandablePanel()
    {
      ExpandedContentProperty = DependencyProperty.Register("ExpandedContent", typeof(FrameworkElement), typeof(ExpandablePanel), new PropertyMetadata(null, HandleExpandedContentChanged));
      CollapsedContentProperty = DependencyProperty.Register("CollapsedContent", typeof(FrameworkElement), typeof(ExpandablePanel), new PropertyMetadata(null, CollapsedContentChanged));
      IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(ExpandablePanel), new PropertyMetadata(false, IsExpandedChanged, CoerceIsExpanded));
      IsChangingStateProperty = DependencyProperty.Register("IsChangingState", typeof(bool), typeof(ExpandablePanel), new PropertyMetadata(false, IsChangingStateChanged));
      DefaultStyleKeyProperty.OverrideMetadata(typeof(ExpandablePanel), new FrameworkPropertyMetadata(typeof(ExpandablePanel)));
    }

    public ExpandablePanel()
    {
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
    }

    protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
    {
      base.OnPropertyChanged(e);
      DependencyProperty p = e.Property;
      if (p == IsExpandedProperty)
      {
      }
    }
  }
}
