/*
 * A Button subclass with a TextDecorations property that defaults to underline, which can collapse
 * itself after being clicked when IsHidingOnClick is set.
 */
using System.Windows;
using System.Windows.Documents;

namespace Prism.Dravovex.Controls
{
  public class HyperLink : System.Windows.Controls.Button
  {
    public static readonly DependencyProperty TextDecorationsProperty = 
      DependencyProperty.Register(
      "TextDecorations", 
      typeof(TextDecorationCollection), 
      typeof(HyperLink), 
      new PropertyMetadata(System.Windows.TextDecorations.Underline)
      );
      
    public TextDecorationCollection TextDecorations
    {
      get { return (TextDecorationCollection)GetValue(TextDecorationsProperty); }
      set { SetValue(TextDecorationsProperty, value); }
    }

    public static readonly DependencyProperty IsHidingOnClickProperty =
      DependencyProperty.Register(
      "IsHidingOnClick",
      typeof(bool),
      typeof(HyperLink),
      new PropertyMetadata(false)
      );

    public bool IsHidingOnClick
    {
      get { return (bool)GetValue(IsHidingOnClickProperty); }
      set { SetValue(IsHidingOnClickProperty, value); }
    }

    static HyperLink()
    {
      // Makes WPF look up a style keyed by HyperLink rather than the Button style.
      DefaultStyleKeyProperty.OverrideMetadata(typeof(HyperLink), new FrameworkPropertyMetadata(typeof(HyperLink)));
    }

    protected override void OnClick()
    {
      base.OnClick();

      // The check comes after base.OnClick, so Click handlers and any bound command run first; the
      // link then collapses and stops taking up layout space.
      if (IsHidingOnClick)
      {
        Visibility = Visibility.Collapsed;
      }
    }

    private void OnClickCore()
    {
    }
  }
}
