/*
 * Checks the tray icon's context-menu layout and its show-splash toggle by reaching the private
 * NotifyIcon through reflection.
 */
using System.Reflection;
using System.Windows.Forms;
using Prism.ServerConsole;
using Xunit;

namespace Prism.ServerConsole.Tests
{
    public class TrayIconTests
    {
        // Job: tray icon with its menu (console, cube manager, preferences, exit); the "show
        // splash" preference flips and is stored on every click.
        [Fact]
        public void TrayMenu_ShowSplashPreferenceToggles()
        {
            using (var tray = new TrayIcon())
            {
                // The field is read by its name "_icon", so renaming that field breaks this test.
                var icon = (NotifyIcon)typeof(TrayIcon).GetField("_icon", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tray);
                Menu.MenuItemCollection items = icon.ContextMenu.MenuItems;
                Assert.Equal(6, items.Count);
                Assert.Equal("-", items[2].Text);

                // The show-splash item is the first child of the fourth top-level entry. The
                // second click restores the setting as it was found.
                MenuItem showSplash = items[3].MenuItems[0];
                bool before = Settings__ServerConsole.Instance.ShowSplash;
                showSplash.PerformClick();
                Assert.Equal(!before, Settings__ServerConsole.Instance.ShowSplash);
                Assert.Equal(!before, showSplash.Checked);
                showSplash.PerformClick();
                Assert.Equal(before, Settings__ServerConsole.Instance.ShowSplash);
            }
        }
    }
}
