/*
 * Tests that command-line switches are detected and that the ShowSplash setting persists between
 * reads.
 */
using Prism.Runtime.Base;
using Prism.ServerConsole;
using Xunit;

namespace Prism.ServerConsole.Tests
{
    public class ServerConsoleTests
    {
        [Fact]
        public void CommandLineSwitchesIgnoreCase()
        {
            // A switch counts with its leading slash in any case at any index. Null entries are
            // passed over, and "nosplash" without a slash does not count.
            Assert.True(AppCommandArgs.IsNoSplashDefined(new[] { "x", "/NoSplash" }));
            Assert.True(AppCommandArgs.IsNoWindowDefined(new[] { null, "/NOWINDOW" }));
            Assert.False(AppCommandArgs.IsNoSplashDefined(new[] { "/nowindow", "nosplash" }));
            Assert.False(AppCommandArgs.IsNoWindowDefined(new string[0]));
        }

        [Fact]
        public void ShowSplashSettingIsKeptForTheNextRead()
        {
            var settings = Settings__ServerConsole.Instance;
            // The test expects false as the starting value. After each assignment, Get returns the
            // value just stored.
            Assert.False(settings.ShowSplash);

            settings.ShowSplash = true;
            Assert.True(SettingsBase.Get<Settings__ServerConsole>().ShowSplash);

            settings.ShowSplash = false;
            Assert.False(SettingsBase.Get<Settings__ServerConsole>().ShowSplash);
        }
    }
}
