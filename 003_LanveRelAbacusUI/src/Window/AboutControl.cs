/*
 * A WPF about panel that shows a formatted product version, closes by raising a routed command
 * when Escape is pressed, hands link clicks to online service helpers, and fixes its minimum width
 * once loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LanveRel.Abacus.UI.Resources.Localized;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Online;


namespace LanveRel.Abacus.UI.Window
{
public partial class AboutControl : UserControl
{
    /// <summary>
    /// Executed with this control as target, so it routes upward to whichever element binds a
    /// handler.
    /// </summary>
    public static readonly RoutedUICommand CloseAboutControlCommand = new RoutedUICommand("Close About Control", "CloseAboutWindowCommand", typeof(AboutControl));


    public AboutControl()
    {
        InitializeComponent();
    }

    public static string ProductVersion
    {
        get
        {
            string v = CommonConstants.Version;

            // Versions that are empty, whitespace, or already start with "v" in any case are
            // returned unchanged; "1.2" goes through the localized format.
            if (!string.IsNullOrWhiteSpace(v) && !v.StartsWith("v",
                System.StringComparison.OrdinalIgnoreCase))
            {
                v = string.Format(global::LanveRel.Abacus.UI.Resources.Localized.Window.Windows_VersionBuildFormat, CommonConstants.Version);
            }

            return v;
        }
    }


    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
        base.OnPreviewKeyDown(e);

        // Checked in the preview pass, so Escape closes the panel before focused children handle
        // it.
        if (e.Key == Key.Escape)
        {
            CloseAboutControlCommand.Execute(null, this);
        }
    }


    private void HandleWebsiteClick(object sender, RoutedEventArgs e)
    {
        OnlineServices.GotoFenbenoCom();
    }

    private void HandleForumsClick(object sender, RoutedEventArgs e)
    {
        OnlineServices.GotoSupport();
    }

    private void HandleContactUsClick(object sender, RoutedEventArgs e)
    {
        OnlineServices.ContactSupport();
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        // Keeps the loaded width as a floor so the panel cannot shrink; widths of 100 or less are
        // ignored.
        if (this.ActualWidth > 100)
        {
            this.MinWidth = this.ActualWidth;
        }
    }
}
}
